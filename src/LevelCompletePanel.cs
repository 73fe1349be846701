/*
 * Shows the end-of-level results panel over a blurred copy of the HOGCanvas and plays its tallies
 * in a fixed chain. Start works out the total points, the coins and the progress toward the next
 * level, and writes the new total back to the shared GameSO. AnimateIn then starts a run of
 * counters in which each TxtNumAnimator's completion callback starts the next: score, time bonus,
 * combo bonus (skipped when zero), level points, coins, then the star progress and the
 * points-to-next-level text. The buttons only get listeners once that last tween starts. A click
 * records HOME or PLAY, plays the exit tweens and passes the action to onClose.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using utils;
using vo;
using Random = UnityEngine.Random;


public class LevelCompletePanel : MonoBehaviour {

	[SerializeField]
	RectTransform StarWrapper;
	[SerializeField]
	RectTransform ScoresWrapper;
	[SerializeField]
	TextMeshProUGUI pointsToEndLevelTxt;
	[SerializeField]
	TextMeshProUGUI	playBtnTxt;
	[SerializeField]
	TextMeshProUGUI	headingTxt;
	[SerializeField]
	TextMeshProUGUI	scoreTxt;
	[SerializeField]
	TextMeshProUGUI	timeTxt;
	[SerializeField]
	TextMeshProUGUI	comboTxt;
	[SerializeField]
	TextMeshProUGUI	pointsTxt;
	[SerializeField]
	TextMeshProUGUI	coinsTxt;
	[SerializeField]
	RectTransform	coinsGFX;
	[SerializeField]
	Button			homeBtn;
	[SerializeField]
	Button			playBtn;
	[SerializeField]
	GameObject avatarGFX;

	[SerializeField]
	GameSO			game_so;
	[SerializeField]
	RectTransform	hud;

	public const string HOME = "home";
	public const string PLAY = "play";

	public Action<string> onClose;

	/// <summary>
	/// Set by the caller before Start runs, because Start adds both bonuses into the point total.
	/// </summary>
	[NonSerialized]
	public int comboBonus;
	[NonSerialized]
	public int timeBonus;

	/// <summary>
	/// Read from game_so in Awake, before Start overwrites game_so.levelPoints, so levelPoints
	/// keeps the earlier total that AnimatePoints counts up from.
	/// </summary>
	int score, levelPoints;

	RawImage blurredBgIMG;
	RectTransform hogCanvas;
	BlurredBG blurScript;

	AudioManager am;

	ConfigVO conf;

	int wid, hei;
	RectTransform avatar;

	LevelCompleteStarWrapper starsWrapper;

	int points, coins;
	Vector3 initialScoresPosition;
	int points2NextLevel;
	/// <summary>
	/// Duration in seconds of each counter after the score count.
	/// </summary>
	float pause = 0.5f;

	bool levelFinished = false;
	string action;

	string[] positiveFeedbacks_arr;

	void Awake() {
		hogCanvas = GameObject.Find("HOGCanvas").transform as RectTransform;
		blurScript = hogCanvas.GetComponent<BlurredBG>();
		// The blurred backdrop is created here so that Start can reparent the panel under it.
		blurredBgIMG = blurScript.createBluredBG();
		score = game_so.gameScore;
		levelPoints = game_so.levelPoints;
		positiveFeedbacks_arr = new string[] {"Well Done!","Great Job!","Nice Work!","You Win!"};
	}

	// Use this for initialization
	void Start () {
		wid = Screen.width;
		hei = Screen.height;

		conf = Conf.Instance.config;

		am = AudioManager.Instance;

		scoreTxt.text = "0";
		timeTxt.text = "0";
		comboTxt.text = "0";
		pointsTxt.text = levelPoints.ToString();
		coinsTxt.text = "0";
		pointsToEndLevelTxt.gameObject.SetActive(false);

		// calcs
		points = levelPoints+score+timeBonus+comboBonus;
		// points adds the earlier level total, this game's score and both bonuses, for example 100
		// + 50 + 30 + 20 = 200, and that sum becomes the stored level total.
		game_so.levelPoints = points;
		// Coins are points divided by the configured divisor and rounded by Mathf.RoundToInt; they
		// are only credited later, in animateStarWrapperTransition.
		coins = Mathf.RoundToInt(points/conf.points2coinsDivideBy);
		// With pointsToReachNextLevel 500 and points 200, 300 points remain and progress is 0.4; a
		// result of zero or less marks the level finished, which switches the heading, the button
		// label and the bottom text.
		points2NextLevel = conf.pointsToReachNextLevel-points;
		levelFinished = points2NextLevel <= 0;
		starsWrapper = StarWrapper.GetComponentInChildren<LevelCompleteStarWrapper>();
		float progress = (float)points/(float)conf.pointsToReachNextLevel;
		starsWrapper.progress = progress;

		// The stars stay hidden until the coin counter finishes.
		StarWrapper.gameObject.SetActive(false);

		transform.parent.SetParent ( blurredBgIMG.transform );
		transform.position  = new Vector3 ( wid*.5f, hei*0.6f);
		(transform as RectTransform).sizeDelta = new Vector2 ( wid*.88f, hei*.6f );

		var wrapperSize = StarWrapper.rect;
		initialScoresPosition = ScoresWrapper.localPosition;
		// The scores block is lifted by 30% of the star area's height while the stars are hidden,
		// and it slides back to its stored position when they appear.
		ScoresWrapper.localPosition = new Vector3(0,wrapperSize.height*.3f);
		am.playPanelSFX(AudioManager.PANELS.LEVEL_COMPLETE_INTRO);
		am.playMusic(AudioManager.MUSIC.LEVEL_COMPLETE, 0.5f);


		// Rebuilds the points-to-next-level text whenever the language changes.
		transform.GetComponent<Translator>().onTranslationUpdated = ()=> {
			translateNextLevelPoints();
		};

		if(levelFinished) {
			headingTxt.text = "Level Complete!";
			playBtnTxt.text = "Next Level";
		} else {
			headingTxt.text = positiveFeedbacks_arr.RandomElement();
			playBtnTxt.text = "Play";
		}
		translateNextLevelPoints();

		hud.sizeDelta = DisplayUtils.uniformResizeDeltaWidth ( hud , wid );
		var r = hud.rect;
		// The HUD is stretched to screen width and its centre is placed half its height below the
		// top; AnimateIn then slides it down from one height higher after 1.6 seconds.
		hud.anchoredPosition = new Vector2 (wid*.5f, hei-r.height*.5f);
		AnimateIn();
	}

	void AnimateIn() {

		// The panel grows from zero to its current scale in 0.9 seconds, and the avatar appears
		// only after that.
		transform.DOScale(transform.localScale, 0.9f).From(Vector3.zero).SetEase(Ease.OutBack).OnComplete(ShowAvatar);
		hud.DOLocalMoveY(hud.localPosition.y, 0.6f ).From ( hud.localPosition.y+hud.rect.height ).SetEase ( Ease.OutCubic ).SetDelay ( 1.6f );
		// Starts the counter chain; each step starts the next one from its completion callback.
		new TxtNumAnimator ( scoreTxt , 0 , score , 1f , animateTimeBonus );

		DOVirtual.DelayedCall(1f,()=>am.playRewardLoop ( AudioManager.REWARD_LOOPS.APPLAUSE, 0.7f ));
	}

	void animateTimeBonus() {
		new TxtNumAnimator ( timeTxt , 0 , timeBonus , pause , ()=> {
			if(comboBonus > 0) {
				animateComboBonus();
			} else {
				AnimatePoints();
			}
		});
	}
	void animateComboBonus() {
		new TxtNumAnimator ( comboTxt , 0 , comboBonus , pause ,AnimatePoints );
	}

	void AnimatePoints() {
		new TxtNumAnimator ( pointsTxt , levelPoints , points , pause , animateCoins );
	}

	void animateCoins() {
		new TxtNumAnimator ( coinsTxt , 0 , coins , pause , animateStarWrapperTransition , "" , coinsGFX );
	}

	void animateStarWrapperTransition() {

		// Coins are credited to GameCoins here, once the coin counter has finished.
		game_so.GameCoins += coins;

		ScoresWrapper.DOLocalMoveY ( initialScoresPosition.y , 0.25f ).SetEase ( Ease.OutCubic );
		StarWrapper.gameObject.SetActive( true );
		starsWrapper.showProgress();


		am.playPanelSFX(AudioManager.PANELS.LEVEL_COMPLETE_STAR);

		AnimatePointsToNextLevel();
	}

	void AnimatePointsToNextLevel() {
		// The text tween waits 3.5 seconds, and its OnStart, which fires when that delay ends,
		// wires the buttons, so clicks before then do nothing; OnComplete shows the text and stops
		// the applause loop started in AnimateIn.
		pointsToEndLevelTxt.DOColor(pointsToEndLevelTxt.color,0.8f).From(Color.white).SetEase(Ease.OutCubic).SetDelay(3.5f).OnComplete(()=> {
			 pointsToEndLevelTxt.alpha = 1;
			pointsToEndLevelTxt.gameObject.SetActive(true);
			am.playPanelSFX(AudioManager.PANELS.LEVEL_COMPLETE_END);
			am.stopRewardLoop();
		}).OnStart(()=>assignBtns());
	}

	void assignBtns() {
		homeBtn.onClick.AddListener(loadHome);
		playBtn.onClick.AddListener(playLevel);
	}

	public void translateNextLevelPoints() {
		if(points2NextLevel > 0) {
			// The "#,#" format adds group separators, so 1234 shows as 1,234 with the current
			// culture's separator; this branch only runs for positive counts.
			pointsToEndLevelTxt.text = points2NextLevel.ToString("#,#")+ " "+Localisation.translate("points to next level");
		}
		else {
			pointsToEndLevelTxt.text = Localisation.translate("WELL DONE!") + "\n"+ Localisation.translate("You've finished this level.");
		}
	}

	void ShowAvatar () {
		avatar = Instantiate( avatarGFX , transform).GetComponent<RectTransform>();
		DisplayUtils.uniformResizeDeltaHeight( avatar , hei*.45f);
		// The avatar is placed at x 0 and lowered by a fifth of its height, then slides in from
		// one width further left.
		avatar.position = new Vector3 ( 0, -avatar.rect.height*.2f );

		avatar.DOMoveX(avatar.position.x, 0.8f).From( -avatar.rect.width).SetEase(Ease.OutBack);

		am.playSFX2(AudioManager.SFX2.AVATAR_SWOOSH,0);
	}

	void close() {
		// Disabling both buttons stops a second click from running the exit sequence again.
		homeBtn.interactable = playBtn.interactable = false;
		am.playClick();
		avatar.DOMoveX(-avatar.rect.width, 0.4f).SetEase(Ease.InBack).OnComplete(()=>avatar.gameObject.SetActive(false));
		gameObject.transform.DOScale(Vector3.zero,.4f).SetDelay(.4f).SetEase(Ease.InBack);
		// Exit timing: the avatar leaves within 0.4 s, the panel shrinks from 0.4 to 0.8 s and the
		// backdrop fades from 0.8 to 1.2 s. After that the panel is destroyed and onClose receives
		// the action set by playLevel or loadHome.
		blurredBgIMG.DOFade(0 , .4f).SetEase(Ease.OutCubic).SetDelay(0.8f).OnComplete(()=>{
			blurScript.destroyBlurredBG();
			Destroy(gameObject);
			if(onClose!=null)onClose (action);
		});
	}

	void playLevel() {
		action = PLAY;
		close ();
	}

	void loadHome() {
		action = HOME;
		close ();
	}
}
