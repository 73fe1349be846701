/*
 * Keeps one IAPWrapper alive across scene loads and exposes it through Instance; the first to wake
 * claims the slot and later duplicates destroy themselves. The purchase entry points log the
 * requested power-up or time purchase.
 */
using UnityEngine;

public class IAPWrapper : MonoBehaviour
{
    private static IAPWrapper _instance;

    public static IAPWrapper Instance
    {
        get
        {
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
            // init runs only for the instance that is kept.
            init();
        }
        else Destroy(this.gameObject);
    }
    public void buyPowerUp(PowerUpType powerupType)
    {
        Debug.Log("IAPWrapper | buyPowerUp called " + powerupType);
    }

    public void buyMoreTime()
    {
        Debug.Log("IAPWrapper | buy more time called");
    }

    private void init()
    {
    }
}
