/*
 * Represents one wall between two corners, storing only the corner ids and resolving them through
 * ApartmentMgr whenever C1 or C2 is read, so every geometric query sees the corners' current
 * positions. It keeps the wall's openings (DragRotator) sorted by ratioPosition whenever they are
 * added or removed through the sorting path. From the corner positions it derives the outward
 * normal and writes inner, outer and skirting points back onto its corners. SetInfo and UpdateInfo
 * copy width, height and the bearing flag to and from an attached WallInfo, while ToDictionary and
 * WallModel produce flat snapshots of the same fields.
 */
using System.Collections;
using System.Collections.Generic;
using Dest.Math;
using UnityEngine;

/// <summary>
/// 墙壁数据
/// </summary>
public class Wall : IToDictionary
{
	public enum WallStatus
	{
		normal,
		selected,
		error
	}

	public long id;
	/// <summary>
	/// Only ids are held, so a corner swapped inside ApartmentMgr under the same id is picked up
	/// without touching the wall.
	/// </summary>
	private long mCornerId1;
	private long mCornerId2;
	private List<Vector2> mPoints;

	/// <summary>
	/// 承重墙
	/// </summary>
	public bool isBearing;

	public long CornerId1 { get { return mCornerId1; } }
	public long CornerId2 { get { return mCornerId2; } }

	public string texDiffuse;
	public string texNormal;
	public Vector3 vecNormal;
	/// <summary>
	/// Starts at 1 in the constructor, including for walls made by Copy.
	/// </summary>
	public int refCount;

	public bool hasInRooms;
	public bool isBuilded = false;
	public bool isMisLeading = false;
	public bool needRefreshDelete;

	private WallInfo mWallInfo;


	/// <summary>
	/// List.Remove keeps the remaining holes in their relative order, so the list stays sorted
	/// without calling SortDoorsOrWins.
	/// </summary>
	public void RemoveDoorOrWin(DragRotator drag)
	{
		if (listHoles.Contains(drag))
		{
			listHoles.Remove(drag);
		}
	}

	public bool HasHole
	{
		get { return listHoles.Count > 0; }
	}

	public Corner C1
	{
		// Stores only the corner's id; the getter looks the corner up again on each read.
		set { mCornerId1 = value.id; }
		get { return ApartmentMgr.Instance.GetCornerById(mCornerId1); }
	}

	public Corner C2
	{
		set { mCornerId2 = value.id; }
		get { return ApartmentMgr.Instance.GetCornerById(mCornerId2); }
	}

	public float Width = 0.13f;

	private float mHeight = -1.0f;

	public float Height
	{
		get
		{
			// Each read replaces mHeight with wallExtrudeOffset.y, so a value given to the setter
			// or by SetInfo lasts only until the next read; ToDictionary and WallModel both read
			// through here.
			mHeight = ApartmentMgr.Instance.wallExtrudeOffset.y;
			return mHeight;
		}
		set { mHeight = value; }
	}

	public List<DragRotator> listHoles = new List<DragRotator>();

	public WallStatus status;

	public Wall(Corner co1, Corner co2)
	{
		id = UTool.NewId;
		mCornerId1 = co1.id;
		mCornerId2 = co2.id;
		refCount = 1;
	}

	/// <summary>
	/// The copy gets a fresh id, the same corners and refCount 1; holes, textures, status and
	/// height are not carried over.
	/// </summary>
	public Wall Copy()
	{
		Wall wall = new Wall(C1, C2);
		wall.Width = Width;
		wall.vecNormal = vecNormal;
		wall.isBearing = isBearing;
		return wall;
	}


	public void RefreshVecNormal()
	{
		Dest.Math.Segment2 nSegment = new Dest.Math.Segment2(C1.ToVector2D(), C2.ToVector2D());
		// Only this method normalizes the normal explicitly; AddCornerOffset and the InitSingle
		// methods use GetOutwardsNormal's result as returned.
		vecNormal = NormalEx.GetOutwardsNormal(nSegment).ToVector3XZ().normalized;
	}

	public Corner GetAnotherCorner(Corner c)
	{
		// Matches by position, so any corner not at C1's position, even one not on this wall,
		// yields C1.
		if (C1.EqualsXY(c))
		{
			return C2;
		}

		return C1;
	}

	/// <summary>
	/// 设置墙厚
	/// </summary>
	/// <param name="value"></param>
	public void SetWidth(float value)
	{
		Width = value;
	}

	public bool LengthIsZero
	{
		// True for the same corner object or for two corners at the same XY position.
		get { return C1 == C2 || C1.EqualsXY(C2); }
	}

	/// <summary>
	/// 为拐角重新计算偏移量
	/// </summary>
	public void AddCornerOffset()
	{
		Dest.Math.Segment2 nSegment = new Dest.Math.Segment2(C1.ToVector2D(), C2.ToVector2D());
		vecNormal = NormalEx.GetOutwardsNormal(nSegment).ToVector3XZ();
		// Example: with Width 0.24 and a wallWidth of 0.13, offSet is 0.11 and both corners move
		// 0.055 along the normal, shifting the whole wall sideways; each further call shifts it
		// again.
		float offSet = Width - ApartmentMgr.Instance.wallWidth;
		if (offSet != 0)
		{
			Vector3 offset = vecNormal * offSet / 2;
			C1.AddOffset(offset);
			C2.AddOffset(offset);
		}
	}

	public void RemoveHoles(DragRotator drag)
	{
		if (!listHoles.Contains(drag))
		{
			return;
		}

		listHoles.Remove(drag);
		SortDoorsOrWins();
	}

	/// <summary>
	/// Duplicates are ignored; every new hole triggers a re-sort so the list stays ordered along
	/// the wall.
	/// </summary>
	public void AddHoles(DragRotator drag)
	{
		Debug.Log("currList hole.count.." + listHoles.Count);
		if (listHoles.Contains(drag))
		{
			return;
		}

		listHoles.Add(drag);
		SortDoorsOrWins();
		Debug.Log("add hole.count.." + listHoles.Count);
	}


	public void SortDoorsOrWins()
	{
		if (!HasHole)
		{
			return;
		}

		// Ascending by ratioPosition; List.Sort is unstable, so holes with equal ratios may swap
		// places.
		listHoles.Sort(delegate(DragRotator left, DragRotator right)
		{
			if (left.ratioPosition > right.ratioPosition)
			{
				return 1;
			}

			if (left.ratioPosition == right.ratioPosition)
			{
				return 0;
			}

			return -1;
		});
	}

	/// <summary>
	/// 是否与其他墙相同
	/// </summary>
	public bool IsEqual(Wall _wall)
	{
		// Position-based and direction-independent: a wall from A to B equals one from B to A.
		if ((C1.EqualsXY(_wall.C1) && C2.EqualsXY(_wall.C2)) || (C2.EqualsXY(_wall.C1) && C1.EqualsXY(_wall.C2)))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 与某个拐角点的距离
	/// </summary>
	public float DistanceTo(Corner co)
	{
		// A missing corner is treated as the origin instead of failing.
		Segment2 nSegment = new Segment2(
			C1 == null ? Vector2.zero : C1.ToVector2D(),
			C2 == null ? Vector2.zero : C2.ToVector2D());
		return nSegment.DistanceTo(co.ToVector2D());
	}

	public Vector2 GetClosePoint(Corner to)
	{
		Segment2 nSegment = new Dest.Math.Segment2(C1.ToVector2D(), C2.ToVector2D());
		return nSegment.Project(to.ToVector2D());
	}

	/// <summary>
	/// 墙壁方向Dir
	/// </summary>
	private Vector3 GetDirectionMulSkirtingDepthHalf()
	{
		// Unit vector from C1 toward C2, scaled to half the skirting depth; used to push skirting
		// points past both ends.
		return (C2.ToVector3D() - C1.ToVector3D()).normalized * RoomRenderer.skirtingDepth * 0.5f;
	}

	public void InitSingle()
	{
		Segment2 nSegment = new Segment2(C1.ToVector2D(), C2.ToVector2D());
		vecNormal = NormalEx.GetOutwardsNormal(nSegment).ToVector3XZ();
		// Example: Width 0.13 and a skirting depth of 0.02 give inPoint/outPoint 0.065 off the
		// centre line and skirting points 0.075 off, each skirting point also 0.01 beyond its end
		// of the wall.
		float halfWallWidth = Width * 0.5f;
		float skirtingHalf = (RoomRenderer.skirtingDepth + Width) * .5f;
		C1.inPoint = C1.ToVector3D() + vecNormal * halfWallWidth;
		C1.outPoint = C1.ToVector3D() - vecNormal * halfWallWidth;
		C2.inPoint = C2.ToVector3D() + vecNormal * halfWallWidth;
		C2.outPoint = C2.ToVector3D() - vecNormal * halfWallWidth;

		//踢脚线
		Vector3 vec1 = GetDirectionMulSkirtingDepthHalf();
		C1.inSkirtingPoint = C1.ToVector3D() + vecNormal * skirtingHalf - vec1;
		C1.outSkirtingPoint = C1.ToVector3D() - vecNormal * skirtingHalf - vec1;
		C2.inSkirtingPoint = C2.ToVector3D() + vecNormal * skirtingHalf + vec1;
		C2.outSkirtingPoint = C2.ToVector3D() - vecNormal * skirtingHalf + vec1;
	}

	/// <summary>
	/// Same formulas as InitSingle, but writes only C1's points, leaving C2 untouched.
	/// </summary>
	public void InitSingleFirstCorner()
	{
		Segment2 nSegment = new Segment2(C1.ToVector2D(), C2.ToVector2D());
		vecNormal = NormalEx.GetOutwardsNormal(nSegment).ToVector3XZ();
		float halfWallWidth = Width * 0.5f;
		float skirtingHalf = (RoomRenderer.skirtingDepth + Width) * .5f;
		C1.inPoint = C1.ToVector3D() + vecNormal * halfWallWidth;
		C1.outPoint = C1.ToVector3D() - vecNormal * halfWallWidth;

		//踢脚线
		Vector3 vec1 = GetDirectionMulSkirtingDepthHalf();
		C1.inSkirtingPoint = C1.ToVector3D() + vecNormal * skirtingHalf - vec1;
		C1.outSkirtingPoint = C1.ToVector3D() - vecNormal * skirtingHalf - vec1;
	}

	/// <summary>
	/// Same formulas as InitSingle, but writes only C2's points.
	/// </summary>
	public void InitSingleSecondCorner()
	{
		Segment2 nSegment = new Segment2(C1.ToVector2D(), C2.ToVector2D());
		vecNormal = NormalEx.GetOutwardsNormal(nSegment).ToVector3XZ();
		float halfWallWidth = Width * 0.5f;
		float skirtingHalf = (RoomRenderer.skirtingDepth + Width) * .5f;
		C2.inPoint = C2.ToVector3D() + vecNormal * halfWallWidth;
		C2.outPoint = C2.ToVector3D() - vecNormal * halfWallWidth;
		//踢脚线
		Vector3 vec1 = GetDirectionMulSkirtingDepthHalf();
		C2.inSkirtingPoint = C2.ToVector3D() + vecNormal * skirtingHalf + vec1;
		C2.outSkirtingPoint = C2.ToVector3D() - vecNormal * skirtingHalf + vec1;
	}


	/// <summary>
	/// 墙壁长
	/// </summary>
	public int Distance()
	{
		// Rounded to the nearest whole unit of ToVector2D's coordinates, e.g. a length of 349.6
		// returns 350.
		return (int)Mathf.Round(Vector2.Distance(C1.ToVector2D(), C2.ToVector2D()));
	}

	public List<Vector2> Points
	{
		set { mPoints = value; }
		get { return mPoints; }
	}

	public Vector3 Dir
	{
		// Points from C2 to C1, the opposite of GetDirectionMulSkirtingDepthHalf's direction.
		get { return (C1.ToVector3D() - C2.ToVector3D()).normalized; }
	}


	public void ResetSelf()
	{
		isMisLeading = false;
	}

	public void Clear()
	{
		if (mPoints != null)
		{
			mPoints.Clear();
			mPoints = null;
		}
	}

	/// <summary>
	/// Width and height are stored as strings using the current culture's formatting, while id and
	/// isBearing keep their native types.
	/// </summary>
	public IDictionary ToDictionary()
	{
		Dictionary<string, object> ret = new Dictionary<string, object>();
		ret.Add("id", id);
		ret.Add("c1_id", C1.id);
		ret.Add("c2_id", C2.id);
		ret.Add("width", Width.ToString());
		ret.Add("height", Height.ToString());
		ret.Add("isBearing", isBearing);
		return ret;
	}

	public bool Contains(Corner co)
	{
		// Compares corner references, unlike IsEqual, which compares positions.
		return this.C1 == co || this.C2 == co;
	}

	//中间类附加配置信息,方便切换方案还原
	public void SetInfo(WallInfo wi)
	{
		// Passing null detaches the info without changing the wall's current values.
		mWallInfo = wi;
		if (mWallInfo != null)
		{
			this.Width = mWallInfo.width;
			this.mHeight = mWallInfo.height;
			this.isBearing = mWallInfo.isBearing;
		}
	}

	/// <summary>
	/// Writes into the same WallInfo object given to SetInfo, so holders of that object see the
	/// wall's edits.
	/// </summary>
	public void UpdateInfo()
	{
		if (mWallInfo != null)
		{
			mWallInfo.width = this.Width;
			mWallInfo.height = this.mHeight;
			mWallInfo.isBearing = this.isBearing;
		}
	}
}

/// <summary>
/// Holds the width, height and bearing flag that Wall.SetInfo copies in and Wall.UpdateInfo writes
/// back.
/// </summary>
public class WallInfo
{
	public int id;
	public int c1_id;
	public int c2_id;
	public float width;
	public float height;
	public bool isBearing;

	public WallInfo(IDictionary data)
	{
	}
}

/// <summary>
/// A wall in a HouseModel snapshot, with Wall.ToDictionary's keys, which soldano.J_Wall's
/// constructor takes.
/// </summary>
public class WallModel
{
	public long id;
	public long c1_id;
	public long c2_id;
	public float width;
	public float height;
	public bool isBearing;

	public WallModel()
	{
	}

	public WallModel(Wall w)
	{
		// Corner ids are copied straight from the stored ids without resolving the corners; height
		// goes through Wall's getter.
		id = w.id;
		c1_id = w.CornerId1;
		c2_id = w.CornerId2;
		width = w.Width;
		height = w.Height;
		isBearing = w.isBearing;
	}
}
