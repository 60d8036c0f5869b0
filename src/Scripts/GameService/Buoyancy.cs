/*
 * Every physics step, a sinking object drops at SinkSpeed. Otherwise, with correction on, its
 * height moves toward ypos at magnitude units per second. If neither applies, the object is left
 * alone. LoadFromDescriptor copies the settings and ignores null.
 */
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
    public const float SinkSpeed = 0.05f;

    public bool correction_enabled;
    public float magnitude = 1f;
    public float ypos;
    public float CenterOfMassOffset;
    public Rect size;

    private bool sinking;

    public void LoadFromDescriptor(BuoyancyDescriptor desc)
    {
        if (desc == null)
            return;
        magnitude = desc.magnitude;
        ypos = desc.ypos;
        CenterOfMassOffset = desc.CenterOfMassOffset;
        size = desc.size;
    }

    public void Sink(bool sink)
    {
        sinking = sink;
    }

    void FixedUpdate()
    {
        Vector3 position = transform.position;
        // Sinking takes priority over correction. At a 0.02 s step it lowers the object by 0.001
        // per step.
        if (sinking)
            position.y -= SinkSpeed * Time.fixedDeltaTime;
        else if (correction_enabled)
            position.y = Mathf.MoveTowards(position.y, ypos, magnitude * Time.fixedDeltaTime);
        else
            return;
        transform.position = position;
    }
}
