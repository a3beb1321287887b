using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTheStarterSceneThenMain()
    {
        using var run = new Programs();
        string log = run.Play("wait 1", "tree", "quit");
        Assert.Contains("Loading scene Start", log);
        Assert.Contains("Loading scene Main", log);
        Assert.Matches(@"scene Start\n\s+X_Start", log.Replace("\r", ""));
    }
}
