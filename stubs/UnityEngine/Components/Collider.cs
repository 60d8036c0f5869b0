// Stand-in for Unity's Collider and MeshCollider: enabled state and shape held; the world bounds that the
// physics step (Physics.Simulate) tests for contacts: a mesh collider's box around its mesh, any other collider a point.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds
        {
            get
            {
                if (sharedMesh == null || sharedMesh.vertices.Length == 0)
                    return base.bounds;
                var box = new Bounds(transform.TransformPoint(sharedMesh.vertices[0]), Vector3.zero);
                foreach (Vector3 vertex in sharedMesh.vertices)
                    box.Encapsulate(transform.TransformPoint(vertex));
                return box;
            }
        }
    }
}
