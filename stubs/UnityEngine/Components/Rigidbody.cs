// Stand-in for Unity's Rigidbody: forces change the velocities it holds; there is no physics step that moves the transform.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;

        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
                velocity += Change(transform.rotation * new Vector3(x, y, z), mode);
        }

        // The body's inertia is taken as its mass.
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
                angularVelocity += Change(transform.rotation * new Vector3(x, y, z), mode);
        }

        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }
    }
}
