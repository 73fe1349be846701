/*
 * Plays AudioManager's volume preview when a pointer press on this object is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SliderExt : MonoBehaviour, IPointerUpHandler
{
    public void OnPointerUp(PointerEventData eventData)
    {
        AudioManager.Instance.playVolumePreview();
    }


}
