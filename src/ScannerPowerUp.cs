/*
 * Runs the scanner power-up as soon as it is constructed. A thin scan line, as wide as the
 * background, sweeps down the background's height on a linear tween, and each tween update
 * compares the line's y with every remaining item's rect. Each item is flagged and given sparkles
 * once, when the line passes near its lower edge. On completion the loop sound stops, the line
 * object is destroyed, and power actions are re-enabled through the UIManager. The hashtable
 * passed in maps item keys to GuessPanelItemVO entries, and the rect table reuses the same keys.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using vo;

public class ScannerPowerUp : IPowerUp {
    RawImage backImg;
    Hashtable items_arr;
    AudioManager am;
    RectTransform scanLineTx;
    Hashtable sceneItemRects;
    float _anchoredPosY;
    UIManager _uiManager;
    Tween _tween;

    public ScannerPowerUp(UIManager uiManager, RawImage backImg, Hashtable items_arr, GameObject scanLinePrefab) {
        this.items_arr = items_arr;
        this.backImg = backImg;
        _uiManager = uiManager;
        int scrHei = Screen.height;

        am = AudioManager.Instance;
        am.playSFXLoop(AudioManager.SFX_LOOPS.POWER_UP_SCANNER_LOOP);
        am.playClick(AudioManager.CLICKS.SCANNER_START);

        RectTransform backImg_tx = backImg.transform as RectTransform;

        RawImage scanLine_raw = scanLinePrefab.transform.GetComponent<RawImage>();
        scanLineTx = scanLine_raw.GetComponent<RectTransform>();
        RectTransform scanLineLightTx = scanLineTx.GetChild(0).GetComponent<RectTransform>();

        scanLineTx.anchoredPosition = Vector2.zero;
        scanLineTx.sizeDelta = new Vector2(backImg_tx.rect.width, scrHei * 0.006f);
        scanLineLightTx.sizeDelta = new Vector2(backImg_tx.rect.width, scrHei * 0.1f);

        sceneItemRects = new Hashtable();

        foreach (DictionaryEntry entry in items_arr) {
            object idx = entry.Key;
            GuessPanelItemVO vo = entry.Value as GuessPanelItemVO;
            RectTransform item_tx = vo.sceneItemImg.gameObject.transform as RectTransform;

            Rect r = new Rect(item_tx.anchoredPosition.x, item_tx.anchoredPosition.y, item_tx.rect.width, item_tx.rect.height);
            sceneItemRects.Add(idx, new SceneObject(idx, r));
        }

        _anchoredPosY = scanLineTx.anchoredPosition.y;

        // The duration comes from config, and the snapping flag makes the tween move in whole
        // units.
        _tween = scanLineTx.DOAnchorPos(new Vector3(0, -backImg_tx.rect.height), Conf.Instance.config.speedOfScannerPowerUp, true)
            .SetEase(Ease.Linear)
            .OnUpdate(checkIntersectingGameItems)
            .OnComplete(() => onAnimComplete(scanLinePrefab));
    }

    void onAnimComplete(GameObject scanLinePrefab) {
        am.stopSFXLoop();
        UnityEngine.Object.Destroy(scanLinePrefab);

        _uiManager.powerActionEnabled = true;
    }

    void checkIntersectingGameItems() {
        _anchoredPosY = scanLineTx.anchoredPosition.y;

        foreach (SceneObject scObj in sceneItemRects.Values) {
            if (!scObj.isActivated) {
                Rect r = scObj.rect;
                // Example: for an item at y -300 with height 100, trY = -300 - 95 = -395, so the
                // item activates once the line's y drops below -395.
                float trY = r.y - r.height * 0.95f;

                if (trY > _anchoredPosY) {
                    scObj.isActivated = true;
                    showSparkles(items_arr[scObj.idx] as GuessPanelItemVO);
                    am.playPowerSFX(AudioManager.PW_SFX.SCANNER_DETECT);
                }
            }
        }
    }

    void showSparkles(GuessPanelItemVO guessPanelItemVo) {
        _uiManager.getSparkles(guessPanelItemVo.sceneItemImg);
    }

    public void stop() {
    }
}

class SceneObject {
    public int idx;
    public Rect rect;
    public Vector2 centerPoint;
    public bool isActivated = false;

    public SceneObject(object idx, Rect rect) {
        // The key is parsed from its string form, so every key must read as an integer or
        // int.Parse throws.
        this.idx = int.Parse(idx.ToString());
        this.rect = rect;
        centerPoint = rect.center;
    }
}
