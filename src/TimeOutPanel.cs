/*
 * Shows the time-out panel over a blurred copy of the game canvas and reports the stored action
 * string through onClose. Awake builds the blur, so it exists before Start reparents the panel
 * onto it. Start also reads the found-item figures from guessPanel, which the caller must assign
 * first, pins the HUD to the top of the screen and starts the intro. Buying or leaving runs
 * AnimateOut, which reverses the intro and, once the blur has faded, calls onClose and destroys
 * the blur and the panel.
 */
using System;
using DG.Tweening;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using utils;
using vo;
using Ease = DG.Tweening.Ease;

public class TimeOutPanel : MonoBehaviour
{
    /// <summary>
    /// Receives the stored action once the outro finishes.
    /// </summary>
    public Action<String> onClose;
    public const String BUY = "buy";
    public const String LEAVE = "leave";
    public const String WATCH = "watch";
    private String action;

    [SerializeField] Button leaveBtn, buyBtn, watchBtn;
    [SerializeField] private TextMeshProUGUI getSecondsTxt;
    [SerializeField] private TextMeshProUGUI scoreTxt;
    [SerializeField] private TextMeshProUGUI foundTxt;
    [SerializeField] private GameObject avatarGFX;
    [SerializeField] GameSO gameSo;
    [SerializeField] RectTransform hud;

    private RawImage bluredBgIMG;
    private RectTransform hogCanvas;
    private BlurredBG blurScript;
    private AudioManager am;
    [NonSerialized] public GuessItemsPanel guessPanel;
    public Image progressBar;
    bool contentCreated;
    Vector2 maskSizeDelta;
    private int wid, hei;
    private RectTransform avatar;
    private float percFound;
    ConfigVO conf;
    private string itemsRemaining;
    void Awake()
    {
        hogCanvas = GameObject.Find("HOGCanvas").transform as RectTransform;
        blurScript = hogCanvas.GetComponent<BlurredBG>();
        bluredBgIMG = blurScript.createBluredBG();
    }

    void Start()
    {
        wid = Screen.width;
        hei = Screen.height;

        am = AudioManager.Instance;

        conf = Conf.Instance.config;

        getSecondsTxt.alpha = 0;


        scoreTxt.text = conf.costOfTimeExtension.ToString();

        itemsRemaining = guessPanel.getItemsRemainingAndTotal();

        translateGetMoreTimeTxt();

        // Reparents the panel's parent, not the panel itself, so the whole container sits inside
        // the blurred image.
        transform.parent.SetParent(bluredBgIMG.transform);
        transform.position = new Vector3(wid * 0.5f, hei * .6f);
        DisplayUtils.uniformResizeDeltaWidth((RectTransform) transform, wid * 0.76f);

        leaveBtn.onClick.AddListener(leave);
        buyBtn.onClick.AddListener(buyMoreTime);
        watchBtn.onClick.AddListener(watchAd);

        percFound = guessPanel.getPercFound();
        progressBar.fillAmount = 0;
        
        
        hud.sizeDelta = DisplayUtils.uniformResizeDeltaWidth(hud, wid);
        var r = hud.rect;
        // Assuming bottom-left anchors, y equals the screen height minus half the HUD height,
        // which puts its top edge at the top of the screen.
        hud.anchoredPosition =
            new Vector2(wid * 0.5f, hei - r.height * 0.5f);

        AnimateIn();
        
        am.playPanelSFX(AudioManager.PANELS.TIME_OUT_START);

        var translator = gameObject.GetComponent<Translator>();

        translator.onTranslationUpdated = () => translateGetMoreTimeTxt();
    }


    private void AnimateIn()
    {
        // Scales in from zero over 0.9 s; the avatar is created only when this finishes.
        transform.DOScale(transform.localScale, 0.9f).From(Vector3.zero).SetEase(Ease.OutBack)
            .OnComplete(ShowAvatar);

        hud
            .DOLocalMoveY(hud.localPosition.y, 0.6f)
            .From(hud.localPosition.y + hud.rect.height)
            .SetEase(Ease.OutQuad)
            .SetDelay(1.6f);

        
        Button[] btns = new Button[] {watchBtn, buyBtn, leaveBtn};

        var fromSize = 0.4f;
        var iniDelay = 0.6f;
        Vector2 fromScale = new Vector2(fromSize, fromSize);
        for (int i = 0; i < btns.Length; i++)
        {
            Button btn = btns[i];
            
            // Hidden until its delayed tween starts, when OnStart shows it and plays the pop
            // sound.
            btn.gameObject.SetActive(false);

            btn.transform.DOScale(btn.transform.localScale, 0.9f).From(fromScale).SetEase(Ease.OutBack)
                .SetDelay(iniDelay).OnStart(() =>
                {
                    btn.gameObject.SetActive(true);
                    am.playSFX(AudioManager.SFX.POP);
                });

            // Adds i×0.2 after each button, so the delays are 0.6, 0.6 and 0.8 s, and iniDelay
            // ends at 1.2 s for the progress bar or the text.
            iniDelay += i * 0.2f;
        }

        // With nothing found there is no bar to fill, so the seconds text fades in after the
        // buttons instead.
        if (percFound > 0)
        {
            DOTween.To(() => progressBar.fillAmount, x => progressBar.fillAmount = x, percFound, 2)
                .SetEase(Ease.OutQuad).SetDelay(iniDelay).OnComplete((() =>
                {
                    AnimateGetMoreSecondsTXT(0);
                }));
        }
        else
        {
            AnimateGetMoreSecondsTXT(iniDelay);
        }
    }

    private void AnimateGetMoreSecondsTXT(float delay)
    {
        getSecondsTxt.DOFade(1, 0.5f).SetEase(Ease.OutQuad).SetDelay(delay).OnComplete(() =>
        {
            // Flashes the text from white back to its current colour, then starts the shine on the
            // buy button.
            getSecondsTxt.DOColor(getSecondsTxt.color, 0.6f).From(Color.white).SetEase(Ease.OutQuad).OnStart(() =>
            {
                am.playPanelSFX(AudioManager.PANELS.LEVEL_COMPLETE_END);
            }).OnComplete(() => buyBtn.transform.GetComponent<UIShiny>().Play(true));
        });
    }

    private void translateGetMoreTimeTxt()
    {
        // Rebuilt from translated pieces so the Translator callback set in Start can refresh both
        // lines on a language change.
        foundTxt.text = itemsRemaining + " " + Localisation.translate("Items found");

        getSecondsTxt.text = Localisation.translate("Get ") + conf.gameOverTimeOutSecondsBonus.ToString() +
                             Localisation.translate(" more seconds.");
    }

    private void PlayShine()
    {
    }

    private void ShowAvatar()
    {
        avatar = Instantiate(avatarGFX, transform).GetComponent<RectTransform>();
        DisplayUtils.uniformResizeDeltaHeight(avatar, hei * 0.6f);
        // Starts below by a fifth of its height and slides in on x from one width off to the left.
        avatar.position = new Vector3(0, -avatar.rect.height * 0.2f);
        avatar.DOMoveX(avatar.position.x, 0.6f)
            .From(-avatar.rect.width)
            .SetEase(Ease.OutBack)
            .SetDelay(.6f).OnStart(() => am.playSFX2(AudioManager.SFX2.AVATAR_SWOOSH, 0));
    }

    private void watchAd()
    {
        action = WATCH;
    }

    private void buyMoreTime()
    {
        // Without enough coins nothing is spent and the panel stays open.
        if (gameSo.GameCoins < conf.costOfTimeExtension)
        {
            getSecondsTxt.text = "NOT NOUGH COINS. WILL TRANSITION TO PURCHASE OPTIONS.. WHEN DESIGNED";
            return;
        }

        gameSo.GameCoins -= conf.costOfTimeExtension;
        action = BUY;
        // Buttons lock at once so a second tap cannot charge twice during the 1 s wait before the
        // outro.
        leaveBtn.interactable = buyBtn.interactable = watchBtn.interactable = false;
        DOVirtual.DelayedCall(1, AnimateOut);
    }


    private void AnimateOut()
    {
        // Repeated here because leave reaches this method directly, without the lock in
        // buyMoreTime.
        leaveBtn.interactable = buyBtn.interactable = watchBtn.interactable = false;
        am.playClick();
        am.playSFX2(AudioManager.SFX2.AVATAR_SWOOSH, 0);
        am.playPanelSFX(AudioManager.PANELS.TIME_OUT_END);
        hud
            .DOLocalMoveY(hud.localPosition.y + hud.rect.height, 0.6f)
            .SetEase(Ease.OutQuad);

        // ShowAvatar creates avatar only after the scale-in ends, so leaving earlier finds it null
        // here and has no avatar to move out.
        if (avatar != null)
            avatar.DOMoveX(-avatar.rect.width, .4f).SetEase(Ease.InBack)
                .OnComplete(() => { avatar.gameObject.SetActive(false); });

        Button[] btns = new Button[] {leaveBtn, buyBtn, watchBtn};
        for (int i = 0; i < btns.Length; i++)
        {
            Button btn = btns[i];
            // Staggered at 0.2, 0.3 and 0.4 s so the buttons shrink one after another.
            btn.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).SetDelay(0.2f + i * 0.1f)
                .OnComplete(() =>
                {
                    btn.gameObject.SetActive(false);
                });
        }

        // The panel shrinks at 0.8 s and the blur starts fading at 1 s, so onClose fires about 1.4
        // s after the outro starts.
        gameObject.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).SetDelay(0.8f);
        bluredBgIMG.DOFade(0, 0.4f).SetEase(Ease.OutQuad).SetDelay(1f).OnComplete(() =>
        {
            // onClose must be set or this throws.
            onClose.Invoke(action);
            blurScript.destroyBlurredBG();
            Destroy(gameObject);
        });

    }

    private void leave()
    {
        action = LEAVE;
        AnimateOut();
    }
}
