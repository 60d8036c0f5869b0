/*
 * Orbit camera rig. Each frame the current rig reads pointer input and may follow the ship's
 * heading or an object. It then eases pan and angle toward their targets using unscaled time.
 * Finally it sits on a circle around the pivot, raised by half the zoom, and looks at the pivot.
 * The rig list, CurCamera, the shake amounts and the stereo settings are static and shared by all
 * rigs. ChangeCamera picks the current rig and disables the previous one's Camera component.
 */
using System.Collections.Generic;
using UnityEngine;

// Camera rig: orbits the point (PaningX, PaningZ) at the angle Rot_Z, Zoom away.
public class H_camera : MonoBehaviour
{
    public static H_camera CurCamera;
    public static float cameraRotationSpeed = 3f;
    public static bool isDisabledZoom;
    public static bool Stereo3D;
    public static bool Stereo3D_splitVertical;
    public static float Stereo3D_eyeDst = 0.05f;
    public static float Stereo3D_depth;

    private const string MainCameraName = "H_Camera_Main";

    /// <summary>
    /// Every rig joins this list in Awake and leaves it in OnDestroy. ChangeCamera(string) searches
    /// the list before falling back to GameObject.Find.
    /// </summary>
    private static readonly List<H_camera> rigs = new List<H_camera>();
    /// <summary>
    /// shakeRegular keeps the strongest request and decays over time. shakeOnce accumulates and
    /// lasts for a single frame.
    /// </summary>
    private static float shakeRegular;
    private static float shakeOnce;

    public GameObject FirstEyeCamera;
    public GameObject SecondEyeCamera;

    public float Rot_Z;
    public float Targ_Rot_Z;
    public float Zoom = 12f;
    public float Zoom_speed = 6f;
    public float ZoomMin = 3f;
    public float ZoomMax = 40f;
    public float PaningX;
    public float PaningZ;
    public float PaningX_targ;
    public float PaningZ_targ;
    public float PaningSpeed = 5f;
    public float RotationSensitivity = 180f;

    public bool LockCameraControl;
    public bool Rot_By_MouseMove;
    public bool Rot_By_MouseMove_lock_cursor;
    public bool Rot_By_LMB_or_Finger;
    public bool Rot_By_RMB_or_TwoFingers;
    public bool Pan_By_LMB_or_Finger;
    public bool Rot_As_Fallow_Active;
    public Transform Pan_As_Align_To_Object;

    // False for a fixed camera (a ship's damage view) that became current by ChangeCamera(Camera).
    private bool drivesTransform = true;
    private bool followingShip;
    private float lastShipHeading;

    private void Awake()
    {
        if (!rigs.Contains(this))
            rigs.Add(this);
        // The first rig to wake becomes current, but the one named H_Camera_Main replaces any
        // other. This means the main camera wins regardless of Awake order.
        if (CurCamera == null || (name == MainCameraName && CurCamera.name != MainCameraName))
            CurCamera = this;
    }

    private void OnDestroy()
    {
        rigs.Remove(this);
        // Clearing CurCamera lets the next rig to wake become current.
        if (CurCamera == this)
            CurCamera = null;
    }

    public static void ChangeCamera(string cameraName)
    {
        for (int i = 0; i < rigs.Count; i++)
        {
            if (rigs[i] != null && rigs[i].name == cameraName)
            {
                Switch(rigs[i]);
                return;
            }
        }
        // An unregistered object, such as a plain camera, gets a rig that never moves it, so
        // switching to it leaves its placement alone.
        GameObject found = GameObject.Find(cameraName);
        if (found != null)
        {
            H_camera rig = found.GetComponent<H_camera>();
            if (rig == null)
            {
                rig = found.AddComponent<H_camera>();
                rig.drivesTransform = false;
            }
            Switch(rig);
            return;
        }
        Debug.LogWarning("H_camera.ChangeCamera: no camera " + cameraName);
    }

    public static void ChangeCamera(Camera camera)
    {
        if (camera == null)
            return;
        H_camera rig = camera.GetComponent<H_camera>();
        if (rig == null)
        {
            rig = camera.gameObject.AddComponent<H_camera>();
            rig.drivesTransform = false;
            // Locked as well, so this rig reads no pointer input.
            rig.LockCameraControl = true;
        }
        Switch(rig);
    }

    private static void Switch(H_camera rig)
    {
        // The previous Camera is turned off only when switching to a different rig. Switching to
        // the current rig leaves it on.
        if (CurCamera != null && CurCamera != rig)
        {
            Camera previous = CurCamera.GetComponent<Camera>();
            if (previous != null)
                previous.enabled = false;
        }
        CurCamera = rig;
        rig.gameObject.SetActive(true);
        Camera next = rig.GetComponent<Camera>();
        if (next != null)
            next.enabled = !Stereo3D;
        rig.ResetStereo3D();
    }

    public static void ShakeRegular(float power)
    {
        // Takes the maximum, not the sum: requests of 3 and 5 give 5.
        shakeRegular = Mathf.Max(shakeRegular, power);
    }

    public static void ShakeOnce(float power)
    {
        // Sums within a frame: two hits of 2 give 4. The current rig's next LateUpdate zeroes it.
        shakeOnce += power;
    }

    // Turns the current camera to face the target the short way round. Targ_Rot_Z is set one full
    // turn on from where Rot_Z will stop, as TutorialQuest8 expects when it checks the camera has turned.
    public static void LookAtTarget(Vector3 target)
    {
        H_camera rig = CurCamera;
        if (rig == null)
            return;
        // Adding 180 puts the camera on the far side of the pivot from the target. A target
        // straight along +x gives 0 + 180 = 180, so the camera sits at -x and looks across the
        // pivot toward the target.
        float angle = Mathf.Atan2(target.z - rig.PaningZ, target.x - rig.PaningX) * Mathf.Rad2Deg + 180f;
        // DeltaAngle picks a turn of at most 180 degrees. For example, Rot_Z 350 and angle 10 give
        // 350 + 20 + 360 = 730. LerpAngle wraps the difference, so the camera still turns only 20
        // degrees.
        rig.Targ_Rot_Z = rig.Rot_Z + Mathf.DeltaAngle(rig.Rot_Z, angle) + 360f;
    }

    public void Exit_firstPerson()
    {
        Auto_camera.FirstPerson = false;
    }

    public void ResetStereo3D()
    {
        if (FirstEyeCamera != null)
        {
            FirstEyeCamera.SetActive(Stereo3D);
            FirstEyeCamera.transform.localPosition = new Vector3(-Stereo3D_eyeDst, 0f, Stereo3D_depth);
        }
        if (SecondEyeCamera != null)
        {
            SecondEyeCamera.SetActive(Stereo3D);
            SecondEyeCamera.transform.localPosition = new Vector3(Stereo3D_eyeDst, 0f, Stereo3D_depth);
        }
    }

    private void LateUpdate()
    {
        // Other rigs, and fixed cameras added by ChangeCamera, are skipped and keep their own
        // placement.
        if (CurCamera != this || !drivesTransform)
            return;
        // Unscaled time keeps the camera easing at the same pace when Time.timeScale changes.
        float dt = Time.unscaledDeltaTime;

        if (!LockCameraControl)
            ReadInput();

        if (Rot_As_Fallow_Active && T_Core.MyShip != null)
        {
            float heading = T_Core.MyShip.Ship_RotationCurr360;
            // The ship's turn is applied only from the second following frame on, once
            // lastShipHeading holds a real value. A heading change from 10 to 15 lowers Targ_Rot_Z
            // by 5.
            if (followingShip)
                Targ_Rot_Z -= Mathf.DeltaAngle(lastShipHeading, heading);
            lastShipHeading = heading;
        }
        followingShip = Rot_As_Fallow_Active && T_Core.MyShip != null;
        if (Pan_As_Align_To_Object != null)
        {
            PaningX_targ = Pan_As_Align_To_Object.position.x;
            PaningZ_targ = Pan_As_Align_To_Object.position.z;
        }

        float pan = Mathf.Clamp01(PaningSpeed * dt);
        PaningX = Mathf.Lerp(PaningX, PaningX_targ, pan);
        PaningZ = Mathf.Lerp(PaningZ, PaningZ_targ, pan);
        Rot_Z = Mathf.LerpAngle(Rot_Z, Targ_Rot_Z, Mathf.Clamp01(cameraRotationSpeed * dt));
        // Zoom is clamped every frame, so a value of 50 set elsewhere with ZoomMax 40 becomes 40.
        Zoom = Mathf.Clamp(Zoom, ZoomMin, ZoomMax);

        // A regular shake of 100 gives up to 1 unit of jitter per axis. It decays by 20 per
        // second, so it fades out in 5 seconds.
        float shake = shakeRegular * 0.01f + shakeOnce * 0.02f;
        shakeRegular = Mathf.Max(0f, shakeRegular - 20f * dt);
        shakeOnce = 0f;

        Vector3 pivot = new Vector3(PaningX, 0f, PaningZ);
        float rad = Rot_Z * Mathf.Deg2Rad;
        // Rot_Z 0 with Zoom 12 places the camera at pivot + (12, 6, 0).
        Vector3 position = pivot + new Vector3(Mathf.Cos(rad) * Zoom, Zoom * 0.5f, Mathf.Sin(rad) * Zoom);
        if (shake > 0f)
            position += new Vector3(Random.Range(-shake, shake), Random.Range(-shake, shake), Random.Range(-shake, shake));
        transform.position = position;
        transform.rotation = Quaternion.LookRotation(pivot - position);
    }

    private void ReadInput()
    {
        // No camera input is read while the pointer is over the UI.
        if (H_input.OverGui)
            return;
        float sensitivity = RotationSensitivity;
        if (SavesManager.Instance != null && SavesManager.Instance.Settings != null)
        {
            // A saved sensitivity of zero or below falls back to 1x. Inverted X flips the sign of
            // every rotation below.
            sensitivity *= SavesManager.Instance.Settings.mainCameraSensitivity > 0f ? SavesManager.Instance.Settings.mainCameraSensitivity : 1f;
            if (SavesManager.Instance.Settings.invertedX)
                sensitivity = -sensitivity;
        }
        if (Rot_By_MouseMove)
            Targ_Rot_Z += H_input.Mouse_Move_delta.x * sensitivity;
        // The else-if chain allows only one gesture per frame, checked in order: left-button
        // rotation, right-button rotation, left-button pan. With both left-button options set, the
        // left button only rotates.
        if (Rot_By_LMB_or_Finger && H_input.Downed[0])
            Targ_Rot_Z += H_input.Frame_delta[0].x * sensitivity * H_input.DivMultiplayer;
        else if (Rot_By_RMB_or_TwoFingers && H_input.Downed[1])
            Targ_Rot_Z += H_input.Frame_delta[1].x * sensitivity * H_input.DivMultiplayer;
        else if (Pan_By_LMB_or_Finger && H_input.Downed[0])
        {
            // Pan is scaled by Zoom, so a drag moves the pivot further when zoomed out. The target
            // moves opposite the pointer's motion.
            PaningX_targ -= H_input.Frame_delta[0].x * Zoom * H_input.DivMultiplayer;
            PaningZ_targ -= H_input.Frame_delta[0].y * Zoom * H_input.DivMultiplayer;
        }
    }
}
