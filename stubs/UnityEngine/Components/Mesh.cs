// Stand-in for Unity's Mesh and MeshFilter: vertices and triangles held and returned; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();

        public void SetTriangles(int[] inTriangles, int submesh) => triangles = (int[])inTriangles.Clone();
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
