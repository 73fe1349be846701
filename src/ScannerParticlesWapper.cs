/*
 * Plays a two-second particle burst over the area of a given RawImage, then destroys its particle
 * child and itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScannerParticlesWapper : MonoBehaviour
{
    public RawImage rawImage;

    void Start()
    {
        int hei = Screen.height;


        ParticleSystem _particles = transform.GetChild(0).GetComponent<ParticleSystem>();
        var mainModule = _particles.main;
        // Start size ranges from 0.5% to 2.7% of screen height, which is 5.4 to 29.16 at 1080.
        mainModule.startSize = new ParticleSystem.MinMaxCurve(hei * 0.005f, hei * 0.027f);


        RectTransform rawImgTX = rawImage.rectTransform;
        var r = rawImgTX.rect;
        
        
        RectTransform myTransform = (transform as RectTransform);
        myTransform.sizeDelta = new Vector2(r.width, r.height);
        // Copying anchoredPosition only lines up when this object and the image share the same
        // parent space and anchors.
        myTransform.anchoredPosition =
            new Vector3(rawImgTX.anchoredPosition.x, rawImgTX.anchoredPosition.y);
        var shape = _particles.shape;
        shape.shapeType = ParticleSystemShapeType.Rectangle;
        shape.scale = new Vector3(r.width, r.height, 1);


        _particles.Play();

        DOVirtual.DelayedCall(2, () =>
        {
            _particles.Clear();
            Destroy(transform.GetChild(0).gameObject);
            Destroy(gameObject);
        });
    }
}
