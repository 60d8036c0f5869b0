// Stand-in for Unity's Collider and MeshCollider: enabled state and shape held; nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }
}
