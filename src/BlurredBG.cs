/*
 * Shows a blurred snapshot of the screen behind a UI panel: createBluredBG captures through the
 * UIEffectCapturedImage on this object, places a RawImage copy under it and fades it in, and
 * destroyBlurredBG releases the capture and removes that image.
 */
using UnityEngine;
using UnityEngine.UI;
using TheraBytes.BetterUi;
using DG.Tweening;
using Coffee.UIExtensions;
using Shapes;

public class BlurredBG : MonoBehaviour
{
    public RawImage RawImagePrafab;

    private UIEffectCapturedImage capturedImage;
    private RawImage blurredBg_img;
    private RectTransform panelTransform;
    void Start()
    {
        capturedImage = this.GetComponent<UIEffectCapturedImage>();
    }

    public RawImage createBluredBG()
    {
        capturedImage.Capture();
        // Only the latest instance is kept in blurredBg_img, so destroyBlurredBG removes just that
        // one.
        blurredBg_img = Instantiate(RawImagePrafab, this.transform.position, default(Quaternion));
        blurredBg_img.transform.SetParent(this.gameObject.transform);
        blurredBg_img.texture = capturedImage.capturedTexture;
        (blurredBg_img.transform as RectTransform).Zero();
        blurredBg_img.DOFade(1, 0.6f).SetEase(Ease.OutQuad).From(0, true);
        return blurredBg_img;
    }
    public void destroyBlurredBG()
    {
        capturedImage.Release();
        Destroy(blurredBg_img.gameObject);
    }

}
