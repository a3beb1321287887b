/// <summary>
/// Holds one GText entry: the text or image source, font size, and bold and indent flags, with GorT
/// true meaning an image and false meaning text. Values are set only by the constructor. The empty
/// constructor leaves empty content, size 14 and every flag false.
/// </summary>
public class GTexts
{
    bool _gort = false;
    public bool GorT { get { return _gort; } }

    /// <summary>
    /// 文字内容或者图片URL 地址
    /// </summary>
    public string content
    {
        get { return _content; }
    }
    private string _content = "";

    /// <summary>
    /// 文字大小
    /// </summary>
    public int fontsize
    {
        get { return _fontsize; }
    }
    private int _fontsize = 14;

    /// <summary>
    /// 文字加粗
    /// </summary>
    public bool bold
    {
        get { return _bold; }
    }
    bool _bold = false;

    /// <summary>
    /// 文本空格开头
    /// </summary>
    public bool space
    {
        get { return _space; }
    }

    bool _space = false;
    public GTexts() { }
    public GTexts(string content, int fontsize, bool space = false, bool bold = false, bool gort = false)
    {
        this._content = content;
        this._gort = gort;
        this._fontsize = fontsize;
        this._bold = bold;
        this._space = space;

    }

}
