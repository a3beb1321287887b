using UnityEngine;

/// <summary>
/// Holds no members.
/// </summary>
public class X_UIEnum
{

}

/// <summary>
/// How a window's RectTransform is anchored in its parent (X_WindowManager.DoUIAnchorType).
/// </summary>
public enum X_UIAnchorType
{
    stretchAll,
    center,
    leftBottom,
    left,
}

/// <summary>
/// The layer a window opens in; the value indexes X_WindowManager's rootParentList.
/// </summary>
public enum X_UIHierarchyType
{
    panel,
    navigation,
    low,
    overlap,
    popup,
}

/// <summary>
/// The side a window slides in from.
/// </summary>
public enum X_UIMoveType
{
    Default,
    Left,
    Right,
    Top,
    Bottom,
}

/// <summary>
/// The bottom bar's tab indexes that X_WindowManager.SetRootMenu(int) takes.
/// </summary>
public static class FunctionType
{
    public const int Home = 0;
    public const int Category = 3;
}
