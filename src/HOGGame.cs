/*
 * Runs one hidden-object level. Start copies the level and play mode from the shared GameSO and
 * sizes the play area between the header and the bottom panel. It then loads the level's JSON
 * descriptor from Resources, shuffles the items, builds the background, item and foreground
 * images, and hands the items to the guess panel. Item clicks arrive through onSceneItemClicked,
 * which records a hit in objFound. Update treats any other mouse release inside the play area as a
 * miss and draws a penalty cross. Level completion and time-out come back as callbacks from the
 * guess panel, timer and UI manager, and end in scene loads.
 */
using DanielLochner.Assets.SimpleZoom;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using utils;
using vo;

public class HOGGame : MonoBehaviour {
    [NonSerialized] PlayMode playMode;
    /// <summary>
    /// Any value other than -1 overrides the level from GameSO; the MaxLevels wrap in Start still
    /// applies afterwards.
    /// </summary>
    [SerializeField] private int forceLevel = -1;
    [SerializeField] private RawImage gameBackground;
    [SerializeField] private RectTransform HOGCanvas;
    [SerializeField] private GameObject bottomPanelGFX;
    [SerializeField] private GameObject zoom;
    [SerializeField] private GameObject playArea;
    [SerializeField] private GameObject viewport;
    [SerializeField] private RawImage hogSceneImage;
    [SerializeField] private RawImage fgImg;
    private string sceneDescriptorFilename = "psd-data";
    private int currentLevel = 0;
    [SerializeField] private int MaxLevels;
    [SerializeField] private TextMeshProUGUI mouseCursorGFX;
    [SerializeField] private RawImage redCircleGFX;
    [SerializeField] RawImage hogVideoLevel;
    [SerializeField] GameObject HeaderGFX;
    [SerializeField] GameObject BonusPanel;
    [SerializeField] GameSO game_so;
    /// <summary>
    /// Static reference, set in Awake to the most recently awoken instance.
    /// </summary>
    public static HOGGame HOGGAME;
    HOGSceneVO sceneData;
    HogSceneItemVO[] items_arr;
    string currentFolder;
    Rect[] itemRects_arr;
    RawImage[] sceneItemsImg_arr;
    GuessItemsPanel guessItemsPanel;
    int screenWid;
    IAPWrapper iapWrapper;
    Vector2 size;
    int _hei;
    float _scale;
    RectTransform playTransform;
    float headerHei;
    Vector2 availableArea;
    int scoreIncrement;
    int guessItemIndexOffset;
    int numOfGuessSets;
    SimpleZoom simpleZoom;
    Rect playAreaRect;
    /// <summary>
    /// Set by an item click and cleared by showPenaltyCross. The item click must be handled before
    /// Update sees the same mouse release, or a hit is also drawn as a miss.
    /// </summary>
    bool objFound;
    Vector3 originalScale;
    /// <summary>
    /// Counts misses since the last time penalty; reset in initCross and after each penalty.
    /// </summary>
    int numWrongClicks;
    public UIManager uiManager;
    HOGVideoPlayer videoPlayer;
    MultiTouchScrollRect multiTouchScrollRect;
    BonusBar bonusBar;
    AudioManager am;
    vo.ConfigVO conf;
    TimeDisplay timeDisplay;
    BlurredBG blurredBg;
    Tweener redCircleTween;

    GameManager game;

    void Awake()
    {
       Application.targetFrameRate = 60;
       HOGGAME = this;
       game = GameManager.Instance;
    }

    void Start() {
        Conf conf_cls = Conf.Instance;
        // When the scene is opened without passing through the start scene, the default config is
        // loaded so conf is still filled.
        if (!conf_cls.viaStartScene) conf_cls.loadDefaultConfig();
        conf = conf_cls.config;

        currentLevel = game_so.currentLevel;

        guessItemsPanel = bottomPanelGFX.GetComponentInChildren<GuessItemsPanel>();
        bonusBar = BonusPanel.GetComponent<BonusBar>();

        guessItemIndexOffset = 0;
        iapWrapper = IAPWrapper.Instance;

        timeDisplay = HeaderGFX.transform.Find("TimeDisplay").GetComponent<TimeDisplay>();

        if (forceLevel != -1)
        {
            currentLevel = forceLevel;
        }
        // Example: with MaxLevels 4, a level of 4 or more wraps to 0, and PlayerPrefs is reset to
        // match.
        if (currentLevel >= MaxLevels)
        {
            currentLevel = 0;
            PlayerPrefs.SetInt(Consts.CURRENT_LEVEL, 0);
        }

        screenWid = Screen.width;

        playMode = game_so.playMode;

        // A play mode outside these three cases leaves scoreIncrement at 0, so hits would award
        // nothing.
        switch (playMode) {
            case PlayMode.NORMAL:
                scoreIncrement = conf.normalScoreIncrement;
                break;

            case PlayMode.SHADOW:
                scoreIncrement = conf.shadowScoreIncrement;
                break;

            case PlayMode.TEXT:
                scoreIncrement = conf.textScoreIncrement;
                break;
        }

        // Order matters: fitPlayArea sets playTransform, which renderBackground (reached from
        // LoadSceneJSONFile) uses to scale the background. initCross needs screenWid, which is set
        // above.
        fitPlayArea();
        LoadSceneJSONFile();
        initCross();

        videoPlayer = hogVideoLevel.GetComponent<HOGVideoPlayer>();
        uiManager = FindObjectOfType<UIManager>();
        DOTween.Init(true, true, LogBehaviour.ErrorsOnly);

        am = AudioManager.Instance;

        // Level indices without a case start no music.
        switch (currentLevel) {
            case 0:
                am.playMusic(AudioManager.MUSIC.TRACK1, 0);
                break;

            case 1:
                am.playMusic(AudioManager.MUSIC.TRACK2, 0);
                break;

            case 2:
                am.playMusic(AudioManager.MUSIC.TRACK3, 0);
                break;

            case 3:
                am.playMusic(AudioManager.MUSIC.TRACK4, 0);
                break;
        }

        blurredBg = HOGCanvas.GetComponent<BlurredBG>();

        timeDisplay.TimeOutEvent.AddListener(onTimeOut);
        // The run score restarts at zero on every load of this scene, including retries and level
        // advances.
        game_so.gameScore = 0;
    }

    void onTimeOut() {
        uiManager.ShowTimeOutGameOver(onTimeOutPopUpClosed);
    }

    /// <summary>
    /// BUY extends the timer and LEAVE reloads scene 1. Any other action does neither, but the
    /// popup flag is always cleared so that Update resumes miss detection.
    /// </summary>
    void onTimeOutPopUpClosed(string action) {
        if (action == TimeOutPanel.BUY) {
            timeDisplay.addTimeExtension();
        } else
        if (action == TimeOutPanel.LEAVE) {
            SceneManager.LoadScene(1);
        }
        uiManager.showingPopUp = false;
        Debug.Log("2| showingPopUp = false");
    }

    /// <summary>
    /// Stops any looping sound, such as one started by a power-up, when the scene is torn down.
    /// </summary>
    void OnDestroy() {
        am.stopSFXLoop();
    }

    void onBannerAnimComplete() {
        Debug.Log("Banner anim complete");
    }

    /// <summary>
    /// The cross and circle are activated but left fully transparent until showPenaltyCross fades
    /// them. Sizes follow screen width: on a 1080-pixel-wide screen the cross font is 64.8 and the
    /// circle is 173 pixels square (1080 * 0.16 = 172.8, rounded).
    /// </summary>
    void initCross() {
        // game cross
        mouseCursorGFX.gameObject.SetActive(true);
        mouseCursorGFX.alpha = 0;
        mouseCursorGFX.fontSize = screenWid * 0.06f;

        // red circle
        redCircleGFX.gameObject.SetActive(true);
        Color col = redCircleGFX.color;
        col.a = 0;
        redCircleGFX.color = col;
        int circle_sz = Mathf.RoundToInt(screenWid * 0.16f);
        (redCircleGFX.transform as RectTransform).sizeDelta = new Vector2(circle_sz, circle_sz);

        numWrongClicks = 0;
    }

    void LoadSceneJSONFile() {
        // The path is relative to a Resources folder; for example, level 2 reads
        // HOGLevels/2/psd-data.
        currentFolder = "HOGLevels/" + currentLevel;
        TextAsset jsonTextFile = Resources.Load(currentFolder + "/" + sceneDescriptorFilename, typeof(TextAsset)) as TextAsset;

        // A missing descriptor is only logged, and no items or background are built.
        if (jsonTextFile == null)
        {
            Debug.LogError("Scene JSON could not be found");
        }
        else
        {
            sceneData = JsonUtility.FromJson<HOGSceneVO>(jsonTextFile.text);
            items_arr = sceneData.layers;

            // Each item draws one random key and the items are sorted by those keys, so item order
            // and guess-panel order change each load.
            Array.Sort(Array.ConvertAll(items_arr, RandomSort), items_arr);

            HogSceneItemVO backgroundVO = null;
            bool backgroundDefined = false;
            int numItems = 0;
            List<HogSceneItemVO> fg_items_arr = new List<HogSceneItemVO>();

            // Background-type layers are split in two. The one named Background_back becomes the
            // base texture and the others become foreground overlays. Every other type counts as a
            // findable item.
            foreach (HogSceneItemVO item in items_arr) {
                if(item.type == Consts.BACKGROUND_TYPE) {
                    if(item.name == "Background_back")
                    {
                        backgroundVO = item;
                        backgroundDefined = true;
                    } else {
                        fg_items_arr.Add(item);
                    }
                } else {
                    numItems++;
                }
            }

            // remove background items entry
            HogSceneItemVO[] newItems_arr = new HogSceneItemVO[numItems];
            int idx = 0;

            // The second pass copies only non-background items and keeps the shuffled order. An
            // item's index here therefore matches its slot in sceneItemsImg_arr and the index
            // stored on its HogSceneImg.
            for(int i = 0; i < items_arr.Length; i++) {
                HogSceneItemVO item = items_arr[i];

                if (item.type != Consts.BACKGROUND_TYPE) {
                    newItems_arr[idx] = item;
                    idx++;
                }
            }

            items_arr = newItems_arr;

            sceneItemsImg_arr = new RawImage[items_arr.Length];

            // Creates the base texture, then the item images (filling sceneItemsImg_arr), then the
            // foreground layers. Later siblings draw on top, so foreground images cover items.
            renderBackground(backgroundVO, fg_items_arr);

            if (backgroundDefined == false)
            {
                Debug.LogError("BACKGROUND COULD NOT BE FOUND!!");
            }

            // push HOG items data to the guess panel
            guessItemsPanel.initGuessItems(items_arr, sceneItemsImg_arr, currentFolder, playMode);
            guessItemsPanel.onLevelComplete = showLevelComplete; // callback for level completion
        }
    }
    /// <summary>
    /// Ignored once nothing is left to guess. The award is the mode's increment times the bonus
    /// multiplier; for example, increment 100 with multiplier 2 gives 200. The guess panel decides
    /// whether idx is correct, and only then is the award added to gameScore. The bonus bar is told
    /// about every click, hit or not.
    /// </summary>
    public void onSceneItemClicked(int idx) {
        if (guessItemsPanel.itemsLeft2Guess == 0) return;

        int inc = scoreIncrement * bonusBar.scoreMultiplier;
        objFound = guessItemsPanel.determineCorrectGuess(idx, inc);
        bonusBar.onSceneItemFound();
        if (objFound) {
            game_so.gameScore += inc;
        }
    }

    void showLevelComplete()
    {
        uiManager.showLevelCompletePanel(afterLevelIsComplete);

    }

    /// <summary>
    /// PLAY advances the level only when levelPoints reaches the config threshold; otherwise the
    /// same level is replayed. Either way the play-mode panel then leads to reloadGame, and the new
    /// scene's Start reads the level from GameSO. HOME loads scene 0.
    /// </summary>
    void afterLevelIsComplete(string action) {
        if (action == LevelCompletePanel.PLAY) {
            // Points that reach the threshold go on to the next level, as the panel says.
            if (game_so.levelPoints >= conf.pointsToReachNextLevel) {
                game_so.currentLevel = currentLevel + 1;
                game.ResetGameSOForLevelStart();
            }
            uiManager.ShowPlayModePanel(reloadGame);
        } else if (action == LevelCompletePanel.HOME) {
            SceneManager.LoadScene(0);
        }
    }

    public void reloadGame() {
        SceneManager.LoadScene(1); // reload the game
    }

    // Update is called once per frame
    void Update()
    {
        // A left-button release counts only when no popup or flashlight is showing, it falls
        // inside playAreaRect, and the scroll rect is not mid-drag, so panning never draws a
        // penalty.
        if (Input.GetMouseButtonUp(0) && !uiManager.showingPopUp && !uiManager.showinFlashLight) {
            if (playAreaRect.Contains(Input.mousePosition)) {
                if (!multiTouchScrollRect.doingDragGesture) {
                    showPenaltyCross(Input.mousePosition);
                }
            }
        }
    }

    /// <summary>
    /// objFound is cleared on every call, hit or miss, so each release is judged on its own.
    /// </summary>
    void showPenaltyCross(Vector3 pos) {
        if(objFound == false && guessItemsPanel.itemsLeft2Guess != 0) {
            mouseCursorGFX.transform.position = pos;
            mouseCursorGFX.transform.rotation = Quaternion.identity;
            mouseCursorGFX.transform.DOPunchRotation(new Vector3(0, 0, 45), 0.9f, 4, 0.8f);
            mouseCursorGFX.DOFade(0, 0.9f).From(1);

            redCircleGFX.transform.position = pos;
            redCircleGFX.DOFade(0, 0.9f).From(1);
            redCircleGFX.transform.localScale = Vector3.one;

            // The previous punch-scale tween is rewound first, so a quick second miss does not
            // start from a scale the last tween left enlarged.
            if (redCircleTween != null) redCircleTween.Rewind(true);
            redCircleTween = redCircleGFX.transform.DOPunchScale(redCircleGFX.transform.localScale, 0.9f, 4, 0.7f);

            numWrongClicks++;
            // The penalty fires on the click after the threshold: with a threshold of 3, the
            // fourth miss triggers it and the count restarts at 0.
            if(numWrongClicks > conf.timePenaltyClickTreshold) {
                uiManager.showTimePenalty(pos);
                numWrongClicks = 0;
            }
        }
        objFound = false;
    }

    void loadGameOver()
    {
        SceneManager.LoadScene(2);
    }

    /// <summary>
    /// Sizes the play area to the screen minus the header and bottom panel. On a 1920-high screen
    /// with a 200 header and a 300 bottom panel, the area is screen width by 1420, and the zoom
    /// anchors sit at 1 - 200/1920 ≈ 0.896.
    /// </summary>
    void fitPlayArea()
    {
        RectTransform headerTransform = HeaderGFX.GetComponent<RectTransform>();
        headerHei = headerTransform.rect.height;

        playTransform = playArea.GetComponent<RectTransform>();
        float _y = Screen.height - headerHei;
        playTransform.anchoredPosition = Vector2.zero;
        playTransform.position = new Vector3(0,_y);

        // fit the zoom area
        RectTransform bottomPanelRT = bottomPanelGFX.GetComponent<RectTransform>();
        float height = Screen.height - (headerHei + bottomPanelRT.rect.height);
        availableArea = new Vector2(Screen.width, height);

        playTransform.sizeDelta = availableArea;

        RectTransform zoomTransform = zoom.GetComponent<RectTransform>();
        float anchVertPos = 1.0f - (headerHei/Screen.height);
        zoomTransform.anchorMin = new Vector2(0, anchVertPos);
        zoomTransform.anchorMax = new Vector2(0, anchVertPos);
        zoomTransform.sizeDelta = availableArea;
        zoomTransform.position = playTransform.position;

        // playAreaRect takes the zoom rect's size, but its y becomes the bottom panel height, so
        // Update's hit test covers the band above the bottom panel in screen pixels.
        playAreaRect = zoomTransform.rect;
        playAreaRect.y = bottomPanelRT.rect.height;

        RectTransform viewportTransform = viewport.GetComponent<RectTransform>();
        viewportTransform.sizeDelta = availableArea;
    }

    void renderBackground(HogSceneItemVO bgItem, List<HogSceneItemVO> fgItems_arr)
    {
        Vector2 bgImgSize = new Vector2(bgItem.width, bgItem.height);
        RectTransform bgTransf = gameBackground.GetComponent<RectTransform>();

        LoadBackgroundTexture(bgItem);

        addSceneItems();

        // BG FOREGROUND LAYERS!!
        if (fgItems_arr != null)
        {
            for (int i = 0; i < fgItems_arr.Count; i++)
            {
                addSceneItem(fgItems_arr[i]);
            }
        }

        // All item and foreground images are children of gameBackground, so this one scale fits
        // them along with the background.
        _scale = DisplayUtils.getResizeToFitRatio(bgTransf, playTransform, false);
        bgTransf.transform.localScale = new Vector2(_scale, _scale);
        
        bgTransf.pivot = new Vector2(0.5f, 0.5f);

        MultiTouchScrollRect scrollRect = zoom.GetComponent<MultiTouchScrollRect>();
        scrollRect.content = bgTransf;

        // Setup runs only after the content is assigned and scaled, and originalScale records the
        // content scale at that point.
        simpleZoom = zoom.GetComponent<SimpleZoom>();
        simpleZoom.Setup();
        originalScale = simpleZoom.Content.localScale;

        multiTouchScrollRect = zoom.GetComponent<MultiTouchScrollRect>();
    }

    void addSceneItems() {
        for (int i = 0; i < items_arr.Length; i++)
        {
            sceneItemsImg_arr[i] = addSceneItem(items_arr[i], i);
        }
    }

    /// <summary>
    /// idx defaults to -1 for foreground layers, which get no click handler. The descriptor's y is
    /// negated, so larger y values place an image lower.
    /// </summary>
    RawImage addSceneItem(HogSceneItemVO item, int idx = -1) {
        RawImage img = LoadImage(StringUtils.remExt(item.source), item.type != Consts.BACKGROUND_TYPE);
        img.name = item.name;
        img.transform.SetParent(gameBackground.transform);
        img.transform.localPosition = new Vector3(item.x, -item.y);

        if (item.type != Consts.BACKGROUND_TYPE) {
            HogSceneImg item_img = img.GetComponent<HogSceneImg>();
            item_img.index = idx;
            item_img.game = this;
        }

        return img;
    }

    void LoadBackgroundTexture(HogSceneItemVO bgItem)
    {
        // load BACKGROUND
        string id = currentFolder + "/" + StringUtils.remExt(bgItem.source);
        Texture2D newTexture2d = Resources.Load<Texture2D>(id);
        RawImage rawImage = gameBackground.GetComponent<RawImage>();
        rawImage.texture = newTexture2d;
        // SetNativeSize gives the background rect the texture's pixel size before renderBackground
        // scales it to fit.
        rawImage.SetNativeSize();
    }

    /// <summary>
    /// The item is ignored; each call returns a fresh random key in [0, 1] for the shuffle in
    /// LoadSceneJSONFile.
    /// </summary>
    float RandomSort(HogSceneItemVO item)
    {
        return UnityEngine.Random.Range(0f, 1f);
    }

    RawImage LoadImage(string texID, bool clickable = true)
    {
        string id = currentFolder + "/" + texID;
        Texture2D newTexture2d = Resources.Load<Texture2D>(id);

        RawImage rawImage;
        // Clickable images use the hogSceneImage prefab, which addSceneItem expects to carry a
        // HogSceneImg; foreground layers use fgImg.
        if (clickable)
        {
            rawImage = Instantiate(hogSceneImage, transform.position, transform.rotation, gameBackground.transform);
        }
        else
        {
            rawImage = Instantiate(fgImg, transform.position, transform.rotation, gameBackground.transform);
        }

        rawImage.texture = newTexture2d;
        rawImage.SetNativeSize();
        RectTransform rt = rawImage.GetComponent<RectTransform>();
        // addSceneItem sets localPosition right after this call, replacing this position.
        rt.anchoredPosition = Vector2.left;

        return rawImage;
    }
}
