using UnityEngine;

/// <summary>
/// This is a little script for doesn't raycast on this object (addition on UnityUI) 
/// </summary>
/// 
public class GraphicIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter 
{  
    /// <summary>
    /// Rejecting every point lets UI raycasts pass through to whatever lies behind this graphic.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera){
        return false;
    }
}
