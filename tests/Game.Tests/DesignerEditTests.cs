using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The designer's editing jobs from the start, through the player and the server: wall and floor materials,
// save as, the bill of materials, the walk-through, goods details.
public class DesignerEditTests
{
    // Home -> samples -> the first room (5006, a sofa and a coffee table).
    static readonly string[] Open = { "wait 3", "click header(Clone)/sampleB", "wait 1.2", "click pt_sample/osa/Viewport/Content/room(Clone)", "wait 3.5" };

    // What each `tree` printed, in order.
    static string[] Trees(string log) => Regex.Split(log.Replace("\r", ""), "> tree ").Skip(1).ToArray();

    static string Play(Programs run, params string[] script) => run.Play(Open.Concat(script).Append("quit").ToArray());

    // 建材 lists the materials; the floor (橡木地板) dragged onto the floor and a wallpaper (条纹墙纸) onto the
    // west wall paint them with their image, tiled; undo takes the wallpaper off, redo puts it back (and a save
    // then keeps it); with move on, a tap on the wall selects it (highlighted).
    [Fact]
    public void PaintingTheFloorAndAWallWithUndoAndRedo()
    {
        using var run = new Programs().StartServer();
        var trees = Trees(Play(run, "toggle pt_diy3d/jiancaiTog on", "wait 1.5", "drag 150 650 800 500", "wait 0.5", "drag 150 370 800 750",
            "wait 0.5", "tree room_5006", "click pt_diy3d/undoBtn", "wait 0.3", "tree room_5006", "click pt_diy3d/redoBtn", "wait 0.3",
            "tree room_5006", "click ui_diy_furniture/panel/back", "wait 0.5", "toggle pt_diy3d/operateTog on", "tap 800 750", "wait 0.5",
            "tree room_5006/wall_w", "click pt_diy3d/saveBtn", "click ProjectNameBox/saveOtherBtn", "type ProjectNameBox/saveOtherObj/name 墙纸",
            "click ProjectNameBox/saveOtherObj/sure", "wait 0.5"));
        using (var db = new SQLite.SQLiteConnection(Path.Combine(run.Data, "db", "data.db")))
            Assert.Contains("\"wall_w\":", db.ExecuteScalar<string>("select goods_config from model_sample_room where name = ?", "墙纸"));
        const string Floor = @"floor \[mesh [^\]]*\] \[painted #\w{6} tiled 125,125\]", Wall = @"wall_w \[mesh [^\]]*\] \[painted #\w{6} tiled 125,125\]";
        Assert.Matches(Floor, trees[0]);
        Assert.Matches(Wall, trees[0]);
        Assert.NotEqual(Regex.Match(trees[0], Floor).Value.Split('#')[1], Regex.Match(trees[0], Wall).Value.Split('#')[1]);
        Assert.Matches(Floor, trees[1]);
        Assert.DoesNotMatch(Wall, trees[1]);
        Assert.Matches(Wall, trees[2]);
        Assert.Contains("[highlighted]", trees[3]);
    }

    // Save as a new name: the capture is written as a JPG, the design is a row of mine in SQLite; on the
    // next start my designs on pt_diy list it and it opens with its goods where they were, and with the painted
    // floor but not the wallpaper that was undone before the save.
    [Fact]
    public void SavingAsANewDesignKeepsItAmongMyDesigns()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, "toggle pt_diy3d/jiancaiTog on", "wait 1.5", "drag 150 650 800 500", "wait 0.5", "drag 150 370 800 750",
            "wait 0.5", "click pt_diy3d/undoBtn", "wait 0.3", "click ui_diy_furniture/panel/back", "wait 0.5",
            "click pt_diy3d/saveBtn", "click ProjectNameBox/saveOtherBtn", "type ProjectNameBox/saveOtherObj/name 新的设计",
            "click ProjectNameBox/saveOtherObj/sure", "wait 0.5", "tree mesP");
        Assert.Contains("cont \"保存成功！\"", Trees(log)[0]);
        long id;
        using (var db = new SQLite.SQLiteConnection(Path.Combine(run.Data, "db", "data.db")))
            id = db.ExecuteScalar<long>("select sample_room_id from model_sample_room where is_mine = 1 and name = ?", "新的设计");
        Assert.True(File.Exists(Path.Combine(run.Data, "data", "scene", "catch image", id + "_imgCD.jpg")));

        // My designs: the preset "我的客厅", then the new one (its tile 200 high below the first).
        log = run.Play("wait 3", "click ui_rootbottom/panel/diy", "wait 1", "tree pt_diy/my", "tap 540 1470", "wait 4",
            "tree pt_diy3d/title", "tree camera_other(Clone)/GoodsContainer", "tree room_5006", "quit");
        var trees = Trees(log);
        Assert.Matches("objName \"新的设计\"", trees[0]);
        Assert.Contains("img [image 1920x1080]", trees[0]);
        Assert.Contains("title \"新的设计  89㎡\"", trees[1]);
        Assert.Contains("box [mesh at 0.00,0.41,1.50 turn 180 size 2.10,0.82,0.90]", trees[2]);
        Assert.Contains("box [mesh at 0.00,0.23,0.00 turn 0 size 1.20,0.45,0.60]", trees[2]);
        Assert.Matches(@"floor \[mesh [^\]]*\] \[painted", trees[3]);
        Assert.DoesNotMatch(@"wall_w \[mesh [^\]]*\] \[painted", trees[3]);
    }

    // Save on a design of mine (我的客厅, is_mine 1, from my designs on pt_diy) overwrites it: a sofa dragged
    // in and the painted floor are there when it is opened again on the next start.
    [Fact]
    public void SavingADesignOfMineOverwritesIt()
    {
        using var run = new Programs().StartServer();
        const string OpenMine = "tap 540 1670", Goods = "tree camera_other(Clone)/GoodsContainer";
        var trees = Trees(run.Play("wait 3", "click ui_rootbottom/panel/diy", "wait 1", OpenMine, "wait 4", "toggle pt_diy3d/jiajuTog on", "wait 1.5",
            "drag 150 650 960 400", "wait 1.5", "click ui_diy_furniture/panel/back", "wait 0.5", "toggle pt_diy3d/jiancaiTog on", "wait 1.5",
            "drag 150 650 800 500", "wait 0.5", "click ui_diy_furniture/panel/back", "wait 0.5", "click pt_diy3d/saveBtn",
            "click ProjectNameBox/saveBtn", "wait 0.5", "tree mesP", "tree room_5903/floor", "quit"));
        Assert.Contains("cont \"保存成功！\"", trees[0]);
        string floor = Regex.Match(trees[1], @"\[painted #\w{6} tiled 125,125\]").Value;
        Assert.NotEmpty(floor);

        trees = Trees(run.Play("wait 3", "click ui_rootbottom/panel/diy", "wait 1", OpenMine, "wait 4", "tree pt_diy3d/title", Goods,
            "tree room_5903/floor", "quit"));
        Assert.Contains("title \"我的客厅  25㎡\"", trees[0]);
        Assert.Contains("box [mesh at 1.42,0.41,-1.19 turn 0 size 2.10,0.82,0.90]", trees[1]);
        Assert.Contains(floor, trees[2]);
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

    // The walk-through: the move stick walks back, a tap on the floor walks there, the look stick held to the
    // right turns the view (two drags of a fifth of a second, about ten degrees), the panorama button saves the six faces
    // around the walker and shares the front one, back returns to the 3D view.
    [Fact]
    public void WalkingByTheStickAndByATapOnTheFloor()
    {
        using var run = new Programs().StartServer();
        var trees = Trees(Play(run, "click pt_diy3d/manYouBtn", "wait 1.5", "tree camera_other(Clone)/fps", "drag 300 300 300 100",
            "drag 300 300 300 100", "wait 0.2", "tree camera_other(Clone)/fps", "tap 1500 60", "wait 2.5", "tree camera_other(Clone)/fps",
            "drag 1440 540 1900 540", "drag 1440 540 1900 540", "wait 0.2", "tree camera_other(Clone)/fps",
            "click ui_joystick/sharePanoramaBtn", "wait 1", "tree mesP", "click ui_joystick/returnSceneOpBtn", "wait 1", "tree camera_other(Clone)", "tree root_panel"));
        Assert.Matches(@"camera3D_FPS \[at -?0,1\.7,-?0 rot", trees[0]);
        var back = Regex.Match(trees[1], @"camera3D_FPS \[at -?0,1\.7,(-[\d.]+) rot");
        Assert.True(back.Success && float.Parse(back.Groups[1].Value) < -1, trees[1]);
        Assert.Matches(@"camera3D_FPS \[at 1\.9\d*,1\.7,1\.9\d* rot 0,0,0\]", trees[2]);
        var turn = Regex.Match(trees[3], @"camera3D_FPS \[at [^\]]* rot 0,([\d.]+),0\]");
        Assert.True(turn.Success && float.Parse(turn.Groups[1].Value) is > 320 and < 355, trees[3]);
        Assert.Contains("cont \"已分享！\"", trees[4]);
        Assert.Equal(6, Directory.GetFiles(Path.Combine(run.Data, "data", "panorama", "4001"), "*.jpg").Length);
        Assert.Matches(@"camera3D \[at ", trees[5]);
        Assert.DoesNotContain("fps", trees[5]);
        Assert.Contains("pt_diy3d", trees[6]);
        Assert.DoesNotContain("ui_joystick", trees[6]);
    }

    // The room's door (in the north wall) opens when the walker, facing it, walks up to it with the stick, and
    // closes when the walker walks away.
    [Fact]
    public void TheDoorOpensWhenTheWalkerReachesIt()
    {
        using var run = new Programs().StartServer();
        const string Forward = "drag 300 300 300 500", Back = "drag 300 300 300 100";
        var trees = Trees(Play(run, "click pt_diy3d/manYouBtn", "wait 1.5", "tree room_5006/door", Forward, Forward, Forward, "wait 0.2",
            "tree room_5006/door", Back, Back, "wait 0.2", "tree room_5006/door"));
        Assert.Matches(@"door \[at 0,0,2\.55 ", trees[0]);
        Assert.Contains("door [open]", trees[1]);
        Assert.DoesNotContain("[open]", trees[2]);
    }

    // A goods dragged in (胡桃木茶几, found by a search) and tapped with move on opens its details from the
    // designer: its data and its HTML intro laid out as text and image; share shows its QR code.
    [Fact]
    public void DetailsOfTheSelectedGoodsWithItsIntroAndItsQrCode()
    {
        using var run = new Programs().StartServer();
        var trees = Trees(Play(run, "toggle pt_diy3d/jiajuTog on", "wait 1.5", "type ui_diy_furniture/panel/searchInput 胡桃木", "wait 0.5",
            "drag 150 650 960 400", "wait 1.5", "click ui_diy_furniture/panel/back", "wait 0.5", "toggle pt_diy3d/operateTog on",
            "tap 960 400", "wait 0.5", "click detailsBtn", "wait 1.5", "tree root_panel/ui_goodsdetails", "click ui_goodsdetails/shareBtn",
            "wait 1", "tree ui_scanshare"));
        Assert.Contains("xingHao \"G-2007\"", trees[0]);
        Assert.Contains("price \"￥2599\"", trees[0]);
        Assert.Matches("content\\n\\s+GTt_0 \"<b>胡桃木茶几</b>\"\\n\\s+GTt_1 \"北美黑胡桃木实木榫卯结构，桌面圆角打磨。\"\\n\\s+GTg_2 \\[image 8x8\\]", trees[0]);
        Assert.Contains("qrImg [image 8x8]", trees[1]);
    }
}
