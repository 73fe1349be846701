/*
 * Turns one button into a selector for a fixed PlayMode: Start labels it with that mode's point
 * rate and hooks up the click, and a click stores the mode in the shared GameSO and invokes
 * onPlayModeChange.
 */
using UnityEngine;
using TheraBytes.BetterUi;
using TMPro;
using DG.Tweening;
using System;


public class PlayModeSelectorButton : MonoBehaviour
{
    private const int BRIGHTNESS = 2;

    [SerializeField] private PlayMode playMode;
    [SerializeField] private TextMeshProUGUI modeTxt;
    [SerializeField] private TextMeshProUGUI pointsTxt;
    [SerializeField] private GameSO gameSo;
    [SerializeField] private BetterImage bgFill;
    [SerializeField] private BetterImage iconIMG;
    /// <summary>
    /// Must be assigned before the button is clicked, since SetPlayMode invokes it without a null
    /// check.
    /// </summary>
    [NonSerialized] public Action onPlayModeChange;
    private AudioManager am;
    void Start()
    {
        am = AudioManager.Instance;
        // Modes not listed keep both the mode text and the icon.
        switch (playMode)
        {
            case PlayMode.NORMAL:
                Destroy(modeTxt.gameObject);
                pointsTxt.text = "1x Points";
                break;
            case PlayMode.SHADOW:
                Destroy(modeTxt.gameObject);
                // The shadow icon gets the same material property set to 0.
                iconIMG.SetMaterialProperty(BRIGHTNESS, 0);
                pointsTxt.text = "2x Points";
                break;
            case PlayMode.TEXT:
                Destroy(iconIMG.gameObject);
                pointsTxt.text = "1.5x Points";
                break;
        }
        UpdateBackground();
        UnityEngine.UI.Button btn = transform.GetComponent<UnityEngine.UI.Button>();
        btn.onClick.AddListener(() => SetPlayMode());
    }
    public void UpdateBackground()
    {
        // Brightness is set to 1 when this mode is selected and 16 otherwise.
        if (gameSo.playMode == playMode) bgFill.SetMaterialProperty(BRIGHTNESS, 1);
        else bgFill.SetMaterialProperty(BRIGHTNESS, 16);

    }
    private void SetPlayMode()
    {
        am.playClick(AudioManager.CLICKS.FLASH_LIGHT_OFF);
        gameSo.playMode = playMode;
        onPlayModeChange.Invoke();
    }
}
