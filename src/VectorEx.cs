/*
 * Extension methods that return modified copies of vectors and colours and swap the y and z axes
 * between a 2D canvas plane and the 3D ground plane. They also convert vectors to and from
 * comma-separated strings. The canvas conversions scale by 100 canvas units per world unit and
 * build on the axis-swap helpers.
 */
using UnityEngine;

public static class VectorEx
{
    //对X赋值
    public static Vector3 SetX(this Vector3 source, float value)
    {
        // Vector3 is a struct, so the source is untouched and the caller must use the return
        // value.
        Vector3 vector = source;
        vector.x = value;
        return vector;
    }

    //xy相加
    public static Vector3 Add(this Vector3 source, Vector2 value)
    {
        return new Vector3(source.x + value.x, source.y + value.y, source.z);
    }

    //对Y赋值
    public static Vector3 SetY(this Vector3 source, float value)
    {
        Vector3 vector = source;
        vector.y = value;
        return vector;
    }

    //对Z赋值
    public static Vector3 SetZ(this Vector3 source, float value)
    {
        Vector3 vector = source;
        vector.z = value;
        return vector;
    }
    ////对Alpha赋值
    public static Color SetAlpha(this Color source, float value)
    {
        Color vector = source;
        vector.a = value;
        return vector;
    }
    /// <summary>
    /// xy转化为xz
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector3 XY2XZ(this Vector2 source)
    {
        // Vector2 (3, 4) becomes (3, 0, 4); y is always 0.
        Vector3 vector = Vector3.zero;
        vector.x = source.x;
        vector.z = source.y;
        return vector;
    }
    /// <summary>
    /// xz2xy
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector3 XZ2XY(this Vector3 source)
    {
        // The source's y is dropped: (1, 2, 3) becomes (1, 3, 0).
        Vector3 vector = Vector3.zero;
        vector.x = source.x;
        vector.y = source.z;
        return vector;
    }
    /// <summary>
    /// xy2xz
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector3 XY2XZ(this Vector3 source)
    {
        // Swaps y and z: (1, 2, 3) becomes (1, 3, 2).
        Vector3 vector = Vector3.zero;
        vector.x = source.x;
        vector.y = source.z;
        vector.z = source.y;
        return vector;
    }
    /// <summary>
    /// 角
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Corner ToCorner(this Vector2 source)
    {
        return Corner.Vector2DToCorner(source);
    }


    /// <summary>
    /// 从2dcanvas坐标转换成实际3d坐标
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector3 ToVector3D_Canvas23D(this Vector2 source)
    {
        // Canvas (250, 80) becomes world (2.5, 0, 0.8).
        return source.XY2XZ() / 100f;
    }
    /// <summary>
    /// 从实际3d坐标转换为2dcanvas坐标
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector3 ToCanvas2dByVector3D(this Vector3 source)
    {
        return source.XZ2XY() * 100f;
    }
    /// <summary>
    /// 从2dcanvas坐标转换为实际3d坐标
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector3 ToVector3DByCanvas2D(this Vector3 source)
    {
        // Same as the Vector2 form but keeps the source's z as the world height: (250, 80, 30)
        // gives (2.5, 0.3, 0.8).
        return source.XY2XZ() / 100f;
    }
    /// <summary>
    /// 从实际3d坐标转换为2dcanvas坐标
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector2 ToVector2D_3D2Canvas(this Vector3 source)
    {
        // World (2.5, 7, 0.8) becomes canvas (250, 80); the height is lost and the zero z is
        // dropped by the Vector2 conversion.
        return source.XZ2XY() * 100f;
    }
    /// <summary>
    /// 2dcanvas坐标转换实际坐标
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector2 ToRealBy2DCanvas(this Vector3 source)
    {
        // No axis swap here: x and y are divided by 100 and z is dropped.
        return source / 100f;
    }
    /// <summary>
    /// 向量值转字符串
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringValue(this Vector3 source)
    {
        // Each component is rounded to a whole number, half to even: (1.6, 2.4, 3.5) gives
        // "2,2,4".
        return (Mathf.Round(source.x) + "," + Mathf.Round(source.y) + "," + Mathf.Round(source.z));
    }
    /// <summary>
    /// 字符串转化为向量
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Vector2 ToVector2(this string source)
    {
        string[] tar = source.Split(',');
        // Parses integers, so "1.5,2" throws FormatException and a string with no comma throws
        // IndexOutOfRangeException; parts after the second are ignored.
        return new Vector2(int.Parse(tar[0]), int.Parse(tar[1]));
    }

    public static Vector3 ToVector3(this string source)
    {
        string[] tar = source.Split(',');
        // float.Parse uses the current culture, so the decimal separator must match it; fewer than
        // three parts throws.
        return new Vector3(float.Parse(tar[0]), float.Parse(tar[1]), float.Parse(tar[2]));
    }


}
