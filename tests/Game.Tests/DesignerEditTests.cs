using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The designer's editing jobs from the start, through the player and the server: save as, the bill of
// materials, the walk-through, goods details.
public class DesignerEditTests
{
    // Home -> samples -> the first room (5006, a sofa and a coffee table).
    static readonly string[] Open = { "wait 3", "click header(Clone)/sampleB", "wait 1.2", "click pt_sample/osa/Viewport/Content/room(Clone)", "wait 3.5" };

    // What each `tree` printed, in order.
    static string[] Trees(string log) => Regex.Split(log.Replace("\r", ""), "> tree ").Skip(1).ToArray();

    static string Play(Programs run, params string[] script) => run.Play(Open.Concat(script).Append("quit").ToArray());

    // Save as a new name: the capture is written as a JPG, the design is a row of mine in SQLite; on the
    // next start my designs on pt_diy list it and it opens with its goods where they were.
    [Fact]
    public void SavingAsANewDesignKeepsItAmongMyDesigns()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, "click pt_diy3d/saveBtn", "click ProjectNameBox/saveOtherBtn", "type ProjectNameBox/saveOtherObj/name 新的设计",
            "click ProjectNameBox/saveOtherObj/sure", "wait 0.5", "tree mesP");
        Assert.Contains("cont \"保存成功！\"", Trees(log)[0]);
        long id;
        using (var db = new SQLite.SQLiteConnection(Path.Combine(run.Data, "db", "data.db")))
            id = db.ExecuteScalar<long>("select sample_room_id from model_sample_room where is_mine = 1 and name = ?", "新的设计");
        Assert.True(File.Exists(Path.Combine(run.Data, "data", "scene", "catch image", id + "_imgCD.jpg")));

        // My designs: the preset "我的客厅", then the new one (its tile 200 high below the first).
        log = run.Play("wait 3", "click ui_rootbottom/panel/diy", "wait 1", "tree pt_diy/my", "tap 540 1470", "wait 4",
            "tree pt_diy3d/title", "tree camera_other(Clone)/GoodsContainer", "quit");
        var trees = Trees(log);
        Assert.Matches("objName \"新的设计\"", trees[0]);
        Assert.Contains("img [image 1920x1080]", trees[0]);
        Assert.Contains("title \"新的设计  89㎡\"", trees[1]);
        Assert.Contains("box [mesh at 0.00,0.41,1.50 turn 180 size 2.10,0.82,0.90]", trees[2]);
        Assert.Contains("box [mesh at 0.00,0.23,0.00 turn 0 size 1.20,0.45,0.60]", trees[2]);
    }

    // The bill lists the placed goods once per goods id with their count; select all ticks every row;
    // the category filter ("沙发": goods of type 1002) keeps the sofa only.
    [Fact]
    public void TheBillListsThePlacedGoodsWithTheirCounts()
    {
        using var run = new Programs().StartServer();
        var trees = Trees(Play(run, "click pt_diy3d/qingDanBtn", "wait 1", "tree uI_Diy3DOrder/osa", "toggle uI_Diy3DOrder/allselect on",
            "wait 0.3", "tree uI_Diy3DOrder/osa", "select uI_Diy3DOrder/type 2", "wait 0.3", "tree uI_Diy3DOrder/osa"));
        Assert.Matches("select \\[toggle off\\]\\n\\s+objName \"布艺三人沙发\"\\n.*\\n\\s+num \"1\"\\n\\s+size \"2100\\*900\\*820\"\\n\\s+price \"4999\"", trees[0]);
        Assert.Contains("objName \"实木茶几\"", trees[0]);
        Assert.Equal(2, Regex.Matches(trees[1], "select \\[toggle on\\]").Count);
        Assert.Contains("布艺三人沙发", trees[2]);
        Assert.DoesNotContain("实木茶几", trees[2]);
    }

    // The walk-through: the move stick walks back, a tap on the floor walks there, back returns to the
    // 3D view.
    [Fact]
    public void WalkingByTheStickAndByATapOnTheFloor()
    {
        using var run = new Programs().StartServer();
        var trees = Trees(Play(run, "click pt_diy3d/manYouBtn", "wait 1.5", "tree camera_other(Clone)/fps", "drag 300 300 300 100",
            "drag 300 300 300 100", "wait 0.2", "tree camera_other(Clone)/fps", "tap 1500 60", "wait 2.5", "tree camera_other(Clone)/fps",
            "click ui_joystick/returnSceneOpBtn", "wait 1", "tree camera_other(Clone)", "tree root_panel"));
        Assert.Matches(@"camera3D_FPS \[at -?0,1\.7,-?0 rot", trees[0]);
        var back = Regex.Match(trees[1], @"camera3D_FPS \[at -?0,1\.7,(-[\d.]+) rot");
        Assert.True(back.Success && float.Parse(back.Groups[1].Value) < -1, trees[1]);
        Assert.Matches(@"camera3D_FPS \[at 1\.9\d*,1\.7,1\.9\d* rot", trees[2]);
        Assert.Matches(@"camera3D \[at ", trees[3]);
        Assert.DoesNotContain("fps", trees[3]);
        Assert.Contains("pt_diy3d", trees[4]);
        Assert.DoesNotContain("ui_joystick", trees[4]);
    }

    // A tapped goods (with move on) opens its details from the designer.
    [Fact]
    public void DetailsOfTheSelectedGoods()
    {
        using var run = new Programs().StartServer();
        var trees = Trees(Play(run, "toggle pt_diy3d/operateTog on", "tap 960 540", "wait 0.5", "click detailsBtn", "wait 1.5",
            "tree root_panel/ui_goodsdetails/uiMain"));
        Assert.Contains("xingHao \"CJ-2002\"", trees[0]);
        Assert.Contains("price \"￥1999\"", trees[0]);
    }
}
