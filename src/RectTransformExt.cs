/*
 * Extension methods that set a RectTransform's edge insets relative to its anchors, plus a helper
 * that changes the pivot and then shifts the position.
 */
using UnityEngine;

public static class RectTransformExt {
	public enum PivotPos {MIDDLE, LEFT, RIGHT};

    public static void SetLeft(this RectTransform rt, float left)
    {
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    public static void SetRight(this RectTransform rt, float right)
    {
        // offsetMax points outward from the upper-right anchor, so an inward inset is negated:
        // SetRight(rt, 10) stores -10 and puts the right edge 10 units inside.
        rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
    }

    public static void SetTop(this RectTransform rt, float top)
    {
        rt.offsetMax = new Vector2(rt.offsetMax.x,-top);
    }

    public static void SetBottom(this RectTransform rt, float bottom)
    {
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }

    /// <summary>
    /// Makes all four edges flush with the anchors. Call it as an extension or as a plain static
    /// method.
    /// </summary>
    public static void Zero(this RectTransform rt)
    {
    	RectTransformExt.SetLeft(rt,0);
	 	RectTransformExt.SetRight(rt,0);
	 	RectTransformExt.SetTop(rt,0);
	 	RectTransformExt.SetBottom(rt,0);
    }

    public static RectTransform resetPivotPoint(GameObject item, PivotPos pivotPos = PivotPos.MIDDLE){
		RectTransform rt = item.GetComponent<RectTransform>( );

		Vector2 vec = new Vector2(0.5f,0.5f);

		switch(pivotPos){
	       		case PivotPos.LEFT:
	       			vec.x = 0;
	       			break;
	       		case PivotPos.RIGHT:
	       			vec.x = 1;
	       			break;
	       }

		rt.pivot = vec;

		Rect r = rt.rect;
		Vector3 pos = rt.position;
		Vector3 scale = rt.localScale;
		// Half the scaled size is used whichever pivot was chosen: a 200x100 rect at scale 1 moves
		// 100 right and 50 down. The new position has z set to 0.
		float halfWidth = (r.width / 2) * scale.x;
		float halfHeight = (r.height / 2) * scale.y;
		rt.position = new Vector3(pos.x+halfWidth, pos.y-halfHeight);

		return rt;
    }
 }
