// Stand-in for the Dest.Math geometry library (segment, line, plane and polygon primitives),
// written from the callers in src/: the floor-plan editor's walls and rooms rest on these.
using System.Collections.Generic;
using UnityEngine;

namespace Dest.Math
{
    // A segment from P0 to P1; Center, unit Direction and half-length Extent are kept with it.
    public struct Segment2
    {
        public Vector2 P0;
        public Vector2 P1;
        public Vector2 Center;
        public Vector2 Direction;
        public float Extent;

        public Segment2(Vector2 p0, Vector2 p1)
        {
            P0 = p0;
            P1 = p1;
            Center = (p0 + p1) * 0.5f;
            Vector2 d = p1 - p0;
            float len = d.magnitude;
            Direction = len > 0f ? d / len : Vector2.zero;
            Extent = len * 0.5f;
        }

        // The point of the segment nearest to point.
        public Vector2 Project(Vector2 point)
        {
            Vector2 closest;
            Distance.Point2Segment2(ref point, ref this, out closest);
            return closest;
        }

        public float DistanceTo(Vector2 point)
        {
            Vector2 closest;
            return Distance.Point2Segment2(ref point, ref this, out closest);
        }
    }

    // An infinite line through Center along the unit Direction.
    public struct Line2
    {
        public Vector2 Center;
        public Vector2 Direction;

        public Line2(Vector2 center, Vector2 direction)
        {
            Center = center;
            Direction = direction.normalized;
        }

        public static Line2 CreateFromTwoPoints(Vector2 p0, Vector2 p1)
        {
            return new Line2(p0, p1 - p0);
        }

        // The line moved by distance along its left normal (-Direction.y, Direction.x);
        // a negative distance moves it to the right.
        public static Line2 CreateParallelToGivenLineAtGivenDistance(Line2 line, float distance)
        {
            Vector2 n = new Vector2(-line.Direction.y, line.Direction.x);
            return new Line2(line.Center + n * distance, line.Direction);
        }

        public Vector2 Project(Vector2 point)
        {
            return Center + Direction * Vector2.Dot(point - Center, Direction);
        }
    }

    // The plane of points p with Dot(Normal, p) == Constant.
    public struct Plane3
    {
        public Vector3 Normal;
        public float Constant;

        // Through three points; the normal is Cross(p1 - p0, p2 - p0), normalized.
        public Plane3(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            Normal = Vector3.Cross(p1 - p0, p2 - p0).normalized;
            Constant = Vector3.Dot(Normal, p0);
        }

        public Vector3 Project(Vector3 point)
        {
            return point - Normal * (Vector3.Dot(Normal, point) - Constant);
        }
    }

    // A closed polygon: the last vertex joins the first.
    public class Polygon2
    {
        private readonly Vector2[] vertices;

        public Polygon2(Vector2[] vertices)
        {
            this.vertices = (Vector2[])vertices.Clone();
        }

        public Vector2[] Vertices => vertices;

        // Twice the signed area (shoelace); positive when the vertices run counterclockwise
        // (with y up).
        private double SignedArea2()
        {
            double s = 0;
            for (int i = 0, n = vertices.Length; i < n; i++)
            {
                Vector2 a = vertices[i], b = vertices[(i + 1) % n];
                s += (double)a.x * b.y - (double)b.x * a.y;
            }
            return s;
        }

        // The enclosed area, positive whichever way the vertices run.
        public float CalcArea()
        {
            return (float)System.Math.Abs(SignedArea2() * 0.5);
        }

        // Edge i runs from vertex i to vertex i + 1; the last edge closes the polygon.
        public Segment2[] ToSegmentArray()
        {
            int n = vertices.Length;
            var segs = new Segment2[n];
            for (int i = 0; i < n; i++) segs[i] = new Segment2(vertices[i], vertices[(i + 1) % n]);
            return segs;
        }

        // True when every turn goes the same way (collinear vertices allowed) and the edges
        // wind round once, so a star-shaped or self-crossing outline is not convex.
        public bool IsConvex()
        {
            int n = vertices.Length;
            if (n < 3) return false;
            int sign = 0;
            double turned = 0;
            for (int i = 0; i < n; i++)
            {
                Vector2 a = vertices[i], b = vertices[(i + 1) % n], c = vertices[(i + 2) % n];
                Vector2 e0 = b - a, e1 = c - b;
                double cross = (double)e0.x * e1.y - (double)e0.y * e1.x;
                if (System.Math.Abs(cross) > 1e-9)
                {
                    int s = cross > 0 ? 1 : -1;
                    if (sign != 0 && s != sign) return false;
                    sign = s;
                }
                if (e0.sqrMagnitude > 0f && e1.sqrMagnitude > 0f)
                    turned += System.Math.Atan2(cross, (double)e0.x * e1.x + (double)e0.y * e1.y);
            }
            return sign != 0 && System.Math.Abs(System.Math.Abs(turned) - 2 * System.Math.PI) < 1e-3;
        }

        // Whether point lies strictly inside this simple polygon (either winding, convex or
        // not); points on an edge count as outside.
        public bool ContainsSimple(Vector2 point)
        {
            int n = vertices.Length;
            if (n < 3) return false;
            bool inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Vector2 a = vertices[j], b = vertices[i];
                var edge = new Segment2(a, b);
                if (edge.DistanceTo(point) <= Intersection.Tolerance) return false;
                if ((b.y > point.y) != (a.y > point.y))
                {
                    double x = a.x + ((double)point.y - a.y) * ((double)b.x - a.x) / ((double)b.y - a.y);
                    if (point.x < x) inside = !inside;
                }
            }
            return inside;
        }
    }
}
