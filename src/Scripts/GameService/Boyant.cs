/*
 * Every physics step pins the object to height zero, writing the position only when it has drifted
 * off.
 */
using UnityEngine;

public class Boyant : MonoBehaviour
{
    void FixedUpdate()
    {
        Vector3 position = transform.position;
        if (position.y == 0f)
            return;
        position.y = 0f;
        transform.position = position;
    }
}
