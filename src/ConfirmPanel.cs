/*
 * Shows a modal confirm popup: Awake builds a blurred backdrop on HOGCanvas, and Start moves the
 * panel onto it, sizes it, fills the texts, wires both buttons and scales it in. Either button
 * stores its result string and runs a shared exit animation, which destroys the backdrop and panel
 * and then passes "ok" or "cancel" to onClose. Start reads title and message, and onClose is
 * called without a null check, so callers set them first.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPanel : MonoBehaviour {
    public const string OK = "ok";
    public const string CANCEL = "cancel";

    [SerializeField] private TextMeshProUGUI titleTxt;
    [SerializeField] private TextMeshProUGUI messageTxt;
    [SerializeField] private Button okBtn;
    [SerializeField] private Button cancelBtn;
    [NonSerialized] public Action<string> onClose;
    [NonSerialized] public string title;
    [NonSerialized] public string message;
    private RawImage bluredBgIMG;
    private RectTransform hogCanvas;
    private BlurredBG blurScript;
    private AudioManager am;
    private string action;
    private int wid, hei;

    private void Awake() {
        hogCanvas = GameObject.Find("HOGCanvas").transform as RectTransform;
        blurScript = hogCanvas.GetComponent<BlurredBG>();
        bluredBgIMG = blurScript.createBluredBG();
    }

    private void Start() {
        /* Setup Instances */
        wid = Screen.width;
        hei = Screen.height;
        am = AudioManager.Instance;

        /* Setup Panel */
        transform.parent.SetParent(bluredBgIMG.transform);
        // This centres the panel horizontally at 60% of the screen height, so 1080x1920 gives
        // (540, 1152).
        transform.position = new Vector3(wid * .5f, hei * .6f);
        utils.DisplayUtils.uniformResizeDeltaWidth((RectTransform)transform, wid * .76f);

        /* Setup Texts */
        titleTxt.text = title;
        messageTxt.text = message;
        messageTxt.fontSize = wid * .05f;

        /* Setup Buttons */
        okBtn.onClick.AddListener(onOk);
        cancelBtn.onClick.AddListener(onCancel);

        /* Popup Animation & Sound */
        am.playPanelSFX(AudioManager.PANELS.POPUP_APPEAR);
        // Passing true snaps the scale to zero at once, then it grows back to its authored scale.
        transform.DOScale(transform.localScale, .9f)
            .From(Vector3.zero, true)
            .SetEase(Ease.OutBack);
    }

    private void onOk() {
        action = OK;
        AnimateOut();
    }

    private void onCancel() {
        action = CANCEL;
        AnimateOut();
    }

    private void AnimateOut() {
        // Disabling both buttons stops a second click from restarting the exit or overwriting
        // action.
        okBtn.interactable = cancelBtn.interactable = false;
        am.playClick();
        am.playPanelSFX(AudioManager.PANELS.POPUP_DISAPEAR);
        gameObject.transform.DOScale(Vector3.zero, .4f).SetEase(Ease.InBack);
        // The callback runs when this fade ends, at the same moment as the 0.4s scale-out.
        bluredBgIMG.DOFade(0, .4f).SetEase(Ease.OutQuad).OnComplete(() => {
            blurScript.destroyBlurredBG();
            Destroy(gameObject);
            onClose(action);
        });
    }
}
