/*
 * Lists Events.Singletone.NewEventsList. UpdateItems destroys every child of content and creates
 * one itemPrefab row per event, showing its ID and its EXE index with that script's type, setting
 * the toggle from ENABLE == 1 and giving the event to the row's EventMonitorItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventMonitor : MonoBehaviour
{
	[SerializeField]
	private RectTransform content;

	[SerializeField]
	private GameObject itemPrefab;

	private void Start()
	{
		UpdateItems();
	}

	private void Awake()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void UpdateItems()
	{
		DestroyChilds();
		CreateChilds();
	}

	private void CreateChilds()
	{
		foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
		{
			GameObject obj = UnityEngine.Object.Instantiate(itemPrefab);
			obj.transform.SetParent(content, worldPositionStays: false);
			// Rows rely on the prefab's child order: 1 for the ID, 5 for the script text and 6 for
			// the toggle.
			obj.transform.GetChild(1).GetComponent<Text>().text = newEvent.ID;
			obj.transform.GetChild(5).GetComponent<Text>().text = newEvent.EXE + "-" + newEvent.SCR[newEvent.EXE].type;
			obj.transform.GetChild(6).GetComponent<Toggle>().isOn = newEvent.ENABLE == 1;
			obj.GetComponent<EventMonitorItem>().eve = newEvent;
		}
	}

	private void DestroyChilds()
	{
		foreach (Transform item in content)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
	}

	public void OnDisableButton()
	{
		base.gameObject.SetActive(value: false);
	}
}
