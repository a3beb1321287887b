/*
 * Keeps a room as an ordered loop or chain of corners, together with the 2D points taken from
 * them, the walls between consecutive corners, and a polygon with its segments and area.
 * RefreshPolygon derives the points, walls, area and the inner, outer and skirting offset points
 * from the corner order. It has to run after the corners change and before those values are read.
 * Floor and wall textures are stored as a map from keys built by GetKeyBy to indexes in
 * ApartmentMgr's shared path list. ToDictionary writes the room for saving, and RoomModel is the
 * typed form of its name, corner ids and closed flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dest.Math;

/// <summary>
/// 一个房间中存放的有关内墙信息
/// </summary>
public class Room : IToDictionary
{
    private string mRoomName = "未命名";
    /// <summary>
    /// Filled from consecutive corner pairs by RefreshPolygon and CreateWallByCorner.
    /// </summary>
    private List<Wall> mWalls = new List<Wall>();
    /// <summary>
    /// Null until RefreshPolygon runs, and again after Clear; Intersect and the margin calculations
    /// read it.
    /// </summary>
    private Polygon2 mPoly;
    private List<Corner> mCorners;
    /// <summary>
    /// One point per corner in the same order, in corner units; the 3D helpers divide these by 100.
    /// </summary>
    private List<Vector2> mPoints;
    public string textFloorPath = "test11.png";

    private Segment2[] mSegs;
    /// <summary>
    /// When false, the corners form an open chain and no wall joins the last corner back to the
    /// first.
    /// </summary>
    private bool bClose = true;
    /// <summary>
    /// Set only by GetKeyPoints3D, together with distance.
    /// </summary>
    private Vector3 center;
    private float distance;

    /// <summary>
    /// 墙地
    /// </summary>
    private bool bWallFloorLine = false;

    public float texFloorRotate = 0;

    // 房间面积
    public float polyArea = 0;
    
	//和墙体贴图记录方式相同 记录地面贴图的情况
	Dictionary<int , int> mIndex2TexturePathIndexDic = new Dictionary<int, int>();
	
    public float floor2DOffsetValue = -1f;

    public float floor3DOffsetValue = 0;

    /// <summary>
    /// Copies only the name, floor texture, its rotation and the two floor offsets; corners, walls
    /// and the wall texture map stay as they are.
    /// </summary>
    public void SetDataInfo(Room r)
    {
        mRoomName = r.RoomName;
        textFloorPath = r.textFloorPath;
        texFloorRotate = r.texFloorRotate;
        floor2DOffsetValue = r.floor2DOffsetValue;
        floor3DOffsetValue = r.floor3DOffsetValue;
    }

    public  IDictionary ToDictionaryNoTextureData()
    {
		// Builds the full dictionary and then drops the floor texture and the wall texture map
		// from it.
		IDictionary dic = ToDictionary();
        dic.Remove("texFloor");
        dic.Remove("wall2Textures");

		return dic;
    }

    /// <summary>
    /// 通過XY我找到房間裡的角點
    /// </summary>
    public Corner GetCorner(Corner c)
    {
        // Matches by position and returns the room's own corner object; with no match it returns a
        // new corner at (1000, 1000) instead of null, so callers must test for that value.
        for (int index = 0; index < mCorners.Count; index++)
        {
            if (c.EqualsXY(mCorners[index]))
            {
                return mCorners[index];
            }
        }
        return new Corner(1000, 1000);
    }

    /// <summary>
    /// With no match the result is (1000, 1000, 1000), as in GetCornerOutPoint.
    /// </summary>
    public Vector3 GetCornerInPoint(Corner c)
    {
        for (int index = 0; index < mCorners.Count; index++)
        {
            if (c.EqualsXY(mCorners[index]))
            {
                return mCorners[index].inPoint;
            }
        }
        return new Vector3(1000, 1000, 1000);
    }

    /// <summary>
    /// Gives null rather than an empty list when the room has no corners; ToDictionary writes an
    /// empty list in that case.
    /// </summary>
    public List<long> GetCornerList()
    {
        if (mCorners == null || mCorners.Count == 0)
        {
            return null;
        }
        List<long> postionIndex = new List<long>();
        foreach (Corner c in mCorners)
        {
            postionIndex.Add(c.id);
        }
        return postionIndex;
    }

    /// <summary>
    /// Like GetCornerList, gives null when there are no walls.
    /// </summary>
    public List<long> GetWallList()
    {
        if (mWalls == null || mWalls.Count == 0)
        {
            return null;
        }
        List<long> postionIndex = new List<long>();
        foreach (Wall c in mWalls)
        {
            postionIndex.Add(c.id);
        }
        return postionIndex;
    }


    public Vector3 GetCornerOutPoint(Corner c)
    {
        for (int index = 0; index < mCorners.Count; index++)
        {
            if (c.EqualsXY(mCorners[index]))
            {
                return mCorners[index].outPoint;
            }
        }
        return new Vector3(1000, 1000, 1000);
    }

    //这个需要是真实面积与显示面积相关，当房间有效性验证时应该进行计算
    public float GetRoomArea()
    {
        // Divides polyArea by 100² and rounds to one decimal, so 123456 becomes 12.3456 and then
        // 12.3; it stays 0 until RefreshPolygon has run with three or more points.
        return (float) Math.Round(polyArea / Mathf.Pow(100, 2), 1);
    }

    public IDictionary ToDictionary()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("roomName", mRoomName);
        List<long> cor = new List<long>();
        foreach (var corner in mCorners)
        {
            cor.Add(corner.id);
        }
        dic.Add("corners", cor);

        List<long> wall = new List<long>();
        foreach (var w in mWalls)
        {
            wall.Add(w.id);
        }
        dic.Add("walls", wall);
        dic.Add("closed", bClose);
        dic.Add("wallFloorLine", bWallFloorLine);

        dic.Add("texFloor", textFloorPath);
        // Integer texture keys are written as their decimal text, so 20005 becomes "20005".
        Dictionary<string, int> wt2 = new Dictionary<string, int>();
        foreach (KeyValuePair<int, int> kv in mIndex2TexturePathIndexDic)
        {
            wt2.Add(kv.Key.ToString(), kv.Value);
        }
        dic.Add("wall2Textures", wt2);

        // The rotation is stored as text, not as a number.
        dic.Add("texFloorRotate", texFloorRotate.ToString());

        return dic;
    }

    public Corner FirstCorner
    {
        get
        {
            // Throws when the room has no corners, and LastCorner does the same.
            return mCorners[0];
        }
    }

    public Corner LastCorner
    {
        get
        {
            return mCorners[mCorners.Count - 1];
        }
    }

    /// <summary>
    /// KEY的计算有些麻烦，好在我们保证做到放贴图的顺序是靠近模型点击的顺序放的，所以每次key增加深度就可以
    /// </summary>
    /// <param name="index"></param>
    /// <param name="texType"></param>
    /// <returns></returns>
    public int GetKeyBy(int index, MeshFaceType meshType, TextureType texType)
    {
        // Each mesh part and texture kind has its own base, and the face index is added to it. A
        // baseboard bump texture on face 5 gives 21000 + 5 = 21005, while a plain wall texture on
        // face 5 gives just 5. The closest bases are 1000 apart, so keys of different kinds stay
        // distinct only while index is below 1000. Unlisted combinations use base 0, the same as a
        // wall texture.
        int key = 0;
        if (meshType == MeshFaceType.baseboard)
        {
            //踢脚里墙体 index增加2万
            if (texType == TextureType.texture)
            {
                key = 20000;
            }
            else if (texType == TextureType.bumpTex)
            {
                key = 21000;
            }
            else if (texType == TextureType.material)
            {
                key = 31000;
            }
        }
        else if (meshType == MeshFaceType.Wall)
        {
            if(texType == TextureType.material)
			{
				key = 30000;
			}
			else if (texType == TextureType.texture)
            {
                key = 0;
            }
            else if (texType == TextureType.bumpTex)
            {
                key = 10000;
            }
        }
        else if (meshType == MeshFaceType.wallFloor)
        {
            if(texType == TextureType.material)
			{
				key = 32000;
			}
			else if (texType == TextureType.texture)
            {
                key = 22000;
            }
            else if (texType == TextureType.bumpTex)
            {
                key = 23000;
            }
        }

        key += index;

        return key;
    }

    public string GetTexBy(int index, MeshFaceType meshType, TextureType texType)
    {
        // Looks up the shared path list through the stored index; gives null when the key was
        // never set or the stored index is past the end of that list.
        int key = GetKeyBy(index, meshType, texType);

        List<string> base_texture = ApartmentMgr.Instance.mTexturePathes;
        if (mIndex2TexturePathIndexDic.ContainsKey(key))
        {
            int idx = mIndex2TexturePathIndexDic[key];
            if (idx < base_texture.Count)
            {
                return base_texture[idx];
            }
        }
        return null;
    }

    public int InsertWallTexture(string path)
    {
        // Reuses the position of an equal path in ApartmentMgr's shared list, or else appends the
        // path; only the index is returned, and the room's own map changes only through
        // AddWallTextureDic.
        List<string> base_texture = ApartmentMgr.Instance.mTexturePathes;
        int idx = base_texture.IndexOf(path);
        if (idx >= 0)
        {
            return idx;
        }
        else
        {
            base_texture.Add(path);
            return (base_texture.Count - 1);
        }
    }

    public void AddWallTextureDic(int index, int textureIndex)
    {
        if (mIndex2TexturePathIndexDic == null)
        {
            return;
        }

        // A later call with the same key replaces the earlier index.
        if (mIndex2TexturePathIndexDic.ContainsKey(index))
        {
            mIndex2TexturePathIndexDic[index] = textureIndex;
        }
        else
        {
            mIndex2TexturePathIndexDic.Add(index, textureIndex);
        }
    }


    public bool WallFloorLine
    {
        get
        {
            return bWallFloorLine;
        }
        set
        {
            bWallFloorLine = value;
        }
    }

    public bool Closed
    {
        get
        {
            return bClose;
        }
        set
        {
            bClose = value;
        }
    }

    public string RoomName
    {
        get
        {
            return mRoomName;
        }
        set
        {
            mRoomName = value;
        }
    }
    public Vector3 Center
    {
        get
        {
            return center;
        }
    }

    public float Distance
    {
        get
        {
            return distance;
        }
    }

    public List<Wall> Walls
    {
        get
        {
            return mWalls;
        }
    }

    public Segment2[] Segs
    {
        get
        {
            return mSegs;
        }
    }

    public List<Corner> Corners
    {
        get
        {
            return mCorners;
        }
    }

    public List<Vector2> Points
    {
        get
        {
            return mPoints;
        }
    }

    public void Clear(bool ClearWallValues = true)
    {
		//清理掉贴图，为合理组织打下基础
		mIndex2TexturePathIndexDic.Clear();
        
        mCorners.Clear();
        mPoints.Clear();
        // Each wall's own Clear runs only when ClearWallValues is true, but the wall list is
        // emptied either way. mSegs is not reset, so Segs keeps the old segments until
        // RefreshPolygon runs.
        if (ClearWallValues)
        {
            foreach (Wall w in mWalls)
            {
                w.Clear();
            }
        }
        mWalls.Clear();
        mPoly = null;
        polyArea = 0;
    }

    /// <summary>
    /// 这个墙体的两个端点都在这个房间里
    /// </summary>
    /// <param name="c1"></param>
    /// <param name="c2"></param>
    /// <returns></returns>
    public bool TwoEndsWith(Corner c1, Corner c2)
    {
        // Compares with == rather than the EqualsXY matching used elsewhere, and looks only at the
        // first and last corners.
        Corner first = FirstCorner;
        Corner last = LastCorner;

        bool first12 = first == c1 && last == c2;
        bool first21 = first == c2 && last == c1;

        return first12 || first21;
    }

    /// <summary>
    /// 其中的一个端点在这个房间其中
    /// </summary>
    /// <param name="c1"></param>
    /// <param name="c2"></param>
    /// <returns></returns>
    public bool OneEndsWith(Corner c1, Corner c2)
    {
        Corner first = FirstCorner;
        Corner last = LastCorner;
        // True when either corner passed in is the room's first or last corner.
        return first == c1 || first == c2 || last == c1 || last == c2;
    }

    public bool ContainsCorner(Corner corner)
    {
        foreach (Corner c in mCorners)
        {
            if (c == corner)
                return true;
        }
        return false;
    }

    public bool ContainsCornerEqualsXY(Corner corner)
    {
        foreach (Corner c in mCorners)
        {
            if (c.EqualsXY(corner))
                return true;
        }
        return false;
    }

    //往Corners靠前的Corner之后添加点
    public void AddCorner(Corner corner, Corner c1, Corner c2)
    {
        // When c1 and c2 sit next to each other in the list, the new corner goes between them at
        // the larger index, so i1 = 2 and i2 = 3 insert it at 3. When they are further apart, as
        // with the first and last corner of a closed loop, it is appended after the last corner.
        // That is the same place in the loop. RefreshPolygon then rebuilds the points and walls.
        int i1 = mCorners.IndexOf(c1);
        int i2 = mCorners.IndexOf(c2);
        int ti = Mathf.Max(i1, i2);

        if (Mathf.Abs(i1 - i2) > 1)
        {
            mCorners.Add(corner);
        }
        else
        {
            mCorners.Insert(ti, corner);
        }

        RefreshPolygon();
    }

    /// <summary>
    /// 没做检测，在传入的时候就保证了点的连续顺序
    /// </summary>
    /// <param name="corners"></param>
    public Room(List<Corner> corners, bool isClosed = false)
    {
        // Each corner is swapped for the one ApartmentMgr returns for it, and the points are taken
        // from those; walls, polygon and segments are built only by a later RefreshPolygon.
        bClose = isClosed;

        ApartmentMgr apartment = ApartmentMgr.Instance;
        mCorners = new List<Corner>();
        mPoints = new List<Vector2>();
        foreach (Corner co in corners)
        {
            Corner new_co = apartment.GetCorner(co);
            mCorners.Add(new_co);
            mPoints.Add(new_co.ToVector2D());
        }
    }

    public Room(Corner co1, Corner co2, bool test = false)
    {
        bClose = true;
        ApartmentMgr apartment = ApartmentMgr.Instance;

        // The sign of dx·dy picks the order so that both diagonals give the same winding. c1 =
        // (0,0) and c2 = (2,1) give a positive sign and the order (0,0), (0,1), (2,1), (2,0). c1 =
        // (0,1) and c2 = (2,0) give a negative sign and the order (0,1), (2,1), (2,0), (0,0).
        float value = Mathf.Sign((co1.x - co2.x) * (co1.y - co2.y));

        mCorners = new List<Corner>();
        mPoints = new List<Vector2>();
        // The test form fills only mPoints, from new corners, and leaves mCorners empty, for use
        // with RefreshPolygon(true), which reads the points alone.
        if (test)
        {
            Corner c1 = co1;
            Corner c2 = co2;
            Corner c3 = new Corner(c1.x, c2.y);
            Corner c4 = new Corner(c2.x, c1.y);

            if (value > 0)
            {
                mPoints.Add(c1.ToVector2D());
                mPoints.Add(c3.ToVector2D());
                mPoints.Add(c2.ToVector2D());
                mPoints.Add(c4.ToVector2D());
            }
            else
            {
                mPoints.Add(c1.ToVector2D());
                mPoints.Add(c4.ToVector2D());
                mPoints.Add(c2.ToVector2D());
                mPoints.Add(c3.ToVector2D());
            }
        }
        else
        {
            Corner c1 = apartment.GetCorner(co1);
            Corner c2 = apartment.GetCorner(co2);
            Corner c3 = apartment.GetCorner(c1.x, c2.y);
            Corner c4 = apartment.GetCorner(c2.x, c1.y);

            if (value > 0)
            {
                mCorners.Add(c1);
                mCorners.Add(c3);
                mCorners.Add(c2);
                mCorners.Add(c4);
            }
            else
            {
                mCorners.Add(c1);
                mCorners.Add(c4);
                mCorners.Add(c2);
                mCorners.Add(c3);
            }
        }
    }

    /// <summary>
    /// Reads the other room's segments and polygon, so both rooms need RefreshPolygon first. A
    /// single crossing point counts unless it equals an end point of either segment, as where rooms
    /// share a corner. Overlapping collinear segments do not count, but the ends of the overlap are
    /// added to list.
    /// </summary>
    public bool Intersect(Room room, ref List<Vector2> list)
    {
        bool b = false;

        Segment2[] segs = room.mSegs;
        Polygon2 poly = room.mPoly;
        if (mSegs != null)
        {
            Segment2Segment2Intr intr;

            foreach (Segment2 seg in mSegs)
            {
                foreach (Segment2 otherSeg in segs)
                {
                    Segment2 seg1 = seg;
                    Segment2 seg2 = otherSeg;
                    if (Intersection.FindSegment2Segment2(ref seg1, ref seg2, out intr))
                    {
                        if (intr.IntersectionType == IntersectionTypes.Point)
                        {
                            if (intr.Point0.Equals(seg1.P0) || intr.Point0.Equals(seg1.P1)
                            || intr.Point0.Equals(seg2.P0) || intr.Point0.Equals(seg2.P1))
                            {
                                continue;
                            }
                            b = true;
                            // This break leaves only the inner loop; the check below stops the
                            // outer one.
                            break;
                        }
                        else if (intr.IntersectionType == IntersectionTypes.Segment)
                        {
                            list.Add(intr.Point1);
                            list.Add(intr.Point0);
                        }
                    }
                }
                if (b)
                {
                    break;
                }
            }
        }
        if (mPoints != null)
        {
            foreach (Vector2 v in mPoints)
            {
                if (poly.ContainsSimple(v))
                {
                    int count = room.Points.Count;
                    bool bm = false;
                    for (int i = 0; i < count; i++)
                    {
                        Vector2 p = room.Points[i];
                        // A corner that shares an x or a y value with any corner of the other room
                        // does not count as overlap.
                        if (p.x == v.x || p.y == v.y)
                        {
                            bm = true;
                            break;
                        }
                    }
                    // Only the first corner found inside decides, and it can only add to the
                    // result of the edge test.
                    b = b || !bm;
                    break;
                }
            }
        }
        return b;
    }

    /// <summary>
    /// 因为支持任意方向的墙体删除，墙体删除后可能存在多个房间的互相影响。
    /// a.从CornerList中删除Corner的情况（当refCount==1的时候）
    /// b.从CornerList中删除后，需要重新整理墙体数组
    /// </summary>
    /// <param name="wall"></param>
    public void RemoveWall(Wall wall)  
    {
        // A corner with refCount 1 belongs to this wall alone and is dropped. C1 is checked first,
        // so at most one corner leaves this way.
        mWalls.Remove(wall);

        bool needReCalcRefCount = false;

        //这里需要一些防错误的处理
        if (wall.C1.refCount == 1)
        {
            RemoveCorner(wall.C1);
        }
        else if (wall.C2.refCount == 1)
        {
            RemoveCorner(wall.C2);
        }
        else
        {
            int i1 = mCorners.IndexOf(wall.C1);
            int i2 = mCorners.IndexOf(wall.C2);
            int ti = Mathf.Max(i1, i2);

            if (bClose)
            {
                if (Mathf.Abs(i1 - i2) == 1)
                {
                    // For a closed loop whose wall ends are adjacent, the tail starting at the
                    // later end moves to the front. With [A, B, C, D, E] and the wall B–C, the
                    // tail [C, D, E] goes in front, giving [C, D, E, A, B]. The removed wall's
                    // ends are now last and first, and since bClose is set false below, no wall
                    // joins them again.
                    List<Corner> range = mCorners.GetRange(ti, mCorners.Count - ti);

                    //permutation
                    range.Reverse();

               
                    foreach (Corner co in range)
                    {
                        mCorners.Remove(co);
                        mCorners.Insert(0, co);
                    }
                }
            }
            else
            {
                // For an open chain, every corner from the later end onward leaves the room along
                // with the walls between them, and that piece is passed to ApartmentMgr as a
                // separate temporary room or wall.
                List<Corner> range = mCorners.GetRange(ti, mCorners.Count - ti);
                for (int i = 0; i < range.Count; i++)
                {
                    Corner c1 = range[i];

                    mCorners.Remove(c1);

                    int j = i + 1;
                    if (j < range.Count)
                    {
                        Corner c2 = range[j];
                        Wall w = ApartmentMgr.Instance.FindWallBy(c1, c2);
                        if (w != null && mWalls.Contains(w))
                        {
                            mWalls.Remove(w);
                        }
                        else
                        {
                            Debug.LogWarning("Wall to delete not find!!");
                        }
                    }
                }

                ApartmentMgr.Instance.AddTempRoomOrWall(range);
                // Setting this skips the ReCalcRefCount call below, but only for this branch.
                needReCalcRefCount = true;
            }
        }

        //重新把corners重新过了一遍
        //注意：这个方法不能再删除Corners点或者房间的时候进行使用，否则会产生临时房间或者墙体的集合在pool中
        //      并且产生临时多余的触摸点。
        if (!needReCalcRefCount)
        {
            ApartmentMgr.Instance.ReCalcRefCount(true);
        }

        //封口... 在墙体推拉的时候会进行强制重制设置
        bClose = false;
    }

    ///做删除请只调用上面的删除，不要使用下面的这个方法。
    void RemoveCorner(Corner co)
    {
        // refCount 0 marks the corner as unused before it leaves the list.
        co.refCount = 0;
        mCorners.Remove(co);
    }

    public bool HasWall(Wall target)
    {
        return mWalls.Contains(target);
    }

	/// <summary>
	/// 相同的角点删除
	/// </summary>
	public void RemoveTheSameCorners()
    {
		//需要对相同的角点进行检测，去掉相邻的重合点
		for(int i = mCorners.Count - 1; i >= 0; i--)
        {
			// Runs backwards so that a removal does not shift the items still to be checked. The
			// successor wraps, so [A, A, B] loses its first A. A list holding one corner compares
			// it with itself and ends up empty.
			if((mCorners[i] == mCorners[(i + 1) % mCorners.Count]))
            {
				Debug.Log("find the same corner");
				mCorners.RemoveAt(i);
			}
		}
	}


    public void CalculateWallFloorMarginPoint(float width)
    { 
        // Offsets the polygon by −width/2 × 100 and gives the i-th margin vertex to the i-th
        // corner, so mPoly must already match the current corners in count and order.
        List<Vector3> list2 = ApartmentMgr.GetPointsIn3D(Polygon2Ex.Margin(mPoly, -width / 2 * 100).Vertices, 100);
        for (int i = 0; i < mCorners.Count; i++)
        {
            mCorners[i].SetWallFloorPoints(list2[i]);
        }
    }

    public void RefreshPolygon(bool test = false)
    {
        // Without test, the points are rebuilt from the corners and the wall list is emptied. With
        // test, the existing points alone give the polygon, area and segments, and nothing else is
        // touched.
        if (!test)
        {
            mPoints = new List<Vector2>();
            mCorners.ForEach(ele =>
            {
                // Clearing first keeps the offsets added later by AddCornerOffset from piling up
                // over repeated refreshes.
                ele.ClearCornerOffsets();
                mPoints.Add(ele.ToVector2D());
            });

            mWalls.Clear();
        }

        mPoly = new Polygon2(mPoints.ToArray());

        // The area is recomputed only with at least three points; otherwise the earlier value is
        // kept.
        if (mPoints.Count >= 3)
        {
            polyArea = mPoly.CalcArea();
        }

        mSegs = mPoly.ToSegmentArray();
        if (!test)
        {
            float height = ApartmentMgr.Instance.wallWidth;
            float skirtingHeight = height + RoomRenderer.skirtingDepth;
            float scale = 100;
            // Builds four offset outlines, at plus and minus half of wallWidth and at plus and
            // minus half of wallWidth plus skirtingDepth, all scaled by 100; their vertices are
            // assigned to corners by index below.
            List<Vector3> list = ApartmentMgr.GetPointsIn3D(Polygon2Ex.Margin(mPoly, height / 2 * scale).Vertices, scale);
            List<Vector3> list2 = ApartmentMgr.GetPointsIn3D(Polygon2Ex.Margin(mPoly, -height / 2 * scale).Vertices, scale);
            List<Vector3> list3 = ApartmentMgr.GetPointsIn3D(Polygon2Ex.Margin(mPoly, skirtingHeight / 2 * scale).Vertices, scale);
            List<Vector3> list4 = ApartmentMgr.GetPointsIn3D(Polygon2Ex.Margin(mPoly, -skirtingHeight / 2 * scale).Vertices, scale);

            int count = mCorners.Count;
            for (int i = 0; i < count; i++)
            {
                int pre = i;
                int next = (i + 1) % count;
                // For an open room the pair from the last corner back to the first is skipped. A
                // single-corner room gives pre = next = 0, which the equality check below skips as
                // well.
                if (!bClose && next == 0 && pre != 0)
                {
                    break;
                }

                // Equal neighbours would give a zero-length wall, so they are skipped.
                if (mCorners[pre] != mCorners[next])
                {
                    Wall w = ApartmentMgr.Instance.GetWall(mCorners[pre], mCorners[next]);
                    mWalls.Add(w);

                    w.RefreshVecNormal();

                    w.AddCornerOffset();

                }
            }
            for (int i = 0; i < count; i++)
            {
                mCorners[i].SetInOutPoints(list[i], list2[i]);
                mCorners[i].SetInOutSkirtingPoints(list3[i], list4[i]);
            }

            // Runs only after every wall of this room has added its offsets.
            ApartmentMgr.Instance.RefreshCornerOffset();
        }
    }

    public void CreateWallByCorner()
    {
        // Uses the same wall loop as RefreshPolygon but sets no normals, offsets or points. It
        // appends without clearing mWalls, so it expects the list to be empty.
        for (int i = 0, count = mCorners.Count; i < count; i++)
        {
            int pre = i;
            int next = (i + 1) % count;
            if (!bClose && next == 0 && pre != 0)
            {
                break;
            }

            if (mCorners[pre] != mCorners[next])
            {
                Wall w = ApartmentMgr.Instance.GetWall(mCorners[pre], mCorners[next]);
                mWalls.Add(w);
            }
        }
    }

    public void TestPolygon()
    {
        Debug.Log(mPoly.IsConvex());
    }

    public bool IsSelfIntersectByLastSegment()
    {
        // Rooms with three or fewer segments, and closed rooms, are never reported.
        if (mSegs.Length <= 3)
        {
            return false;
        }

        if (Closed)
        {
            return false;
        }

        bool isSelfIntersects = false;
        Segment2 t = mSegs[mSegs.Length - 1];

        for (int i = mSegs.Length - 2; i >= 0; i--)
        {
            Segment2Segment2Intr intr;
            if (Intersection.FindSegment2Segment2(ref t, ref mSegs[i], out intr))
            {
                // A meeting point at either end of the last segment, such as where it joins the
                // segment before, does not count as a self-intersection.
                if (intr.Point0 != t.P0 && intr.Point0 != t.P1)
                {
                    isSelfIntersects = true;
                    break;// when mesh twisted
                }
            }
        }

        return isSelfIntersects;
    }

    public void FormData()
    {

    }

    public void AddSingleWall(Wall wall)
    {
    }

    public Vector3 GetCenterPoint2d()
    {
        // A plain average of the points; with no points this is 0 divided by 0, which gives NaN
        // components.
        Vector2 center = Vector2.zero;
        int count = mPoints.Count;
        for (int i = 0; i < count; i++)
        {
            center += mPoints[i];
        }
        return center / count;
    }



    public List<Vector3> GetKeyPoints3dWallLine()
    {
        // Adds four points per wall: the floor-wall and middle points of corner i and of the next
        // corner, where the next index wraps by the number of walls.
        List<Vector3> poss = new List<Vector3>();
        int count = mWalls.Count;
        for (int i = 0; i < count; i++)
        {
            int next = (i + count + 1) % count;

            poss.Add(mCorners[i].floorWallPoint);

            poss.Add(mCorners[next].floorWallPoint);

            poss.Add(mCorners[i].middlePoint);

            poss.Add(mCorners[next].middlePoint);
        }
        for (int i = 0; i < count; i++)
        {

        }
        return poss;
    }

    public List<Vector3> GetKeyPoints2dWallLine()
    {
        // The list holds the points moved from XY to XZ and divided by 100, then each corner's
        // middle point, so it has twice as many entries as there are corners.
        List<Vector3> poss = new List<Vector3>();
        int count = mCorners.Count;
        for (int i = 0; i < count; i++)
        {
            Vector3 t = VectorEx.XY2XZ(mPoints[i]) / 100;
            poss.Add(t);
        }

        for (int i = 0; i < count; i++)
        {
            poss.Add(mCorners[i].middlePoint);
        }

        return poss;
    }

    public List<Vector3> GetKeyPoints2D()
    {
        // The points are widened to Vector3 with z set to 0 and keep the 2D scale.
        List<Vector3> poss = new List<Vector3>();
        int count = mPoints.Count;
        for (int i = 0; i < count; i++)
        {
            poss.Add(mPoints[i]);
        }

        return poss;
    }

    public List<Vector3> GetKeyPoints3D()
    {
        // Besides returning the scaled XZ points, this sets center and distance, which Center and
        // Distance expose; until it runs, those keep their old values.
        List<Vector3> poss = new List<Vector3>();
        int count = mPoints.Count;
        for (int i = 0; i < count; i++)
        {
            Vector3 t = VectorEx.XY2XZ(mPoints[i]) / 100;
            poss.Add(t);
        }

        center = ApartmentMgr.GetCenterWithPoints(poss, out distance);

        return poss;
    }




}

/// <summary>
/// A room in a HouseModel snapshot: its corner ids in order and whether it is closed, named in
/// JSON as in Room.ToDictionary and soldano.J_Room.
/// </summary>
public class RoomModel
{
    public string roomName;
    public List<long> corners;
    [Newtonsoft.Json.JsonProperty("closed")]
    public bool isClosed;

    public RoomModel()
    {
    }

    public RoomModel(Room r)
    {
        // Copies only the name, the corner ids and the closed flag; walls and textures are not
        // carried over.
        roomName = r.RoomName;
        corners = r.Corners.ConvertAll(c => c.id);
        isClosed = r.Closed;
    }
}
