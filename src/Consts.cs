/// <summary>
/// Gathers shared constants: string keys for level, score, background, volume, play mode and config
/// mode, integer play-mode codes, string config-mode codes, and the config file name.
/// </summary>
public class Consts {
    public const string CURRENT_LEVEL = "currentLevel";
    public const string SCORE = "score";
    public const string GAME_SCORE = "gameScore";
    public const string BACKGROUND_TYPE = "background";
    public const string MUSIC_VOLUME = "musicVolume";
    public const string SFX_VOLUME = "sfxVolume";

    public const string PLAY_MODE = "playMode";
    /// <summary>
    /// Play-mode codes are ints from 0 to 2, while the config modes below are strings.
    /// </summary>
    public const int PLAY_MODE_NORMAL = 0;
    public const int PLAY_MODE_SILHOUETTE = 1;
    public const int PLAY_MODE_TEXT = 2;

    public const string CONFIG_MODE = "configMode";
    public const string CONFIG_MODE_RANDOM = "RANDOM";
    public const string CONFIG_MODE_A = "A";
    public const string CONFIG_MODE_B = "B";
    public const string CONFIG_MODE_C = "C";
    public const string CONFIG_MODE_D = "D";
    public const string CONFIG_MODE_E = "E";
    public const string CONFIG_MODE_F = "F";
    public const string CONFIG_MODE_G = "G";
    /// <summary>
    /// The default refers to CONFIG_MODE_A, so it equals "A", not RANDOM.
    /// </summary>
    public const string CONFIG_MODE_DEFAULT = CONFIG_MODE_A;

    public const string CONFIG_FILE_NAME = "config.json";
}
