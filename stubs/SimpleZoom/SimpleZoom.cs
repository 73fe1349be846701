// Stand-in for the SimpleZoom asset and its MultiTouchScrollRect: the zoomed content, its set-up event, the
// user-input switch and the double-tap zoom toggle. No touch input is read.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DanielLochner.Assets.SimpleZoom
{
    public class MultiTouchScrollRect : ScrollRect
    {
        public bool doingDragGesture;
    }

    public class SimpleZoom : MonoBehaviour
    {
        const float doubleTapZoom = 2;
        public UnityEvent zoomSetupEvent = new UnityEvent();
        public bool originalScaleSet { get; private set; }
        bool userInputEnabled = true;
        Vector3 originalScale;

        public RectTransform Content => GetComponent<ScrollRect>().content;

        /// <summary>Takes the content's current scale as its unzoomed scale.</summary>
        public void Setup()
        {
            originalScale = Content.localScale;
            originalScaleSet = true;
            zoomSetupEvent.Invoke();
        }

        public void disableUserInput() => userInputEnabled = false;
        public void enableUserInput() => userInputEnabled = true;

        /// <summary>Zooms in when at the unzoomed scale, otherwise back out to it.</summary>
        public void zoomInOnDoubleTap() =>
            Content.localScale = Content.localScale == originalScale ? originalScale * doubleTapZoom : originalScale;
    }
}
