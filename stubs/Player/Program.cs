// Stand-in for the Unity player: loads scene "Start", runs frames at 60 per second in real time
// and hands the user's commands (from a script file or standard input) to the app.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStub;

/// <summary>
/// Each frame ticks the fixed FrameTime, where Unity's player measures elapsed time; after a stall
/// over 0.25 seconds, missed frames are dropped, and the player quits once the command input ends.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) Host.PersistentDataPath = Path.GetFullPath(args[++i]);
            else script = args[i];
        }
        var commands = new BlockingCollection<string>();
        var reader = script != null ? new StreamReader(script) : Console.In;
        new Thread(() =>
        {
            string line;
            while ((line = reader.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Engine.Init();
        Scenes.Register();
        SceneManager.LoadScene("Start");

        var clock = Stopwatch.StartNew();
        double nextFrame = 0, waitUntil = 0;
        var input = new Commands();
        while (!Host.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            if (now < nextFrame) { Thread.Sleep(TimeSpan.FromSeconds(Math.Min(nextFrame - now, 0.005))); continue; }
            nextFrame += FrameTime;
            if (now > nextFrame + 0.25) nextFrame = now;
            if (input.Busy == 0 && Time.time >= waitUntil)
            {
                if (commands.TryTake(out var line)) waitUntil = Time.time + input.Run(line.Trim());
                else if (commands.IsCompleted) Host.QuitRequested = true;
            }
            Engine.Tick(FrameTime);
            input.AfterFrame();
        }
        Engine.Quit();
        Console.Out.Flush();
        return 0;
    }
}
