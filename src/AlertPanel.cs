/*
 * Shows a modal popup over a blurred backdrop. Awake asks the BlurredBG on HOGCanvas for a blur
 * image, and Start moves the panel's parent under it, fills the texts and scales the panel in from
 * zero. The button starts the close path: it shrinks the panel, fades the blur, then destroys both
 * and calls onClose.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using utils;

public class AlertPanel : MonoBehaviour
{
    [NonSerialized]
    public Action onClose;

    /// <summary>
    /// Set title and message after instantiating and before Start runs, because Start copies them
    /// into the text fields only once.
    /// </summary>
    [NonSerialized]
    public string title;
    [NonSerialized]
    public string message;

    [SerializeField]
    private Button playBtn;
    [SerializeField]
    private TextMeshProUGUI playBtnTxt;
    [SerializeField]
    private TextMeshProUGUI titleTxt;
    [SerializeField]
    private TextMeshProUGUI messageTxt;

    private int wid;
    private int hei;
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

    // Use this for initialization
    void Start()
    {
        wid = Screen.width;
        hei = Screen.height;

        am = AudioManager.Instance;
        conf = Conf.Instance.config;

        transform.parent.SetParent(bluredBgIMG.transform);
        // Centres the panel at half the screen width and 60% of its height, for example (540,
        // 1152) on a 1080x1920 screen; the resize then makes it 76% of the width, which is 820.8
        // there.
        transform.position = new Vector3(wid * 0.5f, hei * 0.6f);
        DisplayUtils.uniformResizeDeltaWidth(transform as RectTransform, wid * 0.76f);

        titleTxt.text = title;
        messageTxt.text = message;

        playBtn.onClick.AddListener(AnimateOut);

        am.playPanelSFX(AudioManager.PANELS.POPUP_APPEAR);

        gameObject.transform.DOScale(gameObject.transform.localScale, 0.9f).From(Vector3.zero).SetEase(Ease.OutBack);
    }

    private void AnimateOut()
    {
        // Disabled first so that a second press cannot start another close tween and a second
        // destroy.
        playBtn.interactable = false;
        am.playClick();
        am.playPanelSFX(AudioManager.PANELS.POPUP_DISAPEAR);

        gameObject.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);

        bluredBgIMG.DOFade(0f, 0.4f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            blurScript.destroyBlurredBG();
            Destroy(gameObject);
            // onClose runs last, after the blur image and this panel have been queued for
            // destruction.
            onClose();
        });
    }

}
