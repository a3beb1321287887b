/// <summary>
/// The 2D plan's pointer mode: Drag moves items (DrawerMgr starts in it), DrawFree draws walls point
/// by point, DrawRect draws a rectangular room.
/// </summary>
public enum DrawMode
{
    Drag,
    DrawFree,
    DrawRect,
}
