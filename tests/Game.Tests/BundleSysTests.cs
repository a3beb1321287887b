using Xunit;

public class BundleSysTests
{
    // The bundle update downloads only when the server's version is newer than the local one.
    [Theory]
    [InlineData("1.2.0", "1.1.9", true)]
    [InlineData("1.2", "1.10", false)]
    [InlineData("1.2", "1.2.0", true)]
    [InlineData("", "1.0", false)]
    [InlineData("1.0", "", true)]
    public void CompareVersionIsTrueWhenTheFirstIsNotOlder(string v0, string v1, bool expected)
    {
        Assert.Equal(expected, BundleSys.CompareVersion(v0, v1));
    }

    [Fact]
    public void CompareVersionWithPositionOnlyLooksUpToIt()
    {
        Assert.True(BundleSys.CompareVersion("1.2.0", "1.2.5", 1));
        Assert.False(BundleSys.CompareVersion("1.1.9", "1.2.0", 1));
    }
}
