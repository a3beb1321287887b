/*
 * A UI handle that lets the user drag one room corner on the 2D plan. OnBeginDrag collects the
 * corner's neighbours and the walls joining them into the static lists RefCorners and
 * Wall2D.RefWalls. OnDrag moves the corner through Update2Ds, and OnEndDrag runs Update2Ds in
 * release mode, refreshes 3D and clears both lists. Because that state is static, one drag at a
 * time shares it across all handlers. In DrawFree mode, drag and end events go to DrawerMgr
 * instead, and while NotDrag is set, pointer-down is forwarded there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Collections.Generic;

//线段端点的拖拽操作
public class CornerHandler : DraggerHandlerMonoBehaviour, IPointerDownHandler, IDispose
{
    /// <summary>
    /// Set by every OnDrag that gets past the mode checks, and cleared in OnEndDrag.
    /// </summary>
    public static bool IsDragCornerHandler = false;
    public Corner corner; //数据
    public static List<Corner> RefCorners = new List<Corner>();//与当前拖动角落联系的 关联的顶点列表
    System.Collections.IDictionary oldRoomsData;
    ParallelCommand pCmd;
    public Text txt;
    public void UpdateColor()
    {
        imgCom.color = corner.color;
    }
    public void SetTxt()
    {
        txt.gameObject.SetActive(true);
        txt.text = corner.index.ToString();
    }
    /// <summary>
    /// Canvas units equal corner units, since the corner's coordinates become the anchored position
    /// directly; nothing happens until mTran exists.
    /// </summary>
    public void RefreshView()
    {
        if(this.mTran !=null)
        this.mTran.anchoredPosition = this.corner.ToVector2D();
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        if (NotDrag)
        {
            return;
        }
        Debug.Log("pointer enter...data...coreer endter==============");

        CanDel();
    }
    //----
    void FindRefWall(Corner c1, Corner c2)
    {
        var wall = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.FindWallBy(c1, c2);
        if (wall != null)
        {
            Wall2D.RefWalls.Add(wall);
            Wall2D.SetTransformLastSiblingBy(wall);
        }
    }
    //----------
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (NotDrag)
        {
            return;
        }

        base.OnBeginDrag(eventData);
        // Where a release onto a crossing puts the corner back.
        orignPos = corner.ToVector2D();

        // Both lists are static, so they are emptied before refilling in case an earlier drag left
        // entries.
        RefCorners.Clear();
        Wall2D.RefWalls.Clear();
        RefCorners.AddRange(X_SingletonMonoBehaviour<ApartmentMgr>.Instance.FindNeighborCornerList(this.corner));

        if (RefCorners.Count > 0)
        {
            foreach (var corner in RefCorners)
            {
                FindRefWall(this.corner, corner);
            }
        }

        Debug.Log("####################################  RefCorners...."+ RefCorners.Count+ "refwalls..count.."+ Wall2D.RefWalls.Count);
        // Runs before any Update2Ds of this drag, which reads corner.refCount.
        X_SingletonMonoBehaviour<ApartmentMgr>.Instance.ReCalcRefCount();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        // The DrawFree check comes before NotDrag, so forwarding happens even on a handle that
        // cannot be dragged.
        if (DrawerMgr.drawMode == DrawMode.DrawFree)
        {
            DrawerMgr.Instance.OnDrag(eventData);
            return;
        }
        if (NotDrag)
        {
            return;
        }
        this.currInputPos = GetPosition(eventData);

        IsDragCornerHandler = true;

        Update2Ds();
    }

    /// <summary>
    /// For every neighbour and every ref wall that touches it, the wall's other end is replaced by
    /// a new Corner at the input position; for example, a wall whose C1 matches the neighbour gets
    /// C2 set. This replaces the wall's endpoint object and does not move this.corner.
    /// </summary>
    public void RefreshPos()
    {
        var p = this.currInputPos.ToCorner();
        foreach (var item in RefCorners)
        {
            foreach (var wall in Wall2D.RefWalls)
            {
                if (item.EqualsXY(wall.C1) || item.EqualsXY(wall.C2))
                {
                    Debug.Log("-------------------------------------refresh....curr input pos....");
                    if (item.EqualsXY(wall.C1))
                    {
                        wall.C2 = p;
                    }
                    else if (item.EqualsXY(wall.C2))
                    {
                        wall.C1 = p;
                    }
                }
            }
        }
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        // In this branch base.OnEndDrag is not called and the static lists are left as they are.
        if (DrawerMgr.drawMode == DrawMode.DrawFree)
        {
            DrawerMgr.Instance.Handler2DPointerDown(eventData);
            Graphic2DHelper.Instance.EndDraw();
            return;
        }
        if (NotDrag)
        {
            return;
        }

        base.OnEndDrag(eventData);
        IsDragCornerHandler = false;
        // Statuses go back to normal before the final Update2Ds, which on release never sets
        // error.
        foreach (var wall in Wall2D.RefWalls)
        {
            wall.status = Wall.WallStatus.normal;
        }

        Update2Ds(true);
        Update3Ds();

        RefCorners.Clear();
        Wall2D.RefWalls.Clear();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (NotDrag)
        {
            DrawerMgr.Instance.OnPointerDown(eventData);
            return;
        }
    }
    //-----------

    private bool CanDel()
    {
        return true;
    }

    public override void DoubleClick()
    {
    }

    void Update2Ds(bool isPointUp = false)
    {
        var instance = Graphic2DHelper.Instance;
        var newCorner = currInputPos.ToCorner();

        Debug.Log("curr drag handele name..."+this.gameObject.name+"  "+newCorner.ToVector2D());
        Corner otherCorner = null;

        bool canReset = false;

        // Any neighbour allows the move, but otherCorner is only set when there is exactly one, so
        // the crossing test at release runs only then.
        if (RefCorners.Count > 1)
        {
            canReset = true;
        }
        else if (RefCorners.Count > 0)
        {
            otherCorner = RefCorners[0];
            canReset = true;
        }
        Room roomConnected = null;
        Corner connectOtherCorner = null;
        //corner is used soly
        if (corner.refCount == 1)
        {
            // A corner with refCount 1 that belongs to no room gets refCount 0, triggers a
            // recount, and is not moved.
            roomConnected = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.FindRoom(corner);//get room....

            if (roomConnected == null)
            {
                corner.refCount = 0;
                X_SingletonMonoBehaviour<ApartmentMgr>.Instance.ReCalcRefCount(true);
                canReset = false;
            }
            else
            {
                // lastInex > 2 requires at least four stored corners. A closed outline such as
                // [A,B,C,A'], where A' has A's coordinates, makes dragging A add A' to RefCorners.
                // canReset was already decided, so this does not change it for the current call.
                int lastInex = roomConnected.Corners.Count - 1;
                if (lastInex > 2)
                {
                    if (corner.EqualsXY(roomConnected.Corners[0]) && corner.EqualsXY(roomConnected.Corners[lastInex]))
                    {
                        if (corner == roomConnected.Corners[0])
                        {
                            connectOtherCorner = roomConnected.Corners[lastInex];
                            
                        }
                        else
                        {
                            connectOtherCorner = roomConnected.Corners[0];
                        }
                        //start pos and end pos will be the same ..
                        if (!RefCorners.Contains(connectOtherCorner))
                        {
                            RefCorners.Add(connectOtherCorner);
                        }
                    }

                }
            }
        }
        var needReSetPos = false;
        Debug.Log("corner can update ....."+canReset.ToString());
        if (canReset)
        {
            var wallStatus = Wall.WallStatus.normal;
            // While dragging, a crossing only marks the ref walls as error; on release it sends
            // the corner back to orignPos.
            if ((otherCorner != null) && instance.IsEdgeIntersect(otherCorner, corner))
            {
                needReSetPos = true;
                if (isPointUp == false)
                {
                    wallStatus = Wall.WallStatus.error;
                }
            }

            foreach (var wall in Wall2D.RefWalls)
            {
                wall.status = wallStatus;
            }
            Debug.Log("isPointUp..." + isPointUp + "   needReset...." + needReSetPos);
            if (isPointUp & needReSetPos)
            {
                this.corner.RefreshCoor(this.orignPos.ToCorner());
            }
            else
            {
                this.corner.RefreshCoor(newCorner);
            }
        }
        {
            // This block runs whether or not the corner moved.
            X_SingletonMonoBehaviour<Graphic2DHelper>.Instance.Update2DStatus();
        }

        // The fields are cleared only on a release that kept the new position.
        if (isPointUp && !needReSetPos)
        {
            this.pCmd = null;
            this.oldRoomsData = null;
        }
    }
    /// <summary>
    /// v1 runs from prev to curr and v2 from prev to next. inLine is true when curr is off prev and
    /// nearer than next, and the result compares the unit vectors with Unity's approximate ==. With
    /// prev (0,0), curr (5,0) and next (10,0), inLine is true and both directions are (1,0), so it
    /// returns true.
    /// </summary>
    bool TheSameDirection(Corner curr, Corner prev,Corner next, out bool inLine)
    {
        Vector2 v1 = new Vector2(curr.x - prev.x, curr.y - prev.y);
        Vector2 v2 = new Vector2(next.x - prev.x, next.y - prev.y);

        //确定拖动时共线状态，否则当拖动成直角时也会出现 卡顿的现象
        inLine = (v1.sqrMagnitude < v2.sqrMagnitude) && (v1.sqrMagnitude !=0);
        v1.Normalize();
        v2.Normalize();

        return v1 == v2;
    }
    void Update3Ds()
    {
        Graphic3DHelper.Instance.Update3DStatus();
    }
    public void OnEnable()
    {
    }
    public void OnDisable()
    {
        oldRoomsData = null;
        pCmd = null;
    }
}
