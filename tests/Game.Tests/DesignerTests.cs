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
}
