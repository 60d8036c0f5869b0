// Stand-in for Unity's Collider2D and BoxCollider2D: enabled state and box size held; the world bounds that the physics
// step (Physics.Simulate) tests for 2D contacts: the box around the object's position, scaled as the object is.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, new Vector3(size.x, size.y, 0f)));
    }
}
