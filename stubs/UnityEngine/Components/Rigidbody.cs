// Stand-in for Unity's Rigidbody: forces change the velocities it holds; the physics step (Physics.Simulate) slows them by
// the drags and moves the transform by them, unless the body is kinematic.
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
        public float drag;
        public float angularDrag = 0.05f;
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

        internal void Step(float dt)
        {
            if (isKinematic || dt <= 0f)
                return;
            velocity *= 1f / (1f + dt * drag);
            angularVelocity *= 1f / (1f + dt * angularDrag);
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
        }
    }
}
