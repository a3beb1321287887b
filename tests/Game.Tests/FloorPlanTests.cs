using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStub;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

// The 2D floor-plan editor inside the running designer: the engine runs in this process as the player runs it
// (with the server stand-in as a process and the proxy setting), a sample design is opened, then the editor's
// public calls are made between frames, as its view would make them, and pointer input is fed.
[Collection("engine")]
public class FloorPlanTests
{
    readonly Commands input = new Commands();

    void Frames(float seconds)
    {
        for (int i = 0; i < seconds * 60 || input.Busy > 0; i++)
        {
            Engine.Tick(1f / 60f);
            input.AfterFrame();
            Thread.Sleep(15);
        }
    }

    void Do(string command) { Frames(input.Run(command)); Frames(0); }

    // A pointer drag over the screen, at the player's pace; the pointer rests a frame at the end, as the
    // plan's cursor follows it a frame late.
    void Drag(float x1, float y1, float x2, float y2)
    {
        Vector2 a = new Vector2(x1, y1), b = new Vector2(x2, y2);
        Input.Feed.Press(a);
        for (int i = 1; i <= 12; i++)
        {
            Frames(1 / 60f);
            Input.Feed.Move(Vector2.Lerp(a, b, Mathf.Min(i, 10) / 10f) + (i > 10 ? new Vector2(0, i - 10) * 0.1f : Vector2.zero));
        }
        Frames(1 / 60f);
        Input.Feed.Release();
        Frames(0.1f);
    }

    static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();

    void DrawWall(float x1, float y1, float x2, float y2)
    {
        DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.DrawFree);
        Drag(x1, y1, x2, y2);
    }

    [Fact]
    public void DrawingAPlanBuildsItsRoomsAndTheHouse()
    {
        using var server = new Programs().StartServer();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        Directory.CreateDirectory(server.Data);
        Host.PersistentDataPath = server.Data;
        var context = SynchronizationContext.Current;
        try
        {
            Engine.Init();
            Scenes.Register();
            SceneManager.LoadScene("Start");
            Frames(3);
            Do("click header(Clone)/sampleB");
            Frames(1.2f);
            Do("click pt_sample/osa/Viewport/Content/room(Clone)");
            Frames(3.5f);
            if (DrawerMgr.Instance.ChangeViewModeTo(ViewMode._2D))
                AssignSys.Invoke<ViewMode>("ChangeViewMode", ViewMode._2D, AssignSys.ACDT.Default, 3f);
            var plan = ApartmentMgr.Instance;
            // Three walls, each a free stroke; the third closes the room.
            DrawWall(600, 300, 1000, 300);
            DrawWall(1000, 300, 1000, 700);
            DrawWall(1000, 700, 600, 300);
            Assert.Equal(3, plan.WallList.Count);
            Assert.Equal(8f, Assert.Single(plan.RoomList).GetRoomArea());
            Assert.Equal(new[] { "4M", "4M", "5.66M" }, Graphic2DHelper.Instance.rule2DList.Select(r => r.txt.text));
            Transform house = Assert.Single(Children(plan.roomContainer));
            Assert.Equal(new Vector3(4, 0, 4), Children(house).First().Find("floor_0").GetComponent<MeshFilter>().sharedMesh.bounds.size);
            Assert.Equal(3, Children(house).Count(t => t.name.StartsWith("wall_")));
            // A wall across the room is refused.
            DrawWall(800, 200, 800, 600);
            Assert.Equal(3, plan.WallList.Count);
            // The corner at (1000,700) is dragged to (1104,704), on the plan's 16-unit grid.
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.Drag);
            Drag(1000, 700, 1104, 704);
            Assert.Contains(plan.CornerList, c => c.x == 1104 && c.y == 704);
            Assert.Equal("4.17M", Graphic2DHelper.Instance.rule2DList[1].txt.text);
            // Undo the refused stroke and the third wall, then redo them.
            Do("click pt_diy3d/undoBtn");
            Do("click pt_diy3d/undoBtn");
            Assert.Equal(2, plan.WallList.Count);
            Assert.Empty(plan.RoomList);
            Do("click pt_diy3d/redoBtn");
            Do("click pt_diy3d/redoBtn");
            Assert.Equal(3, plan.WallList.Count);
            Assert.Equal(8f, Assert.Single(plan.RoomList).GetRoomArea());
            // A rectangular room beside it, then one overlapping that (refused).
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.DrawRect, false, true);
            Drag(1200, 300, 1600, 600);
            Assert.Equal(new[] { 8f, 12f }, plan.RoomList.Select(r => r.GetRoomArea()));
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.DrawRect, false, true);
            Drag(1300, 400, 1500, 800);
            Assert.Equal(2, plan.RoomList.Count);
            Do("click messageA(Clone)/sureObj/onlySureB");
            // The triangle's top wall is dragged up by 96 units (its 3D floor grows); dragged across the
            // rectangle's walls, its right wall goes back.
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.Drag);
            Drag(800, 300, 800, 204);
            Assert.Equal(new[] { "600,204", "1000,204", "1000,700" }, plan.CornerList.Take(3).Select(c => c.x + "," + c.y));
            Assert.Equal(new[] { "4M", "4.96M", "6.37M" }, Graphic2DHelper.Instance.rule2DList.Take(3).Select(r => r.txt.text));
            Assert.Equal(4.96f, Children(Children(plan.roomContainer).Single()).First().Find("floor_0").GetComponent<MeshFilter>().sharedMesh.bounds.size.z, 2);
            Drag(1000, 500, 1300, 500);
            Assert.Equal(new[] { "600,204", "1000,204", "1000,700" }, plan.CornerList.Take(3).Select(c => c.x + "," + c.y));
            // A loose wall's end dragged across the rectangle goes back.
            DrawWall(1700, 300, 1700, 600);
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.Drag);
            Drag(1700, 600, 1400, 450);
            Assert.Contains(plan.CornerList, c => c.x == 1700 && c.y == 600);
            // A wall drawn up to that end, a little to its side: its end is held to the vertical while it is drawn,
            // and the loose wall's corner that the pointer comes near stays where it is.
            DrawWall(1740, 850, 1700, 630);
            Assert.Contains(plan.CornerList, c => c.x == 1700 && c.y == 600);
            // The plan file replaces the plan; the house file builds its house.
            DrawerMgr.Instance.ReadHouseData();
            Frames(0.1f);
            Assert.Equal(4, plan.WallList.Count);
            Assert.Equal(20f, Assert.Single(plan.RoomList).GetRoomArea());
            new GameObject("house_file").AddComponent<CreatRoom>();
            Frames(0.1f);
            var fromFile = GameObject.Find("house_1527304865859").transform;
            Assert.Equal(new Vector3(6, 0, 5), fromFile.Find("客厅/floor_0").GetComponent<MeshFilter>().sharedMesh.bounds.size);
        }
        finally { SynchronizationContext.SetSynchronizationContext(context); }
    }

    // The rules the plan rests on, without the running program: the corners and walls live in ApartmentMgr's
    // lists, where walls look their corners up.
    static List<Wall> Walls(List<Corner> corners, params (int, int)[] ends)
    {
        ApartmentMgr.Instance.CornerList.AddRange(corners);
        ApartmentMgr.Instance.WallList.AddRange(ends.Select(e => new Wall(corners[e.Item1], corners[e.Item2])));
        return ApartmentMgr.Instance.WallList;
    }

    static List<Corner> Square() => new List<Corner> { new Corner(0, 0), new Corner(400, 0), new Corner(400, 300), new Corner(0, 300) };

    // The cycle search: a square is one room; its diagonal splits it into two.
    [Fact]
    public void CycleSearchFindsEachEnclosedRoom()
    {
        try
        {
            var corners = Square();
            var walls = Walls(corners, (0, 1), (1, 2), (2, 3), (3, 0));
            PositionFloyd.Instance.CalculateAllCycleRoom(corners, walls);
            Assert.Equal(4, Assert.Single(PositionFloyd.Instance.GetRoomList()).Count);
            walls.Add(new Wall(corners[0], corners[2]));
            PositionFloyd.Instance.CalculateAllCycleRoom(corners, walls);
            Assert.Equal(new[] { 3, 3 }, PositionFloyd.Instance.GetRoomList().Select(r => r.Count));
        }
        finally { UnityEngine.Object.DestroyImmediate(ApartmentMgr.Instance.gameObject); }
    }

    // The crossing test: walls crossing in their middles cross; walls meeting at an end do not.
    [Fact]
    public void WallsCrossOnlyAwayFromTheirEnds()
    {
        var wall = new GameObject("wall").AddComponent<Wall2D>();
        wall.SetPoints(new Vector3(0, 0), new Vector3(400, 0));
        Assert.True(wall.IntersectWithoutEnds(new Dest.Math.Segment2(new Vector2(200, -100), new Vector2(200, 100))));
        Assert.False(wall.IntersectWithoutEnds(new Dest.Math.Segment2(new Vector2(400, 0), new Vector2(400, 300))));
        UnityEngine.Object.DestroyImmediate(wall.gameObject);
    }

    // The overlap test and the area of a rectangular room (400 x 300 units: 12 square metres).
    [Fact]
    public void RectangularRoomsOverlapUnlessTheyOnlyShareAWall()
    {
        Room Rect(int x1, int y1, int x2, int y2)
        {
            var room = new Room(new Corner(x1, y1), new Corner(x2, y2), true);
            room.RefreshPolygon(true);
            return room;
        }
        var list = new List<Vector2>();
        var room = Rect(0, 0, 400, 300);
        Assert.Equal(12f, room.GetRoomArea());
        Assert.True(room.Intersect(Rect(200, 100, 600, 500), ref list));
        Assert.False(room.Intersect(Rect(400, 0, 800, 300), ref list));
    }
}
