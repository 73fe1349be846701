/*
 * Shows the star or coin total from the shared GameSO. Once a second it reads the chosen count,
 * and when it differs from the last value shown, it creates FlashAnimators on bg and ico and
 * rewrites the text.
 */
using UnityEngine;
using TheraBytes.BetterUi;
using TMPro;

public class HUDCounter : MonoBehaviour
{
    private enum CounterType
    {
        STARS,
        COINS
    }

    [SerializeField]
    private GameSO _gameSo;

    [SerializeField]
    private TextMeshProUGUI txt;

    [SerializeField]
    private BetterImage bg;
    [SerializeField]
    private BetterImage ico;
    [SerializeField]
    private CounterType type;

    private int amount = 0;
    private int oldAmount = 0;

    private void Start()
    {
        // Polls at once and then every second; OnDestroy cancels the polling by the same method
        // name.
        InvokeRepeating("checkForChange", 0f, 1f);
    }

    private void checkForChange()
    {
        switch (type)
        {
            case CounterType.STARS:
                amount = _gameSo.GameStars;
                break;
            case CounterType.COINS:
                amount = _gameSo.GameCoins;
                break;
        }

        // oldAmount starts at 0, so a starting count of 0 leaves the text as it was set in the
        // scene.
        if (amount != oldAmount)
        {
            new utils.FlashAnimator(bg);
            new utils.FlashAnimator(ico);
            UpdateTxt();
        }
    }

    private void UpdateTxt()
    {
        // The "#,0" format prints 0 as "0" and adds group separators, so 1234 shows as "1,234".
        txt.text = amount.ToString("#,0");
        oldAmount = amount;
    }

    private void OnDestroy()
    {
        CancelInvoke("checkForChange");
    }
}
