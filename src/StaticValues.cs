using UnityEngine;

public class StaticValues
{
    //存储了一些全局的变量和一些固定值
    public static Vector2 FarawayPoint = new Vector2(-1000, -1000);
    /// <summary>
    /// Sentinels far outside any room, so they never match a real point.
    /// </summary>
    public static Vector3 NoPosition3D = new Vector3(-1000000, -1000000, -1000000);
    public static Vector2 NoPosition2D = new Vector2(-1000000, -1000000);
    public static Vector3 NoAngleChanged = new Vector3(-1, -1, -1);

    public static Vector2 LockerPointDrawWallTo = NoPosition2D;

    /// <summary>
    /// The distance between the locker to the boundaries when automatically generating walls
    /// 当自动生成墙壁时，墙壁到边界的距离
    /// </summary>
    public const float LockerToWallDistance = 64f;

    /// <summary>
    /// Indicating whether we currently drawing wall
    /// </summary>
    public static bool IsDrawingLockerWall
    {
        get
        {
            // Drawing is active while the lock point differs from the NoPosition2D sentinel;
            // resetting it to that ends drawing.
            return LockerPointDrawWallTo != NoPosition2D;
        }
    }
    public static bool DrawLockerTo90Deg = false;
}
