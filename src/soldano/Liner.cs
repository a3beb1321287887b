/*
 * Turns a wall's centre line into offset face lines in the XZ plane, plus small vector helpers.
 * RectCenterLineSide shifts the centre segment sideways with CreatParallelSegment, which projects
 * both ends onto a Dest.Math parallel line. It then trims or extends each end with
 * ChangeLineLength by a miter length worked out from the corner angle. Wall.Init reads the
 * returned arrays by index, so their order is part of the contract. The other methods are angle,
 * direction and equality tests on Vector3 values, and a determinant-based crossing test.
 */
using Dest.Math;
using System;
using System.Linq;
using UnityEngine;

namespace soldano
{
public class Liner : MonoBehaviour
{
    /// <summary>
    /// Returns the inner and outer face lines of the wall start→end at y = 0, mitred against the
    /// line meeting the start (startBefore) and the line meeting the end (endLater).
    /// </summary>
    public static Line3[] RectCenterLineSide(Vector3 start, Vector3 end,Line3 startBefore,  Line3 endLater, float thickness)
    {
        // Vector3.Angle gives 0 to 180, so each half angle is 0 to 90 degrees. Example: a 90°
        // corner with thickness 0.2 gives half angle 45, tan 1, and a = 0.2 / 1 * 0.5 = 0.1. A
        // half angle of 0 makes the tangent 0 and the length infinite.
        float halfAngle0 = Vector3.Angle(end - start, startBefore.Vector) * 0.5f;
        float halfAngle1 = Vector3.Angle(start - end, endLater.Vector) * 0.5f;
        float a = (thickness / Mathf.Tan(halfAngle0 * Mathf.Deg2Rad)) * 0.5f;
        float b = (thickness / Mathf.Tan(halfAngle1 * Mathf.Deg2Rad)) * 0.5f;
        // Only x and z of start and end are used, so any height in them is dropped.
        Line3 inLine = CreatParallelSegment(new Vector2(start.x, start.z), new Vector2(end.x, end.z), thickness * 0.5f);
        Line3 outLine = CreatParallelSegment(new Vector2(start.x, start.z), new Vector2(end.x, end.z), -thickness * 0.5f);
        
        // The face on the neighbour's side is pulled in by the miter length and the other face is
        // pushed out by the same amount.
        if (Vector3.Dot(startBefore.Vector, inLine.StartPoint - new Vector3(start.x, 0, start.z)) < 0) { a = -a; }
        if (Vector3.Dot(endLater.Vector, inLine.EndPoint - new Vector3(end.x, 0, end.z)) < 0) { b = -b; }
        // ChangeLineLength extends for positive amounts and shortens for negative ones, so the two
        // faces move by equal and opposite lengths.
        Line3 in_line = ChangeLineLength(inLine, -a, -b);
        Line3 out_line = ChangeLineLength(outLine, a, b);
        return new  Line3[] { in_line, out_line };
    }

    /// <summary>
    /// Builds the two wall faces at ±thickness/2 and two kicking-line faces a further
    /// kickingLineWidth outside them. Angles are in degrees, x for the inner side and y for the
    /// outer side. The inner face uses startAngle.x at its start and endAngle.y at its end; the
    /// outer face uses startAngle.y and endAngle.x.
    /// </summary>
    public static Line3[] RectCenterLineSide(Vector3 start, Vector3 end,Vector2 startAngle,Vector2 endAngle, float thickness,float kickingLineWidth)
    {
        float inStartAdd = Tan(startAngle.x, thickness);
        float outStartAdd = Tan(startAngle.y, thickness);
        float inEndAdd = Tan(endAngle.x, thickness);
        float outEndAdd = Tan(endAngle.y, thickness);

        // Kicking lines are mitred as if the wall were thickness + 2 * kickingLineWidth wide, so
        // their corners line up with the wider outline.
        float inStartKickAdd = Tan(startAngle.x, thickness + kickingLineWidth * 2);
        float outStartKickAdd = Tan(startAngle.y, thickness + kickingLineWidth * 2);
        float inEndKickAdd = Tan(endAngle.x, thickness + kickingLineWidth * 2);
        float outEndKickAdd = Tan(endAngle.y, thickness + kickingLineWidth * 2);
        // When both angles at an end are exactly 180, the kicking lines reach half a kicking width
        // past the wall there. Wall.CreateKickingPlane adds an end cap in the same case.
        float kic = kickingLineWidth * 0.5f;
        if(startAngle.x == 180 && startAngle.y == 180)
        {
            inStartKickAdd += kic;
            outStartKickAdd += kic;
        }
        if(endAngle.x == 180 && endAngle.y == 180)
        {
            inEndKickAdd += kic;
            outEndKickAdd += kic;
        }

        Line3 wallInLine = CreatParallelSegment(new Vector2(start.x, start.z), new Vector2(end.x, end.z), thickness * 0.5f);
        Line3 wallOutLine = CreatParallelSegment(new Vector2(start.x, start.z), new Vector2(end.x, end.z), -thickness * 0.5f);
        Line3 kickLineInLine = CreatParallelSegment(new Vector2(start.x, start.z), new Vector2(end.x, end.z), thickness * 0.5f+ kickingLineWidth);
        Line3 kickLineOutLine = CreatParallelSegment(new Vector2(start.x, start.z), new Vector2(end.x, end.z), -thickness * 0.5f- kickingLineWidth);

        Line3 wallInline = ChangeLineLength(wallInLine, inStartAdd, outEndAdd);
        Line3 wallOutline = ChangeLineLength(wallOutLine, outStartAdd, inEndAdd);
        Line3 kickInline = ChangeLineLength(kickLineInLine, inStartKickAdd, outEndKickAdd);
        Line3 kickOutline = ChangeLineLength(kickLineOutLine, outStartKickAdd, inEndKickAdd);
        // Order is [wall in, wall out, kick in, kick out]; Wall.Init reads indices 0 to 3 in this
        // order.
        return new Line3[] { wallInline, wallOutline,kickInline, kickOutline };
    }

    /// <summary>
    /// Vector2 x and y stand for world x and z. The sign of distance picks the side, following
    /// Dest.Math's parallel-line helper.
    /// </summary>
    public static Line3 CreatParallelSegment(Vector2 _start, Vector2 _end,float distance)
    {
        Dest.Math.Line2 affectLine = Dest.Math.Line2.CreateParallelToGivenLineAtGivenDistance(Dest.Math.Line2.CreateFromTwoPoints(_start, _end), distance);
        Vector3 _inStartPoint = CreateEndPoint(affectLine, _start);
        Vector3 _inEndPoint = CreateEndPoint(affectLine, _end);
        return new Line3(_inStartPoint, _inEndPoint);
    }
    /// <summary>
    /// Projects point onto parallelLine and lifts the 2D result to a world point with y = 0.
    /// </summary>
    public static Vector3 CreateEndPoint(Dest.Math.Line2 parallelLine, Vector2 point)
    {
        Vector3 parallelPoint = Vector3.zero;
        if (parallelPoint == Vector3.zero)
        {
            Vector2 projectPtStart = parallelLine.Project(point);
            parallelPoint = new Vector3(projectPtStart.x, 0, projectPtStart.y);
        }
        return parallelPoint;
    }
    /// <summary>
    /// startAdd moves the start away from the end and endAdd moves the end away from the start; y
    /// is kept. Example: (0,0,0)→(4,0,0) with startAdd 1 and endAdd -0.5 gives (-1,0,0)→(3.5,0,0).
    /// A zero-length line divides 0 by 0 and gives NaN coordinates.
    /// </summary>
    public static Line3 ChangeLineLength(Line3 line, float startAdd,float endAdd)
    {
        float length = Vector3.Distance(line.EndPoint, line.StartPoint);
        Vector3 inStart = line.StartPoint;
        Vector3 inEnd = line.EndPoint;
        inStart.x = line.StartPoint.x + (((line.StartPoint.x - line.EndPoint.x) / length) * startAdd);
        inStart.z = line.StartPoint.z + (((line.StartPoint.z - line.EndPoint.z) / length) * startAdd);
        inEnd.x = line.EndPoint.x + (((line.EndPoint.x - line.StartPoint.x) / length) * endAdd);
        inEnd.z = line.EndPoint.z + (((line.EndPoint.z - line.StartPoint.z) / length) * endAdd);
        return new Line3(inStart,inEnd);
    }

    /// <summary>
    /// Each later nonzero cross component overrides the earlier result, so a nonzero cross.y
    /// decides. For non-parallel vectors in the XZ plane that is every case. Example: from (1,0,0)
    /// to (0,0,1) the cross is (0,-1,0), isTrue becomes false, and 270 is returned. Parallel
    /// vectors leave isTrue true and return 0 or 180.
    /// </summary>
    public static float Angle360_ACW(Vector3 from, Vector3 to)
    {
        Vector3 cross = Vector3.Cross(from, to);
        bool isTrue = true;
        if (cross.z < 0) { isTrue = true; } else if (cross.y > 0) { isTrue = false; }
        if (cross.x > 0) { isTrue = true; } else if (cross.x < 0) { isTrue = false; }
        if (cross.y> 0) { isTrue = true; } else if (cross.y < 0) { isTrue = false; }

        if (!isTrue)
        {
            return 360 - Vector3.Angle(from, to);
        }
        else
        {
            return Vector3.Angle(from, to);
        }
    }

    /// <summary>
    /// Uses the same side test as Angle360_ACW with the results swapped. From (1,0,0) to (0,0,1) it
    /// returns 90, and parallel vectors give 360 or 180.
    /// </summary>
    public static float Angle360_CW(Vector3 from, Vector3 to)
    {
        Vector3 cross = Vector3.Cross(from, to);
        bool isTrue = true;
        if (cross.z < 0) { isTrue = true; } else if (cross.y > 0) { isTrue = false; }
        if (cross.x > 0) { isTrue = true; } else if (cross.x < 0) { isTrue = false; }
        if (cross.y > 0) { isTrue = true; } else if (cross.y < 0) { isTrue = false; }

        if (!isTrue)
        {
            return Vector3.Angle(from, to);
        }
        else
        {
            return 360 - Vector3.Angle(from, to);
        }
    }

   

    /// <summary>
    /// tan计算
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    public static float Tan(float angle, float width)
    {
        // Returns -width / tan(angle/2) / 2 as the amount ChangeLineLength adds at one end. At
        // angle 90 and width 0.2 the result is -0.1 (shortened); at 270 it is +0.1 (lengthened).
        // At 180 the tangent is huge, so the result is near 0.
        float a = Mathf.Tan(angle * Mathf.Deg2Rad * 0.5f);
        // At angle 0 the tangent is 0 and a divisor of 1 is used instead, giving -width/2.
        if (a == 0)
        {
            a = 1;
        }
        return -width / a * 0.5f;
    }

    /// <summary>
    /// 方向是否同向
    /// </summary>
    /// <param name="v0"></param>
    /// <param name="v1"></param>
    /// <returns></returns>
    public static bool Syntropy(Vector3 v0, Vector3 v1)
    {
        // A component matches only when both values are positive, both exactly zero, or both
        // negative. So (1,0,2) and (3,0,0.5) match, but (1,0,0) and (1,0,0.001) do not.
        int no = 0;
        if(!((v0.x > 0 && v1.x > 0) || (v0.x == 0 && v1.x == 0) || (v0.x < 0 && v1.x < 0)))
        {
            no++;
        }
        if (!((v0.y > 0 && v1.y > 0) || (v0.y == 0 && v1.y == 0) || (v0.y < 0 && v1.y < 0)))
        {
            no++;
        }
        if (!((v0.z > 0 && v1.z > 0) || (v0.z == 0 && v1.z == 0) || (v0.z < 0 && v1.z < 0)))
        {
            no++;
        }
        if (no != 0) { return false; } else { return true; }
    }

    /// <summary>
    /// 是否相同
    /// </summary>
    /// <param name="v0"></param>
    /// <param name="v1"></param>
    /// <returns></returns>
    public static bool Equal(Vector3 v0, Vector3 v1)
    {
        // Exact component comparison with no tolerance, unlike Vector3 ==, which allows tiny
        // differences.
        if (v0.x != v1.x || v0.y != v1.y || v0.z != v1.z) { return false; } else { return true; }
    }


    /// <summary>
    /// Returns false when delta lies within ±1e-6; otherwise returns true only if both namenda and
    /// miu fall in [0, 1]. Each determinant call computes v1*v3 - v2*v4.
    /// </summary>
    private bool Intersect(Vector2 aa, Vector2 bb, Vector2 cc, Vector2 dd)
    {
        double delta = determinant(bb.x - aa.x, cc.x - dd.x, (bb.y - aa.y), cc.y - dd.y);
        if (delta <= (1e-6) && delta >= -(1e-6))
        {
            return false;
        }
        double namenda = determinant(cc.x - aa.x, cc.x - dd.x, cc.y - aa.y, cc.y - dd.y) / delta;
        if (namenda > 1 || namenda < 0)
        {
            return false;
        }
        double miu = determinant(bb.x - aa.x, cc.x - aa.x, (bb.y - aa.y), (cc.y - aa.y)) / delta;
        if (miu > 1 || miu < 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Computes v1*v3 - v2*v4 in double precision, so argument order sets the sign.
    /// </summary>
    double determinant(double v1, double v2, double v3, double v4)
    {
        return (v1 * v3 - v2 * v4);
    }
}
}
