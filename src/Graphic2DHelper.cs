/*
 * Maintains the 2D floor-plan canvas where walls and rectangular rooms are drawn. The pointer is
 * snapped to nearby walls, each proposed wall or rectangle is previewed through a DrawTester, and
 * on commit ApartmentMgr is asked for the model walls, from which matching Wall2D views with ruler
 * labels are rebuilt. Drawing is stateful: DrawStart sets firstCorner and lastCorner, TestWall2DTo
 * or TestRectTo previews against them, DrawWall2DTo or RectTo commits, and EndDraw nulls them and
 * queues a switch back to drag mode. Corner handlers, room labels and goods thumbnails are also
 * kept under their UI parents, and Clear tears all of them down.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Dest.Math;
using System;

/// <summary>
/// The static Snap and Ratio properties read the fields through the singleton instance, so they
/// only work once the component exists in the scene.
/// </summary>
public class Graphic2DHelper : X_SingletonMonoBehaviour<Graphic2DHelper>
{
    private static Graphic2DHelper current;
    public const int GridCellWidth = 32;
    public int snap = 16;
    public int ratio = 64;
    public GameObject floor2DParent;
    [Space(12)]
    public GameObject wall2DPrefab;
    public Transform wall2DParent;
    [Space(12)]
    public GameObject handlerPrefab;
    public RectTransform handlerParent;
    [Space(12)]
    public GameObject rulePrefab;
    public RectTransform rule2DParent;
    public RectTransform GoodsContainer;
    public GameObject goods2dImgPrefab;
    public GameObject door2dImgPrefab;
    public RectTransform SampleCameraImgContainer;
    [Space(12)]
    public int wall2DWidth = 6;
    [HideInInspector]
    public List<Wall2D> wall2Ds = new List<Wall2D>();
    /// <summary>
    /// Ruler labels, one added by SetupRule2D for each wall view that DrawWall2D creates.
    /// </summary>
    public List<Rule2D> rule2DList = new List<Rule2D>();
    /// <summary>
    /// Corner handle views; entries leave this list through UpdateHandlerStatus, RemoveHandler,
    /// ClearCorners or Clear.
    /// </summary>
    private List<CornerHandler> handlers = new List<CornerHandler>();
    /// <summary>
    /// Read only by CheckPolygonClose and the Points property; Clear empties it.
    /// </summary>
    List<Vector2> points = new List<Vector2>();
    [Space(12)]
    public DrawTester tester;
    [HideInInspector]
    public static Vector3 VecFaraway = new Vector3(-1000, -1000);
    [HideInInspector]
    public Corner lastCorner = null;
    [HideInInspector]
    public Corner firstCorner = null;
    bool polygonClose = false;

    public List<RoomInfo> roomInfoList = new List<RoomInfo>();
    public GameObject roomInfoPrefab;
    public RectTransform roomInfoParent;


    /// <summary>
    /// Vertices of the free-drawn polyline in drawing order, later passed to CalculateAndRenderRoom
    /// by DrawOpenedRoom.
    /// </summary>
    List<Corner> cornersForRoomOpened = new List<Corner>();
    bool openWallIsClosed = false;
    public static int Snap => instance.snap;
    public static int Ratio => instance.ratio;
    /// <summary>
    /// Result of the latest HandAttachToLogic call, either the snapped point on a wall or the raw
    /// pointer corner.
    /// </summary>
    Corner lastLockerCorner;

    void Start()
    {
        polygonClose = false;
        tester.Init();
    }
    public bool IsPolygonClose
    {
        get
        {
            return polygonClose;
        }
    }

    /// <summary>
    /// Returns true when a segment from lastCorner to the snapped pointer would pass the same three
    /// checks DrawWall2DTo applies, and updates the preview ruler either way. Unlike DrawWall2DTo,
    /// the target here is snapped first through HandAttachToLogic.
    /// </summary>
    public bool TestWall2DTo(Vector2 pointTo)
    {
        ShowTestWall2D();
        // Snapping runs before the null check, so StaticValues.LockerPointDrawWallTo and
        // lastLockerCorner are refreshed even when no session is active.
        Corner to = HandAttachToLogic(pointTo);

        if (lastCorner == null) return false;
        HandDrawLoerTo90Deg(pointTo, ref to);

        bool status = true;
        // Rejects a zero-length segment, a segment that duplicates an existing wall, and one that
        // crosses a wall away from its ends.
        if (lastCorner.DistanceAt2D(to) == 0) status = false;
        if (IsEdgeExist(lastCorner, to)) status = false;
        if (IsEdgeIntersectWithoutEnds(lastCorner, to)) status = false;

        tester.SetDrawEnable(status, DrawMode.DrawFree);
        tester.SetWall2DPoints(lastCorner.ToVector2D(), to.ToVector2D());
        // Guide lines are shown only for a valid target.
        if (status) ShowCursorLines(to);
        return status;
    }

    private void AddCornerToRoomOpendedList(Corner c)
    {
        if (cornersForRoomOpened.Contains(c)) return;
        cornersForRoomOpened.Add(lastCorner);
    }


    public void DrawStart(Vector2 pointTo)
    {
        var drawMode = DrawerMgr.drawMode;
        Corner to = HandAttachToLogic(pointTo);

        if (StaticValues.IsDrawingLockerWall)
        {
            to = lastLockerCorner;
        }

        // Both fields point at the same corner object; ShowCursorLines compares them by reference
        // to tell whether at least one segment has been committed since the start.
        firstCorner = lastCorner = to;
        AddCornerToRoomOpendedList(lastCorner);
    }
    public Corner LastCorner()
    {
        return lastCorner;
    }

    /// <summary>
    /// Previews a room rectangle spanned by lastCorner and the raw, unsnapped pointer; validity
    /// comes from ApartmentMgr.CanAddRoom, and the points it fills into pt1 are discarded here.
    /// </summary>
    public bool TestRectTo(Vector2 pointTo)
    {
        ShowDrawRect();

        if (lastCorner == null)
        {
            X_SingletonMonoBehaviour<GUIConsole>.Instance.HandleLog($"last corner is null ");
            return false;

        }
        X_SingletonMonoBehaviour<GUIConsole>.Instance.HandleLog($"last corner is not  null lastCorner.ToVector2D()   { lastCorner.ToVector2D()} ");

        List<Vector2> pt1 = new List<Vector2>();
        var status = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.CanAddRoom(lastCorner, pointTo.ToCorner(), ref pt1);
        tester.SetDrawEnable(status, DrawMode.DrawRect);
        tester.SetRectPoints(lastCorner.ToVector2D(), pointTo);
        return status;
    }


    public void DrawWall2DTo(Vector2 pointTo)
    {
        Corner to = Corner.Vector2DToCorner(pointTo);
        if (lastCorner == null) { return; }
        HandDrawLoerTo90Deg(pointTo, ref to);
        if (lastCorner.DistanceAt2D(to) == 0) return;
        if (IsEdgeExist(lastCorner, to)) return;
        if (IsEdgeIntersectWithoutEnds(lastCorner, to)) return;

        openWallIsClosed = false;
        {
            // The model wall is fetched from ApartmentMgr for the two corners as resolved by its
            // GetCorner, so the new view wraps the manager's wall.
            Wall wall = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.GetWall(X_SingletonMonoBehaviour<ApartmentMgr>.Instance.GetCorner(lastCorner), X_SingletonMonoBehaviour<ApartmentMgr>.Instance.GetCorner(to));
            var newWall = DrawWall2D(wall);
            newWall.index = wall2Ds.Count;
            wall2Ds.Add(newWall);
            lastCorner = to;
            // Indexing [0] relies on DrawStart having added the start corner. A segment that
            // returns to the first corner does not add it again, so each polygon vertex appears
            // once.
            if (!lastCorner.EqualsXY(cornersForRoomOpened[0]))
            {
                AddCornerToRoomOpendedList(lastCorner);
            }
        }

        X_SingletonMonoBehaviour<ApartmentMgr>.Instance.ReCalcRefCount(false);
    }

    /// <summary>
    /// 是否将墙直接变为90度
    /// </summary>
    /// <param name="pointTo"></param>
    /// <param name="to"></param>
    private void HandDrawLoerTo90Deg(Vector2 pointTo, ref Corner to)
    {
        if (!StaticValues.DrawLockerTo90Deg) return;
        to = Corner.Vector2DToCorner(to.ToVector2D());
        if (Mathf.Abs(lastCorner.x - to.x) > Mathf.Abs(lastCorner.y - to.y))
        {
            if (Mathf.Abs(lastCorner.y - to.y) < 64)
            {
                to.y = lastCorner.y;
            }
        }
        else if (Mathf.Abs(to.x - lastCorner.x) < 64)
        {
            to.x = lastCorner.x;
        }
    }

    /// <summary>
    /// Commits a rectangle room if CanAddRoom accepts it. Each point CanAddRoom returned in pt1
    /// that lies on existing walls splits those walls there, after which the 2D views are rebuilt.
    /// The callback runs only on success; on failure a message is shown instead.
    /// </summary>
    public void RectTo(Vector2 pointTo, Action callback)
    {
        List<Vector2> pt1 = new List<Vector2>();
        if (X_SingletonMonoBehaviour<ApartmentMgr>.Instance.CanAddRoom(lastCorner, pointTo.ToCorner(), ref pt1))
        {
            X_SingletonMonoBehaviour<ApartmentMgr>.Instance.AddAndRenderRoom(lastCorner, pointTo.ToCorner());
            // AddAndRenderRoom must run before EndDraw, because EndDraw sets lastCorner to null;
            // nothing after this point reads lastCorner.
            EndDraw();
            DrawRect();
            tester.SetRectPoints(VecFaraway, VecFaraway);
            var hasChange = false;
            foreach (Vector2 item in pt1)
            {
                var walls = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.FindWallsByVector2D(item);
                if (walls.Count > 0)
                {
                    foreach (Wall wall in walls)
                    {
                        X_SingletonMonoBehaviour<ApartmentMgr>.Instance.SplitWallAt(wall, Corner.Vector2DToCorner(item));
                    }
                    hasChange = true;
                }
            }

            // Splitting replaces walls in the model, so the views built by DrawRect above are
            // rebuilt again to match.
            if (hasChange)
            {
                X_SingletonMonoBehaviour<ApartmentMgr>.Instance.UpdateStatus();
                Create2DObjects();
            }

            X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.UpdateCamera();
            X_SingletonMonoBehaviour<ApartmentMgr>.Instance.ReCalcRefCount(false);
            callback?.Invoke();
        }
        else
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "房间未生成"));
        }
    }

    /// <summary>
    /// Rebuilds the wall views only when ApartmentMgr already has a room list.
    /// </summary>
    public void DrawRect()
    {
        if (X_SingletonMonoBehaviour<ApartmentMgr>.Instance.RoomList == null)
        {
            return;
        }
        Create2DObjects();
    }

    /// <summary>
    /// Turns the free-drawn polyline into a room: single walls are cleared, the room is computed
    /// from the collected corners, and the list is emptied only after it has been used, then views
    /// and camera are refreshed.
    /// </summary>
    public void DrawOpenedRoom()
    {
        X_SingletonMonoBehaviour<ApartmentMgr>.Instance.ClearSingleWalls();
        X_SingletonMonoBehaviour<ApartmentMgr>.Instance.CalculateAndRenderRoom(cornersForRoomOpened);
        cornersForRoomOpened.Clear();
        Create2DObjects();
        X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.UpdateCamera();

    }

    /// <summary>
    /// Picks cursor guide lines for the target. allLines is used when the target lines up with
    /// lastCorner on one axis and with firstCorner on the other, which closes a rectangle. Example:
    /// first (0,0), last (300,200), target (300,0). Otherwise the choice is vLine for the same x as
    /// lastCorner, hLine for the same y, or none.
    /// </summary>
    void ShowCursorLines(Corner to)
    {
        var cursor = CursorManager.Instance;
        var toCanvas = DrawerMgr.Instance.CanvasPoint2ScreenPoint(to.ToVector2D());
        if (lastCorner != firstCorner)
        {
            if ((to.x == lastCorner.x && to.y == firstCorner.y) || (to.y == lastCorner.y && to.x == firstCorner.x))
            {
                cursor.ShowCursorLines(CursorManager.CursorLines.allLines, toCanvas);
                return;
            }
        }

        if (to.x == lastCorner.x)
        {
            cursor.ShowCursorLines(CursorManager.CursorLines.vLine, toCanvas);
            return;
        }
        if (to.y == lastCorner.y)
        {
            cursor.ShowCursorLines(CursorManager.CursorLines.hLine, toCanvas);
            return;
        }

        cursor.ShowCursorLines(CursorManager.CursorLines.none);
    }

    //正常显示
    /// <summary>
    /// 在主布局创建后再调用，这也包含重新进入编辑空间之后的布局
    /// </summary>
    public void Create2DObjects()
    {
        wall2Ds.Clear();
        CGTools.DestroyAllChildren(wall2DParent);
        rule2DList.Clear();
        CGTools.DestroyAllChildren(rule2DParent);

        foreach (var item in X_SingletonMonoBehaviour<ApartmentMgr>.Instance.WallList)
        {
            //显示墙
            Wall2D wall2D = DrawWall2D(item);
            wall2D.index = wall2Ds.Count;
            wall2Ds.Add(wall2D);
        }
    }

    /// <summary>
    /// Creates the view and its ruler but does not add the view to wall2Ds; callers set index and
    /// add it.
    /// </summary>
    public Wall2D DrawWall2D(Wall wall3d)
    {
        Debug.Log("Draw wall 2d .....");
        GameObject go = GameObject.Instantiate(wall2DPrefab);
        // childCount is read before SetParent, so the suffix counts the children already present.
        go.name = wall2DPrefab.name + "_" + wall2DParent.childCount;
        go.transform.SetParent(wall2DParent);
        go.transform.localPosition = Vector3.zero;

        Wall2D wall2d = go.GetComponent<Wall2D>();
        wall2d.mWall = wall3d;
        wall2d.SetCorners(wall3d.C1, wall3d.C2);
        SetupRule2D(wall3d);//添加墙的尺寸


        return wall2d;
    }

    private void SetupRule2D(Wall wall3d)
    {
        GameObject ro = GameObject.Instantiate(rulePrefab);
        ro.name = wall2DPrefab.name + "_" + rule2DParent.childCount;
        ro.transform.SetParent(rule2DParent);
        var rule2d= ro.GetComponent<Rule2D>();
        rule2d.SetWall(wall3d);
        rule2DList.Add(rule2d);
    }

    /// <summary>
    /// Closed means more than two points with the last equal to the first; for example A, B, A
    /// counts as closed.
    /// </summary>
    void CheckPolygonClose()
    {
        if (points.Count > 2)
        {
            if (points[0].Equals(points[points.Count - 1]))
            {
                polygonClose = true;
                return;
            }
        }
        polygonClose = false;
    }
    public void CreateSampleRoomCameraImg(Texture texture)
    {
        RawImage sampleImg = UIHelper.CreateRawImage(texture, SampleCameraImgContainer);
        // The image is placed at the canvas projection of the sample room's relative position.
        sampleImg.rectTransform.anchoredPosition = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.GetSampleRoomRelativePos().ToCanvas2dByVector3D();
        sampleImg.gameObject.name = "sampleRoom_CameraImg";
        sampleImg.gameObject.layer = X_SingletonMonoBehaviour<PublicManager>.Instance.Layer_UI;
    }
    /// <summary>
    /// 创建Canvas的二维元素
    /// </summary>
    /// <param name="position"></param>
    public DragRotator CreateGoods(Vector3 position, Goods good, Texture2D sp)
    {
        GameObject itemGameObject = null;
        RawImage image = null;
        if (good.IsDoor)
        {
            itemGameObject = GameObject.Instantiate(door2dImgPrefab);
            image = itemGameObject.GetComponentInChildren<RawImage>();
        }
        else
        {
            itemGameObject = GameObject.Instantiate(goods2dImgPrefab);
            image = itemGameObject.GetComponent<RawImage>();
        }
        itemGameObject.transform.SetParent(GoodsContainer);
        (itemGameObject.transform as RectTransform).anchoredPosition = position;
        image.gameObject.name = good.data.goods_id.ToString();

        DragRotator rotator = itemGameObject.AddComponent<DragRotator>();
        rotator.AttachType = good.attachmentType;
        rotator.SetDrag3d(good);
        image.gameObject.layer = X_SingletonMonoBehaviour<PublicManager>.Instance.Layer_UI;
        image.texture = sp;
        image.SetNativeSize();
        return rotator;
    }

    /// <summary>
    /// Loads the goods texture asynchronously, preferring camera_images and falling back to images
    /// when that name is not valid. The thumbnail is created only if a texture arrives, but the
    /// callback runs either way.
    /// </summary>
    public void Create2DGoods(Vector3 postion, Vector3 eulerangle, Goods goods, Action callback = null)
    {
        string image_name = goods.data.camera_images;
        if (!image_name.IsValid())
        {
            image_name = goods.data.images;
        }
        X_SingletonMonoBehaviour<NetMgr>.Instance.LoadImage(UTool.Directory_Goods, goods.data.goods_id.ToString(), image_name, (Texture2D sp) =>
         {

             if (sp != null)
             {
                 var ga = CreateGoods(postion, goods, sp);
                 (ga.RectTran).localEulerAngles = new Vector3(eulerangle.x, 0, eulerangle.y);
                 goods.Thumb = ga;
                 // SetDrag3d runs again here, after goods.Thumb has been assigned.
                 ga.SetDrag3d(goods);
             }
             callback?.Invoke();
         });
    }

    /// <summary>
    /// Uses camera_images with no fallback, places the thumbnail at the canvas projection of
    /// goods.pos3d shifted by -3 on z, and refreshes the goods status; nothing is signalled to the
    /// caller when loading fails.
    /// </summary>
    public void Create2DGoods(GoodsPlaceCfg placeCfg, Goods goods)
    {
        X_SingletonMonoBehaviour<NetMgr>.Instance.LoadImage(UTool.Directory_Goods, goods.data.goods_id.ToString(), goods.data.camera_images, (Texture2D sp) =>
        {

            if (sp != null)
            {
                var ga = CreateGoods(goods.pos3d.ToCanvas2dByVector3D() + new Vector3(0, 0, -3), goods, sp);
                (ga.RectTran).localEulerAngles = new Vector3(placeCfg.rotation.x, 0, placeCfg.rotation.y);
                goods.Thumb = ga;
                ga.SetDrag3d(goods);
                goods.RefreshStatus();
            }
        });
    }


    /// <summary>
    /// 将手吸附到坐标点或者墙上
    /// </summary>
    /// <param name="pointTo"></param>
    /// <returns>吸附后的点</returns>
    public Corner HandAttachToLogic(Vector2 pointTo)
    {
        Corner to = pointTo.ToCorner();
        StaticValues.LockerPointDrawWallTo = StaticValues.NoPosition2D;
        Wall closetWall = null;
        // Sentinel distance; with an empty WallList it stays above 64, so closetWall is never used
        // while null.
        var closeDistance = 1e10f;
        foreach (Wall wall in X_SingletonMonoBehaviour<ApartmentMgr>.Instance.WallList)
        {
            var dis = wall.DistanceTo(to);
            if (dis < closeDistance)
            {
                closeDistance = dis;
                closetWall = wall;
            }
        }
        //从墙点吸附
        if (closeDistance <= 64)
        {
            Corner lockerPoint = closetWall.GetClosePoint(to).ToCorner();
            if(pointTo.ToCorner().DistanceAt2D(closetWall.C1) < 64){
                 lockerPoint = closetWall.C1;
            }
            else if (pointTo.ToCorner().DistanceAt2D(closetWall.C2) < 64)
            {
                lockerPoint = closetWall.C2;
            }
            // Before a session has set firstCorner, the snapped point becomes it.
            if (firstCorner == null)
            {//第一个已经吸附到墙上 
                firstCorner = lockerPoint;
                StaticValues.LockerPointDrawWallTo = StaticValues.NoPosition2D;
            }
            //执行吸附动作
            lastLockerCorner = lockerPoint;
            StaticValues.LockerPointDrawWallTo = lockerPoint.ToVector2D();
        }
        else
        {
            lastLockerCorner = to;
            StaticValues.LockerPointDrawWallTo = to.ToVector2D();
        }
        Debug.Log("================LockerPointDrawWallTo   " + StaticValues.LockerPointDrawWallTo);
        return lastLockerCorner;
    }


    public List<Vector2> Points => points;
    void SetWall2DStatus(Wall2D wall2d, Vector2 pt0, Vector2 pt1)
    {

    }

    /// <summary>
    /// Scans every view with Wall2D.Equals on the two corners, without stopping early.
    /// </summary>
    bool IsEdgeExist(Corner pt0, Corner pt1)
    {
        bool result = false;
        wall2Ds.ForEach((wall2d) =>
        {
            if (wall2d.Equals(pt0, pt1))
            {
                result = true;
                Debug.Log("find..edge exist");
            }
        });

        return result;
    }

    /// <summary>
    /// Walls listed in Wall2D.RefWalls are skipped by both crossing tests.
    /// </summary>
    bool BeInRefWalls(Wall2D wall2d)
    {
        return Wall2D.RefWalls.Contains(wall2d.mWall);
    }

    /// <summary>
    /// Uses Vector2 ==, which in Unity compares approximately rather than exactly.
    /// </summary>
    bool BeInRefCorners(Vector2 pt)
    {
        foreach (Corner c in CornerHandler.RefCorners)
        {
            if (c.ToVector2D() == pt)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True if the segment crosses the interior of any non-reference, non-degenerate wall view, or
    /// meets one at an intersection point that is not a reference corner; both loops always run to
    /// the end.
    /// </summary>
    public bool IsEdgeIntersect(Corner pt0, Corner pt1)
    {
        bool result = false;
        var p0 = pt0.ToVector2D();
        var p1 = pt1.ToVector2D();
        var seg0 = new Segment2(p0, p1);

        foreach (Wall2D wall2d in wall2Ds)
        {
            if (!BeInRefWalls(wall2d) && wall2d.LengthIsZero == false && wall2d.IntersectWithoutEnds(seg0))
            {
                result = true;
            }
        }
        foreach (Wall2D wall2d in wall2Ds)
        {
            if (!BeInRefWalls(wall2d) && wall2d.LengthIsZero == false && wall2d.Intersect(seg0, out Segment2Segment2Intr intersection))
            {
                if (!BeInRefCorners(intersection.Point0))
                {
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Ignores the wall equal to the segment itself, reference walls and zero-length walls. In
    /// DrawFree mode a crossing is tolerated when either segment end lies within 64 of the crossed
    /// wall, so a new wall may end on another wall; in other modes any crossing blocks. The loop
    /// stops at the first blocking crossing.
    /// </summary>
    public bool IsEdgeIntersectWithoutEnds(Corner pt0, Corner pt1)
    {
        bool result = false;
        var p0 = pt0.ToVector2D();
        var p1 = pt1.ToVector2D();
        var seg0 = new Segment2(p0, p1);

        foreach (Wall2D wall2d in wall2Ds)
        {
            if (!wall2d.TheSameTo(pt0, pt1) && !BeInRefWalls(wall2d) && wall2d.mWall.C1.EqualsXY(wall2d.mWall.C2) == false && wall2d.IntersectWithoutEnds(seg0))
            {
                if (DrawerMgr.drawMode == DrawMode.DrawFree)
                {
                    if (wall2d.mWall.DistanceTo(pt0) <= 64 || wall2d.mWall.DistanceTo(pt1) <= 64)
                    {
                        result = false; //可以粘在墙的端点上
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
                if (result)
                {
                    break;
                }
            }
        }
        return result;
    }

    public void HideDrawTester()
    {
        tester.Hide();
        EndDraw();
    }

    /// <summary>
    /// Resets the session corners and polyline, parks and hides the previews, and queues a switch
    /// of DrawerMgr back to Drag through AssignSys.
    /// </summary>
    public void EndDraw()
    {
        StaticValues.LockerPointDrawWallTo = StaticValues.NoPosition2D;
        lastCorner = null;
        firstCorner = null;
        cornersForRoomOpened.Clear();
        tester.SetRectPoints(VecFaraway, VecFaraway);
        tester.SetWall2DPoints(VecFaraway, VecFaraway);
        (tester.testRule.transform as RectTransform).anchoredPosition = VecFaraway;
        tester.Hide();
        AssignSys.Invoke<DrawMode>(nameof(DrawerMgr.ChangeDrawModeTo), DrawMode.Drag, AssignSys.ACDT.Default, 3f);

    }
    public void ShowTestWall2D()
    {
        tester.Hide();
        tester.ShowTestWall2D();
    }

    public void ShowDrawRect()
    {
        tester.Hide();
        tester.ShowRect();
    }
    public void UpdateWall2dBy(Wall wall)
    {
        Debug.Log($"====================================update2d wal by....");
        foreach (var item in wall2Ds)
        {
            if (item.mWall == wall)
            {
                item.mWall.C1 = wall.C1;
                item.mWall.C2 = wall.C2;
            }
        }
    }
    /// <summary>
    /// Matches by reference and returns the first view wrapping the wall, or null.
    /// </summary>
    public Wall2D FindWall2DBy(Wall wall)
    {
        foreach (var item in wall2Ds)
        {
            if (item.mWall == wall)
            {
                return item;
            }
        }
        return null;
    }

    public void Update2DStatus()
    {
        Debug.Log("wall 2d s ..count..." + wall2Ds.Count);
        foreach (var item in wall2Ds)
        {
            item.UpdateView();
        }

        foreach (var item in handlers)
        {
            Debug.Log("handler..." + item.gameObject.name + "  " + item.corner.ToVector2D());
            item.RefreshView();
        }

        foreach (var item in rule2DList)
        {
            item.UpdateView();
        }

    }

    /// <summary>
    /// Iterates backwards so that RemoveAt does not skip entries. Handlers whose corner has
    /// refCount 0 are detached and destroyed; the rest are recoloured and, if requested,
    /// relabelled.
    /// </summary>
    public void UpdateHandlerStatus(bool showTxt = false)
    {
        for (int i = handlers.Count - 1; i >= 0; i--)
        {
            CornerHandler ch = handlers[i];
            if (ch.corner.refCount == 0)
            {
                ch.corner = null;
                handlers.RemoveAt(i);
                ch.gameObject.Destroy();
            }
            else
            {
                ch.UpdateColor();
                if (showTxt)
                {
                    ch.SetTxt();
                }
            }
        }
    }

    public void AddHandler(Corner corner)
    {
        var v3 = corner.ToVector2D();
        GameObject ga = GameObject.Instantiate(handlerPrefab);
        ga.name = handlerPrefab.name + "_" + handlerParent.childCount;
        var rect = ga.transform as RectTransform;
        rect.SetParent(handlerParent);
        // Corner coordinates are used directly as canvas anchored positions.
        rect.anchoredPosition = v3;
        var handler = ga.GetComponent<CornerHandler>();
        handler.corner = corner;
        handlers.Add(handler);
    }

    public void AddRoomInfo(string name, Vector3 center, Room roomData)
    {
        Debug.Log("room center......" + center);
        GameObject ga = GameObject.Instantiate(roomInfoPrefab);
        ga.name = name;
        var rect = ga.transform as RectTransform;
        rect.SetParent(roomInfoParent);
        // z is dropped so the label sits on the canvas plane.
        rect.anchoredPosition3D = new Vector3(center.x, center.y, 0);
        var roominfo = ga.GetComponent<RoomInfo>();
        roominfo.InitRoom(roomData);
        roomInfoList.Add(roominfo);
    }

    public void ClearAllRooms()
    {
        roomInfoParent.DestroyAllChildren();
        roomInfoList.Clear();
    }

    /// <summary>
    /// Removes every handler whose corner matches by XY, iterating backwards for the same reason as
    /// UpdateHandlerStatus.
    /// </summary>
    public void RemoveHandler(Corner corner)
    {
        for (int i = handlers.Count - 1; i >= 0; i--)
        {
            CornerHandler ch = handlers[i];
            if (ch.corner.EqualsXY(corner))
            {
                ch.gameObject.Destroy();
                handlers.Remove(ch);
            }
        }
    }
    
    public void ClearCorners()
    {
        handlerParent.DestroyAllChildren();
        handlers.Clear();
    }

    /// <summary>
    /// 重置画板
    /// </summary>
    public void Clear()
    {
        // EndDraw runs first so the session state is reset before the views are destroyed.
        EndDraw();
        wall2Ds.Clear();
        handlers.Clear();
        points.Clear();
        rule2DParent.DestroyAllChildren();
        handlerParent.DestroyAllChildren();
        wall2DParent.DestroyAllChildren();
        GoodsContainer.DestroyAllChildren();
        tester.SetWall2DPoints(Vector3.zero, Vector3.zero);
        // SetRectPoints reactivates the preview rectangle, leaving it at the origin with the
        // padded 10 by 10 size, whereas SetWall2DPoints with equal points changes nothing.
        tester.SetRectPoints(Vector3.zero, Vector3.zero);
        ClearAllRooms();
    }

    Vector2 AbsVector2(Vector2 source)
    {
        return new Vector2(Mathf.Abs(source.x), Mathf.Abs(source.y));
    }

}

/// <summary>
/// Serializable so that its preview ruler, rectangle and four dimension labels can be assigned in
/// the Unity inspector.
/// </summary>
[System.Serializable]
public class DrawTester
{
    public Rule2D testRule2D;
    public GameObject testRule;
    public Image testRect;
    public List<Text> RectRule2dList = new List<Text>();
    Image wall2dCom;
    /// <summary>
    /// Last value passed to SetDrawEnable.
    /// </summary>
    bool drawEnable = true;

    public void Init()
    {

    }
    public void Hide()
    {
        testRule.SetActive(false);
        testRect.gameObject.SetActive(false);
    }

    public void ShowTestWall2D()
    {
        testRule.SetActive(true);
    }

    public void ShowRect()
    {
        testRect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Equal endpoints are ignored, so parking both ends at one point leaves the ruler where it
    /// was.
    /// </summary>
    public void SetWall2DPoints(Vector3 from, Vector3 to)
    {
        if (from == to) return;
        testRule2D.SetPoints(from, to);
    }

    /// <summary>
    /// Centers the rectangle between the two corners in world position and sizes it to their
    /// absolute difference plus 10 padding. Example: (0,0) to (200,100) gives center (100,50) and
    /// size (210,110). Labels 0 and 1 show the width and labels 2 and 3 the height in metres to two
    /// decimals, so the list needs at least four entries.
    /// </summary>
    public void SetRectPoints(Vector3 from, Vector3 to)
    {
        const int snap = 10;
        var center = (from + to) / 2;

        testRect.gameObject.SetActive(true);
        testRect.transform.position = center;
        var rectXY = new Vector2(Mathf.Abs(from.x - to.x), Mathf.Abs(from.y - to.y)) + new Vector2(snap, snap);
        UIHelper.SetUISize(testRect.transform, rectXY);
        Vector2 vec = (from - to).ToRealBy2DCanvas();
        RectRule2dList[0].text = (System.Math.Abs(vec.x)).ToFixed(2) + "M";
        RectRule2dList[1].text = (System.Math.Abs(vec.x)).ToFixed(2) + "M";
        RectRule2dList[2].text = (System.Math.Abs(vec.y)).ToFixed(2) + "M";
        RectRule2dList[3].text = (System.Math.Abs(vec.y)).ToFixed(2) + "M";
    }


    public void SetDrawEnable(bool value,DrawMode drawMode)
    {
        // Stores the value only when it changes.
        if (drawEnable != value)
        {
            drawEnable = value;
            Color clt= value?Color.white :Color.red;
            clt.a = 0.55f;
        }
    }
}
