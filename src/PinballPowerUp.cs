/*
 * Shakes the background for the configured pinball duration while the guess items, moved into a
 * temporary sibling, stay still. When the shake completes, the items return to the background,
 * scrolling is clamped again and power actions are re-enabled.
 */
using System.Collections;
using DanielLochner.Assets.SimpleZoom;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using vo;

public class PinballPowerUp : IPowerUp
{
    public PinballPowerUp(UIManager ui, RawImage backImg, RectTransform simpleZoom_tx, Hashtable items_arr)
    {
        AudioManager.Instance.playPowerSFX(AudioManager.PW_SFX.PINBALL);

        MultiTouchScrollRect scrollRect = simpleZoom_tx.GetComponent<MultiTouchScrollRect>();
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        // Strength scales with screen size: 1920×1080 gives 3.84 by 1.08 pixels.
        float shakeX = Screen.width * 0.002f;
        float shakeY = Screen.height * 0.001f;
        Transform btx = backImg.transform;
        
        Transform tempGO = new GameObject("tempGO").transform;
        tempGO.SetParent(btx.transform.parent);

        foreach (GuessPanelItemVO item in items_arr.Values)
        {
            item.sceneItemImg.gameObject.transform.SetParent(tempGO.transform);
        }
        
        // Six vibrations, randomness 40, snapping to whole pixels and no fade-out; the completion
        // callback undoes the setup above.
        btx.DOShakePosition(Conf.Instance.config.pinballPowerUpDuration, new Vector3(shakeX, shakeY), 6, 40, true, false)
            .OnComplete((() =>
            {
                scrollRect.movementType = ScrollRect.MovementType.Clamped;
                
                
                 
                foreach (GuessPanelItemVO item in items_arr.Values)
                {
                    Transform t = item.sceneItemImg.gameObject.transform;
                    t.SetParent(backImg.transform);
                    // First sibling puts items beneath the background's other children.
                    t.SetAsFirstSibling();
                }

                Object.Destroy(tempGO.gameObject);
                ui.powerActionEnabled = true;
            }));
    }


    public void stop()
    {
    }
}
