/*
 * Creates the game's pop-up panels from prefabs and starts the visual power-up effects. Each Show
 * method instantiates a prefab at this object's position, finds the panel component, hands it data
 * and an onClose callback, and sets showingPopUp. The close handlers here clear that flag, and the
 * out-of-power-ups handler also resumes the timer. showPowerUp starts nothing while a pop-up is
 * open or powerActionEnabled is false. Longer effects are kept in powerUp, so the time-out and
 * level-complete panels can stop them. Start must run first, since it caches the singletons,
 * screen size and child components used here.
 */
using DG.Tweening;
using DanielLochner.Assets.SimpleZoom;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sirenix.OdinInspector;


public class UIManager : MonoBehaviour {

	[SerializeField] private GameObject AlertGFX = null;
	[SerializeField] private GameObject ConfirmPanelGFX = null;
	[SerializeField] private GameObject PlayModePanel = null;
	[SerializeField] private GameObject OutOfPowerupPanel = null;
	[SerializeField] private GameObject TimeOutGameOverPanel = null;
	[SerializeField] private GameObject LevelCompletePanel = null;

	[SerializeField] private GameObject TimeFlyUpPrefab = null;
	
	[SerializeField] private RectTransform headerGFX = null;
	
	[SerializeField] private RectTransform ZoomAndPan = null;
	

	[SerializeField] private RawImage backImg = null;

	[SerializeField] private RectTransform guessPanelTX = null;
	[SerializeField] private SimpleZoom simpleZoom = null;



	[SerializeField] private GameObject ScannerParticlesPrefab = null;
	[SerializeField] private GameObject ScannerLinePrefab = null;
	[SerializeField] private GameObject SettingsPanelPrefab = null;
	[SerializeField] private GameObject FlashLightMaskPrefab = null;
	[SerializeField] private GameObject XrayPrefab = null;
	

	[SerializeField] private BonusBar bonusBar = null;
	[SerializeField] private GameSO game_so = null;
	
	/// <summary>
	/// Cleared by showPowerUp for every effect except TIME and HINT; within this class only Start
	/// sets it back to true.
	/// </summary>
	[System.NonSerialized] public bool powerActionEnabled = false;
	/// <summary>
	/// Set while a panel opened here is visible; showPowerUp and showLevelCompletePanel return
	/// early while it is true.
	/// </summary>
	[System.NonSerialized] public bool showingPopUp = false;
	[System.NonSerialized] public bool showinFlashLight;

	private GameObject banner;
	private int wid;
	private int hei;
	
	/// <summary>
	/// The last power-up created by showPowerUp that runs beyond one call (pinball, scanner,
	/// flashlight or X-ray); StopPowerUp stops it.
	/// </summary>
	private IPowerUp powerUp;
	
	private AudioManager am;

	private Conf conf;
	private IAPWrapper iapWrapper;
	private TimeDisplay timeDisplay;
	private GuessItemsPanel guessPanel;
	
	private Vector3 originalScale;
	
	private GameManager game;

	// Use this for initialization
	void Start () {
		
		wid = Screen.width;
		hei = Screen.height;
		
		am = AudioManager.Instance;
		iapWrapper = IAPWrapper.Instance;
		conf= Conf.Instance;
		game = GameManager.Instance;

		showingPopUp= false;
		showinFlashLight = false;
		powerActionEnabled = true;

		// Expects a child named TimeDisplay under the header; without it, Find returns null and
		// GetComponent throws.
		timeDisplay = headerGFX.Find("TimeDisplay").GetComponent<TimeDisplay>();
		guessPanel = guessPanelTX.GetComponent<GuessItemsPanel>();
		guessPanel.initUIManager(this);
		
		//Getting the original scale of the zoom panel
		if(simpleZoom.originalScaleSet){
			originalScale = simpleZoom.Content.localScale;
		}else{
			simpleZoom.zoomSetupEvent.AddListener(setOriginalScale);
		}
	}

	public void ShowOutOfPowerUp(PowerUpType powerUpType, System.Action onGet = null){
			GameObject toShow = Instantiate(OutOfPowerupPanel,this.transform.position,new Quaternion());
			NoMorePowerUpsPanel panel = toShow.transform.GetComponentInChildren<NoMorePowerUpsPanel>();
			// Every close releases the pop-up and resumes the timer; onGet also runs, but only
			// when the chosen action is GET.
			panel.onClose = (string action) => {
				onOutOfPanelClosed(action);
				if (action == NoMorePowerUpsPanel.GET && onGet != null) onGet();
			};
			panel.powerUpType = powerUpType;
			showingPopUp = true;
			
			// The timer stops while this panel is up; ShowConfirm and ShowAlert do not pause it.
			timeDisplay.pause();
			
	}

	private void onOutOfPanelClosed(string action){
		Debug.Log("onOutOfPanelClosed "+action);
		popUpClose();
	}

	private void popUpClose(){
		showingPopUp = false;
		timeDisplay.resume();
	}

	public void ShowConfirm(string title,string message)
	{
		GameObject toShow = Instantiate(ConfirmPanelGFX,this.transform.position,new Quaternion());
		ConfirmPanel panel = toShow.GetComponentInChildren<ConfirmPanel>();
		panel.title = title;
		panel.message = message;
		panel.onClose = onComfirmClosed;
		showingPopUp = true;
		
	}

	private void onComfirmClosed(string action) {
		Debug.Log("SELECTED ACTION IS " + action);
		showingPopUp = false;
	}

	public void ShowAlert(string title,string message)
	{

		GameObject toShow = Instantiate(AlertGFX,this.transform.position,new Quaternion());
		AlertPanel panel = toShow.GetComponentInChildren<AlertPanel>();
		panel.title = title;
		panel.message = message;
		panel.onClose = onAlertClosed;
		showingPopUp = true;
	}

	private void onAlertClosed( ){
		showingPopUp = false;
	}

	/// <summary>
	/// Shows the play mode panel
	/// this panel is shown when player click on the playbutton
	/// </summary>
	/// <param name="onPlayModeSelected"></param>
	public void ShowPlayModePanel(System.Action onPlayModeSelected = null){
		GameObject toShow = Instantiate(this.PlayModePanel,this.transform.position,new Quaternion());
		PlayModePanel panel = toShow.GetComponentInChildren<PlayModePanel>();
		// The caller's callback becomes the panel's onClose directly, so no handler in this class
		// clears showingPopUp when this panel closes.
		panel.onClose = onPlayModeSelected;
		showingPopUp = true;
	}

	public void ShowTimeOutGameOver(System.Action<string> onTimeOutAction){
		GameObject toShow = Instantiate(TimeOutGameOverPanel,this.transform.position,new Quaternion());
		// The panel is looked up on the prefab's first child only, not searched through deeper
		// children.
		TimeOutPanel panel = toShow.transform.GetChild(0).GetComponent<TimeOutPanel>();
		if(onTimeOutAction!= null)
			panel.onClose = onTimeOutAction;
		panel.guessPanel = guessPanel;
		showingPopUp = true;
		StopPowerUp();
	}

	public void showLevelCompletePanel(System.Action<string> afterLevelIsComplete = null)
	{
		// A second call while any pop-up is open is ignored, so this panel appears once.
		if(showingPopUp) return;

		showingPopUp = true;
		timeDisplay.pause();
		bonusBar.ResetMultiplier();
		StopPowerUp();
		GameObject toShow = Instantiate(this.LevelCompletePanel,this.transform.position,new Quaternion());
		LevelCompletePanel panel = toShow.transform.GetComponentInChildren<LevelCompletePanel>();
		// Without a callback, the panel shows fixed bonuses of 1800 and 1600. Otherwise they are
		// scaled: for example, 45 seconds left times a multiplier of 20 gives a time bonus of 900.
		if(afterLevelIsComplete == null){

			panel.timeBonus = 1800;
			panel.comboBonus = 1600;

		}else{
			panel.timeBonus = timeDisplay.getSecondsRemaining() * conf.config.timeBonusMultiplier;
			panel.comboBonus = bonusBar.getMultiplierBonus() * conf.config.comboBonusMultiplier;
		}
	
		panel.onClose = afterLevelIsComplete;
	}

	public void showTimePenalty(Vector3 pos){
		
		GameObject timeFlyUp = Instantiate(TimeFlyUpPrefab, this.transform.position, new Quaternion());
		
		RectTransform timeFlyUpRT = timeFlyUp.transform as RectTransform;		
		timeFlyUpRT.SetParent(this.transform);
		timeFlyUpRT.position = pos;

		// The target width is 16 percent of the screen width, 172.8 pixels on a 1080-wide screen.
		utils.DisplayUtils.uniformResizeDeltaWidth(timeFlyUpRT, wid * 0.16f);

		TextMeshProUGUI timeV = timeFlyUpRT.GetChild(0).GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI timeLbl = timeFlyUpRT.GetChild(1).GetComponent<TextMeshProUGUI>();
		timeV.text= "-"+conf.config.timePenaltyValue;
		timeV.DOFade(0, 1.4f).SetEase(Ease.InQuad);
		timeLbl.DOFade(0, 1.4f).SetEase(Ease.InQuad);
		// The rise of 9 percent of screen height lasts 1.5 s, longer than the 1.4 s fades, so the
		// texts are already invisible when the object is destroyed on completion.
		timeFlyUpRT.DOMoveY(hei * 0.09f, 1.5f, true).SetRelative().OnComplete(() => 
		{
			Destroy(timeFlyUp.gameObject);
		});
		
		timeDisplay.showTimePenalty();
		
		
	}
	

	[Sirenix.OdinInspector.Button("Stop Power Up", Sirenix.OdinInspector.ButtonSizes.Large)]
	public void StopPowerUp(){
		if(powerUp!= null)
			powerUp.stop();
	}

	
	public void showPowerUp(PowerUpType fxType){
		
		if(!powerActionEnabled || showingPopUp) return;
		
		// HINT, TIME and KEYS act once through the guess panel or timer; the other types replace
		// powerUp with a new effect object.
		switch(fxType){
			case PowerUpType.HINT:
				guessPanel.showItemHint();
				break;
			case PowerUpType.TIME:
				timeDisplay.showTimePowerUp();
				break;
			case PowerUpType.KEYS:
				guessPanel.showKeysPowerUp();
				break;
			case PowerUpType.PINBALL:
				powerUp= new PinballPowerUp(this,backImg,ZoomAndPan, guessPanel.getCurrentItems());
				break;
			case PowerUpType.SCANNER:
				// The scanner line goes under the background image, while the mask and X-ray
				// overlay go under this object. Each keeps its prefab local position relative to
				// its new parent.
				GameObject line = Instantiate(ScannerLinePrefab, backImg.transform, false);
				powerUp = new ScannerPowerUp(this, backImg, guessPanel.getCurrentItems(), line);
				break;
			case PowerUpType.FLASHLIGHT:
				GameObject mask = Instantiate(FlashLightMaskPrefab, this.transform, false);
				powerUp = new FlashLightPowerUp(this, backImg, guessPanel.getCurrentItems(), mask);
				break;
			case PowerUpType.XRAY:
				GameObject xray = Instantiate(XrayPrefab, this.transform, false);
				powerUp = new XrayPowerUp(this, backImg, guessPanel.getCurrentItems(), xray);
				break;
		}
		
		if (fxType != PowerUpType.TIME  && fxType != PowerUpType.HINT) { 
			powerActionEnabled = false; 
		}

		if(simpleZoom.Content.localScale!= originalScale){//if zoom is already selected unselecte it
			simpleZoom.zoomInOnDoubleTap();
		}
		
	}

	public void showSettingsPanel(){
		GameObject toShow = Instantiate(SettingsPanelPrefab,this.transform.position,new Quaternion());
		SettingsPanel settingsPanel = toShow.transform.GetComponent<SettingsPanel>();
		// The listener clears the pop-up flag and then removes all closeEvent listeners, so it
		// runs for one close only.
		settingsPanel.closeEvent.AddListener( () => { showingPopUp = false; settingsPanel.closeEvent.RemoveAllListeners(); });
		showingPopUp = true;
	}

	private void setOriginalScale(){
		originalScale = simpleZoom.Content.localScale;
	}

	public ScannerParticlesWapper getSparkles(RawImage sceneItemImg){
		// The particles are parented under the background image and bound to the given item image;
		// the caller gets the wrapper and handles it from there.
		GameObject sp = Instantiate(ScannerParticlesPrefab, backImg.transform, false);
		ScannerParticlesWapper fx = sp.GetComponent<ScannerParticlesWapper>();
		fx.rawImage = sceneItemImg;
		return fx;
	}
}
