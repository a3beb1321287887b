using Xunit;

public class StartTests
{
    // Start -> X_Start -> Main -> X_Main -> X_Loading: the home page and the tab bar open, and the
    // categories tab opens its page.
    [Fact]
    public void StartOpensTheHomePageAndTheTabBar()
    {
        using var run = new Programs().StartServer();
        string log = run.Play("wait 3", "tree Canvas/panel", "click ui_rootbottom/panel/type", "wait 1", "tree root_panel", "quit");
        Assert.Contains("Loading scene Main", log);
        Assert.Contains("X_Main Loading", log);
        Assert.Matches(@"root_panel\n\s+pt_homepage", log.Replace("\r", ""));
        Assert.Matches(@"root_navigation\n\s+ui_rootbottom", log.Replace("\r", ""));
        Assert.Contains("home [toggle on]", log);
        Assert.Contains("pt_goodstype", log.Substring(log.LastIndexOf("> tree")));
    }

    // The back key on the home page (the root screen) shows the "press again" toast.
    [Fact]
    public void BackOnTheHomePageShowsThePressAgainToast()
    {
        using var run = new Programs().NoServer();
        string log = run.Play("wait 3", "key LeftArrow", "wait 0.2", "tree mesP", "quit");
        Assert.Contains("cont \"再按一次返回键回到桌面\"", log);
    }
}
