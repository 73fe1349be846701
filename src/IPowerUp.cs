/// <summary>
/// A lasting power-up that UIManager can stop.
/// </summary>
public interface IPowerUp
{
    void stop();
}
