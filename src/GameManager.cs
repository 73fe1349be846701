/*
 * Keeps one persistent game manager. The first instance survives scene loads, loads the
 * translation tables, and zeroes the level, star and coin counts on the shared GameSO asset; later
 * copies destroy themselves. ResetGameSOForLevelStart clears only the per-level score and points.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class GameManager : MonoBehaviour
{

    [SerializeField]
    private GameSO game_so;

    // Singleton instance

    public static GameManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            initialise();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void initialise()
    {
        Debug.Log("GAME MANAGER INITIALISE CALLED???");
        Localisation.init();
        game_so.currentLevel = 0;
        game_so.GameStars = 0;
        game_so.GameCoins = 0;
    }

    public void ResetGameSOForLevelStart()
    {
        game_so.gameScore = 0;
        game_so.levelPoints = 0;
    }

    [Button ("Update translations from Google Docs", ButtonSizes.Large)]
    private void DownloadTranslations()
    {
        StartCoroutine(Localisation.LoadFromGoogleDocs());
    }

}
