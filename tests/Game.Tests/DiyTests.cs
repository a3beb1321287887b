using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The DIY tab (PT_Diy): preset rooms in tabs, "download all", my designs, entering the designer.
public class DiyTests
{
    const string Open = "click ui_rootbottom/panel/diy";

    static string[] RoomFiles(Programs run)
    {
        string dir = Path.Combine(run.Data, "data", "scene", "4901");
        return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.unity3d").Select(Path.GetFileName).OrderBy(f => f).ToArray() : new string[0];
    }

    static string[] ModelGets(Programs run)
    {
        lock (run.ServerLog) return run.ServerLog.Where(l => l.StartsWith("GET /uploads/models/")).ToArray();
    }

    static int MyDesigns(Programs run)
    {
        using var db = new SQLite.SQLiteConnection(Path.Combine(run.Data, "db", "data.db"));
        return db.ExecuteScalar<int>("select count(*) from model_sample_room where is_mine = 1");
    }

    // The preset house's rooms go to the tabs by sample_room_cid (350, 3, 338, other), two a row; none is downloaded.
    [Fact]
    public void DiyTabListsThePresetRoomsByType()
    {
        using var run = new Programs().StartServer();
        string log = run.Play("wait 4", Open, "wait 1", "tree pt_diy/osa",
            "toggle typeP/living on", "wait 0.5", "tree pt_diy/osa", "toggle typeP/other on", "wait 0.5", "tree pt_diy/osa", "quit");
        var trees = Regex.Split(log, "> tree pt_diy/osa").Skip(1).ToArray();
        Assert.Matches("room0.*\\n.*\\n.*objName \"全屋样板\"[\\s\\S]*room1.*\\n.*\\n.*objName \"全屋样板二\"", trees[0].Replace("\r", ""));
        Assert.Contains("objName \"客餐厅样板\"", trees[1]);
        Assert.DoesNotContain("全屋样板", trees[1]);
        Assert.Contains("objName \"书房样板\"", trees[2]);
        Assert.Empty(RoomFiles(run));
    }

    // "Download all" downloads the missing rooms one by one, stops after the room in flight, goes on when
    // asked again; on the next start the rooms count as downloaded (CheckDownload looks where
    // LoadSampleroomModel saved them) and nothing is fetched again.
    [Fact]
    public void DownloadAllDownloadsThePresetRoomsAndStops()
    {
        using var run = new Programs().StartServer();
        string log = run.Play("wait 4", Open, "wait 1", "click download/downloadB", "click download/downloadB", "wait 1",
            "tree download/downloadB", "click download/downloadB", "wait 1", "tree download/downloadB", "quit");
        Assert.Contains("downloadB \"下载全部     1/5\"", log);
        Assert.Contains("downloadB \"全部已下载     5/5\" [button disabled]", log);
        Assert.Equal(new[] { 5901, 5902, 5903, 5904, 5905 }.Select(i => $"room_{i}_android.unity3d"), RoomFiles(run));
        Assert.Equal(5, ModelGets(run).Length);

        log = run.Play("wait 4", Open, "wait 1", "click download/downloadB", "tree download/downloadB", "quit");
        Assert.Contains("downloadB \"全部已下载     5/5\" [button disabled]", log);
        Assert.Equal(5, ModelGets(run).Length);
    }

    // My designs: after the page was hidden and shown again, one tap opens the control panel; delete
    // asks, then removes the design from SQLite and the list, which then shows its empty tip.
    [Fact]
    public void DeletingMyDesignAsksThenEmptiesTheList()
    {
        using var run = new Programs().StartServer();
        string log = run.Play("wait 4", Open, "wait 1", "tree pt_diy/my", "click ui_rootbottom/panel/home", "wait 0.5", Open, "wait 0.5",
            "click design(Clone)/ctrlB", "wait 0.2", "click design(Clone)/ctrlObj/delB", "wait 0.3", "tree mesP",
            "click messageA(Clone)/sureCanObj/sureB", "wait 0.5", "tree mesP", "tree pt_diy/my", "quit");
        var trees = Regex.Split(log, "> tree ").Skip(1).ToArray();
        Assert.Contains("objName \"我的客厅\"", trees[0]);
        Assert.Contains("mes \"北欧风格丨客餐厅丨25㎡\"", trees[0]);
        Assert.DoesNotContain("myTisi", trees[0]);
        Assert.Contains("cont \"是否确认删除？\"", trees[1]);
        Assert.Contains("cont \"已删除！\"", trees[2]);
        Assert.Contains("myTisi \"还没有设计", trees[3]);
        Assert.DoesNotContain("design(Clone)", trees[3]);
        Assert.Equal(0, MyDesigns(run));
    }

    // Pulling the preset list down reloads my designs from SQLite.
    [Fact]
    public void PullingTheListDownReloadsMyDesigns()
    {
        using var run = new Programs().StartServer();
        var play = Task.Run(() => run.Play("wait 4", Open, "wait 6", "tree pt_diy/my", "drag 540 1000 540 300", "wait 1", "tree pt_diy/my", "quit"));
        // The design's tile asks for its image once it has shown its name; then the name changes in SQLite.
        for (int i = 0; i < 400 && !play.IsCompleted; i++)
        {
            lock (run.ServerLog) if (run.ServerLog.Contains("GET /uploads/images/room_5906.png")) break;
            Thread.Sleep(50);
        }
        using (var db = new SQLite.SQLiteConnection(Path.Combine(run.Data, "db", "data.db")))
            db.Execute("update model_sample_room set name = ? where sample_room_id = ?", "改过的设计", 5906);
        var trees = Regex.Split(play.Result, "> tree ").Skip(1).ToArray();
        Assert.Contains("objName \"我的客厅\"", trees[0]);
        Assert.Contains("objName \"改过的设计\"", trees[1]);
    }

    // A preset room's tile opens the designer (PT_Diy.EnterDesign -> pt_diy3d) with its room and sample.
    [Fact]
    public void ATileOpensTheDesigner()
    {
        using var run = new Programs().StartServer();
        string log = run.Play("wait 4", Open, "wait 1", "click row(Clone)/room1", "wait 3", "tree root_panel", "quit");
        Assert.Contains("sample room id...5902  sample id...4901", log);
        Assert.Contains("Loading scene room_5902", log);
        string tree = log.Substring(log.IndexOf("> tree root_panel"));
        Assert.Contains("title \"全屋样板二  90㎡\"", tree);
        Assert.DoesNotContain("pt_diy\n", tree.Replace("\r", ""));
    }
}
