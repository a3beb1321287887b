// Part of the Unity player stand-in: the player's commands: wait, click, type, toggle, select, tap, drag, scroll, key, tree, device, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStub;

public class Commands
{
    // Frames still needed by a multi-frame gesture (tap, drag); no command is read meanwhile.
    public int Busy;
    Action<int> gesture;
    int step;

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Runs one command; returns the seconds to wait before the next.
    public float Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return 0;
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1] : "";
        string rest = parts.Length > 2 ? parts[2] : "";
        Console.WriteLine("> " + line);
        switch (parts[0])
        {
            case "wait": return F(arg);
            case "quit": Host.QuitRequested = true; break;
            case "tree": Tree(arg); break;
            case "key": Input.Feed.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
            // The device's settings, as its user would change them: `device ar off`, `device camera off`.
            case "device":
                if (arg == "ar") Device.ArSupported = rest == "on";
                else if (arg == "camera") Device.CameraGranted = rest == "on";
                else Console.WriteLine("usage: device ar|camera on|off");
                break;
            case "tap":
            {
                var p = new Vector2(F(arg), F(rest));
                Gesture(2, i => { if (i == 0) Input.Feed.Press(p); else Input.Feed.Release(); });
                break;
            }
            // A turn of the mouse wheel at a point, for one frame: `scroll X Y AMOUNT` (positive turns away).
            case "scroll":
            {
                var n = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(F).ToArray();
                Input.Feed.Move(new Vector2(n[0], n[1]));
                Input.Feed.Scroll(n[2]);
                break;
            }
            case "drag":
            {
                var n = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(F).ToArray();
                Vector2 a = new Vector2(n[0], n[1]), b = new Vector2(n[2], n[3]);
                const int moves = 10;
                Gesture(moves + 2, i =>
                {
                    if (i == 0) Input.Feed.Press(a);
                    else if (i <= moves) Input.Feed.Move(Vector2.Lerp(a, b, i / (float)moves));
                    else Input.Feed.Release();
                });
                break;
            }
            default:
                if (!Ui.Run(parts[0], arg, rest)) Console.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return 0;
    }

    void Gesture(int frames, Action<int> g)
    {
        gesture = g;
        step = 0;
        Busy = frames;
        g(step++);
    }

    // Called after each frame: input flags are cleared and the gesture moves on.
    public void AfterFrame()
    {
        Input.Feed.EndFrame();
        if (Busy > 0 && --Busy > 0) gesture(step++);
    }

    // Finds an active object by a path's tail ("pt_homepage/searchB").
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        for (int s = 0; s < SceneManager.sceneCount; s++)
            foreach (var root in SceneManager.GetSceneAt(s).GetRootGameObjects())
            {
                var hit = root.GetComponentsInChildren<Transform>(false).FirstOrDefault(t => Matches(t, parts));
                if (hit != null) return hit.gameObject;
            }
        return null;
    }

    static bool Matches(Transform t, string[] parts)
    {
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != parts[i]) return false;
        return true;
    }

    static void Tree(string path)
    {
        var sb = new StringBuilder();
        if (path.Length > 0)
        {
            var go = Find(path);
            if (go == null) Console.WriteLine("not found: " + path);
            else Print(go.transform, 0, sb);
        }
        else
            for (int s = 0; s < SceneManager.sceneCount; s++)
            {
                var scene = SceneManager.GetSceneAt(s);
                sb.AppendLine("scene " + scene.name);
                foreach (var root in scene.GetRootGameObjects()) Print(root.transform, 1, sb);
            }
        Console.Write(sb.ToString());
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        var state = Ui.Describe(t.gameObject);
        if (state.Length > 0) sb.Append(" ").Append(state);
        sb.AppendLine();
        foreach (Transform c in t) Print(c, depth + 1, sb);
    }
}
