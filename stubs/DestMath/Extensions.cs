// Stand-in for the Dest.Math geometry library's vector conversions and for the segment and
// polygon helpers that src/ calls from that namespace (NormalEx, Polygon2Ex), written from the
// callers in src/.
using UnityEngine;

namespace Dest.Math
{
    public static class Vector2ex
    {
        // (x, y) to (x, 0, y): a plan point on the ground.
        public static Vector3 ToVector3XZ(this Vector2 v) => new Vector3(v.x, 0f, v.y);
    }

    public static class Vector3ex
    {
        public static Vector2 ToVector2XY(this Vector3 v) => new Vector2(v.x, v.y);
    }

    public static class NormalEx
    {
        // The unit normal on the segment's left, (-Direction.y, Direction.x): outwards for the
        // edges of a polygon that runs clockwise (y up), as the editor's rooms do.
        public static Vector2 GetOutwardsNormal(Segment2 segment)
        {
            return new Vector2(-segment.Direction.y, segment.Direction.x);
        }

        public static float GetLength(this Segment2 segment) => segment.Extent * 2f;

        // Where the point's projection falls along P0 to P1: 0 at P0, 1 at P1 (NaN for a
        // segment of zero length).
        public static float GetRatioAt(this Segment2 segment, Vector2 position)
        {
            Vector2 d = segment.P1 - segment.P0;
            return Vector2.Dot(position - segment.P0, d) / d.sqrMagnitude;
        }

        public static Vector2 GetPointAt(this Segment2 segment, float ratio)
        {
            return segment.P0 + (segment.P1 - segment.P0) * ratio;
        }
    }

    public static class Polygon2Ex
    {
        // The polygon with every edge moved by distance along its GetOutwardsNormal (so a
        // positive distance grows a clockwise polygon); each new vertex is where the moved edges
        // beside it meet, one vertex per vertex in the same order.
        public static Polygon2 Margin(Polygon2 polygon, float distance)
        {
            Vector2[] v = polygon.Vertices;
            int n = v.Length;
            var result = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 p = v[i];
                Vector2 n0 = EdgeNormal(v, i, -1), n1 = EdgeNormal(v, i, 1);
                if (n0 == Vector2.zero) n0 = n1;
                if (n1 == Vector2.zero) n1 = n0;
                var l0 = new Line2(p + n0 * distance, new Vector2(n0.y, -n0.x));
                var l1 = new Line2(p + n1 * distance, new Vector2(n1.y, -n1.x));
                Line2Line2Intr hit;
                if (Vector2.Dot(n0, n1) < 0.99999f && Intersection.FindLine2Line2(ref l0, ref l1, out hit)
                    && hit.IntersectionType == IntersectionTypes.Point)
                    result[i] = hit.Point;
                else
                    result[i] = p + n1 * distance;
            }
            return new Polygon2(result);
        }

        // The normal of the nearest edge of non-zero length before (step -1) or after (step 1)
        // vertex i, taken in the polygon's direction.
        static Vector2 EdgeNormal(Vector2[] v, int i, int step)
        {
            int n = v.Length;
            for (int k = 0; k < n; k++)
            {
                int a = ((i + step * k) % n + n) % n, b = ((a + step) % n + n) % n;
                Vector2 from = step > 0 ? v[a] : v[b], to = step > 0 ? v[b] : v[a];
                if ((to - from).sqrMagnitude > 0f) return NormalEx.GetOutwardsNormal(new Segment2(from, to));
            }
            return Vector2.zero;
        }
    }
}
