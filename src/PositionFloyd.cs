/*
 * Finds the rooms of a floor plan as closed loops in the graph of corners joined by walls.
 * CalculateAllCycleRoom numbers the usable corners from 1, stores their coordinates and neighbour
 * lists, and then calls Compute. Compute starts a walk along every edge of each corner that does
 * not have exactly one neighbour. Cycle walks by always taking the neighbour at the smallest angle
 * and adds up the turns in degree, so loops of the wrong winding can be dropped. print removes
 * repeated loops, parses the rest into cyclePointList and sets canCreate, which GetRoomList
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dest.Math;
using UnityEngine;
using System.Text.RegularExpressions;

public class PositionFloyd
{
    /// <summary>
    /// Created on first use and shared by all callers through Instance.
    /// </summary>
    protected static PositionFloyd instance;
    /// <summary>
    /// Loop paths written by Compute as text such as "-&gt;1-&gt;2-&gt;3", kept until print parses
    /// and clears them.
    /// </summary>
    List<string> Out = new List<string>();
    /// <summary>
    /// Indexed by corner number from 1, with slot 0 unused; each row lists the numbers of the
    /// corners joined to that corner by a wall.
    /// </summary>
    int[][] neighborMatrix;
    /// <summary>
    /// Uses the same numbering as neighborMatrix; each row holds the corner's x and y.
    /// </summary>
    float[][] pointMatrix;
    public bool canCreate = false;
    public int error = 0;
    public int pointNum;
    /// <summary>
    /// Total turning of the walk in progress; Compute resets it before each start and Cycle adds to
    /// it.
    /// </summary>
    double degree;


    public List<List<int>> cyclePointList = new List<List<int> >();
    public static PositionFloyd Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PositionFloyd();
            }

            return instance;
        }
    }

    /// <summary>
    /// Compares against posIndex values, which CalculateAllCycleRoom assigns; gives null when no
    /// usable corner has that number.
    /// </summary>
    public Corner GetCornerByPosIndex(int index, List<Corner> corners)
    {
        for (int i = 0; i < corners.Count; i++)
        {
            if (!corners[i].isMisLeading)
            {
                if (corners[i].posIndex == index)
                    return corners[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Counts only non-misleading corners, from zero, so index 2 gives the third of them; past the
    /// end it returns a new corner at (0, 0), not null.
    /// </summary>
    public Corner GetCornerByIndex(int index, List<Corner> corners)
    {
        int k = 0;
        for (int i = 0; i < corners.Count; i++)
        {
            if (!corners[i].isMisLeading)
            {
                if (k == index)
                    return corners[i];
                k++;
            }
        }
        return new Corner(0, 0);
    }
    /// <summary>
    /// Counts like GetCornerByIndex, but falls back to the list's first wall when index is past the
    /// end.
    /// </summary>
    public Wall GetWallByIndex(int index, List<Wall> walls)
    {
        int k = 0;
        for (int i = 0; i < walls.Count; i++)
        {
            if (!walls[i].isMisLeading)
            {
                if (k == index)
                    return walls[i];
                k++;
            }
        }
        return walls[0];
    }

    /// <summary>
    /// Matches by position with EqualsXY, not by reference, and gives -1 when no usable corner is
    /// at that spot.
    /// </summary>
    public int GetCornerPosIdByCornerList(Corner c, List<Corner> cornerlist)
    {
        for (int i = 0; i < cornerlist.Count; i++)
        {
            if (!cornerlist[i].isMisLeading)
            {
                if (cornerlist[i].EqualsXY(c))
                {
                    return cornerlist[i].posIndex;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Gives the 1-based place of the matching corner among the non-misleading ones; with no match
    /// it also gives 1, the same result as a match on the first.
    /// </summary>
    public int GetIndexByCornerList(Corner c, List<Corner> cornerlist)
    {
        int k = 0;
        for (int i = 0; i < cornerlist.Count; i++)
        {
            if (!cornerlist[i].isMisLeading)
            {
                if (cornerlist[i].EqualsXY(c))
                {
                    return k + 1;
                }
                k++;
            }
        }
        return 1;
    }

    public void CalculateAllCycleRoom(List<Corner> corners, List<Wall> walls)
    {
        // Numbering restarts from 1 on every call and is written into each corner's posIndex,
        // which the neighbour lookups below read back.
        pointNum = 0;
        for (int i = 0; i < corners.Count; i++)
        {
            if (!corners[i].isMisLeading)
            {
                pointNum++;
                corners[i].posIndex = pointNum;
            }
        }
        // With fewer than three corners no loop can exist, so the method returns without touching
        // the previous results.
        if (pointNum < 3)
        {
            return;
        }
        error = 0;

        pointMatrix = new float[pointNum + 1][];
        neighborMatrix = new int[pointNum + 1][];

        for (int i = 0; i < pointNum; i++)
        {
            Corner c = GetCornerByPosIndex(i + 1, corners);
            pointMatrix[i + 1] = new float[2];
            pointMatrix[i + 1][0] = c.x;
            pointMatrix[i + 1][1] = c.y;
            int cornerSumInWalls = ApartmentMgr.Instance.GetCornerNumInWalls(c);
            // The row is sized by ApartmentMgr's count of walls at this corner, and the loop below
            // fills one slot for each non-misleading wall with an end at this position.
            neighborMatrix[i + 1] = new int[cornerSumInWalls];
            int w = 0;
            for (int wallindex = 0; wallindex < walls.Count; wallindex++)
            {
                if (!walls[wallindex].isMisLeading)
                {
                    if ((walls[wallindex].C1.EqualsXY(c) || walls[wallindex].C2.EqualsXY(c)))
                    {
                        if (walls[wallindex].C1.EqualsXY(c))
                        {
                            // Stores the number of the wall's other end, or -1 when that end is
                            // not a usable corner.
                            neighborMatrix[i + 1][w] = GetCornerPosIdByCornerList(walls[wallindex].C2, corners);
                        }
                        else
                        {
                            neighborMatrix[i + 1][w] = GetCornerPosIdByCornerList(walls[wallindex].C1, corners);
                        }
                        w++;
                    }
                }
            }
        }

        Compute();
    }
    public void print()
    {
        // Orders the paths by vertex count, fewest first, by counting the "->" marks.
        Out.Sort((left, right) =>
        {
            return System.Text.RegularExpressions.Regex.Matches(left, "->").Count.CompareTo(System.Text.RegularExpressions.Regex.Matches(right, "->").Count);
        });

        bool b = true;
        for (int i = 0; i < Out.Count; i++) //去重复的房间
        {
            string sa = Out[i];
            if (Out[i] == "")
                continue;

            //1.判断数组中有重复点
            String[] good = Regex.Split(Out[i], "->");
            // A path that visits a corner twice blanks itself and sets b to false, which leaves
            // canCreate false for the whole run.
            if (good.Distinct().ToArray<string>().Length < good.Length)
            {
                b = false;
                Out[i] = "";
            }

            for(int j = i + 1; j < Out.Count; j++)
            {
                if (Out[j] == "")
                    continue;
                String[] good1 = Regex.Split(Out[j], "->");

                var same = good.Intersect(good1).ToArray<string>();

                // Paths over the same corners with a different start are treated as one room:
                // "->1->2->3" and "->2->3->1" each split into four items, including the empty item
                // before the first "->", all four are shared, and the later path is blanked.
                if (good.Length == same.Length && good.Length == good1.Length)
                {
                    Out[j] = "";
                }
            }
        }
        int count = 0;
        if (b)
        {
            cyclePointList.Clear();
            // Distinct merges the remaining blank entries into one, which the loop below skips.
            Out = Out.Distinct().ToList();
            for (int i = 0; i < Out.Count; i++)
            {
                if (Out[i] != "")
                {
                    String[] good = Regex.Split(Out[i], "->");

                    List<int> cycle = new List<int>();
                    for (int j = 0; j < good.Length; j++)
                    {
                        // Skips the empty item that the leading "->" produces.
                        if (good[j] != "")
                        {
                            cycle.Add(int.Parse(good[j]));
                        }
                    }
                    if(cycle.Count > 0)
                        cyclePointList.Add(cycle);
                    count++;
                }
            }
            canCreate = true;
        }
        else
        {
            canCreate = false;
        }

        Out.Clear();

        if(cyclePointList != null && canCreate)
        {
            Debug.Log("==================cyclePointList  count..." + cyclePointList.Count);
        }
    }

    /// <summary>
    /// Gives null whenever the last print found a path with a repeated corner, even though
    /// cyclePointList may still hold older rooms.
    /// </summary>
    public List<List<int>> GetRoomList()
    {
        if (canCreate)
        {
            return cyclePointList;
        }
        return null;
    }

    public void Compute()
    {
        // Starts at 1 because slot 0 is unused; corners with exactly one neighbour are dead ends
        // and start no walk.
        for (int i = 1; i < neighborMatrix.Length; i++)
        {
            if (neighborMatrix[i].Length != 1)
            {
                for (int j = 0; j < neighborMatrix[i].Length; j++)
                {
                    degree = 0;
                    // Walks out along the edge from i to this neighbour and stops on getting back
                    // to i; the path text begins with i itself.
                    string s = Cycle(neighborMatrix[i][j], neighborMatrix[i][j], i, "->" + i, i);
                    // Keeps walks whose summed turning is above -179.9. For a square with a 90
                    // degree angle at each corner, the three counted corners add 3 × (180 - 90) =
                    // 270 and the walk is kept. The same square walked the other way meets 270
                    // degree angles and sums to -270, so it is dropped. Empty results from dead
                    // ends also pass, and print skips them.
                    if (degree > -179.9)
                    {
                        Out.Add(s);
                    }
                }
            }
        }
        print();
    }

    /// <summary>
    /// Returns the path once current reaches end, and an empty string when an index is out of range
    /// or the only way on is back. end is not appended again, so a triangle walked from 1 gives
    /// "-&gt;1-&gt;2-&gt;3".
    /// </summary>
    private String Cycle(int current, int start, int end, string path, int last)
    {
        if (current == end)
        {
            return path;
        }
        if (current > pointNum || end > pointNum || last > pointNum || start > pointNum)
        {
            return "";
        }
        int next = -1;
        // Angle never returns more than 360, so 361 lets the first candidate win.
        double small = 361;
        path += "->" + current;
        for (int i = 0; i < neighborMatrix[current].Length; i++)
        {
            // The edge just used is excluded, so a corner whose only neighbour is last ends the
            // walk with next still -1.
            if (neighborMatrix[current][i] != last)
            {
                double angle = Angle(pointMatrix[current], pointMatrix[neighborMatrix[current][i]], pointMatrix[last]);

                if (angle < small)
                {
                    next = i;
                    small = angle;
                }
            }
        }
        if (next == -1)
        {
            return "";
        }
        else
        {
            // 180 minus the chosen angle is how far the walk turns at this corner; going straight
            // on (180) adds nothing.
            degree += 180 - small;
            return Cycle(neighborMatrix[current][next], start, end, path, current);
        }
    }

    /// <summary>
    /// Gives degrees from 0 to 360, measured counter-clockwise from the edge cen→first to the edge
    /// cen→second. The dot-product cosine gives 0 to 180, and when second lies clockwise of first
    /// the result becomes 360 minus that.
    /// </summary>
    private double Angle(float[] cen, float[] first, float[] second)
    {
        double d1 = first[0] - cen[0];
        double d2 = first[1] - cen[1];
        double d3 = second[0] - cen[0];
        double d4 = second[1] - cen[1];
        double d5 = d1 * d3 + d2 * d4;
        double dd1 = Math.Sqrt(d1 * d1 + d2 * d2);
        double dd2 = Math.Sqrt(d3 * d3 + d4 * d4);
        double d = d5 / (dd1 * dd2);
        double result = 0;
        if (AngleLargeThanPi(d1, d3, d2, d4))
        {
            result = 360 - Math.Acos(d) * 180 / Math.PI;
        }
        else
        {
            result = Math.Acos(d) * 180 / Math.PI;
        }
        return result;
    }

    /// <summary>
    /// The arguments come in the order (x1, x2, y1, y2), so this is the cross product of (x1, y1)
    /// and (x2, y2); a negative value means the second vector is clockwise of the first.
    /// </summary>
    private bool AngleLargeThanPi(double x1, double x2, double y1, double y2)
    {
        return (x1 * y2 - x2 * y1) < 0;
    }

}
