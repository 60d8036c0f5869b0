/*
 * Turns raw mouse, touch, scroll-wheel and joystick input into per-frame static state that other
 * scripts read, and drives a gamepad cursor that hops between UI elements. LateUpdate is the hub.
 * Each frame it rebuilds the two pointer slots (press, hold, release, click, drag deltas, plane
 * hit), applies scroll-wheel zoom, fills the 48-slot gamepad edge tables, then moves and activates
 * the gamepad cursor over the Transforms in Link. Update only serves the rebinding screen once
 * Gamepad_ListenSet has put it into listening mode, and it reads the gamepad edges LateUpdate
 * wrote on the previous frame. Releases of the primary pointer feed a short swipe history that, on
 * one fixed sequence, copies the log to the clipboard. Awake sets singletone and the intersection
 * plane that the pointer code raycasts against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class H_input : MonoBehaviour
{
	/// <summary>
	/// Hands out the live history list, not a copy, so callers see later swipes. It never holds
	/// more than eight entries because SaveSwipe trims it.
	/// </summary>
	public List<H_input.swipeType> SwipeHistory
	{
		get
		{
			return this.swipeHistory;
		}
	}

	/// <summary>
	/// Writes each mapped gamepad slot number into the matching label. map must be no longer than
	/// Gamepad_Title or the indexer throws. Slot numbers follow the Gamepad_Down layout, so a value
	/// of 25 means Axis_6 pushed positive (20 + 5).
	/// </summary>
	public void UpdateGamepadTitles(int[] map)
	{
		for (int i = 0; i < map.Length; i++)
		{
			this.Gamepad_Title[i].text = map[i].ToString();
		}
	}

	/// <summary>
	/// The three preset methods only forward to the saved settings. They change no labels
	/// themselves; UpdateGamepadTitles does that.
	/// </summary>
	public void Gamepad_PresetXbox()
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.SetXboxGamepadPreset();
	}

	public void Gamepad_PresetPS()
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.SetPSGamepadPreset();
	}

	public void Gamepad_PresetPS4()
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.SetPS4GamepadPreset();
	}

	/// <summary>
	/// Scans a fixed contiguous range of KeyCode values in ascending order and returns the first
	/// one currently held, or KeyCode 0 when none is held. With two keys held, the lower code wins.
	/// </summary>
	private KeyCode FetchKey()
	{
		_ = Enum.GetNames(typeof(KeyCode)).Length;
		KeyCode result = (KeyCode)0;
		for (int num = 350; num != 429; num++)
		{
			if (Input.GetKey((KeyCode)num))
			{
				result = (KeyCode)num;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Enters listening mode for mapping slot ID. Only that slot's button stays interactable, its
	/// label shows "?", and the close button is disabled until Update records a press or the user
	/// cancels with Return or Escape. ID must be a valid index into both Gamepad_Title and the
	/// saved gamepadMap.
	/// </summary>
	public void Gamepad_ListenSet(int ID)
	{
		this.Gamepad_Listen = ID;
		// Slot 3 is the confirm action in LateUpdate. The release of whatever button is pressed to
		// rebind it would otherwise count as a confirm and click the button under the gamepad
		// cursor. BlockAfterListen swallows that first confirm.
		if (this.Gamepad_Listen == 3u)
		{
			this.BlockAfterListen = true;
		}
		for (int i = 0; i < this.Gamepad_Title.Length; i++)
		{
			// Each label's parent must carry a Button, or this line throws.
			this.Gamepad_Title[i].transform.parent.GetComponent<Button>().interactable = (i == ID);
		}
		this.Gamepad_Title[ID].text = "?";
		this.Gamepad_Close.interactable = false;
	}

	/// <summary>
	/// Sets a flag that LateUpdate reads when a press starts, making that press count as OnGui.
	/// LateUpdate clears it at the end of the same pass, so it must be set earlier in the same
	/// frame as the press.
	/// </summary>
	public void SetTouchDownHere()
	{
		this.TouchDown_IN_controll_Object = true;
	}

	/// <summary>
	/// Records the request in the static HideCursor flag alongside the platform cursor visibility.
	/// </summary>
	public static void Hide_Cursor()
	{
		Cursor.visible = false;
		H_input.HideCursor = true;
	}

	/// <summary>
	/// Static, so it can run before this component's Awake; in that case it looks up the component
	/// on the object named "H_core". With no cursor texture assigned, the flag is cleared but
	/// Cursor.visible is left unchanged.
	/// </summary>
	public static void Show_Cursor()
	{
		if (H_input.singletone == null)
		{
			H_input.singletone = GameObject.Find("H_core").GetComponent<H_input>();
		}
		H_input.HideCursor = false;
		if (H_input.singletone.CursorTex != null)
		{
			Cursor.visible = true;
		}
	}

	/// <summary>
	/// Applies the saved lockCursorInWindow setting: confined to the window when true, free
	/// otherwise, and logs which state was chosen.
	/// </summary>
	public static void SetCursorLockState()
	{
		if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.lockState = CursorLockMode.Confined;
			Log.Out("SetCursorLockState()... set lock in window");
			return;
		}
		Cursor.lockState = CursorLockMode.None;
		Log.Out("SetCursorLockState()... set unlock state");
	}

	/// <summary>
	/// Persists the gamepad toggle under the PlayerPrefs key "gamepEna" as 1 or 0. Start reads the
	/// same key back, defaulting to 0.
	/// </summary>
	public void GamepadEnaTogg()
	{
		if (this.UseGamepad.isOn)
		{
			PlayerPrefs.SetInt("gamepEna", 1);
			return;
		}
		PlayerPrefs.SetInt("gamepEna", 0);
	}

	/// <summary>
	/// Restores the gamepad toggle before the first LateUpdate reads it, then attaches the UI click
	/// sound to Buttons.
	/// </summary>
	private void Start()
	{
		this.UseGamepad.isOn = (PlayerPrefs.GetInt("gamepEna", 0) == 1);
		// Resources.FindObjectsOfTypeAll also returns inactive Buttons, so hidden panels get the
		// sound too. Buttons created after Start get no listener.
		Button[] array = (Button[])Resources.FindObjectsOfTypeAll(typeof(Button));
		for (int i = 0; i < array.Length; i++)
		{
			// Buttons named ROT_LEFT, ROT_RIGHT or NO_SOUND are excluded by exact name match.
			if (array[i].name != "ROT_LEFT" && array[i].name != "ROT_RIGHT" && array[i].name != "NO_SOUND")
			{
				array[i].onClick.AddListener(delegate()
				{
					H_Sound_Music.PlayClipAt(this.UI_ClickSound, Vector3.zero, 0.7f, 3f, 25f);
				});
			}
		}
	}

	/// <summary>
	/// Sets the static singletone and builds the plane that pressed pointers are raycast against.
	/// PlaneIntersectHeight and VerticalPlane are read only here, so later changes to them have no
	/// effect.
	/// </summary>
	private void Awake()
	{
		H_input.singletone = this;
		if (this.CursorTex != null)
		{
			// A zero hotspot puts the click point at the texture's top-left corner.
			Cursor.SetCursor(this.CursorTex, Vector2.zero, CursorMode.Auto);
		}
		// Vertical gives a plane facing +Z at z = PlaneIntersectHeight; otherwise it is a ground
		// plane facing up at y = PlaneIntersectHeight. For a height of 2, the horizontal plane
		// passes through (0, 2, 0).
		if (this.VerticalPlane)
		{
			H_input.intersPlane = new Plane(Vector3.forward, new Vector3(0f, 0f, this.PlaneIntersectHeight));
			return;
		}
		H_input.intersPlane = new Plane(Vector3.up, new Vector3(0f, this.PlaneIntersectHeight, 0f));
	}

	/// <summary>
	/// Acts only while Gamepad_Listen holds a slot index, with -1 meaning idle. Update runs before
	/// LateUpdate, so it sees the Gamepad_Down edges computed in the previous frame's LateUpdate.
	/// </summary>
	private void Update()
	{
		if (this.Gamepad_Listen != -1)
		{
			// Cancel restores the label from the saved mapping, leaves the mapping untouched, and
			// re-enables every slot button and the close button.
			if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Escape))
			{
				this.Gamepad_Title[this.Gamepad_Listen].text = SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[this.Gamepad_Listen].ToString();
				this.Gamepad_Listen = -1;
				for (int i = 0; i < this.Gamepad_Title.Length; i++)
				{
					this.Gamepad_Title[i].transform.parent.GetComponent<Button>().interactable = true;
				}
				this.Gamepad_Close.interactable = true;
				return;
			}
			// The lowest-numbered slot pressed wins, so buttons 0-19 beat the axis directions in
			// 20-47. The saved value is the slot index, not a KeyCode.
			for (int j = 0; j < H_input.Gamepad_Down.Length; j++)
			{
				if (H_input.Gamepad_Down[j])
				{
					SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[this.Gamepad_Listen] = j;
					this.Gamepad_Title[this.Gamepad_Listen].text = j.ToString();
					for (int k = 0; k < this.Gamepad_Title.Length; k++)
					{
						this.Gamepad_Title[k].transform.parent.GetComponent<Button>().interactable = true;
					}
					this.Gamepad_Close.interactable = true;
					this.Gamepad_Listen = -1;
					return;
				}
			}
		}
	}

	/// <summary>
	/// The blocks below run in a fixed order because later ones use values written earlier in this
	/// method. The double-tap state, the current press and TouchDown_IN_controll_Object are all
	/// consumed before being cleared.
	/// </summary>
	private void LateUpdate()
	{
		// Pointer coordinates are divided by screen width on both axes, so one unit holds
		// regardless of aspect ratio. On a 1920x1080 screen the centre is (0.5, 0.28125), and a
		// drag of 0.02 is about 38 pixels.
		H_input.DivMultiplayer = 1f / (float)Screen.width;
		H_input.OverGui = EventSystem.current.IsPointerOverGameObjectCP();
		// The previous value is kept so Mouse_Move_delta can be taken after MMcoord is rebuilt.
		Vector2 mmcoord = H_input.MMcoord;
		H_input.MMcoordRAW = new Vector2((float)(Input.mousePosition.x / (float)Screen.width), (float)(Input.mousePosition.y / (float)Screen.height));
		// MMcoord is centred on the screen, each axis in -0.5..0.5 of its own dimension, while
		// MMcoordRAW runs 0..1.
		H_input.MMcoord = new Vector2((float)Input.mousePosition.x / (float)Screen.width - 0.5f, (float)Input.mousePosition.y / (float)Screen.height - 0.5f);
		// In stereo mode each half of the screen is stretched over the whole -0.5..0.5 vertical
		// range. For example, y = 0.25 (middle of the upper half) becomes 0.25*2-0.5 = 0, and y =
		// -0.25 becomes -0.5+0.5 = 0.
		if (H_camera.Stereo3D)
		{
			if (H_input.MMcoord.y > 0f)
			{
				H_input.MMcoord.y = H_input.MMcoord.y * 2f;
				H_input.MMcoord.y = H_input.MMcoord.y - 0.5f;
			}
			else
			{
				H_input.MMcoord.y = H_input.MMcoord.y * 2f;
				H_input.MMcoord.y = H_input.MMcoord.y + 0.5f;
			}
		}
		H_input.Mouse_Move_delta = H_input.MMcoord - mmcoord;
		// DoubleClickTap is true for one frame only. DoubleClick_catch outlives it until
		// dbltaptimer_checkOff passes 0.3.
		H_input.DoubleClickTap = false;
		H_math.FadeTF(ref H_input.dbltaptimer, 0f, 1f);
		// checkOff starts at 0.1 when a double tap is caught, so about 0.2 of H_Core.TF time
		// accumulates before DoubleClick_catch is cleared. A value of 0 means it is not counting.
		if (H_input.dbltaptimer_checkOff != 0f)
		{
			H_input.dbltaptimer_checkOff += H_Core.TF;
			if (H_input.dbltaptimer_checkOff > 0.3f)
			{
				H_input.dbltaptimer_checkOff = 0f;
				H_input.DoubleClick_catch = false;
			}
		}
		int touchCount = Input.touchCount;
		// Exactly two pointer slots are tracked, and further touches are ignored. A slot without a
		// touch, or whose fingerId is above 2, takes its position from the mouse.
		for (int i = 0; i < 2; i++)
		{
			int num = -1;
			if (i < touchCount)
			{
				num = Input.touches[i].fingerId;
				if (num > 2)
				{
					num = -1;
				}
				// A touch with fingerId 1 cancels slot 1's drag and click state before the slot is
				// rebuilt below.
				if (num == 1)
				{
					H_input.Moving[1] = false;
					H_input.Click[1] = false;
				}
			}
			H_input.Click[i] = false;
			// Press, hold and release always come from mouse button i, even when the position
			// comes from a touch.
			H_input.Down[i] = Input.GetMouseButtonDown(i);
			H_input.Downed[i] = Input.GetMouseButton(i);
			H_input.Up[i] = Input.GetMouseButtonUp(i);
			if (num == -1)
			{
				H_input.coord[i] = new Vector2((float)Input.mousePosition.x, (float)Input.mousePosition.y) * H_input.DivMultiplayer;
			}
			else
			{
				H_input.coord[i] = new Vector2(Input.touches[i].position.x, Input.touches[i].position.y) * H_input.DivMultiplayer;
			}
			if (H_input.Down[i])
			{
				// OnGui is sampled only at press time and keeps that value for the whole drag,
				// unlike OverGui, which is refreshed every frame.
				H_input.OnGui = (EventSystem.current.IsPointerOverGameObjectCP() || this.TouchDown_IN_controll_Object);
				// Clearing Downed on the press frame keeps the hold branch from running in the
				// same frame as the press.
				H_input.Downed[i] = false;
				if (i == 0)
				{
					// Double tap on the primary slot. The first press opens a 0.7 window. A second
					// press inside it, within 0.05 screen widths on both axes, reports a double
					// tap and closes the window; a farther press restarts the window from the new
					// point. Example: first at (0.40, 0.20), then (0.43, 0.22) counts, but (0.50,
					// 0.20) restarts.
					if (H_input.dbltaptimer <= 0f)
					{
						H_input.dbltaptimer = 0.7f;
						H_input.DblTapFirst = H_input.coord[i];
					}
					else if (Mathf.Abs(H_input.DblTapFirst.x - H_input.coord[i].x) < 0.05f && Mathf.Abs(H_input.DblTapFirst.y - H_input.coord[i].y) < 0.05f)
					{
						H_input.dbltaptimer = 0f;
						H_input.DoubleClickTap = true;
						H_input.DoubleClick_catch = true;
						H_input.dbltaptimer_checkOff = 0.1f;
					}
					else
					{
						H_input.DblTapFirst = H_input.coord[i];
						H_input.dbltaptimer = 0.7f;
					}
				}
				// start and prevframe equal coord here, so the delta and Frame_delta recomputed
				// just after are both zero on the press frame.
				H_input.start[i] = (H_input.prevframe[i] = H_input.coord[i]);
				H_input.Frame_delta[i] = (H_input.delta[i] = new Vector2(0f, 0f));
				H_input.Moving[i] = false;
				H_input.Click[i] = false;
				H_input.delta[i] = H_input.start[i] - H_input.coord[i];
				H_input.Frame_delta[i] = H_input.coord[i] - H_input.prevframe[i];
				H_input.prevframe[i] = H_input.coord[i];
				// The ray uses the mouse position for both slots, not slot i's touch position. In
				// stereo mode, H_UI_Resizer.DefaultCamAction picks which eye camera casts it.
				Ray ray = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				if (H_camera.Stereo3D)
				{
					if (H_UI_Resizer.DefaultCamAction)
					{
						ray = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
					else
					{
						ray = H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
				}
				float hitDistance = 0f;
				// When the ray misses the plane, PlaneIntersect keeps its old value.
				if (H_input.intersPlane.Raycast(ray, out hitDistance))
				{
					H_input.PlaneIntersect[i] = ray.GetPoint(hitDistance);
				}
			}
			else if (H_input.Downed[i])
			{
				// delta is start minus coord, pointing back against the direction of travel.
				// Frame_delta is coord minus last frame, pointing along it.
				H_input.delta[i] = H_input.start[i] - H_input.coord[i];
				H_input.Frame_delta[i] = H_input.coord[i] - H_input.prevframe[i];
				H_input.prevframe[i] = H_input.coord[i];
				Ray ray2 = H_camera.CurCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				if (H_camera.Stereo3D)
				{
					if (H_UI_Resizer.DefaultCamAction)
					{
						ray2 = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
					else
					{
						ray2 = H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					}
				}
				float hitDistance = 0f;
				if (H_input.intersPlane.Raycast(ray2, out hitDistance))
				{
					H_input.PlaneIntersect[i] = ray2.GetPoint(hitDistance);
				}
				// Moving latches once the pointer strays more than 0.02 screen widths from the
				// start on either axis. It stays set until release, even if the pointer comes
				// back.
				if (!H_input.Moving[i] && (Mathf.Abs(H_input.delta[i].x) > 0.02f || Mathf.Abs(H_input.delta[i].y) > 0.02f))
				{
					H_input.Moving[i] = true;
				}
			}
			else if (H_input.Up[i])
			{
				// A release counts as a click only if Moving never latched, and final records
				// where it happened.
				if (!H_input.Moving[i])
				{
					H_input.Click[i] = true;
					H_input.final[i] = H_input.coord[i];
				}
				H_input.Moving[i] = false;
				H_input.Downed[i] = false;
				if (i == 0)
				{
					// SaveSwipe must run before DetectLogSwipe so the just-finished drag is part
					// of the checked sequence. delta[0] still holds its release-time value here.
					this.SaveSwipe();
					this.DetectLogSwipe();
				}
			}
		}
		// When the primary pointer lifts while the second is still held, slot 0 is re-anchored to
		// slot 1's start and position. Readers of slot 0 then continue from the remaining finger
		// without a jump.
		if (H_input.Up[0] && H_input.Downed[1] && touchCount > 0)
		{
			H_input.start[0] = H_input.start[1];
			H_input.delta[0] = H_input.start[1] - H_input.coord[1];
			H_input.Frame_delta[0] = H_input.coord[1] - H_input.prevframe[1];
			H_input.prevframe[0] = H_input.coord[1];
		}
		// Scroll-wheel zoom is skipped while zoom is disabled, camera control is locked, or the
		// result window or journal is open. invertedZoom flips the sign.
		if (!H_camera.isDisabledZoom && !H_camera.CurCamera.LockCameraControl && !M_Event_ResultWin.singletone.MySelf.activeSelf && !NEW_UI_aditional.singletne.UI_Journal.activeSelf)
		{
			if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom)
			{
				H_camera.CurCamera.Zoom += Input.GetAxis("Mouse ScrollWheel") * H_camera.CurCamera.Zoom_speed;
			}
			else
			{
				H_camera.CurCamera.Zoom -= Input.GetAxis("Mouse ScrollWheel") * H_camera.CurCamera.Zoom_speed;
			}
		}
		// Cleared only after the press handling above has consumed it.
		this.TouchDown_IN_controll_Object = false;
		// Each of the 14 axes becomes two digital slots: 20+j for beyond +0.4 and 34+j for beyond
		// -0.4. Down and Up are computed from last frame's Downed before it is overwritten, which
		// gives edge detection. For example, Axis_3 moving from 0.1 to 0.6 sets Gamepad_Down[22]
		// for this frame only.
		for (int j = 0; j < 14; j++)
		{
			H_input.Gamepad_Axis[j] = Input.GetAxis("Axis_" + (j + 1).ToString());
			// With the gamepad toggle off, the axes read 0, so no axis slot can be pressed.
			if (!this.UseGamepad.isOn)
			{
				H_input.Gamepad_Axis[j] = 0f;
			}
			H_input.Gamepad_Down[20 + j] = (!H_input.Gamepad_Downed[20 + j] && H_input.Gamepad_Axis[j] > 0.4f);
			H_input.Gamepad_Up[20 + j] = (H_input.Gamepad_Downed[20 + j] && H_input.Gamepad_Axis[j] <= 0.4f);
			H_input.Gamepad_Downed[20 + j] = (H_input.Gamepad_Axis[j] > 0.4f);
			H_input.Gamepad_Down[20 + j + 14] = (!H_input.Gamepad_Downed[20 + j + 14] && H_input.Gamepad_Axis[j] < -0.4f);
			H_input.Gamepad_Up[20 + j + 14] = (H_input.Gamepad_Downed[20 + j + 14] && H_input.Gamepad_Axis[j] >= -0.4f);
			H_input.Gamepad_Downed[20 + j + 14] = (H_input.Gamepad_Axis[j] < -0.4f);
		}
		// Slots 0-19 mirror joystick buttons 0-19 using the platform's own press, hold and release
		// detection.
		H_input.Gamepad_Down[0] = Input.GetKeyDown(KeyCode.JoystickButton0);
		H_input.Gamepad_Down[1] = Input.GetKeyDown(KeyCode.JoystickButton1);
		H_input.Gamepad_Down[2] = Input.GetKeyDown(KeyCode.JoystickButton2);
		H_input.Gamepad_Down[3] = Input.GetKeyDown(KeyCode.JoystickButton3);
		H_input.Gamepad_Down[4] = Input.GetKeyDown(KeyCode.JoystickButton4);
		H_input.Gamepad_Down[5] = Input.GetKeyDown(KeyCode.JoystickButton5);
		H_input.Gamepad_Down[6] = Input.GetKeyDown(KeyCode.JoystickButton6);
		H_input.Gamepad_Down[7] = Input.GetKeyDown(KeyCode.JoystickButton7);
		H_input.Gamepad_Down[8] = Input.GetKeyDown(KeyCode.JoystickButton8);
		H_input.Gamepad_Down[9] = Input.GetKeyDown(KeyCode.JoystickButton9);
		H_input.Gamepad_Down[10] = Input.GetKeyDown(KeyCode.JoystickButton10);
		H_input.Gamepad_Down[11] = Input.GetKeyDown(KeyCode.JoystickButton11);
		H_input.Gamepad_Down[12] = Input.GetKeyDown(KeyCode.JoystickButton12);
		H_input.Gamepad_Down[13] = Input.GetKeyDown(KeyCode.JoystickButton13);
		H_input.Gamepad_Down[14] = Input.GetKeyDown(KeyCode.JoystickButton14);
		H_input.Gamepad_Down[15] = Input.GetKeyDown(KeyCode.JoystickButton15);
		H_input.Gamepad_Down[16] = Input.GetKeyDown(KeyCode.JoystickButton16);
		H_input.Gamepad_Down[17] = Input.GetKeyDown(KeyCode.JoystickButton17);
		H_input.Gamepad_Down[18] = Input.GetKeyDown(KeyCode.JoystickButton18);
		H_input.Gamepad_Down[19] = Input.GetKeyDown(KeyCode.JoystickButton19);
		H_input.Gamepad_Downed[0] = Input.GetKey(KeyCode.JoystickButton0);
		H_input.Gamepad_Downed[1] = Input.GetKey(KeyCode.JoystickButton1);
		H_input.Gamepad_Downed[2] = Input.GetKey(KeyCode.JoystickButton2);
		H_input.Gamepad_Downed[3] = Input.GetKey(KeyCode.JoystickButton3);
		H_input.Gamepad_Downed[4] = Input.GetKey(KeyCode.JoystickButton4);
		H_input.Gamepad_Downed[5] = Input.GetKey(KeyCode.JoystickButton5);
		H_input.Gamepad_Downed[6] = Input.GetKey(KeyCode.JoystickButton6);
		H_input.Gamepad_Downed[7] = Input.GetKey(KeyCode.JoystickButton7);
		H_input.Gamepad_Downed[8] = Input.GetKey(KeyCode.JoystickButton8);
		H_input.Gamepad_Downed[9] = Input.GetKey(KeyCode.JoystickButton9);
		H_input.Gamepad_Downed[10] = Input.GetKey(KeyCode.JoystickButton10);
		H_input.Gamepad_Downed[11] = Input.GetKey(KeyCode.JoystickButton11);
		H_input.Gamepad_Downed[12] = Input.GetKey(KeyCode.JoystickButton12);
		H_input.Gamepad_Downed[13] = Input.GetKey(KeyCode.JoystickButton13);
		H_input.Gamepad_Downed[14] = Input.GetKey(KeyCode.JoystickButton14);
		H_input.Gamepad_Downed[15] = Input.GetKey(KeyCode.JoystickButton15);
		H_input.Gamepad_Downed[16] = Input.GetKey(KeyCode.JoystickButton16);
		H_input.Gamepad_Downed[17] = Input.GetKey(KeyCode.JoystickButton17);
		H_input.Gamepad_Downed[18] = Input.GetKey(KeyCode.JoystickButton18);
		H_input.Gamepad_Downed[19] = Input.GetKey(KeyCode.JoystickButton19);
		H_input.Gamepad_Up[0] = Input.GetKeyUp(KeyCode.JoystickButton0);
		H_input.Gamepad_Up[1] = Input.GetKeyUp(KeyCode.JoystickButton1);
		H_input.Gamepad_Up[2] = Input.GetKeyUp(KeyCode.JoystickButton2);
		H_input.Gamepad_Up[3] = Input.GetKeyUp(KeyCode.JoystickButton3);
		H_input.Gamepad_Up[4] = Input.GetKeyUp(KeyCode.JoystickButton4);
		H_input.Gamepad_Up[5] = Input.GetKeyUp(KeyCode.JoystickButton5);
		H_input.Gamepad_Up[6] = Input.GetKeyUp(KeyCode.JoystickButton6);
		H_input.Gamepad_Up[7] = Input.GetKeyUp(KeyCode.JoystickButton7);
		H_input.Gamepad_Up[8] = Input.GetKeyUp(KeyCode.JoystickButton8);
		H_input.Gamepad_Up[9] = Input.GetKeyUp(KeyCode.JoystickButton9);
		H_input.Gamepad_Up[10] = Input.GetKeyUp(KeyCode.JoystickButton10);
		H_input.Gamepad_Up[11] = Input.GetKeyUp(KeyCode.JoystickButton11);
		H_input.Gamepad_Up[12] = Input.GetKeyUp(KeyCode.JoystickButton12);
		H_input.Gamepad_Up[13] = Input.GetKeyUp(KeyCode.JoystickButton13);
		H_input.Gamepad_Up[14] = Input.GetKeyUp(KeyCode.JoystickButton14);
		H_input.Gamepad_Up[15] = Input.GetKeyUp(KeyCode.JoystickButton15);
		H_input.Gamepad_Up[16] = Input.GetKeyUp(KeyCode.JoystickButton16);
		H_input.Gamepad_Up[17] = Input.GetKeyUp(KeyCode.JoystickButton17);
		H_input.Gamepad_Up[18] = Input.GetKeyUp(KeyCode.JoystickButton18);
		H_input.Gamepad_Up[19] = Input.GetKeyUp(KeyCode.JoystickButton19);
		// The cursor object is active only while a Link set is assigned and the gamepad toggle is
		// on. All navigation below depends on it being active.
		H_input.singletone.Gamepad_Cursor.SetActive(this.Link != null && this.UseGamepad.isOn);
		// A joystick name of one character or fewer counts as no controller, and only the first
		// three names are checked. Only the first branch also requires the gamepad toggle.
		int joystickCount = Input.GetJoystickNames().Length;
		if (this.UseGamepad.isOn && joystickCount > 0 && Input.GetJoystickNames()[0].Length > 1)
		{
			H_input.singletone.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = true;
			H_input.singletone.Gamepad_Cursor.GetComponent<Image>().enabled = true;
		}
		else if (joystickCount > 1 && Input.GetJoystickNames()[1].Length > 1)
		{
			H_input.singletone.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = true;
			H_input.singletone.Gamepad_Cursor.GetComponent<Image>().enabled = true;
		}
		else if (joystickCount > 2 && Input.GetJoystickNames()[2].Length > 1)
		{
			H_input.singletone.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = true;
			H_input.singletone.Gamepad_Cursor.GetComponent<Image>().enabled = true;
		}
		else
		{
			H_input.singletone.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = false;
			H_input.singletone.Gamepad_Cursor.GetComponent<Image>().enabled = false;
		}
		if (this.Gamepad_Cursor.activeSelf)
		{
			// Repeats the same controller check every 2 units of H_Core.TF time while the cursor
			// is active.
			this.Gamepad_CheckConnect -= H_Core.TF;
			if (this.Gamepad_CheckConnect < 0f)
			{
				if (joystickCount > 0 && Input.GetJoystickNames()[0].Length > 1)
				{
					this.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = true;
					this.Gamepad_Cursor.GetComponent<Image>().enabled = true;
				}
				else if (joystickCount > 1 && Input.GetJoystickNames()[1].Length > 1)
				{
					this.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = true;
					this.Gamepad_Cursor.GetComponent<Image>().enabled = true;
				}
				else if (joystickCount > 2 && Input.GetJoystickNames()[2].Length > 1)
				{
					this.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = true;
					this.Gamepad_Cursor.GetComponent<Image>().enabled = true;
				}
				else
				{
					this.Gamepad_Cursor.transform.GetChild(0).GetComponent<Image>().enabled = false;
					this.Gamepad_Cursor.GetComponent<Image>().enabled = false;
				}
				this.Gamepad_CheckConnect = 2f;
			}
			// num5 holds the best squared distance so far and transform the best candidate;
			// 100000000 means none yet. All direction blocks share them, so if several direction
			// slots fire in one frame, the nearest candidate across them wins.
			float num5 = 100000000f;
			Transform transform = null;
			// Distances use only the world-space x and y of the cursor and the candidates.
			Vector2 vector = new Vector2(this.Gamepad_Cursor.transform.position.x, this.Gamepad_Cursor.transform.position.y);
			if (this.Link != null && this.Link.Length != 0)
			{
				// gamepadMap[6] moves up. A candidate qualifies when its offset dy exceeds |dx| (a
				// 90-degree cone above the cursor) and its squared distance exceeds 10, which
				// excludes the element under the cursor. Example: cursor at (0,0) and candidate at
				// (30,100) give 100 > 30 and 900+10000 = 10900, so it qualifies.
				if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[6]])
				{
					// For link lists 5 and 8, the children of ItemsPredlog_LIST are candidates
					// too, starting at child 1 so child 0 is skipped.
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
					{
						for (int j = 1; j < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; j++)
						{
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(j).gameObject.activeInHierarchy)
							{
								Vector2 vector2 = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(j).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(j).position.y) - vector;
								float sqrMagnitude = vector2.sqrMagnitude;
								if (sqrMagnitude > 10f && sqrMagnitude < num5 && vector2.y > Mathf.Abs(vector2.x))
								{
									num5 = sqrMagnitude;
									transform = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(j);
								}
							}
						}
					}
					foreach (Transform transform2 in this.Link)
					{
						// A Link entry qualifies when it is active and is an interactable Button,
						// Toggle or Slider, or a RectTransform with neither Button nor Slider.
						if (transform2.gameObject.activeInHierarchy && ((transform2.GetComponent<Button>() != null && transform2.GetComponent<Button>().interactable) || (transform2.GetComponent<Toggle>() != null && transform2.GetComponent<Toggle>().interactable) || (transform2.GetComponent<Slider>() != null && transform2.GetComponent<Slider>().interactable) || (transform2.GetComponent<RectTransform>() != null && transform2.GetComponent<Button>() == null && transform2.GetComponent<Slider>() == null)))
						{
							Vector2 vector3 = new Vector2(transform2.transform.position.x, transform2.transform.position.y) - vector;
							float sqrMagnitude2 = vector3.sqrMagnitude;
							if (sqrMagnitude2 > 10f && sqrMagnitude2 < num5 && vector3.y > Mathf.Abs(vector3.x))
							{
								num5 = sqrMagnitude2;
								transform = transform2;
							}
						}
					}
				}
				// gamepadMap[7] moves down, using the same test with -dy > |dx|.
				if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[7]])
				{
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
					{
						for (int k = 1; k < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; k++)
						{
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(k).gameObject.activeInHierarchy)
							{
								Vector2 vector4 = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(k).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(k).position.y) - vector;
								float sqrMagnitude3 = vector4.sqrMagnitude;
								if (sqrMagnitude3 > 10f && sqrMagnitude3 < num5 && -vector4.y > Mathf.Abs(vector4.x))
								{
									num5 = sqrMagnitude3;
									transform = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(k);
								}
							}
						}
					}
					foreach (Transform transform3 in this.Link)
					{
						if (transform3.gameObject.activeInHierarchy && ((transform3.GetComponent<Button>() != null && transform3.GetComponent<Button>().interactable) || (transform3.GetComponent<Toggle>() != null && transform3.GetComponent<Toggle>().interactable) || (transform3.GetComponent<Slider>() != null && transform3.GetComponent<Slider>().interactable) || (transform3.GetComponent<RectTransform>() != null && transform3.GetComponent<Button>() == null && transform3.GetComponent<Slider>() == null)))
						{
							Vector2 vector5 = new Vector2(transform3.transform.position.x, transform3.transform.position.y) - vector;
							float sqrMagnitude4 = vector5.sqrMagnitude;
							if (sqrMagnitude4 > 10f && sqrMagnitude4 < num5 && -vector5.y > Mathf.Abs(vector5.x))
							{
								num5 = sqrMagnitude4;
								transform = transform3;
							}
						}
					}
				}
				// gamepadMap[8] moves left, requiring -dx > |dy|.
				if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[8]])
				{
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
					{
						for (int l = 1; l < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; l++)
						{
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(l).gameObject.activeInHierarchy)
							{
								Vector2 vector6 = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(l).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(l).position.y) - vector;
								float sqrMagnitude5 = vector6.sqrMagnitude;
								if (sqrMagnitude5 > 10f && sqrMagnitude5 < num5 && -vector6.x > Mathf.Abs(vector6.y))
								{
									num5 = sqrMagnitude5;
									transform = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(l);
								}
							}
						}
						// In the paged list, pressing left while the cursor sits left of x = -250
						// also turns to the previous page.
						if (this.Gamepad_Cursor.transform.position.x < -250f)
						{
							ConfigPanel.Singleton.Click_Prev(70f);
						}
					}
					foreach (Transform transform4 in this.Link)
					{
						if (transform4.gameObject.activeInHierarchy && ((transform4.GetComponent<Button>() != null && transform4.GetComponent<Button>().interactable) || (transform4.GetComponent<Toggle>() != null && transform4.GetComponent<Toggle>().interactable) || (transform4.GetComponent<Slider>() != null && transform4.GetComponent<Slider>().interactable) || (transform4.GetComponent<RectTransform>() != null && transform4.GetComponent<Button>() == null && transform4.GetComponent<Slider>() == null)))
						{
							Vector2 vector7 = new Vector2(transform4.transform.position.x, transform4.transform.position.y) - vector;
							float sqrMagnitude6 = vector7.sqrMagnitude;
							if (sqrMagnitude6 > 10f && sqrMagnitude6 < num5 && -vector7.x > Mathf.Abs(vector7.y))
							{
								num5 = sqrMagnitude6;
								transform = transform4;
							}
						}
					}
				}
				// gamepadMap[9] moves right, requiring dx > |dy|. Past x = 250 in the paged list,
				// it also turns to the next page.
				if (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[9]])
				{
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
					{
						for (int m = 1; m < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; m++)
						{
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(m).gameObject.activeInHierarchy)
							{
								Vector2 vector8 = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(m).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(m).position.y) - vector;
								float sqrMagnitude7 = vector8.sqrMagnitude;
								if (sqrMagnitude7 > 10f && sqrMagnitude7 < num5 && vector8.x > Mathf.Abs(vector8.y))
								{
									num5 = sqrMagnitude7;
									transform = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(m);
								}
							}
						}
						if (this.Gamepad_Cursor.transform.position.x > 250f)
						{
							ConfigPanel.Singleton.Click_Next(70f);
						}
					}
					foreach (Transform transform5 in this.Link)
					{
						if (transform5.gameObject.activeInHierarchy && ((transform5.GetComponent<Button>() != null && transform5.GetComponent<Button>().interactable) || (transform5.GetComponent<Toggle>() != null && transform5.GetComponent<Toggle>().interactable) || (transform5.GetComponent<Slider>() != null && transform5.GetComponent<Slider>().interactable) || (transform5.GetComponent<RectTransform>() != null && transform5.GetComponent<Button>() == null && transform5.GetComponent<Slider>() == null)))
						{
							Vector2 vector9 = new Vector2(transform5.transform.position.x, transform5.transform.position.y) - vector;
							float sqrMagnitude8 = vector9.sqrMagnitude;
							if (sqrMagnitude8 > 10f && sqrMagnitude8 < num5 && vector9.x > Mathf.Abs(vector9.y))
							{
								num5 = sqrMagnitude8;
								transform = transform5;
							}
						}
					}
				}
				// Checks that the remembered selection is still among the current candidates. If
				// it is not, the selection and this frame's direction pick are both discarded, so
				// the cursor snaps afresh below.
				if (this.Link != null)
				{
					bool flag = false;
					foreach (Transform transform6 in this.Link)
					{
						if (transform6.gameObject.activeInHierarchy && ((this.UnderCursorBtn != null && transform6 == this.UnderCursorBtn.transform) || (this.UnderCursorRect != null && transform6 == this.UnderCursorRect.transform) || (this.UnderCursorSli != null && transform6 == this.UnderCursorSli.transform) || (this.UnderCursorTog != null && transform6 == this.UnderCursorTog.transform)))
						{
							flag = true;
							break;
						}
					}
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
					{
						for (int n = 1; n < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; n++)
						{
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(n).gameObject.activeInHierarchy && ((this.UnderCursorBtn != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(n) == this.UnderCursorBtn.transform) || (this.UnderCursorRect != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(n) == this.UnderCursorRect.transform) || (this.UnderCursorSli != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(n) == this.UnderCursorSli.transform) || (this.UnderCursorTog != null && ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(n) == this.UnderCursorTog.transform)))
							{
								flag = true;
								break;
							}
						}
					}
					if (!flag)
					{
						transform = null;
						num5 = 100000000f;
						this.UnderCursorBtn = null;
						this.UnderCursorSli = null;
						this.UnderCursorRect = null;
						this.UnderCursorTog = null;
					}
				}
				// With no valid selection, the cursor snaps to the nearest qualifying candidate in
				// any direction. There is no minimum distance here, so the element right under the
				// cursor can win.
				if ((this.UnderCursorBtn == null || !this.UnderCursorBtn.interactable || !this.UnderCursorBtn.gameObject.activeInHierarchy) && (this.UnderCursorSli == null || !this.UnderCursorSli.interactable || !this.UnderCursorSli.gameObject.activeInHierarchy) && (this.UnderCursorRect == null || !this.UnderCursorRect.gameObject.activeInHierarchy) && (this.UnderCursorTog == null || !this.UnderCursorTog.interactable || !this.UnderCursorTog.gameObject.activeInHierarchy))
				{
					if (GamepadAddon.CurrLinkList == 5 || GamepadAddon.CurrLinkList == 8)
					{
						for (int num6 = 1; num6 < ConfigPanel.Singleton.ItemsPredlog_LIST.childCount; num6++)
						{
							if (ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(num6).gameObject.activeInHierarchy)
							{
								Vector2 vector10 = new Vector2(ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(num6).position.x, ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(num6).position.y) - vector;
								float sqrMagnitude9 = vector10.sqrMagnitude;
								if (sqrMagnitude9 < num5)
								{
									num5 = sqrMagnitude9;
									transform = ConfigPanel.Singleton.ItemsPredlog_LIST.GetChild(num6);
								}
							}
						}
					}
					foreach (Transform transform7 in this.Link)
					{
						if (transform7.gameObject.activeInHierarchy && ((transform7.GetComponent<Button>() != null && transform7.GetComponent<Button>().interactable) || (transform7.GetComponent<Toggle>() != null && transform7.GetComponent<Toggle>().interactable) || (transform7.GetComponent<Slider>() != null && transform7.GetComponent<Slider>().interactable) || (transform7.GetComponent<RectTransform>() != null && transform7.GetComponent<Button>() == null && transform7.GetComponent<Slider>() == null)))
						{
							Vector2 vector11 = new Vector2(transform7.transform.position.x, transform7.transform.position.y) - vector;
							float sqrMagnitude10 = vector11.sqrMagnitude;
							if (sqrMagnitude10 < num5)
							{
								num5 = sqrMagnitude10;
								transform = transform7;
							}
						}
					}
				}
				// The cursor jumps to the chosen element, and each UnderCursor field is refilled
				// from its components. A Button, Slider and Toggle on one object are remembered
				// together, but the ScrollRect is kept only when none of those three is present.
				if (transform != null)
				{
					this.Gamepad_Cursor.transform.position = transform.position;
					if (transform.GetComponent<Button>() != null)
					{
						this.UnderCursorBtn = transform.GetComponent<Button>();
					}
					else
					{
						this.UnderCursorBtn = null;
					}
					if (transform.GetComponent<Slider>() != null)
					{
						this.UnderCursorSli = transform.GetComponent<Slider>();
					}
					else
					{
						this.UnderCursorSli = null;
					}
					if (transform.GetComponent<Toggle>() != null)
					{
						this.UnderCursorTog = transform.GetComponent<Toggle>();
					}
					else
					{
						this.UnderCursorTog = null;
					}
					if (this.UnderCursorBtn == null && this.UnderCursorSli == null && this.UnderCursorTog == null && transform.GetComponent<ScrollRect>() != null)
					{
						this.UnderCursorRect = transform.GetComponent<ScrollRect>();
					}
					else
					{
						this.UnderCursorRect = null;
					}
				}
				// gamepadMap[3] acts on release. A button gets onClick plus EventTrigger click and
				// up calls with null event data, unless BlockAfterListen is set; in that case this
				// one release only clears the flag.
				if (H_input.Gamepad_Up[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[3]])
				{
					if (this.UnderCursorBtn != null)
					{
						if (this.BlockAfterListen)
						{
							this.BlockAfterListen = false;
						}
						else
						{
							this.UnderCursorBtn.onClick.Invoke();
							if (this.UnderCursorBtn.GetComponent<EventTrigger>() != null)
							{
								this.UnderCursorBtn.GetComponent<EventTrigger>().OnPointerClick(null);
							}
							if (this.UnderCursorBtn.GetComponent<EventTrigger>() != null)
							{
								this.UnderCursorBtn.GetComponent<EventTrigger>().OnPointerUp(null);
							}
						}
					}
					if (this.UnderCursorTog != null)
					{
						// Setting isOn flips the toggle through its normal setter, so its
						// value-changed listeners run.
						this.UnderCursorTog.isOn = !this.UnderCursorTog.isOn;
						if (this.UnderCursorTog.GetComponent<EventTrigger>() != null)
						{
							this.UnderCursorTog.GetComponent<EventTrigger>().OnPointerClick(null);
						}
					}
					if (this.UnderCursorSli != null)
					{
						// The confirm slot lowers a slider by 14 percent of its range, and the
						// Slider value setter clamps the result to that range. A 0..1 slider moves
						// 0.14 per press.
						this.UnderCursorSli.value -= (this.UnderCursorSli.maxValue - this.UnderCursorSli.minValue) * 0.14f;
						if (this.UnderCursorSli.GetComponent<EventTrigger>() != null)
						{
							this.UnderCursorSli.GetComponent<EventTrigger>().OnPointerClick(null);
						}
						if (this.UnderCursorSli.GetComponent<EventTrigger>() != null)
						{
							this.UnderCursorSli.GetComponent<EventTrigger>().OnPointerUp(null);
						}
					}
				}
				// gamepadMap[5] raises the slider by the same 14 percent step.
				if (H_input.Gamepad_Up[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[5]] && this.UnderCursorSli != null)
				{
					this.UnderCursorSli.value += (this.UnderCursorSli.maxValue - this.UnderCursorSli.minValue) * 0.14f;
					if (this.UnderCursorSli.GetComponent<EventTrigger>() != null)
					{
						this.UnderCursorSli.GetComponent<EventTrigger>().OnPointerClick(null);
					}
					if (this.UnderCursorSli.GetComponent<EventTrigger>() != null)
					{
						this.UnderCursorSli.GetComponent<EventTrigger>().OnPointerUp(null);
					}
				}
				// While gamepadMap[3] or gamepadMap[5] is held over a scroll area, its content
				// moves up or down by 300 units per unit of H_Core.TF. The content is the first
				// child's first child, or the first child itself when that has no children.
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[3]] && this.UnderCursorRect != null)
				{
					if (this.UnderCursorRect.transform.GetChild(0).childCount > 0)
					{
						this.UnderCursorRect.transform.GetChild(0).GetChild(0).localPosition += new Vector3(0f, 300f, 0f) * H_Core.TF;
					}
					else
					{
						this.UnderCursorRect.transform.GetChild(0).localPosition += new Vector3(0f, 300f, 0f) * H_Core.TF;
					}
				}
				if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[5]] && this.UnderCursorRect != null)
				{
					if (this.UnderCursorRect.transform.GetChild(0).childCount > 0)
					{
						this.UnderCursorRect.transform.GetChild(0).GetChild(0).localPosition -= new Vector3(0f, 300f, 0f) * H_Core.TF;
						return;
					}
					this.UnderCursorRect.transform.GetChild(0).localPosition -= new Vector3(0f, 300f, 0f) * H_Core.TF;
				}
			}
		}
	}

	/// <summary>
	/// Joins the enum names in the history and compares the result with one fixed text. The history
	/// holds at most eight entries, so only sequences whose names join to exactly that text match,
	/// for example LU, RB, RU, LB, LU, RB, RU, LB. A match copies the app version, build version
	/// and log to the clipboard, and shows the loader enlarged and green.
	/// </summary>
	private void DetectLogSwipe()
	{
		string str = "";
		foreach (H_input.swipeType swipeType in this.swipeHistory)
		{
			str += swipeType.ToString();
		}
		if (str == "LURBRULBLURBRULB")
		{
			GUIUtility.systemCopyBuffer = "Version: " + Application.version + " " + BuildVersionHolder.GetBuildVersion() + "\n" + Log.GetLogStrings(true, true);
			H_InterfacePresetup.singletone.Loader.SetActive(true);
			H_InterfacePresetup.singletone.Loader.GetComponent<Image>().color = Color.green;
			H_InterfacePresetup.singletone.Loader.transform.localScale = new Vector3(3f, 3f, 3f);
			base.StartCoroutine(this.HideLoader());
		}
	}

	/// <summary>
	/// Restores the loader after 3 seconds of real time, unaffected by Time.timeScale.
	/// </summary>
	private IEnumerator HideLoader()
	{
		yield return new WaitForSecondsRealtime(3f);
		H_InterfacePresetup.singletone.Loader.GetComponent<Image>().color = Color.white;
		H_InterfacePresetup.singletone.Loader.transform.localScale = new Vector3(1f, 1f, 1f);
		H_InterfacePresetup.singletone.Loader.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Ignores drags shorter than 0.2 screen widths, about 384 pixels on a 1920-wide screen.
	/// Because delta is start minus end, a negative x means the pointer moved right.
	/// </summary>
	private void SaveSwipe()
	{
		if ((double)H_input.delta[0].magnitude < 0.2)
		{
			return;
		}
		H_input.swipeType item = H_input.swipeType.none;
		float x = H_input.delta[0].x;
		float y = H_input.delta[0].y;
		// One axis wins when it is more than three times the other; otherwise the swipe is
		// diagonal. Delta (-0.3, 0.05) gives 0.1 > 0.05, so R. Delta (-0.3, -0.2) passes neither
		// test and, with both values negative, becomes RU.
		if (Mathf.Abs(x / 3f) > Mathf.Abs(y))
		{
			item = ((x < 0f) ? H_input.swipeType.R : H_input.swipeType.L);
		}
		else if (Mathf.Abs(y / 3f) > Mathf.Abs(x))
		{
			item = ((y < 0f) ? H_input.swipeType.U : H_input.swipeType.B);
		}
		else if (x < 0f)
		{
			item = ((y < 0f) ? H_input.swipeType.RU : H_input.swipeType.RB);
		}
		else
		{
			item = ((y < 0f) ? H_input.swipeType.LU : H_input.swipeType.LB);
		}
		this.swipeHistory.Add(item);
		// Keeps only the eight most recent swipes by dropping the oldest.
		if (this.swipeHistory.Count > 8)
		{
			this.swipeHistory.RemoveRange(0, 1);
		}
	}

	/// <summary>
	/// Delegates to the IsPointerOverGameObjectCP extension, passing the pointer index.
	/// </summary>
	public static bool OverGuiByIndex(int index)
	{
		return EventSystem.current.IsPointerOverGameObjectCP(index);
	}

	/// <summary>
	/// Slot being rebound on the gamepad settings screen, or -1 when not listening.
	/// </summary>
	private int Gamepad_Listen = -1;

	private List<H_input.swipeType> swipeHistory = new List<H_input.swipeType>();

	/// <summary>
	/// Slot layout shared by the three gamepad tables: 0-19 are joystick buttons, 20-33 are axes
	/// 1-14 pushed positive, and 34-47 are the same axes pushed negative. Down and Up are true for
	/// one frame; Downed is true while held.
	/// </summary>
	public static bool[] Gamepad_Down = new bool[48];

	public static bool[] Gamepad_Downed = new bool[48];

	public static bool[] Gamepad_Up = new bool[48];

	/// <summary>
	/// Values of Axis_1..Axis_14 from the last LateUpdate, forced to zero while the gamepad toggle
	/// is off.
	/// </summary>
	public static float[] Gamepad_Axis = new float[14];

	/// <summary>
	/// Elements the gamepad cursor moves between. Null deactivates the cursor, and an empty array
	/// leaves it active with no navigation.
	/// </summary>
	public Transform[] Link;

	public Transform[] LinkMenu;

	public Transform[] LinkNetwork;

	public Transform[] LinkJournal;

	public Transform[] LinkTowDescribe;

	public Transform[] LinkSysMegssage;

	public Transform[] LinkQwestMessage;

	public Transform[] LinkMapBattles;

	public Transform[] LinkCentralPanel;

	public Transform[] LinkBoarding;

	public Toggle UseGamepad;

	/// <summary>
	/// Its position is moved onto the selected element, and its own Image and its first child's
	/// Image follow controller detection.
	/// </summary>
	public GameObject Gamepad_Cursor;

	/// <summary>
	/// Element under the gamepad cursor, cleared when it stops being a candidate.
	/// </summary>
	public Button UnderCursorBtn;

	public ScrollRect UnderCursorRect;

	public Slider UnderCursorSli;

	public Toggle UnderCursorTog;

	/// <summary>
	/// Labels of the rebinding slots, indexed like gamepadMap.
	/// </summary>
	public Text[] Gamepad_Title;

	/// <summary>
	/// Countdown in H_Core.TF time until the next controller check.
	/// </summary>
	private float Gamepad_CheckConnect;

	/// <summary>
	/// Set when slot 3 is rebound, so the next confirm release over a button is swallowed.
	/// </summary>
	private bool BlockAfterListen;

	public Button Gamepad_Close;

	public static bool MouseMoveCam_ON = false;

	/// <summary>
	/// True when the current press began over UI or over an object that called SetTouchDownHere.
	/// </summary>
	public static bool OnGui = false;

	public static bool OverGui = false;

	public static bool DoubleClickTap = false;

	public static bool DoubleClick_catch = false;

	/// <summary>
	/// Remaining double-tap window, set to 0.7 by a first press. The code treats 0 or below as
	/// expired.
	/// </summary>
	public static float dbltaptimer = 0f;

	public static float dbltaptimer_checkOff = 0f;

	/// <summary>
	/// Each slot's position from the previous frame, used to build Frame_delta.
	/// </summary>
	private static Vector2[] prevframe = new Vector2[2];

	/// <summary>
	/// Indexes 0 and 1 are the two pointer slots. Down and Up are one-frame edges, and Downed is
	/// true on hold frames after the press frame.
	/// </summary>
	public static bool[] Down = new bool[2];

	public static bool[] Up = new bool[2];

	public static bool[] Downed = new bool[2];

	/// <summary>
	/// True for one frame on a release without movement.
	/// </summary>
	public static bool[] Click = new bool[2];

	public static bool[] Moving = new bool[2];

	/// <summary>
	/// Current position in screen-width units, see DivMultiplayer.
	/// </summary>
	public static Vector2[] coord = new Vector2[2];

	public static Vector2[] start = new Vector2[2];

	public static Vector2[] final = new Vector2[2];

	/// <summary>
	/// start minus coord, opposite to the direction of travel. SaveSwipe reads slot 0.
	/// </summary>
	public static Vector2[] delta = new Vector2[2];

	/// <summary>
	/// coord minus the previous frame's position, along the direction of travel.
	/// </summary>
	public static Vector2[] Frame_delta = new Vector2[2];

	/// <summary>
	/// Set in Awake, or found on demand by Show_Cursor.
	/// </summary>
	public static H_input singletone;

	public AudioClip UI_ClickSound;

	public bool TouchDown_IN_controll_Object;

	public Texture2D CursorTex;

	public Texture2D CursorTexScaled;

	/// <summary>
	/// Position of the press that opened the current double-tap window.
	/// </summary>
	public static Vector2 DblTapFirst;

	public static Vector2 MMcoord;

	public static Vector2 MMcoordRAW;

	/// <summary>
	/// Change of MMcoord since the previous LateUpdate.
	/// </summary>
	public static Vector2 Mouse_Move_delta;

	private static float RememberTouchesDst;

	public float PlaneIntersectHeight;

	public bool VerticalPlane;

	/// <summary>
	/// Built once in Awake. Pressed and held pointers are raycast against it.
	/// </summary>
	private static Plane intersPlane;

	/// <summary>
	/// Last world-space hit of each pointer slot on that plane.
	/// </summary>
	public static Vector3[] PlaneIntersect = new Vector3[2];

	/// <summary>
	/// 1 / Screen.width, recomputed every LateUpdate so resolution changes take effect.
	/// </summary>
	public static float DivMultiplayer;

	public static bool HideCursor = false;

	public static bool IsDex = false;

	/// <summary>
	/// Direction of travel of a finished primary drag: L, R, U (up the screen), B (down the screen)
	/// and the four diagonals combining them.
	/// </summary>
	public enum swipeType
	{
		none,
		L,
		R,
		U,
		B,
		LU,
		LB,
		RU,
		RB
	}
}
