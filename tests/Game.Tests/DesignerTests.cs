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
    // room loads its model where the pointer meets the ground: it stands on the floor.
    [Fact]
    public void APickedGoodsDraggedIntoTheRoomStandsOnTheFloor()
    {
        string log = Play("toggle pt_diy3d/jiajuTog on", "wait 1.5", "tree types", "type ui_diy_furniture/panel/searchInput 沙发", "wait 0.5",
            "tree uI_PutGoodsScroll", "tree panel/back", "drag 150 650 960 400", "wait 1.5", Goods, "quit");
        Assert.Contains("nameL \"家具\"", Part(log, "tree types"));
        Assert.Equal(2, Regex.Matches(Part(log, "tree uI_PutGoodsScroll"), @"goods\d \[button\]").Count);
        Assert.Contains("label \"沙发\"", Part(log, "tree panel/back"));
        Assert.Contains("box [mesh at 1.42,0.41,-1.19 turn 0 size 2.10,0.82,0.90]", Part(log, Goods));
    }

    // With move on, a tap selects the table (the operations show), a drag moves it, mirror flips it; undo
    // takes back the mirror, then the move, each restoring the place it had; redo moves it again.
    [Fact]
    public void SelectMoveMirrorAndUndoThemStepByStep()
    {
        const string Sel = "tree camera_other(Clone)/TransfromMgr";
        string log = Play("toggle pt_diy3d/operateTog on", "tap 960 540", "wait 0.5", "tree operateGroupTrans",
            "drag 960 540 1100 500", "wait 0.5", Sel, "click operateGroupTrans/reversalBtn", "wait 0.3", Sel,
            "click pt_diy3d/undoBtn", "wait 0.3", Sel, "click pt_diy3d/undoBtn", "wait 0.3", Sel, "click pt_diy3d/redoBtn", "wait 0.3", Sel, "quit");
        Assert.Contains("deleteBtn [button]", Part(log, "tree operateGroupTrans"));
        Assert.Contains("box [mesh at 1.43,0.23,0.90 turn 0 size 1.20,0.45,0.60]", Part(log, Sel, 1));
        Assert.Contains("box [mesh at 1.43,0.23,0.90 turn 0 size -1.20,0.45,0.60]", Part(log, Sel, 2));
        Assert.Contains("box [mesh at 1.43,0.23,0.90 turn 0 size 1.20,0.45,0.60]", Part(log, Sel, 3));
        Assert.Contains("box [mesh at 0.00,0.23,0.00 turn 0 size 1.20,0.45,0.60]", Part(log, Sel, 4));
        Assert.Contains("box [mesh at 1.43,0.23,0.90 turn 0 size 1.20,0.45,0.60]", Part(log, Sel, 5));
    }
}
