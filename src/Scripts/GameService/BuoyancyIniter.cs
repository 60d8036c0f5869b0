/*
 * At Awake, adds either a Boyant component or a Buoyancy component set up from the descriptor,
 * depending on the simple flag.
 */
using UnityEngine;

public class BuoyancyIniter : MonoBehaviour
{
    [SerializeField]
    private BuoyancyDescriptor desc;

    [SerializeField]
    private bool simple;

    private void Awake()
    {
        if (simple)
        {
            base.gameObject.AddComponent<Boyant>();
            return;
        }
        // Only this path destroys the initializer after use.
        base.gameObject.AddComponent<Buoyancy>().LoadFromDescriptor(desc);
        Object.Destroy(this);
    }
}
