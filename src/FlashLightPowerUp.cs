/*
 * Runs a timed flashlight power-up from its constructor. The background is dimmed to 0.3 gray, its
 * child images turn transparent with their UIEffect off, and the guess items move into a temporary
 * sibling object at 0.8 alpha. The mask is centred in the background's parent and a looping sound
 * starts. After the configured duration one delayed call undoes each change, destroys the
 * temporary object and sets power actions enabled again.
 */
using System;
using System.Collections;
using Coffee.UIExtensions;
using DG.Tweening;
using DanielLochner.Assets.SimpleZoom;
using UnityEngine;
using UnityEngine.UI;
using vo;

public class FlashLightPowerUp : IPowerUp
{
    private MultiTouchScrollRect scrollRect;
    private AudioManager am;

    RawImage blackMaskIMG;

    public FlashLightPowerUp(
        UIManager ui
        , RawImage backImg
        , Hashtable items_arr
        , GameObject flashLightMask
    )
    {
        RectTransform bgImage_tx = backImg.transform as RectTransform;

        Color sceneItemsCol = Color.white;
        sceneItemsCol.a = 0;

        Color bgImageCol = Color.gray;
        bgImageCol.a = 1;
        bgImageCol.r = bgImageCol.g = bgImageCol.b = 0.3f;

        backImg.color = bgImageCol;

        Color itemImgCol = Color.white;
        itemImgCol.a = 0.8f;

        // Created before the mask is reparented, so the mask becomes a later sibling and is drawn
        // over the items held here.
        Transform tempGO = new GameObject("tempGO").transform;
        tempGO.SetParent(bgImage_tx.parent);

        RectTransform flashlightTx = flashLightMask.transform as RectTransform;
        flashlightTx.SetParent(bgImage_tx.parent);
        flashlightTx.anchoredPosition = Vector2.zero;


        foreach (RectTransform btx in backImg.transform)
        {
            UIEffect uIEffect = btx.GetComponent<UIEffect>();
            if (uIEffect != null) uIEffect.enabled = false;
            RawImage btxRaw = btx.GetComponent<RawImage>();
            if (btxRaw != null) btxRaw.color = sceneItemsCol;
        }

        
        // Runs after the transparency loop above, so any item that was a child of backImg gets its
        // 0.8 alpha back.
        foreach (GuessPanelItemVO item in items_arr.Values)
        {
            item.sceneItemImg.gameObject.transform.SetParent(tempGO.transform);
            item.sceneItemImg.color = itemImgCol;
        }

    
        ui.showinFlashLight = true;
        am = AudioManager.Instance;
        am.playClick(AudioManager.CLICKS.FLASH_LIGHT_ON);
        am.playSFXLoop(AudioManager.SFX_LOOPS.FLASH_LIGHT_LOOP);
        
        // The final true makes the delay run on unscaled time, so changing Time.timeScale does not
        // lengthen the flashlight.
        DOVirtual.DelayedCall(Conf.Instance.config.flashlightPowerUpDuration, () =>
        {
            sceneItemsCol.a = 1;
            bgImageCol = Color.white;
            backImg.color = bgImageCol;




            foreach (RectTransform btx in backImg.transform)
            {
                if (btx != null)
                {
                    UIEffect uIEffect = btx.GetComponent<UIEffect>();
                    if (uIEffect != null) uIEffect.enabled = true;
                    RawImage btxRaw = btx.GetComponent<RawImage>();
                    if (btxRaw != null) btxRaw.color = sceneItemsCol;
                }
            }
            foreach (GuessPanelItemVO item in items_arr.Values)
            {
                Transform t = item.sceneItemImg.gameObject.transform;
                // Back under the background as first sibling, so items draw beneath the
                // background's other children.
                t.SetParent(bgImage_tx);
                t.SetAsFirstSibling();
                item.sceneItemImg.color = sceneItemsCol;
            }

            am.playClick(AudioManager.CLICKS.FLASH_LIGHT_OFF);
            am.stopSFXLoop();

            UnityEngine.Object.Destroy(tempGO.gameObject);


            ui.powerActionEnabled = true;
            ui.showinFlashLight = false;
        }, true);

    }

    public void stop()
    {
    }
}
