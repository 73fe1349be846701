/*
 * Resizes UI RectTransforms through their sizeDelta. Two helpers set one side to a new value and
 * derive the other side from the current aspect ratio. resizeToFit scales a child uniformly so it
 * fits inside its parent's sizeDelta, and unless scaleOnly is set it shifts the child by half the
 * leftover space. getResizeToFitRatio computes the same scale factor without changing anything.
 */
using UnityEngine;

namespace utils
{
   public class DisplayUtils
    {
        public static Vector2 uniformResizeDeltaWidth(Transform trans, float newWid){
            var t = trans as RectTransform;
            // The ratio is height over width, so a 200x100 rect resized to width 50 becomes 50x25.
            // A zero width makes the float ratio non-finite.
            float ratio = t.sizeDelta.y/t.sizeDelta.x;
            float hei = newWid*ratio;
            var deltaSz = new Vector2(newWid, hei);
            t.sizeDelta = deltaSz;                
            return deltaSz;
        }

        public static Vector2 uniformResizeDeltaHeight(Transform trans, float newHei){
             var t = trans as RectTransform;
            // The ratio is width over height, so a 200x100 rect resized to height 50 becomes
            // 100x50.
            float ratio = t.sizeDelta.x/t.sizeDelta.y;
            float wid = newHei*ratio;
            var deltaSz = new Vector2(wid, newHei);
            t.sizeDelta = deltaSz;                
            return deltaSz;
        }

         public static void resizeToFit(RectTransform child, RectTransform parent, bool scaleOnly = false){
            Vector2 sz = child.sizeDelta;
            float wid = sz.x;
            float hei = sz.y;

            // The parent size is rounded to whole units with Convert.ToInt32, which rounds halves
            // to even, before the scale factors are computed.
            var parentW = System.Convert.ToInt32(parent.sizeDelta.x);
            var parentH = System.Convert.ToInt32(parent.sizeDelta.y);

            float scaleW = parentW / wid;
            float scaleH = parentH / hei;


            // The smaller factor makes both sides fit. For a 100x50 child in a 300x300 parent,
            // scaleW is 3 and scaleH is 6, so the child becomes 300x150.
            float finalScale = (scaleW <= scaleH) ? scaleW : scaleH;

            int charWid = System.Convert.ToInt32(wid * finalScale);
            int charHei = System.Convert.ToInt32(hei * finalScale);
            child.sizeDelta = new Vector2(charWid, charHei);

            if(!scaleOnly){
                // Integer division splits the leftover space in half. In the example above the
                // offsets are (0, 75).
                int offsetXAmt = (parentW - charWid)/2;
                int offsetYAmt = (parentH - charHei)/2;

                // The anchored position is zeroed first, then the world position is moved right by
                // the X offset and down by the Y offset.
                child.anchoredPosition = new Vector3(0f, 0f);
                Vector3 childPos = child.position;
                childPos = new Vector3(childPos.x + offsetXAmt, childPos.y - offsetYAmt);
                child.position = childPos;
            }
        }

        public static float getResizeToFitRatio(RectTransform child, RectTransform parent, bool scaleOnly = false){
            Vector2 sz = child.sizeDelta;
            float wid = sz.x;
            float hei = sz.y;

            var parentW = System.Convert.ToInt32(parent.sizeDelta.x);
            var parentH = System.Convert.ToInt32(parent.sizeDelta.y);

            float scaleW = parentW / wid;
            float scaleH = parentH / hei;

            // This matches the factor chosen in resizeToFit but leaves the child unchanged;
            // scaleOnly is not used here.
            return (scaleW <= scaleH) ? scaleW : scaleH;
        }

    }
}
