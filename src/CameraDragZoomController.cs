/*
 * Pans and zooms the attached camera through static entry points that forward to the singleton
 * instance and do nothing when there is none. Zoom changes the field of view within a range. A
 * drag starts with StartDrag, which stores an anchor point; Drag then shifts the camera, and
 * StopDrag clamps the final position into the rectangle from leftBottom to topRight.
 * CenterToBuildingCenter jumps straight to a clamped point, and z is kept on every move.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Camera))]
public class CameraDragZoomController : X_SingletonMonoBehaviour<CameraDragZoomController>
{
    /// <summary>
    /// maxDistance and minDistance bound the camera's fieldOfView, not a distance.
    /// </summary>
    public float maxDistance;
    public float minDistance;
    public Vector2 leftBottom;
    public Vector2 topRight;
    Camera _camera;
    /// <summary>
    /// Scrolling up narrows the view: fov 60 with scroll y 5 gives 55, then it is clamped into
    /// [minDistance, maxDistance].
    /// </summary>
    private void SetZoomDelta_(Vector2 scrollDelta)
    {
        float fov = _camera.fieldOfView;
        fov -= scrollDelta.y;
        _camera.fieldOfView = Mathf.Clamp(fov, minDistance, maxDistance);
    }
    private void OnEnable()
    {
        // Cached here because SetZoomDelta_ reads it on every call.
        _camera = GetComponent<Camera>();
    }
    Vector3 startPoint;
    /// <summary>
    /// Each call adds the whole offset from the StartDrag anchor to the current position, since
    /// startPoint is not changed here; no bounds apply until StopDrag.
    /// </summary>
    private void Drag_(Vector3 point)
    {
        var moveDelta = startPoint - point;
        Vector3 downPos = new Vector3();
        downPos.x = moveDelta.x + transform.position.x;
        downPos.y = moveDelta.y + transform.position.y;
        downPos.z = transform.position.z;
        transform.position = downPos;
    }
    private void StopDrag_(Vector3 point)
    {
        // Running tweens on the transform are killed first so they cannot move it after the clamp.
        DOTween.Kill(transform);
        var pos = transform.position;
        float x = Mathf.Clamp(pos.x, leftBottom.x, topRight.x);
        float y = Mathf.Clamp(pos.y, leftBottom.y, topRight.y);
        transform.position = new Vector3(x, y, pos.z);
    }
    private void CenterToBuildingCenter_(Vector3 worldPos)
    {
        float x = Mathf.Clamp(worldPos.x, leftBottom.x, topRight.x);
        float y = Mathf.Clamp(worldPos.y, leftBottom.y, topRight.y);
        var oldPos = transform.position;
        transform.position = new Vector3(x, y, oldPos.z);
    }
    public static void CenterToBuildingCenter(Vector3 worldPos)
    {
        if (instance != null)
        {
            instance.CenterToBuildingCenter_(worldPos);
        }
    }
    public static void StartDrag(Vector3 point)
    {
        if (instance != null)
        {
            instance.startPoint = point;
        }
    }
    public static void Drag(Vector3 point)
    {
        if (instance != null)
        {
            instance.Drag_(point);
        }
    }
    public static void StopDrag(Vector3 point)
    {
        if (instance != null)
        {
            instance.StopDrag_(point);
        }
    }
    public static void SetZoomDelta(Vector2 scrollDelta)
    {
        if (instance != null)
        {
            instance.SetZoomDelta_(scrollDelta);
        }
    }
}
