/*
 * The static Singleton is set in Awake and cleared on destroy only by the instance that holds it.
 * In each LateUpdate the object follows its assigned target in x and z while keeping its own
 * height. Initialize zeroes humidity once, and again only when forced.
 */
using UnityEngine;

public class Ocean : MonoBehaviour
{
    public static Ocean Singleton { get; private set; }

    public float scale = 1f;
    public float humidity;
    public Color surfaceColor = new Color(0.1f, 0.3f, 0.45f, 1f);

    private Transform followTarget;

    public bool Initialized { get; private set; }

    void Awake()
    {
        Singleton = this;
    }

    void OnDestroy()
    {
        if (Singleton == this)
            Singleton = null;
    }

    public void Initialize(bool force)
    {
        if (Initialized && !force)
            return;
        humidity = 0f;
        Initialized = true;
    }

    public void AssignFolowTarget(Transform target)
    {
        followTarget = target;
    }

    void LateUpdate()
    {
        if (followTarget == null)
            return;
        Vector3 position = transform.position;
        position.x = followTarget.position.x;
        position.z = followTarget.position.z;
        transform.position = position;
    }
}
