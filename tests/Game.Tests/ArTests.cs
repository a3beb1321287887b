using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The AR page (PT_AR, ARMgr and its false/true AR views from ar.bin), through the player and the server.
public class ArTests
{
    const string Open = "click ui_rootbottom/panel/ar";
    const string Placed = "tree goodsPoolT";

    static string Play(params string[] script)
    {
        using var run = new Programs().StartServer();
        return Play(run, script);
    }

    static string Play(Programs run, params string[] script) => run.Play(new[] { "wait 4" }.Concat(script).Append("quit").ToArray()).Replace("\r", "");

    // What was printed after the command's nth run: the text up to the next command.
    static string After(string log, string command, int nth = 0)
    {
        int i = -1;
        for (int n = 0; n <= nth; n++)
        {
            i = log.IndexOf("> " + command + "\n", i + 1);
            Assert.True(i >= 0, "no " + command);
        }
        int end = log.IndexOf("\n> ", i + 1);
        return end < 0 ? log.Substring(i) : log.Substring(i, end - i);
    }

    static string Pose(string tree, string name) => Regex.Match(tree, Regex.Escape(name) + @" \[at ([^\]]+)\]").Groups[1].Value;

    // The bottom tab opens the page after the camera permission; the back camera shows in the
    // RawImage; a drag orbits the camera and the light turns with it.
    [Fact]
    public void TheArTabShowsTheCameraViewThatADragOrbits()
    {
        string log = Play(Open, "wait 1.5", "click ts_CloseB", "tree root_panel", "tree ar", "drag 300 1200 500 1200", "wait 0.3", "tree ar_falseObj(Clone)");
        string before = After(log, "tree ar"), after = After(log, "tree ar_falseObj(Clone)");
        Assert.Contains("pt_ar", After(log, "tree root_panel"));
        Assert.Contains("cam_Video [image 640x480]", before);
        Assert.Equal("0,1.56,-2.03 rot 35.8,0,0", Pose(before, "cam"));
        Assert.Matches(@"rot 35\.8,(\d+),0", Pose(after, "cam"));
        string yaw = Regex.Match(Pose(after, "cam"), @"rot 35\.8,(\d+)").Groups[1].Value;
        Assert.NotEqual("0", yaw);
        Assert.EndsWith("rot 60," + yaw + ",0", Pose(after, "arlight"));
    }

    // Refused: the message; confirming it goes back to the previous tab and asks again.
    [Fact]
    public void WithTheCameraRefusedTheMessageShowsAndThePreviousTabReturns()
    {
        string log = Play("click ui_rootbottom/panel/type", "wait 0.5", "device camera off", Open, "wait 0.5", "tree mesP",
            "click messageA(Clone)/sureObj/onlySureB", "wait 0.6", "tree ui_rootbottom/panel");
        Assert.Contains("没用通过数据或相机使用权限!", After(log, "tree mesP"));
        Assert.DoesNotContain("pt_ar", log);
        Assert.Contains("Permission denied: android.permission.CAMERA", log);
        var tabs = After(log, "tree ui_rootbottom/panel");
        Assert.Contains("type [toggle on]", tabs);
        Assert.Contains("ar [toggle off]", tabs);
    }

    // The home page's AR button; smart AR puts the room node where the screen centre meets the
    // floor (camera 1.5 m up, 45° down: 1.5 m ahead) and fixes it; off goes back to the camera view.
    [Fact]
    public void SmartArPlacesTheRoomOnTheFloorAndOffReturnsToTheCameraView()
    {
        string log = Play("click pt_homepage/osa/Viewport/Content/header(Clone)/arB", "wait 1.5", "click ts_CloseB",
            "toggle realshamT on", "wait 1.2", "tree ar", "click gd_CloseB", "wait 0.2", "tree pt_ar/cancleGdT",
            "toggle realshamT off", "wait 0.3", "tree ar_falseObj(Clone)");
        var on = After(log, "tree ar");
        Assert.Contains("ar_trueObj(Clone)", on);
        Assert.Matches(@"Trackables\n\s+arRgT", on);
        Assert.Equal("0,0,1.5 rot 0,180,0", Pose(on, "AR_RayPlane"));
        Assert.Contains("cancleGdT [toggle on]", After(log, "tree pt_ar/cancleGdT"));
        var off = After(log, "tree ar_falseObj(Clone)");
        Assert.Contains("cam_Video [image 640x480]", off);
        Assert.Equal("0,0,0 rot 0,0,0", Pose(off, "AR_RayPlane"));
    }

    // On a device without AR, smart AR says so and its switch turns off.
    [Fact]
    public void WithoutArSmartArSaysSoAndTurnsOff()
    {
        string log = Play("device ar off", Open, "wait 1.5", "toggle realshamT on", "wait 0.5", "tree mesP", "tree pt_ar/realshamT");
        Assert.Contains("当前设备不支持智能AR！", After(log, "tree mesP"));
        Assert.Contains("realshamT [toggle off disabled]", log);
        Assert.DoesNotContain("ar_trueObj(Clone)", log);
    }

    // The picker: the type tab, then the style tab's category 现代简约 (5 goods) and "All" again (12
    // goods, as many tiles as the list shows); two tiles place their goods (downloaded) in the pool.
    [Fact]
    public void ThePickerFiltersByCategoryAndPlacesTwoGoods()
    {
        const string content = "tree scroll/panel/osa/Viewport/Content";
        // The style items lie left to right in the strip 400-500 px up: "All" 160 wide, then 20 apart.
        string log = Play(Open, "wait 1.5", "click ts_CloseB", "click goodsB", "wait 1", "tree scroll/panel/cont",
            "toggle tabs/fgT on", "wait 0.2", "tap 560 450", "wait 0.3", "tree scroll/panel/cont", content, "tap 80 450", "wait 0.3", content,
            "click row(Clone)/goods0", "wait 1.5", "click row(Clone)/goods1", "wait 1.5", Placed);
        var types = After(log, "tree scroll/panel/cont");
        Assert.Contains("[toggle on]\n    label \"所有\"", types);
        Assert.Contains("[toggle off]\n    label \"家具\"", types);
        Assert.Contains("[toggle on]\n    label \"现代简约\"", After(log, "tree scroll/panel/cont", 1));
        Assert.Equal(5, Regex.Matches(After(log, content), "goods\\d \\[button\\]").Count);
        Assert.True(Regex.Matches(After(log, content, 1), "goods\\d \\[button\\]").Count > 5);
        var pool = After(log, Placed);
        Assert.Contains("prefab_2001 [at 0,0,0", pool);
        Assert.Contains("prefab_2002 [at 0,0,0", pool);
    }

    // A model that fails to download places nothing and leaves the tiles working.
    [Fact]
    public void AFailedModelDownloadPlacesNothing()
    {
        using var run = new Programs();
        var data = SyncTests.ServerData();
        data["tables"]["goods"][0]["source_url_android"] = "http://res.home-b.example/missing/goods_2001.unity3d";
        run.StartServerOn(data);

        string log = Play(run, Open, "wait 1.5", "click ts_CloseB", "click goodsB", "wait 1", "click row(Clone)/goods0", "wait 1.5",
            Placed, "click row(Clone)/goods1", "wait 1.5", Placed);
        Assert.DoesNotContain("prefab_", After(log, Placed));
        Assert.Contains("prefab_2002", After(log, Placed, 1));
        Assert.DoesNotContain("Exception", log);
    }

    // Selected goods follow a drag on the floor plane, turn with RotateT, go with delB; resetB asks
    // and clears the rest.
    [Fact]
    public void PlacedGoodsMoveRotateAndAreDeletedAndReset()
    {
        string log = Play(Open, "wait 1.5", "click ts_CloseB", "click goodsB", "wait 1", "click row(Clone)/goods0", "wait 1.5",
            "click row(Clone)/goods1", "wait 1.5", "click downB", "wait 0.5", "toggle SelectT on", "drag 540 960 540 700", "wait 0.3",
            Placed, "toggle RotateT on", "drag 500 760 700 760", "wait 0.3", Placed, "click delB", "wait 0.2", Placed,
            "click resetB", "tree cz_Panel", "click cz_sureB", "wait 0.2", Placed);
        var moved = Pose(After(log, Placed), "prefab_2001");
        Assert.Matches(@"^-?[\d.]+,0,-0\.\d+ rot 0,0,0$", moved);
        Assert.Equal(moved.Replace("rot 0,0,0", "rot 0,260,0"), Pose(After(log, Placed, 1), "prefab_2001"));
        Assert.DoesNotContain("prefab_2001", After(log, Placed, 2));
        Assert.Contains("prefab_2002", After(log, Placed, 2));
        Assert.Contains("确定清空所有模型吗？", After(log, "tree cz_Panel"));
        Assert.DoesNotContain("prefab_", After(log, Placed, 3));
    }

    // cameraTexB saves the screen to the gallery folder and jt_Panel says where; the back key
    // closes the panel first, then backB returns to the previous tab.
    [Fact]
    public void AScreenshotIsSavedAndBackReturnsToThePreviousTab()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, Open, "wait 1.5", "click ts_CloseB", "click cameraTexB", "wait 0.5", "tree jt_Panel", "key LeftArrow",
            "wait 0.2", "tree pt_ar", "click backB", "wait 1", "tree Canvas/panel");
        var panel = After(log, "tree jt_Panel");
        Assert.Contains("保持图片成功", panel);
        // The path is shortened in the tree; the file is the only one in the gallery folder.
        Assert.Contains("jt_Panel_url \"" + run.Data.Substring(0, 40), panel);
        Assert.Single(Directory.GetFiles(Path.Combine(run.Data, "DCIM", "Screenshots"), "ARJT_*.jpg"));
        Assert.DoesNotContain("jt_Panel", After(log, "tree pt_ar"));
        var back = After(log, "tree Canvas/panel");
        Assert.DoesNotContain("pt_ar", back);
        Assert.Contains("pt_homepage", back);
        Assert.Contains("home [toggle on]", back);
    }

    // A screenshot that can't be written shows the failure on jt_Panel.
    [Fact]
    public void AScreenshotThatFailsShowsTheFailure()
    {
        using var run = new Programs().StartServer();
        Directory.CreateDirectory(Path.Combine(run.Data, "DCIM"));
        File.CreateSymbolicLink(Path.Combine(run.Data, "DCIM", "Screenshots"), "/proc");
        string log = Play(run, Open, "wait 1.5", "click ts_CloseB", "click cameraTexB", "wait 0.5", "tree jt_Panel");
        Assert.Contains("保持图片失败", After(log, "tree jt_Panel"));
    }

    // pt_goodscase's arBtn, pressed before the goods case has its model: single-goods AR downloads
    // the goods and hides the picker and the edit buttons.
    [Fact]
    public void TheGoodsCaseArButtonOpensSingleGoodsAr()
    {
        string log = Play("click pt_homepage/osa/Viewport/Content/row(Clone)/goods0", "wait 0.05", "click pt_goodscase/arBtn", "wait 2",
            "tree pt_ar", Placed);
        var page = After(log, "tree pt_ar");
        Assert.Contains("cameraTexB", page);
        foreach (var hidden in new[] { "scroll", "goodsB", "delB", "resetB" }) Assert.DoesNotContain(hidden, page);
        Assert.Contains("prefab_2001", After(log, Placed));
    }

    // After the sofa's case, the table's arBtn pressed before its model loads places the table, not the sofa.
    [Fact]
    public void TheGoodsCaseArButtonPlacesThatGoodsAfterAnother()
    {
        string log = Play("click pt_homepage/osa/Viewport/Content/row(Clone)/goods0", "wait 1.5", "click pt_goodscase/backBtn", "wait 1",
            "click pt_homepage/osa/Viewport/Content/row(Clone)/goods1", "wait 0.05", "click pt_goodscase/arBtn", "wait 2", Placed);
        Assert.Matches(@"prefab_2002 .*\n\s+box \[mesh at [^\]]* size 1\.20,0\.45,0\.60\]", After(log, Placed));
    }
}
