/*
 * Keeps a polygon outline and a rectangular boarding area in this object's local XZ plane, and
 * moves point arrays between the local spaces of two transforms by going through world space. The
 * boarding-area helpers compare two colliders by rectangle height and return the corners of the
 * smaller one in this collider's frame. BuildWallCollider extrudes a closed loop of points into a
 * vertical band and attaches it as a new MeshCollider, which Clean later destroys.
 * FindPolygonUnion walks both outlines and switches polygons at each edge crossing to trace a
 * combined boundary.
 */
using UnityEngine;

public class PolygonCollider : MonoBehaviour
{
	[SerializeField]
	private Vector3[] points;

	[SerializeField]
	private float wallHeight;

	[SerializeField]
	private Rect boardingArea;

	public void SetPoints(Vector3[] p)
	{
		points = p;
	}

	public Vector3[] GetPoints()
	{
		return points;
	}

	public Rect GetBoardingArea()
	{
		return boardingArea;
	}

	/// <summary>
	/// Compares heights only; on a tie this collider's own rectangle wins.
	/// </summary>
	public Rect GetSmallestBoardingArea(Rect anotherArea)
	{
		return (boardingArea.height <= anotherArea.height) ? boardingArea : anotherArea;
	}

	/// <summary>
	/// Both branches return points in this collider's local space, so callers can use the result
	/// directly next to GetPoints.
	/// </summary>
	public Vector3[] GetSmallestBoardingAreaAsPolygon(PolygonCollider anotherCollider)
	{
		if (boardingArea.height <= anotherCollider.GetBoardingArea().height)
		{
			return GetBoardingAreaAsPolygon();
		}
		Vector3[] boardingAreaAsPolygon = anotherCollider.GetBoardingAreaAsPolygon();
		// The other collider's corners are in its own local space, so they are converted into this
		// transform's space here.
		ChangePolygonPivot(ref boardingAreaAsPolygon, anotherCollider.transform, base.transform);
		return boardingAreaAsPolygon;
	}

	/// <summary>
	/// The rect's x maps to local X and its y maps to local Z, with Y set to 0; e.g. a rect at
	/// (0,0) sized 2x3 gives (0,0,0), (0,0,3), (2,0,3), (2,0,0).
	/// </summary>
	public Vector3[] GetBoardingAreaAsPolygon()
	{
		Vector3[] corners = new Vector3[4];
		corners[0] = new Vector3(boardingArea.xMin, 0f, boardingArea.yMin);
		corners[1] = new Vector3(boardingArea.xMin, 0f, boardingArea.yMax);
		corners[2] = new Vector3(boardingArea.xMax, 0f, boardingArea.yMax);
		corners[3] = new Vector3(boardingArea.xMax, 0f, boardingArea.yMin);
		return corners;
	}

	/// <summary>
	/// Modifies the array in place: each point goes local-to-world through orginalPivot, then
	/// world-to-local through newPivot.
	/// </summary>
	public static void ChangePolygonPivot(ref Vector3[] polygon, Transform orginalPivot, Transform newPivot)
	{
		for (int i = 0; i < polygon.Length; i++)
		{
			polygon[i] = newPivot.InverseTransformPoint(orginalPivot.TransformPoint(polygon[i]));
		}
	}

	public Vector3[] GetPolygonTransformed(PolygonCollider newPivot)
	{
		// Works on a copy so that the stored points keep their original local coordinates.
		Vector3[] transformed = new Vector3[points.Length];
		points.CopyTo(transformed, 0);
		ChangePolygonPivot(ref transformed, base.transform, newPivot.transform);
		return transformed;
	}

	public void BuildWallCollider(Vector3[] refPoints)
	{
		Mesh mesh = new Mesh();
		System.Collections.Generic.List<Vector3> vertices = new System.Collections.Generic.List<Vector3>(refPoints.Length * 2);
		// Vertex 2i is point i raised by wallHeight and vertex 2i+1 is point i lowered by it, so
		// the wall is 2*wallHeight tall.
		for (int i = 0; i < refPoints.Length; i++)
		{
			vertices.Add(refPoints[i] + Vector3.up * wallHeight);
			vertices.Add(refPoints[i] - Vector3.up * wallHeight);
		}
		mesh.SetVertices(vertices);
		int[] triangles = new int[refPoints.Length * 2 * 3];
		// Each segment from point j to j+1 becomes a quad of two triangles; for j=0 these are
		// (0,2,1) and (2,3,1).
		for (int j = 0; j < refPoints.Length - 1; j++)
		{
			triangles[j * 6] = 2 * j;
			triangles[j * 6 + 1] = 2 + 2 * j;
			triangles[j * 6 + 2] = 1 + 2 * j;
			triangles[j * 6 + 3] = 2 + 2 * j;
			triangles[j * 6 + 4] = 3 + 2 * j;
			triangles[j * 6 + 5] = 1 + 2 * j;
		}
		// Closes the loop from the last point back to the first; with 4 points lastVertex is 7,
		// giving (6,0,7) and (0,1,7).
		int last = refPoints.Length - 1;
		int lastVertex = vertices.Count - 1;
		triangles[last * 6] = lastVertex - 1;
		triangles[last * 6 + 1] = 0;
		triangles[last * 6 + 2] = lastVertex;
		triangles[last * 6 + 3] = 0;
		triangles[last * 6 + 4] = 1;
		triangles[last * 6 + 5] = lastVertex;
		mesh.SetTriangles(triangles, 0);
		// A new MeshCollider is added on every call, and Clean removes only the first one it
		// finds.
		MeshCollider meshCollider = base.gameObject.AddComponent<MeshCollider>();
		meshCollider.sharedMesh = mesh;
	}

	public void Clean()
	{
		if (base.GetComponent<MeshCollider>() != null)
		{
			Object.Destroy(base.GetComponent<MeshCollider>());
		}
	}

	public System.Collections.Generic.List<Vector3> FindPolygonUnion(Vector3[] otherPoints)
	{
		// The start is the vertex with the smallest x, with ties going to the larger z, taken
		// across both polygons, so it lies on the outer boundary.
		int polygonIndex = 0;
		int pointIndex = 0;
		Vector3 current = points[pointIndex];
		for (int i = 0; i < 2; i++)
		{
			Vector3[] polygon = ((i != 0) ? otherPoints : points);
			for (int j = 0; j < polygon.Length; j++)
			{
				Vector3 candidate = polygon[j];
				if (candidate.x < current.x || (candidate.x == current.x && candidate.z > current.z))
				{
					polygonIndex = i;
					pointIndex = j;
					current = polygon[pointIndex];
				}
			}
		}
		System.Collections.Generic.List<Vector3> result = new System.Collections.Generic.List<Vector3>(points.Length);
		Vector3[] currentPolygon = ((polygonIndex != 0) ? otherPoints : points);
		Vector3[] otherPolygon = otherPoints;
		Vector3 start = current;
		result.Add(start);
		while (true)
		{
			int nextIndex = (pointIndex + 1) % currentPolygon.Length;
			Vector3 next = currentPolygon[nextIndex];
			otherPolygon = (((polygonIndex + 1) % 2 != 0) ? otherPoints : points);
			Vector3 nearestIntersection = new Vector3(0f, 0f);
			int nearestEdge = -1;
			// 2 works as a "none found" marker because a valid t from a segment hit is never above
			// 1.
			float nearestT = 2f;
			for (int k = 0; k < otherPolygon.Length; k++)
			{
				int edgeEnd = (k + 1) % otherPolygon.Length;
				Vector3 p = otherPolygon[k];
				Vector3 p2 = otherPolygon[edgeEnd];
				FindIntersection(current, next, p, p2, out var lines_intersect, out var segments_intersect, out var intersection, out var _, out var _, out var t, out var _);
				// t must exceed 0.001 so the crossing just left, where t is near 0, is not found
				// again.
				if (segments_intersect && t > 0.001 && t < nearestT)
				{
					nearestT = t;
					nearestEdge = k;
					nearestIntersection = intersection;
				}
			}
			if (nearestT < 2f)
			{
				result.Add(nearestIntersection);
				polygonIndex = (polygonIndex + 1) % 2;
				currentPolygon = ((polygonIndex != 0) ? otherPoints : points);
				current = nearestIntersection;
				// The walk carries on along the crossed edge of the other polygon, so the next
				// step heads to that edge's end vertex.
				pointIndex = nearestEdge;
				continue;
			}
			current = next;
			pointIndex = nextIndex;
			// The walk stops only when it comes back to the starting vertex.
			if (current == start)
			{
				break;
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Solves both segments parametrically in the XZ plane and ignores Y: t1 runs along p1→p2 and
	/// t2 along p3→p4. With p1=(0,0,0), p2=(2,0,0), p3=(1,0,-1), p4=(1,0,1), the denominator is -4,
	/// t1=0.5, t2=0.5 and the intersection is (1,0,0).
	/// </summary>
	private void FindIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, out bool lines_intersect, out bool segments_intersect, out Vector3 intersection, out Vector3 close_p1, out Vector3 close_p2, out float t1, out float t2)
	{
		float dx12 = p2.x - p1.x;
		float dz12 = p2.z - p1.z;
		float dx34 = p4.x - p3.x;
		float dz34 = p4.z - p3.z;
		float denominator = dz12 * dx34 - dx12 * dz34;
		t1 = ((p1.x - p3.x) * dz34 + (p3.z - p1.z) * dx34) / denominator;
		// Parallel lines make the denominator zero, and a nonzero numerator then gives an infinite
		// t1.
		if (float.IsInfinity(t1))
		{
			lines_intersect = false;
			segments_intersect = false;
			intersection = new Vector3(float.NaN, float.NaN, float.NaN);
			close_p1 = new Vector3(float.NaN, float.NaN, float.NaN);
			close_p2 = new Vector3(float.NaN, float.NaN, float.NaN);
			t2 = float.PositiveInfinity;
			return;
		}
		lines_intersect = true;
		t2 = ((p3.x - p1.x) * dz12 + (p1.z - p3.z) * dx12) / (0f - denominator);
		intersection = new Vector3(p1.x + dx12 * t1, 0f, p1.z + dz12 * t1);
		// The segment test uses the unclamped t values; after that, both are clamped to [0,1] to
		// build close_p1 and close_p2.
		segments_intersect = t1 >= 0f && t1 <= 1f && t2 >= 0f && t2 <= 1f;
		if (t1 < 0f)
		{
			t1 = 0f;
		}
		else if (t1 > 1f)
		{
			t1 = 1f;
		}
		if (t2 < 0f)
		{
			t2 = 0f;
		}
		else if (t2 > 1f)
		{
			t2 = 1f;
		}
		close_p1 = new Vector3(p1.x + dx12 * t1, 0f, p1.z + dz12 * t1);
		close_p2 = new Vector3(p3.x + dx34 * t2, 0f, p3.z + dz34 * t2);
	}
}
