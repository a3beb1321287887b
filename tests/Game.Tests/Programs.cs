using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

// Runs the program as the README starts it: the back-end stand-in and the player with its proxy setting.
public sealed class Programs : IDisposable
{
    public static readonly string Root = UnityStub.Host.RepoRoot;
    static readonly string Config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
    Process server;
    public int Port;
    public readonly List<string> ServerLog = new List<string>();
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    static string Dll(string project, string name) => Path.Combine(Root, "stubs", project, "bin", Config, "net10.0", name + ".dll");

    // dataDir: a folder holding the server's data.json, in place of the one it ships with. The server keeps its
    // accounts in the player's data folder, as start.sh has it; a second call restarts it there.
    public Programs StartServer(string dataDir = null)
    {
        if (server != null && !server.HasExited) { server.Kill(true); server.WaitForExit(); }
        string data = (dataDir == null ? "" : " --data " + dataDir) + " --state " + Path.Combine(Data, "server-state.json");
        server = Process.Start(new ProcessStartInfo("dotnet", Dll("Server", "Server") + " --port 0" + data)
        { RedirectStandardOutput = true, UseShellExecute = false });
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null)
        {
            var m = Regex.Match(line, @"listening on http://127\.0\.0\.1:(\d+)");
            if (m.Success) { Port = int.Parse(m.Groups[1].Value); break; }
        }
        // The stream was read synchronously above, so the rest is read on a thread of its own.
        var output = server.StandardOutput;
        new System.Threading.Thread(() => { string l; while ((l = output.ReadLine()) != null) lock (ServerLog) ServerLog.Add(l); })
        { IsBackground = true }.Start();
        return this;
    }

    // Starts the server on a changed copy of its data.json (SyncTests.ServerData), kept in the player's data folder.
    public Programs StartServerOn(System.Text.Json.Nodes.JsonNode data)
    {
        string dir = Path.Combine(Data, "server");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "data.json"), data.ToJsonString());
        return StartServer(dir);
    }

    // A port on which nothing listens, for the unreachable-server path.
    public Programs NoServer()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        Port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return this;
    }

    // Runs the player on the script's commands (one a line) and returns what it printed.
    public string Play(params string[] script)
    {
        Directory.CreateDirectory(Data);
        string file = Path.Combine(Data, "script.txt");
        File.WriteAllLines(file, script);
        return Run(file, null);
    }

    // Runs the player on commands typed one by one on its standard input, as a user at the console
    // does: each is taken from the sequence only when the one before was sent, so a later command may
    // wait for what the run has shown so far (an SMS code in ServerLog).
    public string PlayTyped(IEnumerable<string> commands) => Run("", commands);

    string Run(string file, IEnumerable<string> typed)
    {
        var psi = new ProcessStartInfo("dotnet", $"{Dll("Player", "Player")} --data {Data} {file}")
        { RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = typed != null, UseShellExecute = false };
        if (Port != 0) psi.Environment["http_proxy"] = "http://127.0.0.1:" + Port;
        using var p = Process.Start(psi);
        var output = p.StandardOutput.ReadToEndAsync();
        var err = p.StandardError.ReadToEndAsync();
        if (typed != null)
        {
            foreach (var line in typed) { p.StandardInput.WriteLine(line); p.StandardInput.Flush(); }
            p.StandardInput.Close();
        }
        if (!p.WaitForExit(120000)) p.Kill(true);
        return output.Result + err.Result;
    }

    public void Dispose()
    {
        if (server != null && !server.HasExited) server.Kill(true);
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
    }
}
