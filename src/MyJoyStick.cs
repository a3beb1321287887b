using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen joystick. Once dragged, until released, it reports every frame the pointer's offset from
/// the centre of its rect divided by the rect's radius (half the shorter side), clamped to length 1,
/// times axisScale. A press released without dragging is a click and no movement.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class MyJoyStick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IPointerClickHandler
{
    public event Action<MyJoyStick, Vector2> OnStartJoystickMovement;
    public event Action<MyJoyStick, Vector2> OnJoystickMovement;
    public event Action<MyJoyStick> OnEndJoystickMovement;
    public event Action<PointerEventData> OnClickHandler;

    /// <summary>
    /// What a full deflection reports, set on each stick for what its listener expects: the move stick 1
    /// (a direction, times the walker's speed), the look stick degrees a second.
    /// </summary>
    public float axisScale = 1;

    bool moving;
    Vector2 axis;

    void Update()
    {
        // A held stick keeps reporting, so the listener keeps moving or turning.
        if (moving)
        {
            OnJoystickMovement?.Invoke(this, axis * axisScale);
        }
    }

    Vector2 GetAxis(PointerEventData eventData)
    {
        RectTransform rt = transform as RectTransform;
        Vector2 local;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local))
        {
            return axis;
        }
        Rect rect = rt.rect;
        float radius = Mathf.Min(rect.width, rect.height) * 0.5f;
        if (radius <= 0)
        {
            return Vector2.zero;
        }
        Vector2 v = (local - rect.center) / radius;
        return v.magnitude > 1 ? v.normalized : v;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        axis = GetAxis(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        axis = GetAxis(eventData);
        if (!moving)
        {
            moving = true;
            OnStartJoystickMovement?.Invoke(this, axis * axisScale);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        axis = Vector2.zero;
        if (moving)
        {
            moving = false;
            OnEndJoystickMovement?.Invoke(this);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!eventData.dragging)
        {
            OnClickHandler?.Invoke(eventData);
        }
    }
}
