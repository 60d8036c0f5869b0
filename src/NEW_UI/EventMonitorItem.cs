/*
 * Writes the toggle back as ENABLE 1 or 0 on the first event in NewEventsList whose ID equals
 * eve.ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventMonitorItem : MonoBehaviour
{
	[SerializeField]
	private Toggle toggle;

	public NewEvent eve;

	public void OnToggleChange()
	{
		foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
		{
			if (newEvent.ID == eve.ID)
			{
				if (toggle.isOn)
				{
					newEvent.ENABLE = 1;
				}
				else
				{
					newEvent.ENABLE = 0;
				}
				break;
			}
		}
	}
}
