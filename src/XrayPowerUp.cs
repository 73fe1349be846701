/*
 * Runs the x-ray power-up on construction. Every child of the background is made transparent with
 * its UIEffect off, and the items passed in are then raised to 0.7 alpha. The background gets a
 * blue UIEffect tint and a particle overlay sized to its scaled size. After the configured
 * duration, a delayed call restores full alpha and effects on the children, removes the tint,
 * destroys the overlay and re-enables power actions.
 */
using Coffee.UIExtensions;
using DanielLochner.Assets.SimpleZoom;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using vo;

public class XrayPowerUp : IPowerUp {
    RawImage backImg;
    Hashtable items_arr;
    MultiTouchScrollRect scrollRect;
    AudioManager am;

    public XrayPowerUp(UIManager ui, RawImage backImg, Hashtable items_arr, GameObject xRayPrefab) {

        int scrHei = Screen.height;

        Color sceneItemsCol = Color.white;
        sceneItemsCol.a = 0;
        Color hoggedItemCol = Color.white;
        hoggedItemCol.a = 0.7f;

        foreach (RectTransform child in backImg.transform) {
            UIEffect u = child.GetComponent<UIEffect>();
            if (u != null)
                u.enabled = false;
            RawImage raw = child.GetComponent<RawImage>();
            if (raw != null)
                raw.color = sceneItemsCol;
        }

        // This must follow the hiding loop, which also cleared the items, so that only the items
        // passed in reappear at 0.7 alpha.
        foreach (GuessPanelItemVO vo in items_arr.Values) {
            vo.sceneItemImg.color = hoggedItemCol;
        }

        RectTransform backImg_tx = backImg.transform as RectTransform;
        RectTransform rayPrefab_tx = xRayPrefab.transform as RectTransform;

        float scale = backImg_tx.localScale.x;
        // The x scale is used for both axes; for example, a 2000x1000 background at scale 0.5
        // gives a 1000x500 overlay. Particle sizes run from 0.5% to 2% of screen height.
        Vector2 rayPrefab_size = new Vector2(backImg_tx.rect.width * scale, backImg_tx.rect.height * scale);

        rayPrefab_tx.SetParent(backImg_tx);
        rayPrefab_tx.anchoredPosition = Vector2.zero;
        rayPrefab_tx.sizeDelta = rayPrefab_size;

        UIEffect colorFX = backImg_tx.GetComponent<UIEffect>();
        colorFX.enabled = true;
        Color blueCol = new Color();
        ColorUtility.TryParseHtmlString("#00B1FF", out blueCol);
        colorFX.effectColor = blueCol;

        ParticleSystem particles = rayPrefab_tx.GetChild(0).GetComponent<ParticleSystem>();
        ParticleSystem.MainModule main = particles.main;
        ParticleSystem.MinMaxCurve size = new ParticleSystem.MinMaxCurve(scrHei * 0.005f, scrHei * 0.02f);
        main.startSize = size;

        ParticleSystem.ShapeModule shape = particles.shape;
        shape.scale = new Vector3(rayPrefab_size.x, rayPrefab_size.y);

        // The trailing true makes the delay ignore Time.timeScale. The restore loop sets every
        // child with a RawImage back to alpha 1 before the overlay is destroyed.
        DOVirtual.DelayedCall(Conf.Instance.config.xRayPowerUpDuration, () => {
            sceneItemsCol.a = 1;
            colorFX.effectColor = Color.white;
            colorFX.enabled = false;

            foreach (RectTransform child in backImg.transform) {
                UIEffect u = child.GetComponent<UIEffect>();
                if (u != null)
                    u.enabled = true;
                RawImage raw = child.GetComponent<RawImage>();
                if (raw != null)
                    raw.color = sceneItemsCol;
            }

            GameObject.Destroy(xRayPrefab.gameObject);
            Debug.Log("DESTROYING THE XRAY!!");
            ui.powerActionEnabled = true;

        }, true);

        AudioManager.Instance.playPowerSFX(AudioManager.PW_SFX.XRAY);
    }

    public void stop() {
    }
}
