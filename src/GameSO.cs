/*
 * ScriptableObject asset holding shared game state (points, score, level, play mode, stars, coins)
 * that other components read and write directly.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "Score", menuName = "ScriptableObjects/Score", order = 1)]
public class GameSO : ScriptableObject
{
    public int levelPoints;
    public int gameScore;
    public int currentLevel;
    public PlayMode playMode;
    public int GameStars;
    public int GameCoins;

    /// <summary>
    /// Odin shows this as an inspector button that zeroes every field and restores NORMAL mode.
    /// </summary>
    [Button(ButtonSizes.Large)]
    private void resetAll()
    {
        this.levelPoints = 0;
        this.gameScore = 0;
        this.currentLevel = 0;
        this.playMode = PlayMode.NORMAL;
        this.GameStars = 0;
        this.GameCoins = 0;
    }
}
