/// <summary>
/// Play modes; the values match Consts.PLAY_MODE_*.
/// </summary>
public enum PlayMode
{
    NORMAL = 0,
    SHADOW = 1,
    TEXT = 2
}
