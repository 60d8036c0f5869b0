using UnityEngine;
using UnityEngine.UI;

public class EventMonitorItem : MonoBehaviour
{
	[SerializeField]
	private Toggle toggle;

	public NewEvent eve;

	public void OnToggleChange()
	{
		foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
		{
			if (newEvents.ID == eve.ID)
			{
				if (toggle.isOn)
				{
					newEvents.ENABLE = 1;
				}
				else
				{
					newEvents.ENABLE = 0;
				}
				break;
			}
		}
	}
}
