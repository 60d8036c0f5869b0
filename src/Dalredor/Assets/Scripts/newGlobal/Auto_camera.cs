/*
 * In each LateUpdate the rig eases its position toward the player's ship and its yaw from CurRot
 * toward TargRot. Outside first person, it eases toward the midpoint between the ship and
 * NewControlling.EnemyInAGR instead. TargRot, CurRot and MidPointSmooth are static, so they
 * outlive the instance.
 */
using UnityEngine;

// Rig that follows the player's ship in battle: keeps between the ship and the enemy in range.
public class Auto_camera : MonoBehaviour
{
    public static Auto_camera singletone;
    public static bool FirstPerson;
    public static float TargRot;
    public static float CurRot;
    public static Vector3 MidPointSmooth;

    public Camera MainCamera;
    public float Rot_wasZ;
    public float FollowSpeed = 3f;
    public float RotationSpeed = 2f;

    private void Awake()
    {
        singletone = this;
    }

    private void LateUpdate()
    {
        Ship ship = T_Core.MyShip;
        if (ship == null)
            return;
        Vector3 midPoint = ship.transform.position;
        Ship enemy = NewControlling.EnemyInAGR;
        if (enemy != null && !FirstPerson)
            midPoint = (midPoint + enemy.transform.position) * 0.5f;
        float dt = Time.deltaTime;
        // Clamp01 caps the lerp factor at 1, so a long frame (FollowSpeed 3 at dt 0.5 gives 1.5,
        // capped to 1) lands on the target without overshooting.
        MidPointSmooth = Vector3.Lerp(MidPointSmooth, midPoint, Mathf.Clamp01(FollowSpeed * dt));
        CurRot = Mathf.LerpAngle(CurRot, TargRot, Mathf.Clamp01(RotationSpeed * dt));
        transform.position = MidPointSmooth;
        transform.rotation = Quaternion.Euler(0f, CurRot, 0f);
    }
}
