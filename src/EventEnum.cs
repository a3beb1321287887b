/// <summary>
/// Names of the AssignSys events raised by the goods thumbnails (DragRotator);
/// DrawerMgr listens to them under the same strings.
/// </summary>
public static class EventEnum
{
    public const string GOODS_THUMB_MOVED = "GOODS_THUMB_MOVED";
    public const string GOODS_THUMB_DOUBLECLICK = "GOODS_THUMB_DOUBLECLICK";
    public const string GOODS_DELETE = "GOODS_DELETE";
}
