using System.Text.RegularExpressions;
using Xunit;

// The catalogue windows from the start, through the player and the server, on the synced tables.
public class CatalogueTests
{
    const string Row = "osaScrlol/Viewport/Content/row(Clone)";

    // What one `tree` (or other command) printed: the output after the command's line, up to the next command.
    static string Part(string log, string command)
    {
        int i = log.IndexOf("> " + command + "\n");
        Assert.True(i >= 0, "no output for " + command);
        var m = Regex.Match(log.Substring(i + command.Length + 3), @"^(.*?)(?=^> |\z)", RegexOptions.Singleline | RegexOptions.Multiline);
        return m.Value;
    }

    static string Play(params string[] script)
    {
        using var run = new Programs().StartServer();
        return run.Play(script).Replace("\r", "");
    }

    // The home page lists the goods with their images; a category chip filters them and lists its sub-categories.
    [Fact]
    public void HomePageChipFiltersTheGoods()
    {
        string log = Play("wait 3", "tree pt_homepage/osa", "toggle typesP/zuoju on", "wait 0.5", "tree header(Clone)/chips", "tree Content/row(Clone)", "quit");
        string all = Part(log, "tree pt_homepage/osa");
        Assert.Matches("objName \"布艺三人沙发\"\\n\\s+price \"¥:4999\"", all);
        Assert.Contains("img [image 8x8]", all);
        Assert.Matches("label \"单椅\"[^>]*label \"凳子\"", Part(log, "tree header(Clone)/chips"));
        string chosen = Part(log, "tree Content/row(Clone)");
        Assert.Contains("北欧单椅", chosen);
        Assert.Contains("实木圆凳", chosen);
        Assert.DoesNotContain("布艺三人沙发", chosen);
    }

    // Tab 分类 -> 品类 家具 -> the goods list: the style dropdown filters (a second change on it reloads),
    // the sort dropdown orders by price.
    [Fact]
    public void CategoryOpensTheGoodsListWhoseDropdownsFilterAndSort()
    {
        string log = Play("wait 3", "click ui_rootbottom/panel/type", "wait 1", "tree pt_goodstype/tabs",
            "click pt_goodstype/osa/Viewport/Content/item(Clone)", "wait 1.2", "tree uI_GoodsThirdTypeScroll",
            "select pt_goods/styleTDropdown 2", "wait 0.4", "tree pt_goods/osaScrlol",
            "select pt_goods/styleTDropdown 3", "wait 0.4", "tree " + Row,
            "select pt_goods/paixuDropdown 1", "wait 0.4", "tree pt_goods", "quit");
        Assert.Matches("\"品类\"[^>]*\"风格\"[^>]*\"空间\"", Part(log, "tree pt_goodstype/tabs"));
        Assert.Matches("\"全部\"[^>]*\"坐具\"[^>]*\"桌几\"[^>]*\"软装\"[^>]*\"沙发\"", Part(log, "tree uI_GoodsThirdTypeScroll"));
        string modern = Part(log, "tree pt_goods/osaScrlol");
        Assert.Contains("岩板餐桌", modern);
        Assert.DoesNotContain("实木圆凳", modern);
        string chinese = Part(log, "tree " + Row);
        Assert.Matches("goodsName \"实木圆凳\"[^>]*goodsName \"胡桃木茶几\"", chinese);
        Assert.DoesNotContain("岩板餐桌", chinese);
        // The first pick of the price sort orders it from the dearest.
        string sorted = Part(log, "tree pt_goods");
        Assert.Contains("paixuDropdown [dropdown 1 \"价格\"]", sorted);
        Assert.Matches("goodsName \"胡桃木茶几\"[^>]*goodsName \"实木圆凳\"", sorted);
    }

    // Tab 风格 -> 北欧风格: its second dropdown lists the shop's goods types; 家具 keeps the style and drops the floor.
    [Fact]
    public void AStylePagesSecondDropdownFiltersByGoodsTypeWithinTheStyle()
    {
        string log = Play("wait 3", "click ui_rootbottom/panel/type", "wait 1", "click pt_goodstype/tabs/type(Clone)", "wait 0.5",
            "click pt_goodstype/osa/Viewport/Content/item(Clone)", "wait 1.2", "select pt_goods/styleTDropdown 1", "wait 0.4", "tree pt_goods", "quit");
        string list = Part(log, "tree pt_goods");
        Assert.Contains("styleTDropdown [dropdown 1 \"家具\"]", list);
        Assert.Matches("goodsName \"布艺三人沙发\"[^>]*goodsName \"北欧单椅\"", list);
        Assert.DoesNotContain("橡木地板", list);
    }

    // A search by part of a name lists the goods and is kept as a recent word; one that matches nothing
    // shows the empty list.
    [Fact]
    public void SearchListsTheMatchingGoods()
    {
        string log = Play("wait 3", "click pt_homepage/searchB", "wait 0.8", "type pt_search/input 沙发", "click pt_search/sure",
            "wait 1.2", "tree pt_goods/osaScrlol", "click pt_goods/backBtn", "wait 0.8", "tree pt_search/recomendP",
            "type pt_search/input 衣柜", "click pt_search/sure", "wait 1.2", "tree pt_goods", "quit");
        string found = Part(log, "tree pt_goods/osaScrlol");
        Assert.Contains("布艺三人沙发", found);
        Assert.Contains("现代布艺沙发", found);
        Assert.DoesNotContain("实木茶几", found);
        Assert.Contains("label \"沙发\"", Part(log, "tree pt_search/recomendP"));
        string none = Part(log, "tree pt_goods");
        Assert.Contains("title \"衣柜\"", none);
        Assert.DoesNotContain("row(Clone)", none);
    }

    // A goods tile opens its case: its data, and its model (the server's box) in the viewer.
    [Fact]
    public void GoodsCaseShowsItsDataAndItsModelInTheViewer()
    {
        string log = Play("wait 3", "click pt_homepage/osa/Viewport/Content/row(Clone)/goods0", "wait 1.5",
            "tree pt_goodscase/panel", "tree ResourceViewerMgr/container", "drag 400 900 700 900", "wait 0.3", "quit");
        string page = Part(log, "tree pt_goodscase/panel");
        Assert.Contains("objName \"布艺三人沙发\"", page);
        Assert.Contains("price \"￥4999.00\"", page);
        Assert.Contains("size \"2100*900*820(mm)\"", page);
        Assert.Matches("goods_2001\\(Clone\\)[^\\n]*\\n\\s+box", Part(log, "tree ResourceViewerMgr/container"));
        Assert.DoesNotContain("Exception", log);
    }

    // An image-only goods (place 5) shows its image in the case, with its size and without the spinner.
    [Fact]
    public void ImageOnlyGoodsCaseShowsItsImage()
    {
        string log = Play("wait 3", "click pt_homepage/searchB", "wait 0.8", "type pt_search/input 地板", "click pt_search/sure",
            "wait 1.2", "click " + Row + "/goods0", "wait 1.5", "tree pt_goodscase", "tree ResourceViewerMgr/container", "quit");
        string page = Part(log, "tree pt_goodscase");
        Assert.Contains("img [image 8x8]", page);
        Assert.Contains("size \"1200*200*12(mm)\"", page);
        Assert.DoesNotContain("updateCicle", page);
        Assert.DoesNotContain("(Clone)", Part(log, "tree ResourceViewerMgr/container"));
    }

    // The samples list: rooms by sample order, the sort by version, a tile enters the design.
    [Fact]
    public void SamplesSortAndATileEntersTheDesign()
    {
        string log = Play("wait 3", "click header(Clone)/sampleB", "wait 1.2", "tree pt_sample/osa",
            "select pt_sample/paixuDropdown 2", "wait 0.3", "tree Content/room(Clone)",
            "click pt_sample/osa/Viewport/Content/room(Clone)", "wait 1", "tree Canvas/panel/root_panel", "quit");
        Assert.Matches("objName \"客厅\"[^>]*objName \"客厅\"[^>]*objName \"餐厅\"", Part(log, "tree pt_sample/osa"));
        // The newest version first: the dining room of sample 4003.
        Assert.Contains("objName \"餐厅\"", Part(log, "tree Content/room(Clone)"));
        string enter = Part(log, "click pt_sample/osa/Viewport/Content/room(Clone)");
        Assert.Contains("sample room id...5004  sample id...4003", enter);
        // The designer opens, or, while it has no bundle, the log says so.
        Assert.Contains("pt_diy3d", enter + Part(log, "tree Canvas/panel/root_panel"));
    }
}
