using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// The catalogue sync that X_Loading starts (ResourceManager.UpdateData), through the player and the server.
public class SyncTests
{
    // In the order ResourceManager.UpdateTables asks for them.
    static readonly string[] Tables = { "category", "goods", "client_conf", "sample", "sample_room", "sample_room_config", "house", "house_room", "favorites" };
    static readonly string[] Script = { "wait 5", "tree", "quit" };

    internal static JsonObject ServerData() => JsonNode.Parse(File.ReadAllText(Path.Combine(Programs.Root, "stubs", "Server", "data.json"))).AsObject();

    static int Rows(Programs run, string table)
    {
        using var db = new SQLite.SQLiteConnection(Path.Combine(run.Data, "db", "data.db"));
        return db.ExecuteScalar<int>("select count(*) from model_" + table);
    }

    internal static JsonObject Memory(Programs run) =>
        JsonNode.Parse((string)JsonNode.Parse(File.ReadAllText(Path.Combine(run.Data, "PlayerPrefs.json")))["PlayerMemoryInfo"]).AsObject();

    static string Sent(Func<string, string> rows, long since) =>
        "tables sent: " + string.Join(", ", Tables.Select(t => $"{t} since {since}: {rows(t)}"));

    static string[] Logged(Programs run, string start)
    {
        lock (run.ServerLog) return run.ServerLog.Where(l => l.StartsWith(start)).ToArray();
    }

    static string[] Sent(Programs run) => Logged(run, "tables sent: ");

    static string[] Images(Programs run) => Logged(run, "GET /uploads/images/");

    [Fact]
    public void FirstStartSyncsEveryTableThenOpensTheHomePage()
    {
        using var run = new Programs().StartServer();
        string log = run.Play(Script);
        var data = ServerData()["tables"];

        // Asked for every table from time 0; each one written; "write end" comes right before progress 1.
        Assert.Contains("create sql table end", log);
        Assert.Equal(Sent(t => data[t].AsArray().Count.ToString(), 0), Sent(run).Single());
        Assert.Equal(Tables.Length, Regex.Matches(log, @"^WriteTb \d+ ", RegexOptions.Multiline).Count);
        Assert.Contains("write end...  " + Path.Combine(run.Data, "db", "data.db"), log);
        // Progress 1 opened the home page (ToScene).
        Assert.Contains("pt_homepage", log.Substring(log.IndexOf("> tree")));
        foreach (var t in Tables) Assert.Equal(data[t].AsArray().Count, Rows(run, t));

        var pm = Memory(run);
        Assert.False((bool)pm["IsFirstLoadSql"]);
        Assert.True((long)pm["lastUpdateVersionTime"] > 0);
        Assert.Equal(data["goods"].AsArray().Count, (int)JsonNode.Parse((string)pm["sql"])["model_goods"]);
    }

    [Fact]
    public void LaterStartSyncsOnlyNewerRows()
    {
        using var run = new Programs();
        // One goods row changed on the back end after the first sync (dated a day ahead).
        var data = ServerData();
        data["tables"]["goods"][0]["update_time"] = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds();
        run.StartServerOn(data);

        run.Play(Script);
        long first = (long)Memory(run)["lastUpdateVersionTime"];
        var images = Images(run);
        string log = run.Play(Script);

        // The images that the first start saved are read from the cache, not asked for again.
        Assert.NotEmpty(images);
        Assert.Empty(Images(run).Skip(images.Length).Intersect(images));

        // No table creation (lastUpdateVersionTime kept), every table asked since the first sync, one row back.
        Assert.DoesNotContain("create sql table", log);
        var sent = Sent(run);
        Assert.Equal(2, sent.Length);
        Assert.Equal(Sent(t => t == "goods" ? "1" : "0", first), sent[1]);
        Assert.Single(Regex.Matches(log, @"^WriteTb 1 ", RegexOptions.Multiline));
        Assert.Contains("write end", log);
        Assert.Contains("pt_homepage", log.Substring(log.IndexOf("> tree")));
        Assert.Equal(data["tables"]["goods"].AsArray().Count, Rows(run, "goods"));
        Assert.True((long)Memory(run)["lastUpdateVersionTime"] > first);
    }

    // A goods table left by an older version holds a required column that rows no longer fill: no row is kept and
    // the sync time stays 0, so the next start asks for every table again.
    [Fact]
    public void ARowTheDatabaseRefusesKeepsNothingOfTheSync()
    {
        using var run = new Programs().StartServer();
        Directory.CreateDirectory(Path.Combine(run.Data, "db"));
        using (var db = new SQLite.SQLiteConnection(Path.Combine(run.Data, "db", "data.db")))
            db.Execute("create table model_goods (goods_id integer primary key, old_code varchar not null)");
        string log = run.Play(Script);

        Assert.Contains("write start", log);
        Assert.DoesNotContain("write end", log);
        Assert.Equal(0, Rows(run, "category"));
        Assert.Equal(0L, (long)Memory(run)["lastUpdateVersionTime"]);
        Assert.Contains("pt_homepage", log.Substring(log.IndexOf("> tree")));
    }

    [Fact]
    public void UnreachableServerStillOpensTheHomePage()
    {
        using var run = new Programs().NoServer();
        string log = run.Play(Script);

        // The request fails, UpdateData reports -1 before any table is read, and ToScene opens the home page.
        Assert.Contains("session table list", log);
        Assert.Contains("Cannot connect to destination host", log);
        Assert.DoesNotContain("TablesCallback", log);
        Assert.DoesNotContain("write start", log);
        Assert.Contains("pt_homepage", log.Substring(log.IndexOf("> tree")));
        Assert.Equal(0, Rows(run, "goods"));
        Assert.True((bool)Memory(run)["IsFirstLoadSql"]);
    }
}
