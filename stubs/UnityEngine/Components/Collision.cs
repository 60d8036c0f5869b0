// Stand-in for Unity's Collision, ContactPoint and Collision2D: what a contact reports, as given when it is made.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; }

        public ContactPoint(Vector3 point)
        {
            this.point = point;
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }

        /// <summary>
        /// Unity's Collision has no public constructor; here the physics step builds one directly.
        /// </summary>
        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }
    }
}
