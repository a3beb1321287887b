using System;
using System.IO;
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
            Frames(0.2f);
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.DrawFree);
            Drag(600, 300, 1000, 300);
            Console.WriteLine("walls " + ApartmentMgr.Instance.WallList.Count + " corners " + ApartmentMgr.Instance.CornerList.Count + " rooms " + ApartmentMgr.Instance.RoomList.Count);
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.DrawFree);
            Drag(1000, 300, 1000, 700);
            DrawerMgr.Instance.ChangeDrawModeTo(DrawMode.DrawFree);
            Drag(1000, 700, 600, 300);
            Console.WriteLine("walls " + ApartmentMgr.Instance.WallList.Count + " corners " + ApartmentMgr.Instance.CornerList.Count + " rooms " + ApartmentMgr.Instance.RoomList.Count);
            Do("tree Graphic2DHelper");
            Do("tree ApartmentMgr");
        }
        finally { SynchronizationContext.SetSynchronizationContext(context); }
    }
}
