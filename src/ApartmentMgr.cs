/*
 * Keeps the floor-plan graph of corners, walls and rooms and rebuilds the rendered house from it.
 * Corners are shared by coordinate through GetCorner, and walls by endpoint pair through GetWall,
 * each with a refCount that ReCalcRefCount can rebuild from the wall list. After an edit,
 * CalculateAndRenderRoom splits walls at the ends of the new corner list. ExcludeMisleadData then
 * prunes dangling walls and hands the graph to PositionFloyd, and UpdateAllRooms turns the cycles
 * it finds into closed rooms, adds open rooms for leftover walls, carries over data from the
 * previous room list and rebuilds. LoadRooms copies the plan into a J_House, scales it and has
 * CreatRoom build the scene under roomContainer. Messages registered in OnEnable switch the view
 * mode, add selected goods and clear the plan.
 */
using soldano;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ApartmentMgr : X_SingletonMonoBehaviour<ApartmentMgr>
{
    public Material skirtingMat;
    public Material wallInnerMat;
    public Material wallOuterMat;
    public Material ground2DMat;
    public Material ground3DMat;

    /// <summary>
    /// Static backing field, so every instance shares one house; AddRoom sends each new room to it.
    /// The getter creates an empty J_House on first read, so readers never get null.
    /// </summary>
    static soldano.J_House _houseRoom;
    public static soldano.J_House houseRoom
    {
        get
        {
            if (_houseRoom == null)
            {
                _houseRoom = new soldano.J_House();
            }
            return _houseRoom;
        }
        set
        {
            if (_houseRoom == null)
            {
                _houseRoom = new soldano.J_House();
            }
            _houseRoom = value;
        }
    }

    /// <summary>
    /// Written as-is into the undo/redo dictionary under "textures".
    /// </summary>
    public List<string> mTexturePathes;

    public float wallWidth = 0.15f;
    public float wallEdgeWidth = 0.1f;
    public Vector3 wallExtrudeOffset = new Vector3(0, 3, 0);

    public Transform roomContainer;
    public GameObject roomRenderer;
    /// <summary>
    /// Filled by AddRoomRender. GetCenterFromRooms pairs entry i with mRoomList[i] when a floor
    /// collider has no size.
    /// </summary>
    List<RoomRenderer> mRoomRenderers = new List<RoomRenderer>();

    /// <summary>
    /// Corners are unique by integer coordinates as long as they are added through GetCorner;
    /// OnHouseLoad adds them directly from the snapshot.
    /// </summary>
    List<Corner> mCornerList = new List<Corner>();
    List<Room> mRoomList = new List<Room>();
    List<Wall> mWallList = new List<Wall>();
    /// <summary>
    /// Looked up by GetWallInfo by corner id pair in either order, and emptied by Clear.
    /// </summary>
    List<WallInfo> mWallInfoList = new List<WallInfo>();
    List<model_goods> selectedPlacementList = new List<model_goods>();
    List<List<Corner>> tempRoomOrWallToAdd = new List<List<Corner>>();
    /// <summary>
    /// Room list from the previous UpdateAllRooms, matched by CopyOldRoomInfoToCurrent to carry
    /// room data over. It stays null until the first rebuild.
    /// </summary>
    List<Room> lastRoomList;

    public Transform singleWallsContainer;

    /// <summary>
    /// Returns the live list, not a copy. UpdateAllRooms may replace mRoomList with a new list, so
    /// a reference taken earlier can go stale.
    /// </summary>
    public List<Room> RoomList
    {
        get
        {
            return mRoomList;
        }
    }
    public List<Corner> CornerList
    {
        get
        {
            return mCornerList;
        }
    }
    public List<Wall> WallList
    {
        get
        {
            return mWallList;
        }
    }

    /// <summary>
    /// Each wall with holes gets the request and handles whether it holds drag.
    /// </summary>
    public void RemoveDoorOrWin(DragRotator drag)
    {
        foreach (var wall in mWallList)
        {
            if (wall.HasHole)
            {
                wall.RemoveDoorOrWin(drag);
            }
        }
    }

    /// <summary>
    /// Stops at the first wall whose hole list holds thumb, so only that wall is re-sorted.
    /// </summary>
    public void ResortDoorsWins(DragRotator thumb)
    {
        foreach (var wall in mWallList)
        {
            if (wall.HasHole && wall.listHoles.Contains(thumb))
            {
                wall.SortDoorsOrWins();
                break;
            }
        }
    }

    /// <summary>
    /// Returns null when there are no corners or no walls. Otherwise the models follow the list
    /// order of corners, walls and rooms.
    /// </summary>
    public HouseModel GetDrawHouseModel()
    {
        if (mCornerList.Count == 0 || mWallList.Count == 0)
        {
            return null;
        }

        HouseModel data = new HouseModel();
        List<CornerModel> cornersTemp = new List<CornerModel>();
        foreach (var item in mCornerList)
        {
            cornersTemp.Add(new CornerModel(item));
        }
        data.corners = cornersTemp;

        List<WallModel> wallsTemp = new List<WallModel>();
        foreach (var item in mWallList)
        {
            wallsTemp.Add(new WallModel(item));
        }
        data.walls = wallsTemp;

        List<RoomModel> roomTemp = new List<RoomModel>();
        foreach (var item in mRoomList)
        {
            roomTemp.Add(new RoomModel(item));
        }
        data.rooms = roomTemp;

        return data;
    }

    /// <summary>
    /// The setter merges instead of replacing: it only appends items not already present, by
    /// List.Contains. For example, [a, b] set with [b, c] becomes [a, b, c]. Nothing is ever
    /// removed here.
    /// </summary>
    public List<model_goods> SelectdPlacementList
    {
        get
        {
            return selectedPlacementList;
        }
        set
        {
            foreach (var item in value)
            {
                if (!selectedPlacementList.Contains(item))
                {
                    selectedPlacementList.Add(item);
                }
            }
        }
    }

    public void AddSelectGoodsList(List<model_goods> _mGoodsList)
    {
        SelectdPlacementList = _mGoodsList;
    }

    /// <summary>
    /// Paired with OnDisable, which removes the same three handlers, so a disabled manager gets no
    /// messages.
    /// </summary>
    void OnEnable()
    {
        AssignSys.AddAss<ViewMode>("ChangeViewMode", ChangeViewMode);
        AssignSys.AddAss<List<model_goods>>("AddSelectGoodsList", AddSelectGoodsList);
        AssignSys.AddAss("CLEAR_GRAPHIC", Clear);
    }

    void OnDisable()
    {
        AssignSys.RemoveAt<ViewMode>("ChangeViewMode", ChangeViewMode);
        AssignSys.RemoveAt<List<model_goods>>("AddSelectGoodsList", AddSelectGoodsList);
        AssignSys.RemoveAt("CLEAR_GRAPHIC", Clear);
    }

    /// <summary>
    /// Renderers are cleared before their GameObjects are destroyed under roomContainer.
    /// lastRoomList and houseRoom are left as they are.
    /// </summary>
    void Clear()
    {
        foreach (var item in mRoomRenderers)
        {
            item.Clear();
        }
        mRoomRenderers.Clear();

        CGTools.DestroyAllChildren(roomContainer);
        ClearSingleWalls();
        mCornerList.Clear();
        mRoomList.Clear();
        mWallInfoList.Clear();
        mWallList.Clear();
    }

    /// <summary>
    /// The mode is set before centering because CenterCameraToBuilding reads DrawerMgr.viewMode to
    /// decide whether to move the 3D camera target.
    /// </summary>
    void ChangeViewMode(ViewMode v)
    {
        DrawerMgr.viewMode = v;

        switch (v)
        {
            case ViewMode._2D:
                CenterCameraToBuilding();
                break;
            case ViewMode._3D:
                CenterCameraToBuilding();
                break;
            case ViewMode._3DFPS:
                CenterCameraToBuilding();
                CameraMgr.Instance.UpdateFpsPositionToBuildCenter();
                break;
        }
    }

    /// <summary>
    /// Does nothing when no HouseX is under roomContainer. The plan centre's x and y become world x
    /// and z at height 0.
    /// </summary>
    public void To3DCamera()
    {
        HouseX houseX = roomContainer.GetComponentInChildren<HouseX>();
        if (houseX == null)
        {
            return;
        }
        MouseScrollWheel.Instance.MoveTarget(new Vector3(houseX.center.x, 0, houseX.center.y), 10f);
    }

    /// <summary>
    /// Reuses a corner at exactly the same integer coordinates and bumps its refCount. A new corner
    /// is added to the list and gets a 2D handle. For example, GetCorner(100, 200) twice returns
    /// one instance, counted again on the second call.
    /// </summary>
    public Corner GetCorner(int x, int y)
    {
        foreach (var co in mCornerList)
        {
            if (co.x == x && co.y == y)
            {
                co.refCount++;
                return co;
            }
        }
        Corner ret = new Corner(x, y);
        mCornerList.Add(ret);
        Graphic2DHelper.Instance.AddHandler(ret);
        return ret;
    }

    public Corner GetCorner(Corner source)
    {
        return GetCorner(source.x, source.y);
    }

    public void RefreshCornerOffset()
    {
        foreach (var co in mCornerList)
        {
            co.RefreshOffset();
        }
    }

    /// <summary>
    /// Used by ReCalcRefCount, which walks backwards so the removals don't shift the indices still
    /// to be visited.
    /// </summary>
    void RemoveCorner(int index)
    {
        mCornerList.RemoveAt(index);
    }

    void RemoveCorner(Corner co)
    {
        mCornerList.Remove(co);
    }

    /// <summary>
    /// Matches by coordinates, not by reference. Because of the else-if, a zero-length wall with
    /// both ends on the corner is added once.
    /// </summary>
    public List<Wall> FindNeighborWallList(Corner corner)
    {
        List<Wall> ret = new List<Wall>();
        foreach (var wall in mWallList)
        {
            if (wall.C1.EqualsXY(corner))
            {
                ret.Add(wall);
            }
            else if (wall.C2.EqualsXY(corner))
            {
                ret.Add(wall);
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the far end of each touching wall. A corner reached by two walls appears twice.
    /// </summary>
    public List<Corner> FindNeighborCornerList(Corner corner)
    {
        List<Corner> ret = new List<Corner>();
        foreach (var wall in mWallList)
        {
            if (wall.C1.EqualsXY(corner))
            {
                ret.Add(wall.C2);
            }
            else if (wall.C2.EqualsXY(corner))
            {
                ret.Add(wall.C1);
            }
        }
        return ret;
    }

    /// <summary>
    /// A candidate point must be closer to C1 than C2 is, and must lie on neither end. It is then
    /// taken if its direction from C1 exactly equals the wall's direction, or, while drawing locker
    /// walls, if it lies within 64 units of the wall. For example, with a wall from (0,0) to
    /// (100,0), the point (50,0) passes the direction test, while (50,10) passes only the 64-unit
    /// test in locker mode.
    /// </summary>
    public List<Wall> FindWallsByVector2D(Vector2 pt)
    {
        List<Wall> outWalls = new List<Wall>();

        foreach (var wall in mWallList)
        {
            Vector2 pt1 = wall.C1.ToVector2D();
            Vector2 pt2 = wall.C2.ToVector2D();
            if (Vector2.Distance(pt1, pt) < Vector2.Distance(pt1, pt2)&& Vector2.Distance(pt1, pt)>0&& Vector2.Distance(pt2, pt) > 0)
            {
               if((pt - pt1).normalized == (pt2 - pt1).normalized)
                {
                    outWalls.Add(wall);
                }
                else if (StaticValues.IsDrawingLockerWall && wall.DistanceTo(pt.ToCorner()) <= 64f)
                {
                    outWalls.Add(wall);
                }
            }
        }

        return outWalls;
    }

    /// <summary>
    /// Drops the wall and gets or creates the corner at co, which bumps its refCount if it already
    /// exists. Every room that held the wall gets the corner between the wall's two ends. No
    /// replacement walls are made here.
    /// </summary>
    public void SplitWallAt(Wall target, Corner co)
    {
        mWallList.Remove(target);
        Corner corn = GetCorner(co);
        foreach (var room in mRoomList)
        {
            if (room.HasWall(target))
            {
                room.AddCorner(corn, target.C1, target.C2);
            }
        }
    }

    /// <summary>
    /// Compares corners by reference and returns only the first wall found.
    /// </summary>
    public Wall FindWallBy(Corner cor)
    {
        foreach (var wall in mWallList)
        {
            if (wall.C1 == cor || wall.C2 == cor)
            {
                return wall;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by coordinates, so a wall is found whichever way its corners run.
    /// </summary>
    public Wall FindWallBy(Corner c1, Corner c2)
    {
        foreach (var wall in mWallList)
        {
            // Check for both orders of corners
            if ((wall.C1.EqualsXY(c1) && wall.C2.EqualsXY(c2)) ||
                (wall.C1.EqualsXY(c2) && wall.C2.EqualsXY(c1)))
            {
                return wall;
            }
        }
        return null;
    }

    public void AddTempRoomOrWall(List<Corner> list)
    {
        tempRoomOrWallToAdd.Add(list);
    }

    public void ClearSingleWalls()
    {
        CGTools.DestroyAllChildren(singleWallsContainer);
    }

    /// <summary>
    /// posIndex is the key used in PositionFloyd's cycle lists, as GetApartRoomCornerList shows.
    /// </summary>
    public Corner GetCornerByPosId(int posId)
    {
        for (int i = 0; i < mCornerList.Count; i++)
        {
            if (mCornerList[i].posIndex == posId)
            {
                return mCornerList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each cycle of position ids gives one corner list, in the same order. Ids with no matching
    /// corner are left out, so a list can be shorter than its cycle, or even empty.
    /// </summary>
    public List<List<Corner>> GetApartRoomCornerList(List<List<int>> floyRoomIdList)
    {
        // the list will return to create the room;
        List<List<Corner>> realRoomCornerList = new List<List<Corner>>();
        for (int i = 0; i < floyRoomIdList.Count; i++)
        {
            List<Corner> tempCornerList = new List<Corner>();
            for (int j = 0; j < floyRoomIdList[i].Count; j++)
            {
                Corner corner = GetCornerByPosId(floyRoomIdList[i][j]);
                if (corner != null)
                {
                    tempCornerList.Add(corner);
                }
            }
            realRoomCornerList.Add(tempCornerList);
        }
        return realRoomCornerList;
    }

    /// <summary>
    /// The true flag makes each room closed, the same argument OnHouseLoad takes from the
    /// snapshot's isClosed.
    /// </summary>
    public List<Room> GetAllClosedRoom(List<List<Corner>> apartRoomCornerList)
    {
        List<Room> tempRoomList = new List<Room>();
        for (int i = 0; i < apartRoomCornerList.Count; i++)
        {
            Room room = new Room(apartRoomCornerList[i], true);
            room.RefreshPolygon(false);
            tempRoomList.Add(room);
        }
        return tempRoomList;
    }

    /// <summary>
    /// Compares with Wall.IsEqual against the room's own Walls list.
    /// </summary>
    public bool IsWallInTheRoom(Room room, Wall wall)
    {
        for (int i = 0; i < room.Walls.Count; i++)
        {
            if (room.Walls[i].IsEqual(wall))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsWallInRooms(Wall wall)
    {
        for (int i = 0; i < mRoomList.Count; i++)
        {
            if (IsWallInTheRoom(mRoomList[i], wall))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the walls that belong to no room in mRoomList, so it must run after the closed rooms
    /// are in place.
    /// </summary>
    public List<Wall> GetSingleWallList()
    {
        List<Wall> tempWallList = new List<Wall>();
        for (int i = 0; i < mWallList.Count; i++)
        {
            if (!IsWallInRooms(mWallList[i]))
            {
                tempWallList.Add(mWallList[i]);
            }
        }
        return tempWallList;
    }

    /// <summary>
    /// Walks a chain of walls. It starts with the far end of wall, then c, then repeatedly finds an
    /// unvisited wall touching the last corner, appends that wall's other end and restarts the
    /// scan, since i = -1 becomes 0. It ends when no unvisited wall touches the last corner, and at
    /// a branch it takes the first match in list order. For example, with A (0,0)-(10,0) and B
    /// (10,0)-(10,10), starting at A with c = (10,0) gives (0,0), (10,0), (10,10). It sets
    /// hasInRooms on the walls, so callers must clear those flags first.
    /// </summary>
    public List<Corner> GetOpenRoomCornerListByWall(Wall wall, Corner c,
        List<Wall> listWall)
    {
        List<Corner> openRoomCornerList = new List<Corner>();
        if (wall.C1.EqualsXY(c))
        {
            openRoomCornerList.Add(wall.C2);
        }
        else
        {
            openRoomCornerList.Add(wall.C1);
        }
        openRoomCornerList.Add(c);
        wall.hasInRooms = true;
        Corner lastCorner = c;
        for (int i = 0; i < listWall.Count; i++)
        {
            if (!listWall[i].hasInRooms)
            {
                if (listWall[i].C1.EqualsXY(lastCorner))
                {
                    openRoomCornerList.Add(listWall[i].C2);
                    lastCorner = listWall[i].C2;
                    listWall[i].hasInRooms = true;
                    i = -1;
                }
                else if (listWall[i].C2.EqualsXY(lastCorner))
                {
                    openRoomCornerList.Add(listWall[i].C1);
                    lastCorner = listWall[i].C1;
                    listWall[i].hasInRooms = true;
                    i = -1;
                }
            }
        }
        return openRoomCornerList;
    }

    /// <summary>
    /// Duplicates are judged by List.Contains, meaning Corner equality, not by EqualsXY.
    /// </summary>
    public List<Corner> GetCornerListFromListWall(List<Wall> wallList)
    {
        List<Corner> cornerList = new List<Corner>();
        for (int i = 0; i < wallList.Count; i++)
        {
            if (!cornerList.Contains(wallList[i].C1))
            {
                cornerList.Add(wallList[i].C1);
            }
            if (!cornerList.Contains(wallList[i].C2))
            {
                cornerList.Add(wallList[i].C2);
            }
        }
        return cornerList;
    }

    /// <summary>
    /// When checkMislead is false every wall counts. When it is true, walls flagged isMisLeading
    /// are skipped. A zero-length wall with both ends on c counts once.
    /// </summary>
    public int GetCornerRefInWallListCount(Corner c, List<Wall> wallList,
        bool checkMislead = false)
    {
        int count = 0;
        for (int i = 0; i < wallList.Count; i++)
        {
            if (!checkMislead || (!(wallList[i].isMisLeading && checkMislead)))
            {
                if (c.EqualsXY(wallList[i].C1) || c.EqualsXY(wallList[i].C2))
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// First sets each corner's wallCount within these walls and clears hasInRooms. A wall whose
    /// two ends both have count 1 becomes a two-corner open room. A wall with exactly one dead end
    /// starts a chain walk from its other end, so the chain begins at the dead end. When the walk
    /// reaches the far dead end, that wall is already marked visited and adds nothing. Walls with
    /// no dead end produce nothing on their own.
    /// </summary>
    public List<Room> GetSingeleWallRoom(List<Wall> wallList)
    {
        List<Room> tempRoomList = new List<Room>();
        List<Corner> cornerList = GetCornerListFromListWall(wallList);
        for (int i = 0; i < cornerList.Count; i++)
        {
            cornerList[i].wallCount = this.GetCornerRefInWallListCount(cornerList[i],
                wallList);
        }
        for (int i = 0; i < wallList.Count; i++)
        {
            wallList[i].hasInRooms = false;
        }
        for (int i = 0; i < wallList.Count; i++)
        {
            List<Corner> openCornerList = new List<Corner>();
            if (wallList[i].C1.wallCount == 1 && wallList[i].C2.wallCount == 1)
            {
                openCornerList.Add(wallList[i].C1);
                openCornerList.Add(wallList[i].C2);
            }
            if (!wallList[i].hasInRooms)
            {
                if (wallList[i].C1.wallCount == 1 && wallList[i].C2.wallCount != 1)
                {
                    openCornerList = this.GetOpenRoomCornerListByWall(wallList[i],
                        wallList[i].C2, wallList);
                }
                else if (wallList[i].C1.wallCount != 1 && wallList[i].C2.wallCount
                    == 1)
                {
                    openCornerList = this.GetOpenRoomCornerListByWall(wallList[i],
                        wallList[i].C1, wallList);
                }
            }
            if (openCornerList != null && openCornerList.Count > 0)
            {
                Room singleWallRoom = new Room(openCornerList, false);
                singleWallRoom.RefreshPolygon(false);
                tempRoomList.Add(singleWallRoom);
            }
        }
        Debug.Log("开放的额房间个数：" + tempRoomList.Count);
        return tempRoomList;
    }

    /// <summary>
    /// Appends the open rooms to mRoomList. It has to run after the closed rooms are set, because
    /// GetSingleWallList tests against them.
    /// </summary>
    public void GetOpenRoom()
    {
        List<Room> openRoomList = new List<Room>();
        List<Wall> singleWall = GetSingleWallList();
        if (singleWall.Count > 0)
        {
            openRoomList = GetSingeleWallRoom(singleWall);
        }
        for (int i = 0; i < openRoomList.Count; i++)
        {
            this.mRoomList.Add(openRoomList[i]);
        }
    }

    /// <summary>
    /// Peels off dead ends in passes. Each pass recounts every corner's walls, ignoring walls
    /// already flagged. Any corner with a count of 1 then gets itself and every wall touching it
    /// flagged as misleading. Another pass follows while an unflagged corner had a count of 1, and
    /// each such pass flags a new corner, so the loop ends. For example, a square with a tail wall
    /// from (0,0) to (-10,0) flags the tail and (-10,0); then (0,0) drops from 3 walls to 2 and
    /// nothing more is found.
    /// </summary>
    public void ExcludeMisleadData(List<Corner> listCorner, List<Wall> listWall)
    {
        bool isFindSigle = true;
        while (isFindSigle)
        {
            for (int i = 0; i < listCorner.Count; i++)
            {
                listCorner[i].wallCount = this.GetCornerRefInWallListCount(listCorner[i],
                    listWall, true);
            }
            isFindSigle = false;
            for (int i = 0; i < listCorner.Count; i++)
            {
                if (listCorner[i].wallCount == 1 && (!listCorner[i].isMisLeading))
                {
                    isFindSigle = true;
                }
            }
            for (int i = listCorner.Count - 1; i >= 0; i--)
            {
                if (listCorner[i].wallCount == 1)
                {
                    for (int j = listWall.Count - 1; j >= 0; j--)
                    {
                        if (listCorner[i].EqualsXY(listWall[j].C1) || (listCorner[i]
                            .EqualsXY(listWall[j].C2)))
                        {
                            listWall[j].isMisLeading = true;
                        }
                    }
                    listCorner[i].isMisLeading = true;
                }
            }
        }
        // The cycle search gets the flags set above. Rooms are rebuilt only when it reports
        // canCreate.
        PositionFloyd.Instance.CalculateAllCycleRoom(listCorner, listWall);
        if (PositionFloyd.Instance.canCreate)
        {
            Debug.Log("**************************************");
            UpdateAllRooms();
        }
    }

    /// <summary>
    /// Clears the renderers first, then returns early if there are no cycles, leaving the room list
    /// untouched. mRoomList is replaced only when the cycles yield at least one corner list, and
    /// open rooms are then appended. Wall build flags and refCount are reset before the rebuild.
    /// </summary>
    public void UpdateAllRooms()
    {
        foreach (var item in mRoomRenderers)
        {
            item.Clear();
        }
        mRoomRenderers.Clear();
        ClearSingleWalls();
        if (PositionFloyd.Instance.GetRoomList() == null)
        {
            return;
        }
        List<List<int>> floyRoomList = PositionFloyd.Instance.GetRoomList();
        if (floyRoomList != null && floyRoomList.Count > 0)
        {
            List<List<Corner>> apartRoomCornerList = GetApartRoomCornerList(floyRoomList);
            if (apartRoomCornerList != null && apartRoomCornerList.Count > 0)
            {
                mRoomList = GetAllClosedRoom(apartRoomCornerList);
            }
        }
        GetOpenRoom();
        foreach (Wall wall in mWallList)
        {
            wall.isBuilded = false;
            wall.refCount = 0;
        }
        Debug.Log("mRooms...XXXXXXXXXXXXXXX..." + mRoomList.Count);
        // Has to come after the room list is final and before LoadRooms, so the build sees the
        // carried-over data.
        CopyOldRoomInfoToCurrent();
        LoadRooms();
    }

    public void LoadRooms()
    {
        Graphic2DHelper.Instance.ClearAllRooms();
        // The house is built anew in place of the one before.
        CGTools.DestroyAllChildren(roomContainer);
        // The JSON round trip maps HouseModel onto J_House by field names and gives a deep copy,
        // so the scaling below leaves the live corners alone.
        var house = JsonConvert.DeserializeObject<soldano.J_House>(JsonConvert.SerializeObject(GetDrawHouseModel()));
        // The house builder takes corners in tenths of the plan's units, as AddRoom passes them.
        house.corners.ForEach(c => { c.x *= 0.1f; c.y *= 0.1f; });
        CreatRoom.CreateHouse(house, roomContainer);
    }

    /// <summary>
    /// Compares corners by coordinates.
    /// </summary>
    public bool IsCornerInRoom(Corner c, Room room)
    {
        for (int i = 0; i < room.Corners.Count; i++)
        {
            if (c.EqualsXY(room.Corners[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only checks that every corner in the list is in the room; the room may have more. For
    /// example, two corners of a four-corner room return true, and an empty list always returns
    /// true.
    /// </summary>
    public bool IsCornerListEqualsRoom(List<Corner> listCorner, Room room)
    {
        for (int i = 0; i < listCorner.Count; i++)
        {
            if (!IsCornerInRoom(listCorner[i], room))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the first room that holds all the listed corners, or -1 when roomList is null or
    /// empty or nothing matches.
    /// </summary>
    public int GetRoomIndexByListCorner(List<Corner> listCorner, List<Room> roomList)
    {
        if (roomList == null || roomList.Count == 0)
        {
            return -1;
        }
        for (int i = 0; i < roomList.Count; i++)
        {
            if (IsCornerListEqualsRoom(listCorner, roomList[i]))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Each new room takes the data of the first old room that holds all of its corners, so an
    /// unchanged room keeps its settings. lastRoomList then refers to the same list object as
    /// mRoomList.
    /// </summary>
    void CopyOldRoomInfoToCurrent()
    {
        for (int i = 0; i < mRoomList.Count; i++)
        {
            int oldRoomIndex = GetRoomIndexByListCorner(mRoomList[i].Corners, lastRoomList);
            if (oldRoomIndex != -1)
            {
                mRoomList[i].SetDataInfo(lastRoomList[oldRoomIndex]);
            }
        }
        lastRoomList = mRoomList;
    }

    /// <summary>
    /// With needDel set, corners whose refCount is 0 or less are dropped first, each call updating
    /// the handle status. Then zero-length walls, walls with an end at count 0, and room corners at
    /// count 0 go, all judged by the counts from before the recount. Every refCount is then rebuilt
    /// as the number of walls that hold the corner by reference; a corner shared by two walls ends
    /// at 2.
    /// </summary>
    public void ReCalcRefCount(bool needDel = false)
    {
        if (needDel)
        {
            for (int i = mCornerList.Count - 1; i >= 0; i--)
            {
                if (mCornerList[i].refCount <= 0)
                {
                    Graphic2DHelper.Instance.UpdateHandlerStatus(false);
                    RemoveCorner(i);
                }
            }
            for (int i = mWallList.Count - 1; i >= 0; i--)
            {
                if (mWallList[i].LengthIsZero)
                {
                    mWallList.RemoveAt(i);
                }
                else if (mWallList[i].C1.refCount == 0 || mWallList[i].C2.refCount == 0)
                {
                    mWallList.RemoveAt(i);
                }
            }
            foreach (var room in mRoomList)
            {
                for (int i = room.Corners.Count - 1; i >= 0; i--)
                {
                    if (room.Corners[i].refCount == 0)
                    {
                        room.Corners.RemoveAt(i);
                    }
                }
            }
        }
        foreach (var co in mCornerList)
        {
            co.refCount = 0;
        }
        foreach (var wall in mWallList)
        {
            wall.C1.refCount++;
            wall.C2.refCount++;
        }
    }

    /// <summary>
    /// Each point goes through XY2XZ and is divided by _ratio. The output keeps the input's order
    /// and count.
    /// </summary>
    public static List<Vector3> GetPointsIn3D(List<Vector2> points, float _ratio)
    {
        List<Vector3> ret = new List<Vector3>();
        int count = points.Count;
        for (int i = 0; i < count; i++)
        {
            ret.Add(points[i].XY2XZ() / _ratio);
        }
        return ret;
    }

    public Vector3 GetSampleRoomRelativePos()
    {
        return Graphic3DHelper.Instance.GetSelectedAreaRelative() + new Vector3(0, 0, 0);
    }

    public static List<Vector3> GetPointsIn3D(Vector2[] points, float _ratio)
    {
        return GetPointsIn3D(new List<Vector2>(points), _ratio);
    }

    /// <summary>
    /// Finds a wall by coordinates in either direction and bumps its refCount. When matched the
    /// other way round, the wall's corners are set to c1 and c2, so it now runs c1 to c2 and refers
    /// to the given instances. A new wall gets the stored WallInfo for its id pair, or null when
    /// there is none.
    /// </summary>
    public Wall GetWall(Corner c1, Corner c2)
    {
        foreach (var wall in mWallList)
        {
            if (wall.C1.EqualsXY(c1) && wall.C2.EqualsXY(c2))
            {
                wall.refCount++;
                return wall;
            }
            else if (wall.C2.EqualsXY(c1) && wall.C1.EqualsXY(c2))
            {
                wall.refCount++;
                wall.C1 = c1;
                wall.C2 = c2;
                return wall;
            }
        }
        Wall ret = new Wall(c1, c2);
        mWallList.Add(ret);
        var info = GetWallInfo(ret);
        ret.SetInfo(info);
        return ret;
    }

    public WallInfo GetWallInfo(Wall wall)
    {
        WallInfo wallInfo = null;
        foreach (var item in mWallInfoList)
        {
            // Both id orders are accepted, so a reversed wall finds the same info.
            if ((item.c1_id == wall.C1.id && item.c2_id == wall.C2.id) || (item.c1_id == wall.C2.id && item.c2_id == wall.C1.id))
            {
                wallInfo = item;
                break;
            }
        }
        return wallInfo;
    }

    /// <summary>
    /// Returns the mean of the points. distance is the largest distance from the first point, not
    /// from the centre. For example, (0,0,0), (4,0,0) and (2,0,3) give the centre (2,0,1) and
    /// distance 4. An empty list gives the zero vector and 10.
    /// </summary>
    public static Vector3 GetCenterWithPoints(List<Vector3> points, out float distance)
    {
        int count = points.Count;
        if (count == 0)
        {
            distance = 10f;
            return Vector3.zero;
        }
        else
        {
            Vector3 sum = Vector3.zero;
            Vector3 first = points[0];
            distance = 0;
            foreach (var p in points)
            {
                sum += p;
                distance = Mathf.Max(distance, Vector3.Distance(first, p));
            }
            return sum / count;
        }
    }

    public void RefreshIds()
    {
    }

    /// <summary>
    /// Corners and walls are all included, but rooms with fewer than two corners are skipped.
    /// </summary>
    public IDictionary ToDictionaryJustRoomsForUndoRedoSystem()
    {
        RefreshIds();
        Dictionary<string, object> ret = new Dictionary<string, object>();
        ret.Add("textures", mTexturePathes);
        List<IDictionary> corners = new List<IDictionary>();
        foreach (var item in mCornerList)
        {
            corners.Add(item.ToDictionary());
        }
        ret.Add("corners", corners);
        List<IDictionary> walls = new List<IDictionary>();
        foreach (var item in mWallList)
        {
            walls.Add(item.ToDictionary());
        }
        ret.Add("walls", walls);
        List<IDictionary> rooms = new List<IDictionary>();
        foreach (var item in mRoomList)
        {
            if (item.Corners.Count > 1)
            {
                rooms.Add(item.ToDictionary());
            }
        }
        ret.Add("rooms", rooms);
        return ret;
    }

    /// <summary>
    /// Returns the first room that contains the corner, or null.
    /// </summary>
    public Room FindRoom(Corner corner)
    {
        foreach (var room in mRoomList)
        {
            if (room.ContainsCorner(corner))
            {
                return room;
            }
        }
        return null;
    }

    /// <summary>
    /// Joins the floor-collider bounds of all renderers. A collider with zero size is replaced by
    /// the centre point of the room at the same index, and the first one by a 3-unit box around the
    /// first room's centre. Renderers with a null collider are skipped in the loop. distance is the
    /// box diagonal times 1.2: bounds from (0,0,0) to (6,3,8) have a diagonal of √109 ≈ 10.44,
    /// which gives about 12.53, around the centre (3,1.5,4). With no renderers it returns the
    /// origin and 0.
    /// </summary>
    public static Vector3 GetCenterFromRooms(out float distance)
    {
        var ins = ApartmentMgr.Instance;
        int count = ins.mRoomRenderers.Count;
        distance = 0;
        if (count == 0)
        {
            return new Vector3(0, 0, 0);
        }
        var firstCollider = ins.mRoomRenderers[0].colliderFloor3d;
        var bounds = firstCollider.bounds;

        if (bounds.size == Vector3.zero)
        {
            bounds = new Bounds(ins.mRoomList[0].Center, new Vector3(3, 3, 3));
        }
        Bounds rect = new Bounds(bounds.center, bounds.size);
        for (int i = 0; i < count; i++)
        {
            var collider = ins.mRoomRenderers[i].colliderFloor3d;
            if (collider != null)
            {
                if (collider.bounds.size == Vector3.zero)
                {
                    rect.Encapsulate(ins.mRoomList[i].Center);
                }
                else
                {
                    rect.Encapsulate(collider.bounds);
                }
            }
        }

        distance = Vector3.Distance(rect.min, rect.max);
        distance = distance * 1.2f;

        return rect.center;
    }

    /// <summary>
    /// Rebuilds the scene from the current lists without recomputing rooms, unlike UpdateAllRooms.
    /// </summary>
    public void UpdateStatus()
    {
        foreach (var item in mRoomRenderers)
        {
            item.Clear();
        }
        mRoomRenderers.Clear();

        CGTools.DestroyAllChildren(roomContainer);
        foreach (var wall in this.WallList)
        {
            wall.isBuilded = false;
            wall.refCount = 0;
        }
        LoadRooms();
    }

    public void AddAndRenderRoom(Corner c1, Corner c2)
    {
        Room room = new Room(c1, c2, false); ;
        mRoomList.Add(room);
        AddRoom(room);
        // The polygon gives the room its area and the outline that CanAddRoom tests.
        room.RefreshPolygon();
    }

    /// <summary>
    /// Corners go to the house scaled by 0.1 with their ids. CreateWallByCorner runs before Walls
    /// is read, so the room's walls exist before they are copied. If Corners is null, no corners
    /// are sent but walls are still created. The J_Room refers to corners and walls by the id lists
    /// gathered here.
    /// </summary>
    void AddRoom(Room room)
    {
        List<J_Corner> corners = new List<J_Corner>();
        List<J_Wall> walls = new List<J_Wall>();
        List<long> corIds = new List<long>();
        List<long> wallIds = new List<long>();
        if (room.Corners != null)
        {
            for (int i = 0; i < room.Corners.Count; i++)
            {
                corners.Add(new J_Corner(room.Corners[i].id, room.Corners[i].x * 0.1f, room.Corners[i].y * 0.1f));
                corIds.Add(room.Corners[i].id);
            }
        }
        room.CreateWallByCorner();
        if (room.Walls != null)
        {
            for (int i = 0; i < room.Walls.Count; i++)
            {
                walls.Add(new J_Wall(room.Walls[i].id, room.Walls[i].CornerId1, room.Walls[i].CornerId2
                     , room.Walls[i].Width, room.Walls[i].Height, room.Walls[i].isBearing));
                wallIds.Add(room.Walls[i].id);
            }
        }
        J_Room currentRoom = new J_Room(room.RoomName, corIds, wallIds, room.Closed, room.textFloorPath);

        houseRoom.AddRoom(roomContainer, corners, walls, currentRoom);
    }

    /// <summary>
    /// Corners that share an x or a y are rejected, which also covers zero distance. The
    /// intersection test still runs and fills list even after such a rejection. For example, (0,0)
    /// and (0,50) share x and return false. A closed test room with its polygon is checked against
    /// every existing room, and the first intersection rejects it.
    /// </summary>
    public bool CanAddRoom(Corner c1, Corner c2, ref List<Vector2> list)
    {
        bool isCanAdd = true;
        if (c1.DistanceAt2D(c2) == 0)
        {
            isCanAdd = false;
        }
        if (c1.x == c2.x || c1.y == c2.y)
        {
            isCanAdd = false;
        }
        Room room = new Room(c1, c2, true);
        room.RefreshPolygon(true);
        foreach (var item in mRoomList)
        {
            if (item.Intersect(room, ref list))
            {
                isCanAdd = false;
                break;
            }
        }
        return isCanAdd;
    }

    /// <summary>
    /// The name comes from the child count before parenting, so with 3 children the new object is
    /// "room_3". The renderer joins mRoomRenderers, which GetCenterFromRooms measures.
    /// </summary>
    void AddRoomRender(Room room)
    {
        var go = Instantiate(roomRenderer) as GameObject;
        var rr = go.GetComponent<RoomRenderer>();
        mRoomRenderers.Add(rr);
        go.name = "room_" + roomContainer.childCount;
        go.transform.SetParent(roomContainer);
        rr.SetRoomData(go.name, room);
    }

    /// <summary>
    /// Counts the walls in mWallList that touch c by coordinates, skipping misleading walls.
    /// </summary>
    public int GetCornerNumInWalls(Corner c)
    {
        int count = 0;
        for (int i = 0; i < mWallList.Count; i++)
        {
            if (!mWallList[i].isMisLeading)
            {
                if (c.EqualsXY(mWallList[i].C1) || c.EqualsXY(mWallList[i].C2))
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns null when no corner has the id.
    /// </summary>
    public Corner GetCornerById(long cornerId)
    {
        for (int i = 0; i < mCornerList.Count; i++)
        {
            if (mCornerList[i].id == cornerId)
            {
                return mCornerList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Corners are rebuilt first, each with a 2D handle, because rooms and walls look them up by
    /// id. Walls go through GetWall, which merges duplicates by coordinates. The scene, 2D objects
    /// and camera are refreshed last.
    /// </summary>
    public void OnHouseLoad(HouseModel data)
    {
        if (data == null)
        {
            return;
        }
        // The snapshot replaces the plan: the current corners, walls, rooms and handles go first.
        Clear();
        Graphic2DHelper.Instance.ClearCorners();

        foreach (var item in data.corners)
        {
            var c = new Corner(item);
            mCornerList.Add(c);
            Graphic2DHelper.Instance.AddHandler(c);
        }
        foreach (var item in data.rooms)
        {
            List<Corner> corners = new List<Corner>();
            foreach (var id in item.corners)
            {
                corners.Add(GetCornerById(id));
            }
            Room room = new Room(corners, item.isClosed);
            mRoomList.Add(room);
            room.RefreshPolygon(false);
        }
        foreach (var item in data.walls)
        {
            GetWall(GetCornerById(item.c1_id), GetCornerById(item.c2_id));
        }
        LoadRooms();

        Graphic2DHelper.Instance.Create2DObjects();
        CenterCameraToBuilding();
    }

    /// <summary>
    /// Does nothing for a null or empty list. Flags on all corners and walls are reset, and only
    /// the first and last entries are checked against existing walls. The live lists go to
    /// ExcludeMisleadData, so its flags land on the real corners and walls.
    /// </summary>
    public void CalculateAndRenderRoom(List<Corner> currCornerList)
    {
        if (currCornerList == null || currCornerList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < mCornerList.Count; i++)
        {
            mCornerList[i].ReSetSelf();
        }
        for (int i = 0; i < mWallList.Count; i++)
        {
            mWallList[i].ResetSelf();
        }
        CheckCornerInWalls(currCornerList[0]);
        CheckCornerInWalls(currCornerList[currCornerList.Count - 1]);
        var listCorner = mCornerList;
        var listWall = mWallList;
        ExcludeMisleadData(listCorner, listWall);
    }

    /// <summary>
    /// The corner takes the id of an existing corner at the same coordinates. If it lies strictly
    /// inside a wall, that wall is flagged and two walls from its ends to the corner are added;
    /// only the first such wall is split. For example, a wall from (0,0) to (100,0) and a corner at
    /// (40,0) give (0,0)-(40,0) and (100,0)-(40,0). RefreshAllWalls then moves the holes and drops
    /// the flagged wall.
    /// </summary>
    public void CheckCornerInWalls(Corner corner)
    {
        for (int i = 0; i < mCornerList.Count; i++)
        {
            if (corner.EqualsXY(mCornerList[i]))
            {
                corner.id = mCornerList[i].id;
                break;
            }
        }
        for (int i = 0; i < mWallList.Count; i++)
        {
            if (!corner.EqualsXY(mWallList[i].C1) && !corner.EqualsXY(mWallList[i].C2)
                && corner.IsOnSegment(mWallList[i].C1, mWallList[i].C2))
            {
                mWallList[i].needRefreshDelete = true;
                GetWall(mWallList[i].C1, corner);
                GetWall(mWallList[i].C2, corner);
                break;
            }
        }

        RefreshAllWalls();
    }

    /// <summary>
    /// Returns the holes of the first flagged wall only, or null when no wall is flagged.
    /// </summary>
    public List<DragRotator> GetDeleteWallListHoles()
    {
        for (int i = 0; i < mWallList.Count; i++)
        {
            if (mWallList[i].needRefreshDelete)
            {
                return mWallList[i].listHoles;
            }
        }
        return null;
    }

    /// <summary>
    /// Each hole of the flagged wall is added to every unflagged wall whose segment holds its
    /// position, so a hole lying on two walls goes to both. Flagged walls are then removed, walking
    /// backwards.
    /// </summary>
    public void RefreshAllWalls()
    {
        var listDeleteWallHoles = GetDeleteWallListHoles();
        if (listDeleteWallHoles != null && listDeleteWallHoles.Count > 0)
        {
            for (int i = 0; i < listDeleteWallHoles.Count; i++)
            {
                for (int j = 0; j < mWallList.Count; j++)
                {
                    if (!mWallList[j].needRefreshDelete)
                    {
                        if (CGTools.IsOnSegment(mWallList[j], listDeleteWallHoles[i].GetPos()))
                        {
                            mWallList[j].listHoles.Add(listDeleteWallHoles[i]);
                        }
                    }
                }
            }
        }
        for (int i = mWallList.Count - 1; i >= 0; i--)
        {
            if (mWallList[i].needRefreshDelete)
            {
                mWallList.Remove(mWallList[i]);
            }
        }
        Debug.Log("mwalls.count.-----------------------." + mWallList.Count + "...mCorner.count.." + mCornerList.Count);
    }

    /// <summary>
    /// The initial 0.5 is always overwritten by GetCenterFromRooms. Only in 3D mode is the scroll
    /// target moved to the "Camera1" object's position, at the computed distance. The camera is
    /// then refreshed and centred on the building.
    /// </summary>
    public void CenterCameraToBuilding()
    {
        float distance = 0.5f;
        var center = GetCenterFromRooms(out distance);
        if (DrawerMgr.viewMode == ViewMode._3D)
        {
            var cameraGO = GameObject.Find("Camera1");
            if (cameraGO != null)
            {
                MouseScrollWheel.MoveTargetTo(cameraGO.transform.position, distance);
            }
        }
        Graphic3DHelper.Instance.RefreshCameraPos();
        Graphic3DHelper.Instance.UpdateCamera();

        Debug.Log("building center...." + center);
        CameraDragZoomController.CenterToBuildingCenter(center);
    }

}
