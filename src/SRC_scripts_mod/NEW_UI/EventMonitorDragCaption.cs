/*
 * Moves rectTransform with the pointer, dividing the drag delta by the scale of the Canvas three
 * parents up so movement follows the pointer at any canvas scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventMonitorDragCaption : MonoBehaviour, IDragHandler, IEventSystemHandler
{
	[SerializeField]
	private RectTransform rectTransform;

	private Canvas canvas;

	public void OnDrag(PointerEventData eventData)
	{
		rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
	}

	private void Start()
	{
		canvas = base.transform.parent.parent.parent.GetComponent<Canvas>();
	}
}
