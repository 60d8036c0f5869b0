/*
 * Lets Escape or the first mapped gamepad button press this object's Button. The press is blocked
 * while HIGHLIGHT_INTERFACE is active, while the camera is one of the listed side or chest
 * cameras, while any CheckItOver object is active, or while the button is not interactable.
 */
using Assets.Scripts.Engine.UI.Simple;
using UnityEngine;
using UnityEngine.UI;

public class Escape_key : MonoBehaviour
{
	/// <summary>
	/// Any active object in this array blocks the press; an empty array blocks nothing.
	/// </summary>
	public GameObject[] CheckItOver;

	private Button it;

	private void Awake()
	{
		it = base.GetComponent<Button>();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[0]])
		{
			if (!GameObject.Find("HIGHLIGHT_INTERFACE") || !GameObject.Find("HIGHLIGHT_INTERFACE").activeSelf)
			{
				string name = H_camera.CurCamera.name;
				if (name != "Right_1" && name != "Right_2" && name != "Right_3" && name != "Right_4" && name != "Left_1" && name != "Left_2" && name != "Left_3" && name != "Left_4" && name != "H_Camera_Chest")
				{
					bool noBlockerOpen = true;
					if (CheckItOver.Length != 0)
					{
						for (int i = 0; i < CheckItOver.Length; i++)
						{
							if (CheckItOver[i].activeSelf)
							{
								noBlockerOpen = false;
								break;
							}
						}
					}
					if (noBlockerOpen && it.interactable)
					{
						it.onClick.Invoke();
					}
				}
			}
		}
	}
}
