/*
 * Carries the settings for one popup: title and body text, font sizes and colors, a panel
 * rectangle and color, and flags that the popup scripts read. MessageA reads the title and body
 * fields and A_sureClose. Every constructor that takes a Rect also sets panelRectSet, and the one
 * that takes a Color also sets panelColorSet. Readers can therefore tell a supplied value from the
 * default empty Rect or the default gray.
 */
using UnityEngine;

//后台界面配置工具数据显示  MesA  MesB ruleStart - 开关按钮类;
public class MesSet //MyArea=>EditorArea 测试图标->新用户;
{
    //--1-hasSure，2-Rect，

    public string title = "";
    public string cont = "";

    public int titleSize = 38;
    public Color titleColor = Color.red;
    public int contSize = 38;
    public Color contColor = new Color(0.54f, 0.54f, 0.54f);
    public Rect panelRect = new Rect();
    public Color panelColor = new Color(0.92f, 0.92f, 0.92f, 0.72f); //Rgb(235,235,235)

    public bool A_sureClose = true;

    public bool B_hasSure = true;
    public float B_ProHeight = 10; //进度条总高度

    //Rect Select 
    public bool panelRectSet = false;
    public bool panelColorSet = false;

    /// <summary>
    /// Leaves every field at its default: empty text, size 38, a red title, and closing on confirm.
    /// </summary>
    public MesSet()
    {
    }

    public MesSet(bool _B_hasSure, Rect rect, float _B_ProHeight = 10)
    {
        B_hasSure = _B_hasSure;
        panelRect = rect;
        panelRectSet = true;
        B_ProHeight = _B_ProHeight;
    }

    public MesSet(string _cont, bool _B_hasSure, Rect rect, Color color, float _B_ProHeight = 10)
    {
        cont = _cont;
        B_hasSure = _B_hasSure;
        panelRect = rect;
        panelRectSet = true;
        panelColor = color;
        panelColorSet = true;
        B_ProHeight = _B_ProHeight;
    }

    public MesSet(string _title, string _cont)
    {
        title = _title;
        cont = _cont;
    }

    public MesSet(string _title, string _cont, Rect rect)
    {
        title = _title;
        cont = _cont;
        panelRect = rect;
        panelRectSet = true;
    }

    public MesSet(string _title, string _cont, bool _close)
    {
        title = _title;
        cont = _cont;
        A_sureClose = _close;
    }

    public MesSet(string _title, string _cont, bool _close, Rect rect)
    {
        title = _title;
        cont = _cont;
        A_sureClose = _close;
        panelRect = rect;
        panelRectSet = true;
    }
}
