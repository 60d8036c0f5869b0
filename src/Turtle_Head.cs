/*
 * Idles a head by choosing random target angles every 2.1 to 4.5 seconds (the first after 2
 * seconds) and easing toward them.
 */
using UnityEngine;

public class Turtle_Head : MonoBehaviour
{
    private float TimeToRot = 2;
    private void Update()
    {
        TimeToRot -= Time.deltaTime;
        if (TimeToRot < 0)
        {
            TimeToRot = UnityEngine.Random.Range(2.1f, 4.5f);
            TargRot = UnityEngine.Random.Range(-16f, 16f);
            TargRotX = UnityEngine.Random.Range(-5f, 5f);
        }
        H_math.Flow(ref RotX, TargRotX, 12, 13);
        H_math.Flow(ref Rot, TargRot, 19, 20);
        // X starts at -90 plus RotX, Y is Rot and Z is twice RotX. For example, RotX = 5 gives
        // (-85, Rot, 10).
        transform.localRotation = Quaternion.Euler(-90 + RotX, Rot, RotX*2);
    }
    private float TargRot;
    private float Rot;

    private float TargRotX;
    private float RotX;
}
