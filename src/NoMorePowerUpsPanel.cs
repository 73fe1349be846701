/*
 * Shows an out-of-power-ups offer over a blurred HOGCanvas backdrop for the power-up type that the
 * caller sets before Start. Start fills in the price and quantity from the config and picks the
 * icon and the localised texts for powerUpType. AnimateIn then scales in the panel, the HUD and
 * the buttons, and ShowAvatar follows. The get button spends coins from the shared GameSO when
 * there are enough and closes after one second with action GET; the close button closes with
 * action left unset. AnimateOut plays the staggered exit and finally passes the action to onClose.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using utils;
using vo;
using TheraBytes.BetterUi;
using UnityEngine.UI;

public class NoMorePowerUpsPanel : MonoBehaviour {
	
	public const string GET = "get";

	[SerializeField]
	GameSO gameSo;

	[SerializeField]
	TextMeshProUGUI titleTxt;
	[SerializeField]
	TextMeshProUGUI needMoreTxt;
	[SerializeField]
	TextMeshProUGUI getBtnTxt;
	[SerializeField]
	TextMeshProUGUI getBtnAmountTxt;
	[SerializeField]
	TextMeshProUGUI purchaseAmountTxt;

	[SerializeField]
	GameObject avatarGFX;
	[SerializeField]
	BetterImage powerUpIcon;
	[SerializeField]
	Button	getBtn;
	[SerializeField]
	Button closeBtn;

	[SerializeField]
	Sprite hintsSprite;
	[SerializeField]
	Sprite timeSprite;
	[SerializeField]
	Sprite xRaySprite;
	[SerializeField]
	Sprite flashlightSprite;
	[SerializeField]
	Sprite scannerSprite;
	[SerializeField]
	Sprite pinballSprite;
	[SerializeField]
	Sprite keysSprite;
	[SerializeField]
	RectTransform	hud;

	[NonSerialized]
	public Action<string> onClose;
	/// <summary>
	/// Read in Start for the icon and the texts, so it must be set before Start runs.
	/// </summary>
	[NonSerialized]
	public PowerUpType powerUpType;

	int wid, hei;
	string action;

	ConfigVO conf;

	RawImage bluredBgIMG;
	RectTransform hogCanvas;
	BlurredBG blurScript;
	AudioManager am;
	RectTransform avatar;

	/// <summary>
	/// Filled in AnimateIn and reused by AnimateOut, with the get button first, so both stagger in
	/// the same order.
	/// </summary>
	Button[] btns_arr;

	void Awake() {
		hogCanvas = GameObject.Find("HOGCanvas").transform as RectTransform;
		blurScript = hogCanvas.GetComponent<BlurredBG>();
		bluredBgIMG = blurScript.createBluredBG();
	}

	void Start () {
		wid = Screen.width;
		hei = Screen.height;

		am = AudioManager.Instance;
		conf = Conf.Instance.config;

		translate();

		getBtnAmountTxt.text = conf.priceForPowerup.ToString();
		purchaseAmountTxt.text = conf.nuOfPowerupsAvailableToBuy.ToString() + "x";

		assignSpriteIcon();

		transform.parent.SetParent ( bluredBgIMG.transform );
		transform.position  = new Vector3 ( wid*.5f, hei*0.6f);
		// Scaled so that the panel's width is 76% of the screen width.
		DisplayUtils.uniformResizeDeltaWidth ( transform as RectTransform , wid*.76f );

		closeBtn.onClick.AddListener ( AnimateOut );
		getBtn.onClick.AddListener ( getMorePowerups );

		am.playPanelSFX(AudioManager.PANELS.NO_MORE);

		var translator = transform.GetComponent<Translator>();
		// Runs translate again on a language change so the title and labels follow it.
		translator.onTranslationUpdated = ()=>translate();

		hud.sizeDelta = DisplayUtils.uniformResizeDeltaWidth ( hud , wid );
		var r = hud.rect;
		hud.anchoredPosition = new Vector2 (wid*.5f, hei-r.height*.5f);
		AnimateIn();
	}

	void AnimateIn() {
		transform.DOScale(transform.localScale, 0.9f).From(Vector3.zero).SetEase(Ease.OutBack).OnComplete(ShowAvatar);
		hud.DOLocalMoveY(hud.localPosition.y, .6f ).From ( hud.localPosition.y+hud.rect.height ).SetEase ( Ease.OutCubic ).SetDelay ( 1.6f );

		btns_arr = new Button[] { getBtn, closeBtn };

		new FlashAnimator ( powerUpIcon, 0.5f );
		var m = 0.4f;
		var startScale = new Vector2(m,m);
		for(int i = 0 ; i < btns_arr.Length ; i++) {
			var btn = btns_arr[i];
			btn.gameObject.SetActive (false);
			// Each button is hidden, then scales up from 0.4 with a 0.2 s stagger: get at 0.9 s
			// and close at 1.1 s. Each becomes active and plays a pop when its own tween starts.
			btn.transform.DOScale(btn.transform.localScale, 0.9f).From(startScale).SetEase(Ease.OutBack).SetDelay(0.9f + i*0.2f).OnStart(()=> {
				btn.gameObject.SetActive(true);
				am.playSFX(AudioManager.SFX.POP);
			});
		}
	}

	void ShowAvatar () {
		avatar = Instantiate( avatarGFX , transform).GetComponent<RectTransform>();
		DisplayUtils.uniformResizeDeltaHeight( avatar , hei*.6f);
		avatar.position = new Vector3 ( 0, -avatar.rect.height*.2f );
		avatar.DOMoveX(avatar.position.x, 0.6f).From( -avatar.rect.width).SetEase(Ease.OutBack).SetDelay( 0.6f ).OnStart (()=> am.playSFX2(AudioManager.SFX2.AVATAR_SWOOSH,0));
	}

	void assignSpriteIcon() {
		// The final lookup throws KeyNotFoundException for any type that is not among these seven
		// entries.
		var dict = new Dictionary<PowerUpType, Sprite> ();
		dict[PowerUpType.KEYS] = keysSprite;
		dict[PowerUpType.TIME] = timeSprite;
		dict[PowerUpType.XRAY] = xRaySprite;
		dict[PowerUpType.FLASHLIGHT] = flashlightSprite;
		dict[PowerUpType.SCANNER] = scannerSprite;
		dict[PowerUpType.PINBALL] = pinballSprite;
		dict[PowerUpType.HINT] = hintsSprite;
		powerUpIcon.sprite = dict[powerUpType];
	}
	void getMorePowerups () {
		if(gameSo.GameCoins >= conf.priceForPowerup) {
			// With a price of 100 and 250 coins the balance drops to 150; because the check is >=,
			// exactly 100 coins is also enough.
			gameSo.GameCoins -= conf.priceForPowerup;
			action = GET;
			// Both buttons are disabled straight away so that a second tap during the one-second
			// wait cannot charge again.
			getBtn.interactable = closeBtn.interactable = false;
			DOVirtual.DelayedCall(1,()=>AnimateOut());
		} else {
			needMoreTxt.text = "NOT NOUGH COINS. WILL TRANSITION TO PURCHASE OPTIONS.. WHEN DESIGNED";
		}
	}

	void translate () {
		// A type that the switch does not list leaves typeTxt empty, so the type word drops out of
		// all three texts.
		var typeTxt = "";
		switch(powerUpType) {
			case PowerUpType.HINT:
				typeTxt = Localisation.translate("Hints");
				break;
			case PowerUpType.TIME:
				typeTxt = Localisation.translate("Times");
				break;
			case PowerUpType.FLASHLIGHT:
				typeTxt = Localisation.translate("Flashlights");
				break;
			case PowerUpType.KEYS:
				typeTxt = Localisation.translate("Keys");
				break;
			case PowerUpType.XRAY:
				typeTxt = Localisation.translate("Xrays");
				break;
			case PowerUpType.SCANNER:
				typeTxt = Localisation.translate("Scanners");
				break;
			case PowerUpType.PINBALL:
				typeTxt = Localisation.translate("Pinballs");
				break;
		}

		titleTxt.text = Localisation.translate("Out of")+" "+ typeTxt+"!";
		needMoreTxt.text = Localisation.translate("Need more") +" "+typeTxt+"?";
		// The get label shows the purchase count; the price is shown separately in
		// getBtnAmountTxt.
		getBtnTxt.text = Localisation.translate("Get") + " " + conf.nuOfPowerupsAvailableToBuy.ToString();
	}

	void AnimateOut (){
		getBtn.interactable = closeBtn.interactable = false;
		am.playClick();
		am.playSFX2(AudioManager.SFX2.AVATAR_SWOOSH,0);
		am.playPanelSFX(AudioManager.PANELS.TIME_OUT_END);
		// The HUD slides up by its own height, reversing the intro slide.
		hud.DOLocalMoveY (hud.localPosition.y+hud.rect.height, .6f).SetEase(Ease.OutCubic);
		avatar.DOMoveX(-avatar.rect.width, 0.4f).SetEase(Ease.InBack).OnComplete(()=> {avatar.gameObject.SetActive(false);});
		
		for(int i = 0 ; i < btns_arr.Length ; i++) {
			var btn = btns_arr[i];
			// Buttons shrink out at 0.2 s and 0.3 s and the panel at 0.8 s; the backdrop fades
			// from 1 s to 1.4 s before the callback runs and the panel is destroyed.
			btn.transform.DOScale(Vector3.zero, 0.25f).SetDelay(0.2f + i*0.1f).SetEase(Ease.InBack).OnComplete(()=>{
				btn.gameObject.SetActive(false);
			});
		}
		gameObject.transform.DOScale(Vector3.zero,.4f).SetDelay(.8f).SetEase(Ease.InBack);
		bluredBgIMG.DOFade(0 , .4f).SetEase(Ease.OutCubic).SetDelay(1).OnComplete(()=>{
			// Called without a null check; action is GET after a purchase and unset otherwise.
			onClose(action);
			blurScript.destroyBlurredBG();
			Destroy(gameObject);
		});
	}
}
