/*
 * A 3D segment stored as two points; Vector is EndPoint minus StartPoint, e.g. (1,0,0) to (4,0,2)
 * gives (3,0,2).
 */
using UnityEngine;

public class Line3
{
    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public Line3() { }
    public Line3(Vector3 v0, Vector3 v1)
    {
        StartPoint = v0;
        EndPoint = v1;
    }

    public static Line3 Zero
    {
        // Builds a new instance on each read.
        get { return new Line3(Vector3.zero, Vector3.zero); }
    }
    public Vector3 Vector
    {
        get { return EndPoint - StartPoint; }
    }
}
