/*
 * Slides the object along local x on a five-second loop, flowing Position toward 54.85 for the
 * first 2.5 seconds and toward -54.85 for the rest.
 */
using UnityEngine;

public class Tutorial_Animation : MonoBehaviour
{
    float Position;
    float Timer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Timer += Time.deltaTime;
        if (Timer > 5f) Timer = 0f;

        if (Timer < 2.5f)
        {
            H_math.Flow(ref Position, 54.85f, 3, 4);
        }
        else
        {
            H_math.Flow(ref Position, -54.85f, 3, 4);
        }

        transform.localPosition = new Vector3(Position, 0, 0);
    }
}
