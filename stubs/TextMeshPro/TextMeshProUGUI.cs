// Stand-in for TextMeshPro's UI text: a Graphic with text, font size, colour and alpha. Nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public float fontSize = 36;

        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }
    }
}
