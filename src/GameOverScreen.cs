/*
 * Shows the saved score and play mode after a round, lets the player cycle the play mode, and
 * reloads scene 1 on either the same level or the next one. Start reads the level, score and mode
 * from PlayerPrefs, with fallbacks when a key is missing. Before loading, the buttons write the
 * chosen level and mode to both PlayerPrefs and the shared GameSO asset, which the game scene
 * reads.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour
{
    public TextMeshProUGUI score_txt;
    public TextMeshProUGUI btn_txt;
    public Button nextLevelBtn;
    [SerializeField] private GameSO gameSo;
    int currentLevel;
    int score;
    int playMode;
    AudioManager am;

    // Start is called before the first frame update
    void Start()
    {
        currentLevel = PlayerPrefs.HasKey(Consts.CURRENT_LEVEL) ? PlayerPrefs.GetInt(Consts.CURRENT_LEVEL) : 0;
        score = PlayerPrefs.HasKey(Consts.SCORE) ? PlayerPrefs.GetInt(Consts.SCORE) : 10000;
        score_txt.text = score.ToString();

        if (PlayerPrefs.HasKey(Consts.PLAY_MODE))
        {
            playMode = PlayerPrefs.GetInt(Consts.PLAY_MODE);
        } else
        {
            playMode = Consts.PLAY_MODE_NORMAL;
        }

        showPlayMode(playMode);
        // Disabling the Button component on level index 3 stops it from reacting to clicks.
        if (currentLevel == 3) nextLevelBtn.enabled = false;

        am = AudioManager.Instance;
        am.playMusic(AudioManager.MUSIC.MENU2, 0);
    }

    public void TogglPlayMode()
    {
        playMode++;
        // The mode steps up by one and resets to PLAY_MODE_NORMAL on reaching 3, then is saved so
        // the next Start shows it.
        if (playMode == 3) playMode = Consts.PLAY_MODE_NORMAL;
        showPlayMode(playMode);
        PlayerPrefs.SetInt(Consts.PLAY_MODE, playMode);
    }

    void showPlayMode(int pMode)
    {
        switch (pMode)
        {
            case Consts.PLAY_MODE_NORMAL:
                btn_txt.text = "Play Mode: Normal";
                break;

            case Consts.PLAY_MODE_SILHOUETTE:
                btn_txt.text = "Play Mode: Silhouette";
                break;

            case Consts.PLAY_MODE_TEXT:
                btn_txt.text = "Play Mode: Text";
                break;
        }
    }

    public void onNextLevelPressed()
    {
        PlayerPrefs.SetInt(Consts.CURRENT_LEVEL, currentLevel+1);
        gameSo.currentLevel = currentLevel+1;
        loadHOGGame();
    }

    void loadHOGGame()
    {
        // The int mode is cast directly to PlayMode, so the PlayerPrefs values must match the enum
        // values.
        gameSo.playMode = (PlayMode)playMode;
        SceneManager.LoadScene(1);
    }

    public void onTryAgainPressed()
    {
        PlayerPrefs.SetInt(Consts.CURRENT_LEVEL, currentLevel);
        gameSo.currentLevel = currentLevel;
        loadHOGGame();
    }

    public void onQuitButtonPressed()
    {
        Application.Quit();
    }

}
