/*
 * Shows a settings panel over a captured image of the HOGCanvas. Start captures the canvas, spawns
 * a RawImage backdrop that shows the capture, fades it in and parents the panel under it, then
 * pops the panel graphics in after a short delay. Sliders pass volume changes to the shared
 * AudioManager, and toggles store the chosen config mode in PlayerPrefs. Clicking the backdrop
 * closes the panel: the graphics shrink and the backdrop fades, then the capture is released,
 * closeEvent fires and the backdrop is destroyed.
 */
using Coffee.UIExtensions;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    public GameObject SFXSlider;

    public GameObject MusicSlider;

    public RawImage ImgFrefab;

    private UIEffectCapturedImage capturedImage;

    private RawImage blurredImage;

    private RectTransform HOGCanvas;

    private AudioManager am;

    private Transform settingsGfx;

    public UnityEvent closeEvent; // set in inspector

    private ToggleGroup configMode_grp;
    /// <summary>
    /// Each toggle's GameObject name is the config mode value saved to PlayerPrefs.
    /// </summary>
    public Toggle[] configModeGroup;

    private void Awake() { }

    private void Start()
    {
        this.HOGCanvas = Camera.main.transform.Find("HOGCanvas") as RectTransform; // Canvas always called HOGCanvas
        this.am = AudioManager.Instance;
        settingsGfx = transform.Find("SettingsBgGFX");
        // Stays hidden until the delayed call at 0.25 seconds shows it and scales it up.
        settingsGfx.gameObject.active = false;

        this.capturedImage = HOGCanvas.GetComponent<UIEffectCapturedImage>();
        this.capturedImage.Capture();
        this.blurredImage = Instantiate(ImgFrefab, transform.position, new Quaternion());

        this.blurredImage.transform.SetParent(HOGCanvas.transform);
        this.blurredImage.texture = this.capturedImage.capturedTexture;

        (this.blurredImage.transform as RectTransform).Zero();

        this.blurredImage.DOFade(1f, 0.6f).SetEase(Ease.OutQuad).From(0f);

        // The backdrop prefab must carry a Button, since clicking it is how the panel closes.
        Button button = this.blurredImage.GetComponent<Button>();
        button.onClick.AddListener(this.closeSettingsPanel);

        this.am.playClick();

        Slider sfxSlider = SFXSlider.GetComponent<Slider>();
        sfxSlider.onValueChanged.AddListener(this.setSFXVolume);
        // The listener is attached first, so setting the value can fire it and send the stored
        // volume back to the AudioManager.
        sfxSlider.value = this.am.sfxVolume;

        Slider musicSlider = MusicSlider.GetComponent<Slider>();
        musicSlider.onValueChanged.AddListener(this.setMusicVolume);
        musicSlider.value = this.am.musicVolume;

        // Parenting the panel under the backdrop means that destroying the backdrop on close
        // removes this panel too.
        this.transform.SetParent(this.blurredImage.transform);

        (this.transform as RectTransform).Zero();

        if (closeEvent == null)
            closeEvent = new UnityEvent();

        DOVirtual.DelayedCall(0.25f, () => {
            settingsGfx.gameObject.active = true;
            settingsGfx.transform
                .DOScale(Vector3.one, 0.2f)
                .From(new Vector3(0.5f, 0.5f))
                .SetEase(Ease.OutBack);
        });

        string cMode = Consts.CONFIG_MODE_DEFAULT;
        if (PlayerPrefs.HasKey(Consts.CONFIG_MODE))
        {
            cMode = PlayerPrefs.GetString(Consts.CONFIG_MODE);
        }
        // Runs before any listeners are attached, so turning on the saved toggle does not write
        // PlayerPrefs again.
        foreach (Toggle t in configModeGroup) 
        {
            if (t.name == cMode) { t.isOn = true; break; }
        }

        foreach (Toggle toggle in configModeGroup)
        {
            toggle.onValueChanged.AddListener((bool t) => this.setConfigMode(toggle));
        }
    }

    private void setConfigMode(Toggle toggle)
    {
        // Every toggle in the group reports its change, but only the one turned on saves its name,
        // so switching from A to B stores B.
        if (toggle.isOn)
        {
            PlayerPrefs.SetString(Consts.CONFIG_MODE, toggle.name);
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void restart()
    {
        SceneManager.LoadScene(0);
    }

    private void setSFXVolume(float value)
    {
        this.am.setSFXVolume(value);
    }

    private void setMusicVolume(float value)
    {
        this.am.setMusicVolume(value);
    }

    private void closeSettingsPanel()
    {
        this.am.playClick();

        this.settingsGfx
            .DOScale(Vector3.zero, 0.4f)
            .SetEase(Ease.InBack);

        this.blurredImage
            .DOFade(0f, 0.4f)
            .SetEase(Ease.OutQuad)
            .OnComplete(() => {
            // Frees the captured texture before the backdrop that displayed it is destroyed.
            this.capturedImage.Release();
            this.closeEvent.Invoke();
            Destroy(this.blurredImage.gameObject);
        });
    }
}
