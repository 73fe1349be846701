/*
 * Sizes a flashlight grid to the screen, drags it while the left mouse button is held, and
 * destroys it after the configured flashlight duration.
 */
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;
using DanielLochner.Assets.SimpleZoom;
using DG.Tweening;
using vo;

public class MoveFlashlight : MonoBehaviour
{
    RectTransform m_RectTransform;

    void Start()
    {
        m_RectTransform = GetComponent<RectTransform>();

        GridLayoutGroup gridLayoutGroup = transform.GetComponent<GridLayoutGroup>();
        // At a 1080-pixel height each cell is 648 and the whole rect is 1944, three cells a side.
        float size = Screen.height * 0.6f;
        gridLayoutGroup.cellSize = new Vector2(size, size);
        m_RectTransform.sizeDelta = new Vector2(size * 3, size * 3);

        int time = Conf.Instance.config.flashlightPowerUpDuration;

        DOVirtual.DelayedCall(time, () => Destroy(gameObject));

        Conf conf = Conf.Instance;
        Debug.Log(conf);
        
        Debug.Log("enableClickingDuringFlashlight : " + conf.config.enableClickingDuringFlashlight.ToString());
        if (conf.config.enableClickingDuringFlashlight) {
            gameObject.AddComponent<GraphicIgnoreRaycast>();
        }
    }

   
    void Update ()
    {
        if (Input.GetMouseButton(0))
        {
            // Treats anchoredPosition as an offset from the screen centre: on 1920×1080, a pointer
            // at (1460, 540) gives (500, 0).
            m_RectTransform.anchoredPosition = (Vector2)Input.mousePosition -
                                               new Vector2(Screen.width / 2, Screen.height / 2);
        }
    }
}
