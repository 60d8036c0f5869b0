// Stand-in for Unity's Physics: there is no collision world, so a ray meets nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
    }
}
