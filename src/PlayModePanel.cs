/*
 * Shows a mode-selection popup over a blurred background and closes it with an animation when Play
 * is pressed. Awake creates the blurred image from the BlurredBG component on "HOGCanvas", and
 * Start relies on it to reparent, center, size and scale in the panel. Each of the three mode
 * selector buttons calls back into UpdatePlayModeButtons, so the backgrounds and the Play label
 * follow gameSO.playMode. Pressing Play shrinks the panel and fades the blur, then destroys both
 * and raises onClose.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;
using static DG.Tweening.DOTweenModuleUI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class PlayModePanel : MonoBehaviour
{
    [SerializeField] private Button playButton;
    [SerializeField] private TextMeshProUGUI playButtonTxt;

    [SerializeField] private PlayModeSelectorButton normalModeBtn;
    [SerializeField] private PlayModeSelectorButton shadowModeBtn;
    [SerializeField] private PlayModeSelectorButton textModeBtn;

    [SerializeField] private GameSO gameSO;

    /// <summary>
    /// Raised last, after the blurred background and this panel have been destroyed; it may stay
    /// null.
    /// </summary>
    [NonSerialized] public Action onClose;

   
    private int wid,hei;
    private vo.ConfigVO conf;
    private RawImage bluredBgIMG;
    private RectTransform hogCanvas;
    private BlurredBG blurScript;
    private AudioManager am;

    private void Awake()
    {
        hogCanvas = GameObject.Find("HOGCanvas").transform as RectTransform;
        blurScript = hogCanvas.GetComponent<BlurredBG>();
        bluredBgIMG = blurScript.createBluredBG();   
    }

    private void Start()
    {
        wid = Screen.width;
        hei = Screen.height;
        am = AudioManager.Instance;
        conf = Conf.Instance.config;

        // Moves the panel's parent, not the panel itself, under the blurred image created in
        // Awake.
        transform.parent.SetParent(bluredBgIMG.transform);
        transform.position = new Vector3(wid *.5f,hei*.5f);
        // Sizes the panel from screen width; a 1920 px wide screen gives a width of 1459.2.
        utils.DisplayUtils.uniformResizeDeltaWidth((RectTransform)this.transform, wid * .76f);
        
        playButton.onClick.AddListener(AnimateOut);


        am.playPanelSFX(AudioManager.PANELS.POPUP_APPEAR);
        
        // Snaps the scale to zero at once, then grows it back to the scale it had before over 0.9
        // s with an overshoot.
        transform.DOScale(transform.localScale, 0.9f).From(Vector3.zero, true).SetEase(Ease.OutBack);

        normalModeBtn.onPlayModeChange = UpdatePlayModeButtons;
        shadowModeBtn.onPlayModeChange = UpdatePlayModeButtons;
        textModeBtn.onPlayModeChange = UpdatePlayModeButtons;

        UpdatePlayModeButtons();
    }

    /// <summary>
    /// Rereads gameSO.playMode each time; a mode with no case leaves the label text as it was.
    /// </summary>
    private void UpdatePlayModeButtons()
    {
        normalModeBtn.UpdateBackground();
        shadowModeBtn.UpdateBackground();
        textModeBtn.UpdateBackground();

        switch (gameSO.playMode)
        {
            case PlayMode.NORMAL:
                playButtonTxt.text = Localisation.translate("Play in Normal mode");
                break;
            case PlayMode.SHADOW:
                playButtonTxt.text = Localisation.translate("Play in Shadow mode");
                break;
            case PlayMode.TEXT:
                playButtonTxt.text = Localisation.translate("Play in Text mode");
                break;
        }        
    }

    private void AnimateOut()
    {
        am.playClick();
        am.playPanelSFX(AudioManager.PANELS.POPUP_DISAPEAR);

        gameObject.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
        // Both tweens last 0.4 s, and teardown is keyed to the fade; Destroy is deferred to the
        // end of the frame, so onClose still runs.
        bluredBgIMG.DOFade(0, .4f).SetEase(Ease.OutQuad).OnComplete(()=> 
        { 
            blurScript.destroyBlurredBG();
            Destroy(gameObject);
            if (onClose != null) onClose.Invoke();
        });
    }
}
