using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The 3D designer from the start, through the player and the server: a sample room opened from pt_sample.
public class DesignerTests
{
    // Home -> samples -> the first room (5006, two goods in its goods_config).
    static readonly string[] Open = { "wait 3", "click header(Clone)/sampleB", "wait 1.2", "click pt_sample/osa/Viewport/Content/room(Clone)", "wait 3.5" };
    const string Goods = "tree camera_other(Clone)/GoodsContainer";

    // What one command printed: the output after the command's line, up to the next command.
    static string Part(string log, string command, int nth = 1)
    {
        int i = -1;
        for (int n = 0; n < nth; n++)
        {
            i = log.IndexOf("> " + command + "\n", i + 1);
            Assert.True(i >= 0, "no output for " + command);
        }
        return Regex.Match(log.Substring(i + command.Length + 3), @"^(.*?)(?=^> |\z)", RegexOptions.Singleline | RegexOptions.Multiline).Value;
    }

    static string Play(params string[] script)
    {
        using var run = new Programs().StartServer();
        return run.Play(Open.Concat(script).ToArray()).Replace("\r", "");
    }

    // The room bundle's scene loads with its walls, floor and top; its goods stand where goods_config puts them.
    [Fact]
    public void OpeningASampleLoadsTheRoomAndItsGoods()
    {
        string log = Play("tree room_5006", Goods, "tree pt_diy3d/title", "quit");
        Assert.Contains("Loading scene room_5006", log);
        Assert.Contains("floor [mesh at 0.00,-0.05,0.00", Part(log, "tree room_5006"));
        string goods = Part(log, Goods);
        Assert.Contains("box [mesh at 0.00,0.41,1.50 turn 180 size 2.10,0.82,0.90]", goods);
        Assert.Contains("box [mesh at 0.00,0.23,0.00 turn 0 size 1.20,0.45,0.60]", goods);
        Assert.Contains("title \"客厅  89㎡\"", Part(log, "tree pt_diy3d/title"));
    }

    // 家具 opens the picker on its category; a search narrows it (two sofas); a sofa cell dragged into the
    // room loads its model where the pointer meets the ground: it stands on the floor. The drop is an undo step:
    // undo takes the sofa out, redo puts it back where it stood.
    [Fact]
    public void APickedGoodsDraggedIntoTheRoomStandsOnTheFloor()
    {
        string log = Play("toggle pt_diy3d/jiajuTog on", "wait 1.5", "tree types", "type ui_diy_furniture/panel/searchInput 沙发", "wait 0.5",
            "tree uI_PutGoodsScroll", "tree panel/back", "drag 150 650 960 400", "wait 1.5", Goods, "tree pt_diy3d/undoBtn",
            "click pt_diy3d/undoBtn", "wait 0.5", Goods, "click pt_diy3d/redoBtn", "wait 1.5", Goods, "quit");
        const string Sofa = "box [mesh at 1.42,0.41,-1.19 turn 0 size 2.10,0.82,0.90]";
        Assert.Contains("nameL \"家具\"", Part(log, "tree types"));
        Assert.Equal(2, Regex.Matches(Part(log, "tree uI_PutGoodsScroll"), @"goods\d \[button\]").Count);
        Assert.Contains("label \"沙发\"", Part(log, "tree panel/back"));
        Assert.Contains(Sofa, Part(log, Goods));
        Assert.Contains("undoBtn [button]", Part(log, "tree pt_diy3d/undoBtn"));
        Assert.DoesNotContain("at 1.42,", Part(log, Goods, 2));
        Assert.Contains(Sofa, Part(log, Goods, 3));
    }

    // With move on, a tap selects the table (the operations show), a drag moves it, the handle turns it, mirror
    // flips it, delete removes it; undo step by step back to the start restores each place it had (the delete's
    // undo brings it back where it stood), redo to the end does them again.
    [Fact]
    public void ChangesToAGoodsUndoToTheStartAndRedoToTheEnd()
    {
        const string Sel = "tree camera_other(Clone)/TransfromMgr", Undo = "click pt_diy3d/undoBtn", Redo = "click pt_diy3d/redoBtn";
        string log = Play("toggle pt_diy3d/operateTog on", "tap 960 540", "wait 0.5", "tree operateGroupTrans",
            "drag 960 540 1100 500", "wait 0.5", "drag 1141 551 1281 346", "wait 0.5", "click operateGroupTrans/reversalBtn", "wait 0.3",
            Sel, "click operateGroupTrans/deleteBtn", "wait 0.5", Sel,
            Undo, "wait 1", Sel, Undo, "wait 0.3", Sel, Undo, "wait 0.3", Sel, Undo, "wait 0.3", Sel, Undo, "wait 0.3", Goods,
            Redo, "wait 0.3", Redo, "wait 0.3", Sel, Redo, "wait 0.3", Sel, Redo, "wait 0.3", Sel, Redo, "wait 0.5", Sel, "tree pt_diy3d/redoBtn", "quit");
        const string Moved = "box [mesh at 1.43,0.23,0.90 turn ", Start = "box [mesh at 0.00,0.23,0.00 turn 0 size 1.20,0.45,0.60]";
        Assert.Contains("deleteBtn [button]", Part(log, "tree operateGroupTrans"));
        Assert.Contains(Moved + "90 size -1.20,0.45,0.60]", Part(log, Sel, 1));
        Assert.DoesNotContain("goods_2002", Part(log, Sel, 2));
        Assert.Contains(Moved, Part(log, Sel, 3));
        Assert.Contains(Moved + "90 size 1.20,0.45,0.60]", Part(log, Sel, 4));
        Assert.Contains(Moved + "0 size 1.20,0.45,0.60]", Part(log, Sel, 5));
        Assert.Contains(Start, Part(log, Sel, 6));
        Assert.Contains(Start, Part(log, Goods));
        Assert.Contains(Moved + "0 size 1.20,0.45,0.60]", Part(log, Sel, 7));
        Assert.Contains(Moved + "90 size 1.20,0.45,0.60]", Part(log, Sel, 8));
        Assert.Contains(Moved + "90 size -1.20,0.45,0.60]", Part(log, Sel, 9));
        Assert.DoesNotContain("goods_2002", Part(log, Sel, 10));
        Assert.Contains("redoBtn [button disabled]", Part(log, "tree pt_diy3d/redoBtn"));
    }

    // With the rulers on, a tap shows the table's sizes and its distances to the sofa and the walls; copy puts a
    // twin of it near it (at random, within 1.2 m), which undo takes out and redo puts back; a tap on the empty floor puts
    // both among the goods and hides the handle, and copy then adds nothing.
    [Fact]
    public void ASelectionShowsItsDistancesCopyAddsATwinAndAFloorTapDeselects()
    {
        string log = Play("toggle pt_diy3d/operateTog on", "toggle pt_diy3d/rectTog on", "tap 960 540", "wait 0.5",
            "tree camera_other(Clone)/ShowDistance", "tree camera_other(Clone)/TransfromMgr", "click operateGroupTrans/copyBtn", "wait 1",
            Goods, "click pt_diy3d/undoBtn", "wait 0.5", Goods, "click pt_diy3d/redoBtn", "wait 1",
            "tap 764 600", "wait 0.5", "tree camera_other(Clone)", "click operateGroupTrans/copyBtn", "wait 1", Goods, "quit");
        string distances = Part(log, "tree camera_other(Clone)/ShowDistance");
        foreach (var d in new[] { "0_xian \"0.75m\"", "1_xian \"2.2m\"", "2_xian \"2.4m\"", "3_xian \"2.4m\"" }) Assert.Contains(d, distances);
        Assert.Contains("0 \"1200mm\"", Part(log, "tree camera_other(Clone)/TransfromMgr"));
        string after = Part(log, "tree camera_other(Clone)");
        Assert.Equal(2, Regex.Matches(after, @"box \[mesh at -?\d\.\d\d,0\.23,-?\d\.\d\d turn 0 size 1\.20,0\.45,0\.60\]").Count);
        Assert.Matches(@"TransfromMgr\n  ShowDistance", after);
        Assert.DoesNotContain("SelectRt", after);
        // The copy is an undo step: undo takes it out, redo puts it back where it stood.
        string twin = Regex.Match(Part(log, Goods, 1), @"box \[mesh at -?\d\.\d\d,0\.23,-?\d\.\d\d turn 0 size 1\.20,0\.45,0\.60\]").Value;
        Assert.NotEqual("", twin);
        Assert.DoesNotContain("size 1.20", Part(log, Goods, 2));
        Assert.Contains(twin, after);
        // With the floor picked there is no goods to copy.
        Assert.Equal(2, Regex.Matches(Part(log, Goods, 3), "size 1\\.20,0\\.45,0\\.60").Count);
        Assert.DoesNotContain("NullReferenceException", log);
    }

    // The picker's search for a category whose id (12) lies inside another's (1012, a space) lists no goods of that one.
    [Fact]
    public void APickerSearchByACategoryMatchesItsWholeId()
    {
        using var run = new Programs();
        var data = SyncTests.ServerData();
        var category = data["tables"]["category"][0].DeepClone();
        category["category_id"] = 12;
        category["category_name"] = "新品";
        category["uuid"] = "cat-12";
        category["category_path"] = "12,";
        data["tables"]["category"].AsArray().Add(category);
        run.StartServerOn(data);

        string log = run.Play(Open.Concat(new[] { "toggle pt_diy3d/jiajuTog on", "wait 1.5", "type ui_diy_furniture/panel/searchInput 新品",
            "wait 0.5", "tree uI_PutGoodsScroll", "quit" }).ToArray()).Replace("\r", "");
        Assert.DoesNotMatch(@"goods\d \[button\]", Part(log, "tree uI_PutGoodsScroll"));
    }

    // The mouse wheel zooms the camera in towards the room's centre; a drag across the floor turns it about it.
    [Fact]
    public void TheWheelZoomsAndADragOnTheFloorOrbitsTheCamera()
    {
        const string Cam = "tree camera_other(Clone)/camera3D";
        string log = Play(Cam, "scroll 960 540 1", "wait 0.3", Cam, "drag 818 566 1018 566", "wait 0.3", Cam, "quit");
        Assert.Contains("camera3D [at 5.42,8.53,-4.54 rot 50,310,0]", Part(log, Cam, 1));
        Assert.Contains("camera3D [at 3.61,5.72,-3.03 rot 50,310,0]", Part(log, Cam, 2));
        Assert.Contains("rot 50,350,0]", Part(log, Cam, 3));
    }

    // A move taken back leaves something to redo; leaving by the back key and opening the design again starts an
    // empty history (nothing to redo or undo); the back button returns to the samples.
    [Fact]
    public void AReopenedDesignHasNothingToRedoAndBackReturnsToTheSamples()
    {
        string log = Play("toggle pt_diy3d/operateTog on", "tap 960 540", "wait 0.5", "drag 960 540 1100 500", "wait 0.5",
            "click pt_diy3d/undoBtn", "wait 0.3", "tree pt_diy3d/redoBtn", "key LeftArrow", "wait 1",
            "click pt_sample/osa/Viewport/Content/room(Clone)", "wait 2", "tree pt_diy3d/redoBtn", "tree pt_diy3d/undoBtn",
            "click pt_diy3d/returnBtn", "wait 1", "tree Canvas/panel/root_panel",
            "click pt_sample/osa/Viewport/Content/room(Clone)", "wait 2", Goods, "quit");
        Assert.Contains("redoBtn [button]", Part(log, "tree pt_diy3d/redoBtn", 1));
        Assert.Contains("redoBtn [button disabled]", Part(log, "tree pt_diy3d/redoBtn", 2));
        Assert.Contains("undoBtn [button disabled]", Part(log, "tree pt_diy3d/undoBtn"));
        string page = Part(log, "tree Canvas/panel/root_panel");
        Assert.Contains("pt_sample", page);
        Assert.DoesNotContain("pt_diy3d", page);
        // The back button took the room's goods along: the design opened again holds its two goods once.
        Assert.Equal(2, Regex.Matches(Part(log, Goods), @"(?m)^  \d+_ct_").Count);
    }
}
