/*
 * When a dragged object is dropped here and its Drag component has ExtraData set, that Drag is
 * passed to any OnDropped method on this GameObject. Drops without a Drag or without ExtraData are
 * ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AcceptDrop : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;
        Drag drag = eventData.pointerDrag.GetComponent<Drag>();
        if (drag != null && drag.ExtraData != null)
            SendMessage("OnDropped", drag, SendMessageOptions.DontRequireReceiver);
    }
}
