/*
 * Holds one integer-grid vertex of a room outline together with 3D points that callers derive for
 * it: the inner and outer wall edges, skirting and floor. It offers segment and orientation tests,
 * conversions between corner, 2D vector and scaled 3D position, and dictionary output. Offsets are
 * queued with AddOffset and applied to the inner and outer points by RefreshOffset. CornerModel is
 * a plain snapshot of id and coordinates that converts to and from Corner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//房间多边形轮廓的顶点坐标
public class Corner : IToDictionary
{
    public int x;
    public int y;
    public long id;
    [HideInInspector]
    public int refCount; //引用它的墙数量
    public int wallCount;
    public bool isMisLeading;
    public int index; //当前角落的序列
    public Vector3 inPoint = Vector3.zero;
    public Vector3 outPoint = Vector3.zero;
    public Vector3 middlePoint = Vector3.zero;
    public Vector3 inSkirtingPoint = Vector3.zero;
    public Vector3 outSkirtingPoint = Vector3.zero;
    public Vector3 floorWallPoint = Vector3.zero;
    List<Vector3> offsetValues = new List<Vector3>();

    [HideInInspector]
    public Color color = Color.white;
    public int posIndex = -1;
    public Corner(int x, int y)
    {
        // A fresh id is drawn here, while the CornerModel constructor keeps the snapshot's id, so
        // ids survive a round trip.
        id = UTool.NewId;
        this.x = x;
        this.y = y;
        this.refCount = 1;
    }

    public Corner(CornerModel m)
    {
        x = m.x;
        y = m.y;
        this.refCount = 1;
        this.id = m.id;
    }
    /// <summary>
    /// Only the inclusive bounding box of c1–c2 is tested; collinearity is not checked, and
    /// Direction returning 0 supplies it.
    /// </summary>
    public bool IsOnSegment(Corner c1, Corner c2)
    {
        float maxX, minX, maxY, minY;
        maxX = c1.x > c2.x ? c1.x : c2.x;
        minX = c1.x < c2.x ? c1.x : c2.x;
        maxY = c1.y > c2.y ? c1.y : c2.y;
        minY = c1.y < c2.y ? c1.y : c2.y;

        if (this.x >= minX && this.x <= maxX && this.y >= minY && this.y <= maxY)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cross product of (c1 - this) and (c2 - this); its sign tells the turn. With this (0,0), c1
    /// (1,0) and c2 (0,1) it gives 1*1 - 0*0 = 1, and it gives 0 when all three are collinear.
    /// </summary>
    public float Direction(Corner c1, Corner c2)
    {
        return (c1.x - this.x) * (c2.y - this.y) - (c2.x - this.x) * (c1.y - this.y);
    }

    public void ClearCornerOffsets()
    {
        this.offsetValues.Clear();
    }
    public void AddOffset(Vector3 offsetValue)
    {
        this.offsetValues.Add(offsetValue);
    }

    /// <summary>
    /// The offsets stay in the list, so a second call applies them again; ClearCornerOffsets
    /// empties the list. With offsets (1,0,0) and (0,0,2), inPoint moves by (1,0,2) and outPoint by
    /// (-1,0,-2). middlePoint is not recomputed.
    /// </summary>
    public void RefreshOffset()
    {
        
        if (this.offsetValues.Count > 0)
        {
            foreach (Vector3 offset in this.offsetValues)
            {
                this.inPoint += offset;
                this.outPoint -= offset;
            }
        }
    }
    public void SetInOutPoints(Vector3 inPt, Vector3 outPt)
    {
        this.inPoint = inPt;
        this.outPoint = outPt;
        this.middlePoint = (inPt + outPt) / 2;
    }

    public void SetInOutSkirtingPoints(Vector3 inPt, Vector3 outPt)
    {
        this.inSkirtingPoint = inPt;
        this.outSkirtingPoint = outPt;
    }
    public void SetWallFloorPoints(Vector3 p)
    {
        // Stores p raised by 0.01 on y, so p.y 0 becomes 0.01.
        this.floorWallPoint = p + Vector3.up * 0.01f;
    }

    public Vector2 ToVector2D()
    {
        return Corner.CornerToVector2D(this);
    }

    public Vector3 ToVector3D()
    {
        // Corner units are scaled by 1/100 here, so a coordinate of 250 becomes 2.5.
        return (this.ToVector2D().XY2XZ()) / 100f;
    }

    public float DistanceAt2D(Corner to)
    {
        return Vector2.Distance(this.ToVector2D(), to.ToVector2D());
    }

    public void RefreshCoor(Corner corner)
    {
        this.x = corner.x;
        this.y = corner.y;
    }

    public override string ToString()
    {
        return this.x + "," + this.y;
    }

    /// <summary>
    /// Compares coordinates only, not id; a null target throws inside the try and yields false.
    /// </summary>
    public bool EqualsXY(Corner target)
    {
        try
        {
            return this.x == target.x && this.y == target.y;
        }
        catch (System.Exception)
        {
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Equals is not overridden, so equality and hashing stay by reference; EqualsXY is the
        // coordinate comparison.
        return base.GetHashCode();
    }

    public static Corner GetCornerAtRatio(Corner c1, Corner c2, float ratio)
    {
        // The int casts truncate toward zero: c1 (0,0), c2 (10,5), ratio 0.5 gives (5,2), since
        // 2.5 becomes 2. The result gets a new id.
        return new Corner((int)(c1.x + (c2.x - c1.x) * ratio), (int)(c1.y + (c2.y - c1.y) * ratio));
    }

    public static Corner Vector2DToCorner(Vector2 source)
    {
        // Mathf.Round sends halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
        return new Corner((int)Mathf.Round(source.x), (int)Mathf.Round(source.y));
    }

    public static Vector2 CornerToVector2D(Corner source)
    {
        return new Vector2((float)source.x, (float)source.y);
    }

    /// <summary>
    /// Snaps each axis to the nearest multiple of divisor: (37,12) with divisor 10 gives (40,10).
    /// </summary>
    public static Vector2 GetRoundVector2D(Vector2 source, float divisor)
    {
        Vector2 rVal = source / divisor;
        rVal = new Vector2(Mathf.Round(rVal.x) * divisor, Mathf.Round(rVal.y) * divisor);
        return rVal;
    }

    public void ReSetSelf()
    {
        this.isMisLeading = false;
        this.wallCount = 0;
        // posIndex goes to 0 here, not to the -1 it starts with.
        this.posIndex = 0;
    }

    public IDictionary ToDictionary()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // id is stored as a long, while x and y are stored as strings.
        dict.Add("id", id);
        dict.Add("x", this.x.ToString());
        dict.Add("y", this.y.ToString());
        return dict;
    }

}

/// <summary>
/// A corner in a HouseModel snapshot; the names match soldano.J_Corner's.
/// </summary>
public class CornerModel
{
    public long id;
    public int x;
    public int y;

    public CornerModel()
    {
    }

    /// <summary>
    /// Copies only id and coordinates; derived points, counts and color are not carried.
    /// </summary>
    public CornerModel(Corner c)
    {
        id = c.id;
        x = c.x;
        y = c.y;
    }
}
