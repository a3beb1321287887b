/*
 * Static helpers for scene code: destroying objects in play and edit mode, wrapping and clamping
 * angles, hierarchy and component lookups, setting layers, combining renderer bounds and finding a
 * camera distance for them, a level timer and a per-frame mouse drag delta. DestroyAllChildren and
 * the Transform overload route through the one Destroy method. ResetLastTime, PrintTimeCost and
 * TimeCost share two static timers, and GetMouseMoveDelta keeps the previous pointer position in
 * static fields between calls.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using LitJson;
using System.Linq.Expressions;
public class CGTools
{
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // In play mode Destroy is deferred to the end of the frame, so a GameObject is
            // unparented first to leave its parent's child list at once; in edit mode
            // DestroyImmediate is used instead.
            if (Application.isPlaying)
            {
                if (obj is GameObject)
                    (obj as GameObject).transform.SetParent(null);
                UnityEngine.Object.Destroy(obj);
            }
            else
                UnityEngine.Object.DestroyImmediate(obj);
        }
    }
    public static void Destroy(Transform tran)
    {
        if (tran != null)
            CGTools.Destroy(tran.gameObject);
    }
    /// <summary>
    /// 将-180--180范围的角度约束在min-max的角度范围
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static float ClampAngle(float angle, float min = 0, float max = 360)
    {
        // Only one 360 step is applied each way before clamping: with the default 0..360 range,
        // -400 becomes -40 and clamps to 0, while 370 becomes 10.
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
    //计算角度顺时针
    public static float AngleBetweenForward2Vector(Vector3 targetVec)
    {
        // Flattens the vector onto the XZ plane and measures clockwise from +Z as seen from above:
        // (1,0,0) gives 90, and (-1,0,0) gives 270. A vector with x equal to 0 takes the else
        // branch, so straight ahead gives 360 rather than 0, and (0,0,-1) gives 180.
        targetVec.y = 0;
        float angle = 0;
        if (targetVec.x > 0)
        {
            angle = Vector3.Angle(Vector3.forward, targetVec);
        }
        else
        {
            angle = 360 - Vector3.Angle(Vector3.forward, targetVec);
        }
        return angle;
    }
    /// <summary>
    /// 复制transform信息
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    public static void CopyTransform(Transform source, Transform target)
    {
        // Only world position and rotation are copied; scale is left as it is.
        target.position = source.position;
        target.rotation = source.rotation;
    }
    /// <summary>
    /// 删除所有子物体
    /// </summary>
    /// <param name="parent"></param>
    public static void DestroyAllChildren(Transform parent)
    {
        if (parent == null)
            return;
        // Walks from the last child down, because in play mode each Destroy unparents the child at
        // once, which would shift the indices of a forward loop.
        for (int i = parent.childCount - 1; i >= 0; --i)
            CGTools.Destroy(parent.GetChild(i).gameObject);
    }
    /// <summary>
    /// 安全释放一个已经加载的AB包
    /// </summary>
    /// <param name="assetBundle"></param>
    public static void UnloadAssetBundleSafe(AssetBundle assetBundle)
    {
        if (assetBundle != null)
        {
            assetBundle.Unload(false);
        }
    }
    /// <summary>
    /// 在父节点物体中查找匹配组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        // Checks go itself first, then each ancestor up to the root, and returns the nearest match
        // or null.
        if (go == null)
            return null;
        T component = go.GetComponent<T>();
        if (component != null)
            return component;
        for (Transform transform = go.transform.parent; transform != null && component == null; transform = transform.parent)
        {
            component = transform.gameObject.GetComponent<T>();
        }
        return component;
    }

    /// <summary>
    /// 角度转换 -180 ~ 180
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    [System.Diagnostics.DebuggerStepThrough]
    public static float WrapAngle(float angle)
    {
        // The loops handle any magnitude: 540 becomes 180, and -190 becomes 170.
        while (angle > 180f)
            angle -= 360f;
        while (angle < -180f)
            angle += 360f;
        return angle;
    }

    /// <summary>
    /// LayerName转LayerMask
    /// </summary>
    /// <param name="layerName"></param>
    /// <returns></returns>
    public static LayerMask NameToLayerMask(string layerName)
    {
        int layerMask = 0;
        int layer = LayerMask.NameToLayer(layerName);
        // An unknown name (-1) yields an empty mask.
        if (layer >= 0)
            layerMask |= 1 << layer;
        // For example, a layer at index 8 gives a mask of 256.
        return layerMask;
    }
    /// <summary>
    /// (包括子物体)设置层级
    /// </summary>
    /// <param name="target"></param>
    /// <param name="theLayerName"></param>
    public static void SetLayer(UnityEngine.GameObject target, string theLayerName)
    {
        SetLayer(target, LayerMask.NameToLayer(theLayerName));
    }
    /// <summary>
    /// (包括子物体)设置层级
    /// </summary>
    /// <param name="target"></param>
    /// <param name="theLayer"></param>
    public static void SetLayer(GameObject target, int theLayer)
    {
        target.layer = theLayer;
        // GetComponentsInChildren includes target itself but, by default, not inactive
        // descendants, so those keep their old layer.
        Transform[] transArray = target.GetComponentsInChildren<Transform>();
        foreach (Transform trans in transArray)
        {
            trans.gameObject.layer = theLayer;
        }
    }
    /// <summary>
    /// 获取数组中的最大值
    /// </summary>
    /// <param name="floatArr"></param>
    /// <returns></returns>
    public static float GetMax(float[] floatArr)
    {
        // The array must hold at least one element, because an empty array throws at floatArr[0].
        int n = floatArr.Length;
        float candidate = floatArr[0];
        for (int i = 1; i < n; i++)
        {
            if (candidate < floatArr[i])
            {
                candidate = floatArr[i];
            }
        }
        return candidate;
    }

    /// <summary>
    /// 坐标像素点是否压线
    /// </summary>
    /// <returns></returns>
    public static bool IsOnSegment(Wall wall, Vector2 pos)
    {
        // Tests only the inclusive axis-aligned rectangle spanned by C1 and C2, so for a wall from
        // (0,0) to (10,10) the point (8,2) also returns true.
        float MaxX = wall.C1.x > wall.C2.x ? wall.C1.x : wall.C2.x;
        float MinX = wall.C1.x < wall.C2.x ? wall.C1.x : wall.C2.x;
        float MaxY = wall.C1.y > wall.C2.y ? wall.C1.y : wall.C2.y;
        float MinY = wall.C1.y < wall.C2.y ? wall.C1.y : wall.C2.y;
        if (pos.x >= MinX && pos.x <= MaxX && pos.y >= MinY && pos.y <= MaxY)
        {
            return true;
        }
        return false;
    }

    public static Bounds GetBounds(GameObject resouce)
    {
        MeshRenderer[] renders = resouce.GetComponentsInChildren<MeshRenderer>();
        Bounds result = new Bounds();
        foreach (var render in renders)
        {
            // A zero size means nothing has been stored yet, so the first renderer's bounds
            // replace the default box at the origin instead of stretching it. With no MeshRenderer
            // the result is that zero-size box.
            if (result.size == Vector3.zero)
            {
                result = render.bounds;
            }
            else
            {
                result.Encapsulate(render.bounds);
            }
        }
        return result;
    }

    public static float GetCameraDistance(Bounds b, float fieldOfView)
    {
        float distance = -1f;
        if (b.size != Vector3.zero)
        {
            Vector3 size = b.size;
            float max = Mathf.Max(size.x, size.y, size.z);
            // The largest extent is multiplied by 0.8 / tan(fieldOfView / 2): an extent of 2 with
            // fieldOfView 60 gives 2 × 0.8 / 0.577 ≈ 2.77. The result stays -1 for zero-size
            // bounds.
            float scale = 0.8f / Mathf.Tan(fieldOfView / 2 * Mathf.Deg2Rad);
            distance = max * scale;
        }
        return distance;
    }

    static float lastTime = 0;
    static float costTime = 0;
    public static void ResetLastTime()
    {
        // Sets the starting point for the next PrintTimeCost; both use time since the level
        // loaded.
        lastTime = Time.timeSinceLevelLoad;
    }

    public static void PrintTimeCost(string title)
    {
        // Stores the seconds since the previous call or reset, which TimeCost then returns, and
        // starts the next interval from now.
        costTime = Time.timeSinceLevelLoad - lastTime;
        lastTime = Time.timeSinceLevelLoad;
    }

    public static float TimeCost { get { return costTime; } }

    private static float previousMouseX = float.MinValue;
    private static float previousMouseY = float.MinValue;
    /// <summary>
    /// Call this once per frame. The press frame records the position and returns zero. Each held
    /// frame returns the movement since the last call divided by 10, and any axis above 10 after
    /// scaling becomes 0, so 30 pixels give 3 and 150 give 0. float.MinValue marks that no position
    /// is recorded, so a drag first seen while already held yields zero on that frame.
    /// </summary>
    public static Vector2 GetMouseMoveDelta()
    {
        float deltaX = 0f, deltaY = 0f;
        if (Input.GetMouseButtonDown(0))
        {
            previousMouseX = Input.mousePosition.x;
            previousMouseY = Input.mousePosition.y;
        }
        else if (Input.GetMouseButton(0))
        {
            if (previousMouseX == float.MinValue)
            {
                previousMouseX = Input.mousePosition.x;
            }
            if (previousMouseY == float.MinValue)
            {
                previousMouseY = Input.mousePosition.y;
            }
            deltaX = Input.mousePosition.x - previousMouseX;
            deltaY = Input.mousePosition.y - previousMouseY;
            previousMouseX = Input.mousePosition.x;
            previousMouseY = Input.mousePosition.y;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            previousMouseX = float.MinValue;
            previousMouseY = float.MinValue;
        }
        deltaX /= 10;
        deltaY /= 10;
        if (Mathf.Abs(deltaX) > 10) deltaX = 0f;
        if (Mathf.Abs(deltaY) > 10) deltaY = 0f;
        return new Vector2(deltaX, deltaY);
    }

    public static Transform FindChild(Transform go, string key)
    {
        // Transform.Find handles direct children and slash paths. Otherwise a depth-first search
        // returns the first descendant, in child order, whose name matches exactly, or null.
        Transform go2 = go.transform.Find(key);
        if (go2 == null)
        {
            foreach (Transform trans in go.transform)
            {
                if (trans.name.Equals(key))
                {
                    go2 = trans;
                    break;
                }
                if (trans.childCount > 0)
                {
                    Transform result = FindChild(trans, key);
                    if (result != null)
                    {
                        go2 = result;
                        break;
                    }
                }
            }
        }
        return go2;
    }

    public static bool IsRightMouseButtonDown(PointerEventData eventData)
    {
        return false;
    }
    public static bool IsPointerOnUI()
    {
        // Uses the first touch when any touch exists, or else the mouse. The result is true only
        // if the pointer is over UI and the EventSystem also has a selected object, and
        // EventSystem.current must exist.
        return (Input.touchCount > 0 ? EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) : EventSystem.current.IsPointerOverGameObject()) && EventSystem.current.currentSelectedGameObject != null;
    }

}
