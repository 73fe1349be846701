/*
 * Entry menu that starts the menu music, marks the config as reached through this scene and starts
 * loading its settings. The mode buttons stay hidden behind a loading text until the config
 * reports it has loaded. Each button stores its play mode in the shared GameSO, stops the music
 * and loads scene 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    AudioManager am;
    Conf conf;
    [SerializeField] private GameSO gameSo;
    public GameObject ButtonPanel;
    public TextMeshProUGUI loading_txt;
    // Start is called before the first frame update
    void Start()
    {
        am = AudioManager.Instance;
        am.playMusic(AudioManager.MUSIC.MENU1, 0);

        conf = Conf.Instance;
	    conf.viaStartScene = true;
	    conf.initSettings();

        if (conf.configLoaded) {
            ButtonPanel.gameObject.SetActive(true);
            loading_txt.gameObject.SetActive(false);
        } else {
            ButtonPanel.gameObject.SetActive(false);
            loading_txt.gameObject.SetActive(true);
            conf.onConfigLoaded = onConfigLoaded;
        }

        // The saved level is reset to 0 on every visit to this scene.
        PlayerPrefs.SetInt(Consts.CURRENT_LEVEL, 0);
    }

    void onConfigLoaded() {
        loading_txt.gameObject.SetActive(false);
        ButtonPanel.gameObject.SetActive(true);
    }

    public void startNormal()
    {
        gameSo.playMode = PlayMode.NORMAL;

        LoadHOGScene();
    }

    public void startSilhouette()
    {
        gameSo.playMode = PlayMode.SHADOW;

        LoadHOGScene();
    }

    public void startText()
    {
        gameSo.playMode = PlayMode.TEXT;

        LoadHOGScene();
    }

    void LoadHOGScene()
    {
        am.stopMusic();
        SceneManager.LoadScene(1);
    }
}
