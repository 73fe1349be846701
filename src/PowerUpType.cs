/// <summary>
/// Power-ups; the config names them in lowercase.
/// </summary>
public enum PowerUpType
{
    HINT,
    TIME,
    KEYS,
    XRAY,
    FLASHLIGHT,
    SCANNER,
    PINBALL
}
