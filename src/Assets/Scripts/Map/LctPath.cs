/*
 * Wraps a point list, held by reference, exposing only its count and indexed reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class LctPath
{
    private readonly List<Vector3> points;

    public LctPath(List<Vector3> points)
    {
        this.points = points;
    }

    public int Length
    {
        get { return points.Count; }
    }

    public Vector3 this[int index]
    {
        get { return points[index]; }
    }
}
