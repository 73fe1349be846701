// Stand-in for Coffee's UIEffect package: the effect's settings, the shine, and a captured screen-sized texture.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIEffect : MonoBehaviour
    {
        public float colorFactor = 1;
        public Color effectColor = Color.white;
    }

    public class UIShiny : MonoBehaviour
    {
        public void Play(bool reset = true) { }
    }

    public class UIEffectCapturedImage : MonoBehaviour
    {
        public Texture capturedTexture { get; private set; }

        /// <summary>Captures the screen into a texture of the screen's size.</summary>
        public void Capture() => capturedTexture = new RenderTexture(Screen.width, Screen.height, 0) { name = "captured" };

        public void Release()
        {
            if (capturedTexture) Destroy(capturedTexture);
            capturedTexture = null;
        }
    }
}
