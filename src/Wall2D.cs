/*
 * Draws a Wall in the 2D editor as a PolyMesh strip along its centre line and answers hit and
 * projection queries against a cached Segment2. Dragging translates the whole wall along one axis,
 * chosen from the wall's orientation, moving both corners while keeping its length and direction.
 * The walls that share its corners go into the static RefWalls list when a drag starts. Each drag
 * step checks those walls for crossings and sets their status; on release, any crossing puts both
 * corners back where they started.
 */
using System.Collections;
using System.Collections.Generic;
using Dest.Math;
using UnityEngine;
using UnityEngine.EventSystems;

public class Wall2D : DraggerHandlerMonoBehaviour, IPointerDownHandler, IDispose
{
	[SerializeField] private Sprite spriteDefault;
	[SerializeField] private Sprite spriteBlue;
	[SerializeField] private Sprite spriteRed;

	/// <summary>
	/// Set from the corners by SetPoints and overwritten on every drag step by ResetInputPos.
	/// </summary>
	[HideInInspector] public Vector2 startPoint;
	[HideInInspector] public Vector2 endPoint;
	/// <summary>
	/// Rebuilt only in UpdateEdge through SetPoints; RefreshWall and ResetInputPos move the
	/// endpoints without updating it.
	/// </summary>
	private Segment2 segment;
	[HideInInspector] public int index;
	[HideInInspector] public Wall mWall;

	/// <summary>
	/// True when the normal is more horizontal than vertical, i.e. the wall runs mostly along y; a
	/// wall from (0,0) to (0,300) is vertical, so dragging locks y and moves it only in x.
	/// </summary>
	private bool isVertical;

	/// <summary>
	/// Offset from start to end, fixed at SetPoints, so a dragged wall keeps its length and
	/// direction.
	/// </summary>
	private Vector2 distanceVec;

	public bool LengthIsZero
	{
		get { return mWall.LengthIsZero; }
	}

	private Vector2 orignPt0;
	private Vector2 orignPt1;
	private IDictionary oldRoomsData;
	private ParallelCommand pCmd;

	private bool isDraging;

	private bool isPointerEnter;

	private void Start()
	{
		// AddMesh must run before CreateMesh, which reads meshFilter and meshCollider.
		Init();
		AddMesh();
		CreateMesh();
	}

	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private MeshCollider meshCollider;
	public PolyMesh polyMesh;

	public void AddMesh()
	{
		if (meshFilter == null)
		{
			meshFilter = gameObject.GetComponent<MeshFilter>();
		}

		if (meshRenderer == null)
		{
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}

		if (meshCollider == null)
		{
			meshCollider = gameObject.GetComponent<MeshCollider>();
		}
	}

	public Vector3 GetCenter()
	{
		return startPoint + (endPoint - startPoint) / 2;
	}

	public void SetCorners(Corner co1, Corner co2)
	{
		// Only the corner ids change; UpdateView then redraws the mesh from the new corners.
		mWall.C1 = co1;
		mWall.C2 = co2;
		UpdateView();

		if (mTran == null)
		{
			Init();
		}
	}

	void OnDestroy()
	{
		mWall = null;
		imgCom = null;
	}


	//更新墙壁长度
	public void UpdateView()
	{
		if (mWall != null)
		{
			var dis = mWall.Width * 100.0f;
			dis = Mathf.Max(5, dis);
		}

		// Endpoints always come from the wall's current corners, which also rebuilds the segment
		// and the mesh.
		SetPoints(mWall.C1.ToVector2D(), mWall.C2.ToVector2D());
		UpdateColor();
	}

	void UpdateColor()
	{
		if (mWall.status == Wall.WallStatus.normal)
		{
			return;
		}

		if (mWall.status == Wall.WallStatus.selected)
		{
			return;
		}
	}

	public bool TheSameTo(Corner co1, Corner co2)
	{
		return mWall.C1 == co1 && mWall.C2 == co2 || mWall.C1 == co2 && mWall.C2 == co1;
	}


	public bool EndsContains(Corner co)
	{
		return mWall.C1 == co || mWall.C2 == co;
	}

	public void SetPoints(Vector3 pt0, Vector3 pt1)
	{
		startPoint = pt0;
		endPoint = pt1;
		// Edge orientation and drag offset are derived here, before the mesh is rebuilt.
		distanceVec = endPoint - startPoint;
		UpdateEdge();
		RefreshPosAndAngle();
	}

	/// <summary>
	/// Updates the endpoints only: segment, orientation and mesh keep their previous values.
	/// </summary>
	public void RefreshWall(Vector3 pt0, Vector3 pt1)
	{
		startPoint = pt0;
		endPoint = pt1;
	}

	void UpdateEdge()
	{
		segment = new Segment2(startPoint, endPoint);
		var normal = NormalEx.GetOutwardsNormal(segment);
		float absX = Mathf.Abs(normal.x);
		float absY = Mathf.Abs(normal.y);
		isVertical = absX > absY;
	}


	/// <summary>
	/// Overlapping collinear segments count as crossing; a single touching point counts only if it
	/// is not an endpoint of either segment, compared by exact float equality. Example: wall
	/// (0,0)-(100,0) against (100,0)-(100,50) returns false, against (50,-10)-(50,10) returns true.
	/// </summary>
	public bool IntersectWithoutEnds(Segment2 targetSegment)
	{
		Segment2Segment2Intr result;
		if (Intersection.FindSegment2Segment2(ref segment, ref targetSegment, out result))
		{
			if (result.IntersectionType == IntersectionTypes.Segment)
			{
				return true;
			}

			if (result.Point0.Equals(startPoint)
			    || result.Point0.Equals(endPoint)
			    || result.Point1.Equals(startPoint)
			    || result.Point1.Equals(endPoint)
			    || result.Point0.Equals(targetSegment.P0)
			    || result.Point0.Equals(targetSegment.P1)
			    || result.Point1.Equals(targetSegment.P0)
			    || result.Point1.Equals(targetSegment.P1)
			   )
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Unlike IntersectWithoutEnds, touching at an endpoint also returns true; result is filled
	/// either way.
	/// </summary>
	public bool Intersect(Segment2 targetSegment, out Segment2Segment2Intr result)
	{
		if (Intersection.FindSegment2Segment2(ref segment, ref targetSegment, out result))
		{
			if (result.IntersectionType == IntersectionTypes.Segment)
			{
				return true;
			}

			if (result.IntersectionType == IntersectionTypes.Point)
			{
				return true;
			}

			Debug.Log(result.IntersectionType + "....");
		}

		return false;
	}

	void RefreshPosAndAngle()
	{
		var w = startPoint;
		var h = endPoint;
		// The mesh is built from corner coordinates in local space, so the object is kept at the
		// local origin.
		transform.localPosition = Vector3.zero;
		CreateMesh();
	}

	/// <summary>
	/// 计算边缘偏移
	/// </summary>
	public Vector2 GetOutPoint(Corner c)
	{
		// Returns zero unless the corner has exactly two neighbouring walls and their offset lines
		// meet in one point; each line is moved against its outward normal by wallWidth / 2 * 100,
		// e.g. 6.5 units for a wallWidth of 0.13.
		Vector2 pt = Vector2.zero;
		List<Wall> listWall = ApartmentMgr.Instance.FindNeighborWallList(c);
		if (listWall.Count == 2)
		{
			Segment2 s2 = new Segment2(listWall[0].C1.ToVector2D(), listWall[0].C2.ToVector2D());
			Vector2 v1 = NormalEx.GetOutwardsNormal(s2).normalized;
			Dest.Math.Line2 s3 = new Dest.Math.Line2(s2.Center - v1 * ApartmentMgr.Instance.wallWidth / 2 * 100, s2.Direction);

			Segment2 s4 = new Segment2(listWall[1].C1.ToVector2D(), listWall[1].C2.ToVector2D());
			Vector2 v2 = NormalEx.GetOutwardsNormal(s4).normalized;
			Dest.Math.Line2 s5 = new Dest.Math.Line2(s4.Center - v2 * ApartmentMgr.Instance.wallWidth / 2 * 100, s4.Direction);

			Line2Line2Intr intrPt;
			if (Intersection.FindLine2Line2(ref s3, ref s5, out intrPt))
			{
				if (intrPt.IntersectionType == IntersectionTypes.Point)
				{
					pt = intrPt.Point;
					Debug.Log(" intersection point ..." + intrPt.Point);
				}
			}
		}


		return pt;
	}


	private void CreateMesh()
	{
		// Returns before touching PolyMesh when the wall or either corner is missing.
		if (mWall == null || mWall.C1 == null || mWall.C2 == null)
		{
			return;
		}

		List<Vector3> pts = new List<Vector3>();
		UnityEngine.Vector2 n1 = NormalEx.GetOutwardsNormal(new Segment2(mWall.C1.ToVector2D(), mWall.C2.ToVector2D()));

		// Fixed half-thickness of 7 units; with C1 (0,0), C2 (100,0) and unit normal (0,1), the
		// outline runs (0,7), (0,0), (0,-7), (100,-7), (100,0), (100,7).
		int offset = 7;
		Vector2 p1 = mWall.C1.ToVector2D() + n1 * offset;
		Vector2 p2 = mWall.C1.ToVector2D() - n1 * offset;
		Vector2 p4 = mWall.C2.ToVector2D() + n1 * offset;
		Vector2 p3 = mWall.C2.ToVector2D() - n1 * offset;
		Vector2 m30 = (p1 + p2) / 2;
		Vector2 m34 = (p3 + p4) / 2;
		pts.Add(p1);
		pts.Add(m30);
		pts.Add(p2);
		pts.Add(p3);
		pts.Add(m34);
		pts.Add(p4);
		polyMesh = gameObject.GetComponent<PolyMesh>();
		polyMesh.Clear();
		polyMesh.keyPoints = pts;
		polyMesh.Build();

		// The collider reuses the built mesh so pointer events hit the drawn shape.
		if (meshFilter != null && meshFilter.sharedMesh != null)
		{
			meshCollider.sharedMesh = meshFilter.sharedMesh;
		}
	}

	/// <summary>
	/// Compares stored endpoints by exact float values in either order, not corner identity, so it
	/// can disagree with TheSameTo after RefreshWall.
	/// </summary>
	public bool Equals(Corner pt0, Corner pt1)
	{
		Vector2 _pt0 = pt0.ToVector2D();
		Vector2 _pt1 = pt1.ToVector2D();

		if (startPoint.x.Equals(_pt0.x) && startPoint.y.Equals(_pt0.y)
		                               && endPoint.x.Equals(_pt1.x) && endPoint.y.Equals(_pt1.y)
		   )
		{
			return true;
		}

		if (endPoint.x.Equals(_pt0.x) && endPoint.y.Equals(_pt0.y)
		                             && startPoint.x.Equals(_pt1.x) && startPoint.y.Equals(_pt1.y)
		   )
		{
			return true;
		}

		return false;
	}



	public Vector3 GetPosition(Vector3 nearPoint)
	{
		return segment.Project(nearPoint);
	}

	public Vector3 GetPosition(float ratio)
	{
		// Ratio 0 gives P0, 0.5 the midpoint and 1 gives P1 when Direction is unit length.
		return segment.P0 + segment.Direction * NormalEx.GetLength(segment) * ratio;
	}

	public bool IsCornerIn(Vector2 position)
	{
		// Needs an exact float match of directions and a ratio strictly between 0 and 1, so
		// endpoints are excluded.
		if ((position - segment.P0).normalized == segment.Direction)
		{
			float ratio = NormalEx.GetRatioAt(segment, position);
			if (ratio > 0 && ratio < 1)
			{
				return true;
			}
		}

		return false;
	}

	public float DistanceTo(Vector2 position)
	{
		return segment.DistanceTo(position);
	}

	/// <summary>
	/// 点与起始点的距离 比上线段长的比值
	/// </summary>
	public float GetRatio(Vector3 position)
	{
		return NormalEx.GetRatioAt(segment, position);
	}

	/// <summary>
	/// Shared by every Wall2D; filled when a drag begins and cleared at the start and end of each
	/// drag.
	/// </summary>
	public static List<Wall> RefWalls = new List<Wall>();

	private bool isPointerExit = true;

	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (NotDrag)
			return;
		SetCursorSprite();
		isPointerEnter = true;
		isPointerExit = false;

		// While dragging, hovering does not change status, so Update2DStatus keeps control of
		// colours.
		if (!isDraging)
		{
			mWall.status = Wall.WallStatus.selected;
			UpdateColor();
			UIHelper.SetLastGameObjectSelected(this);
		}
	}


	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		isPointerExit = true;
		if (!isDraging)
		{
			if (mWall != null)
			{
				mWall.status = Wall.WallStatus.normal;
				UpdateColor();
			}

			isPointerEnter = false;
		}
	}


	public void OnPointerDown(PointerEventData eventData)
	{
		if (NotDrag)
		{
			DrawerMgr.Instance.OnPointerDown(eventData);
			return;
		}
		// The grab offset keeps the wall from jumping to the pointer.
		pointerOffset = GetPosition(eventData) - (Vector3)mWall.C1.ToVector2D();
	}

	private void FindRefWall(Corner c1, Corner c2)
	{
		// Each wall is added once even when reached from both corners, and its view becomes the
		// last sibling.
		Wall refWall = ApartmentMgr.Instance.FindWallBy(c1, c2);
		if (refWall != null && !RefWalls.Contains(refWall))
		{
			RefWalls.Add(refWall);
			SetTransformLastSiblingBy(refWall);
		}
	}

	public static void SetTransformLastSiblingBy(Wall wall)
	{
		Wall2D iniWall2D = Graphic2DHelper.Instance.FindWall2DBy(wall);
		if (iniWall2D != null)
		{
			iniWall2D.gameObject.transform.SetAsLastSibling();
		}
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		if (NotDrag)
		{
			return;
		}

		// The drag starts from the wall's corners: the locked axis, the positions a crossing reverts to,
		// and the walls that share its corners.
		isDraging = true;
		orignPt0 = orignPos = mWall.C1.ToVector2D();
		orignPt1 = mWall.C2.ToVector2D();
		// RefWalls is static, so entries from an earlier drag are removed first.
		RefWalls.Clear();
		foreach (var corner in new[] { mWall.C1, mWall.C2 })
		{
			foreach (var other in ApartmentMgr.Instance.FindNeighborCornerList(corner))
			{
				FindRefWall(corner, other);
			}
		}
	}


	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
		// In free-draw mode the drag goes to DrawerMgr before the NotDrag check.
		if (DrawerMgr.drawMode == DrawMode.DrawFree)
		{
			DrawerMgr.Instance.OnDrag(eventData);
			return;
		}

		if (NotDrag)
		{
			return;
		}

		currInputPos = GetPosition(eventData);
		ResetInputPos();

		Update2DStatus();
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		if (DrawerMgr.drawMode == DrawMode.DrawFree)
		{
			DrawerMgr.Instance.Handler2DPointerDown(eventData);
			return;
		}

		Debug.Log("+++++++++on drag wall end");
		// Cleared before the NotDrag check, so a blocked drag still leaves the dragging state.
		isDraging = false;
		if (NotDrag)
		{
			return;
		}

		DrawerMgr.Instance.isDragOnGrid = true;
		currInputPos = GetPosition(eventData);
		ResetInputPos();

		// The final position is applied before checks so a crossing on release can still revert
		// the corners.
		Update2DStatus(true);
		DrawerMgr.Instance.UpdateStatus();
		RefWalls.Clear();
		Graphic2DHelper.Instance.EndDraw();
	}

	private void Update2DStatus(bool isPointUp = false)
	{
		Graphic2DHelper gHelper = Graphic2DHelper.Instance;
		bool hasIntersection = false;

		Wall.WallStatus w_status = Wall.WallStatus.normal;
		for (int i = 0, count = RefWalls.Count; i < count; i++)
		{
			w_status = Wall.WallStatus.normal;
			Wall refWall = RefWalls[i];
			// Status is error when the edge crosses any other edge away from the endpoints.
			if (gHelper.IsEdgeIntersectWithoutEnds(refWall.C1, refWall.C2))
			{
				hasIntersection = true;
				w_status = Wall.WallStatus.error;
			}

			if (refWall == mWall && isPointerEnter)
			{
				if (w_status == Wall.WallStatus.normal)
				{
					w_status = Wall.WallStatus.selected;
				}
			}
			else
			{
				// On release every other wall goes back to normal, even one flagged error above.
				if (isPointUp)
				{
					w_status = Wall.WallStatus.normal;
				}
			}

			refWall.status = w_status;
		}

		// Non-short-circuit &, same result as &&: reverts both corners only on release with a
		// crossing.
		if (isPointUp & hasIntersection)
		{
			mWall.C1.RefreshCoor(orignPt0.ToCorner());
			mWall.C2.RefreshCoor(orignPt1.ToCorner());
			CheckWallColor();
		}

		gHelper.Update2DStatus();
	}

	void CheckWallColor()
	{
		if (isPointerExit)
		{
			mWall.status = Wall.WallStatus.normal;
			UpdateColor();
		}
	}

	void SetCursorSprite()
	{
	}

	/// <summary>
	/// Example: vertical wall (0,0)-(0,300), grab offset (5,100), pointer (45,180): input becomes
	/// (40,80), y locks to 0, so the wall moves to (40,0)-(40,300).
	/// </summary>
	void ResetInputPos()
	{
		currInputPos -= new Vector2(pointerOffset.x, pointerOffset.y);

		if (isVertical)
		{
			currInputPos.y = orignPos.y;
		}
		else
		{
			currInputPos.x = orignPos.x;
		}

		startPoint = currInputPos;
		endPoint = startPoint + distanceVec;
		mWall.C1.RefreshCoor(Corner.Vector2DToCorner(startPoint));
		mWall.C2.RefreshCoor(Corner.Vector2DToCorner(endPoint));
	}

	public override bool NotDrag
	{
		// Dragging a corner handle also blocks wall dragging.
		get { return base.NotDrag || CornerHandler.IsDragCornerHandler; }
	}

	public override void DoubleClick()
	{
		AssignSys.Invoke<Wall2D>("WALL_DOUBLECLICK", this, AssignSys.ACDT.Default, 3f);
	}

	public void OnEnable()
	{
	}

	public void OnDisable()
	{
		// Clears held data when disabled.
		oldRoomsData = null;
		pCmd = null;
	}
}
