/*
 * Moves a UI object with the pointer while it is dragged by adding each event's screen delta to
 * its position, and puts it back where the drag began on release. ExtraData is what AcceptDrop
 * checks before it accepts a drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Drag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject ExtraData;

    private Vector3 startPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPosition = transform.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0f);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.position = startPosition;
    }
}
