// Stand-in for the Dest.Math geometry library's intersection and distance queries, written from
// the callers in src/: segment/segment (point, overlapping run or none), line/line and
// point/segment distance.
using UnityEngine;

namespace Dest.Math
{
    public enum IntersectionTypes
    {
        Empty,
        Point,
        Segment,
        Line
    }

    public struct Segment2Segment2Intr
    {
        public IntersectionTypes IntersectionType;
        // A Point result is Point0 (Point1 equals it); a Segment result runs from Point0 to
        // Point1 in segment0's direction.
        public Vector2 Point0;
        public Vector2 Point1;
    }

    public struct Line2Line2Intr
    {
        public IntersectionTypes IntersectionType;
        public Vector2 Point;
    }

    public static class Intersection
    {
        // Distances at or below this count as touching.
        public const float Tolerance = 1e-4f;

        static double Cross(double ax, double ay, double bx, double by) => ax * by - ay * bx;

        // True when the segments share a point or an overlapping run. A meeting point within
        // Tolerance of an end point is that end point exactly, so callers may compare ends
        // with Equals.
        public static bool FindSegment2Segment2(ref Segment2 segment0, ref Segment2 segment1, out Segment2Segment2Intr info)
        {
            info = default;
            Vector2 a0 = segment0.P0, a1 = segment0.P1, b0 = segment1.P0, b1 = segment1.P1;
            double dax = (double)a1.x - a0.x, day = (double)a1.y - a0.y;
            double dbx = (double)b1.x - b0.x, dby = (double)b1.y - b0.y;
            double rx = (double)b0.x - a0.x, ry = (double)b0.y - a0.y;
            double la = System.Math.Sqrt(dax * dax + day * day), lb = System.Math.Sqrt(dbx * dbx + dby * dby);

            if (la <= Tolerance || lb <= Tolerance)
            {
                // A segment that is a point meets the other where it lies on it.
                Vector2 p = la <= Tolerance ? a0 : b0;
                Segment2 other = la <= Tolerance ? segment1 : segment0;
                if (other.DistanceTo(p) > Tolerance) return false;
                return SetPoint(ref info, p, a0, a1, b0, b1);
            }

            double denom = Cross(dax, day, dbx, dby);
            if (System.Math.Abs(denom) > 1e-6 * la * lb)
            {
                double t = Cross(rx, ry, dbx, dby) / denom;
                double u = Cross(rx, ry, dax, day) / denom;
                double ta = Tolerance / la, tb = Tolerance / lb;
                if (t < -ta || t > 1 + ta || u < -tb || u > 1 + tb) return false;
                var p = new Vector2((float)(a0.x + t * dax), (float)(a0.y + t * day));
                return SetPoint(ref info, p, a0, a1, b0, b1);
            }

            // Parallel: they meet only when collinear, along the overlap of their runs.
            double qx = (double)b1.x - a0.x, qy = (double)b1.y - a0.y;
            if (System.Math.Abs(Cross(rx, ry, dax, day)) / la > Tolerance
                || System.Math.Abs(Cross(qx, qy, dax, day)) / la > Tolerance) return false;
            double s0 = (rx * dax + ry * day) / (la * la);
            double s1 = (qx * dax + qy * day) / (la * la);
            Vector2 lowP = b0, highP = b1;
            if (s0 > s1)
            {
                (s0, s1) = (s1, s0);
                (lowP, highP) = (highP, lowP);
            }
            // Each end of the overlap is an end of one of the segments.
            Vector2 start = s0 > 0 ? lowP : a0;
            Vector2 end = s1 < 1 ? highP : a1;
            double from = System.Math.Max(s0, 0), to = System.Math.Min(s1, 1);
            if ((to - from) * la < -Tolerance) return false;
            if ((to - from) * la <= Tolerance) return SetPoint(ref info, start, a0, a1, b0, b1);
            info.IntersectionType = IntersectionTypes.Segment;
            info.Point0 = start;
            info.Point1 = end;
            return true;
        }

        static bool SetPoint(ref Segment2Segment2Intr info, Vector2 p, Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1)
        {
            foreach (Vector2 end in new[] { a0, a1, b0, b1 })
                if ((p - end).magnitude <= Tolerance)
                {
                    p = end;
                    break;
                }
            info.IntersectionType = IntersectionTypes.Point;
            info.Point0 = p;
            info.Point1 = p;
            return true;
        }

        // True when the lines cross at a point, or lie on each other (type Line, no point).
        public static bool FindLine2Line2(ref Line2 line0, ref Line2 line1, out Line2Line2Intr info)
        {
            info = default;
            Vector2 d0 = line0.Direction, d1 = line1.Direction;
            double rx = (double)line1.Center.x - line0.Center.x, ry = (double)line1.Center.y - line0.Center.y;
            double denom = Cross(d0.x, d0.y, d1.x, d1.y);
            if (System.Math.Abs(denom) > 1e-9)
            {
                double t = Cross(rx, ry, d1.x, d1.y) / denom;
                info.IntersectionType = IntersectionTypes.Point;
                info.Point = new Vector2((float)(line0.Center.x + t * d0.x), (float)(line0.Center.y + t * d0.y));
                return true;
            }
            if (System.Math.Abs(Cross(rx, ry, d0.x, d0.y)) > Tolerance) return false;
            info.IntersectionType = IntersectionTypes.Line;
            return true;
        }
    }

    public static class Distance
    {
        // The distance from point to the segment; closestPoint is the segment's nearest point.
        public static float Point2Segment2(ref Vector2 point, ref Segment2 segment, out Vector2 closestPoint)
        {
            Vector2 d = segment.P1 - segment.P0;
            float len2 = d.sqrMagnitude;
            float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(point - segment.P0, d) / len2) : 0f;
            closestPoint = t <= 0f ? segment.P0 : t >= 1f ? segment.P1 : segment.P0 + d * t;
            return (point - closestPoint).magnitude;
        }
    }
}
