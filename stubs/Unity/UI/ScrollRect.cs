// Stand-in for UnityEngine.UI.ScrollRect: dragging (and the scroll wheel) moves the content inside the
// viewport, kept in bounds (clamped, or elastic with a spring back), with inertia after the drag and
// onValueChanged reporting the normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// No scrollbars are linked in this stub, unlike Unity's ScrollRect, whose horizontalScrollbar
    /// and verticalScrollbar follow and drive the content.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        /// <summary>
        /// These are fixed here, while in Unity elasticity and decelerationRate are settable
        /// properties with these defaults.
        /// </summary>
        const float Elasticity = 0.1f, DecelerationRate = 0.135f;

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 speed, pointerStart, contentStart, prevPosition;
        bool dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public Vector2 velocity { get => speed; set => speed = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        RectTransform ViewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        protected override void OnEnable()
        {
            if (m_Content != null) prevPosition = m_Content.anchoredPosition;
        }

        // The content's rect in the viewport's space; a content smaller than the view is widened about its
        // pivot, so it rests aligned as its pivot says.
        void Bounds(out Vector2 min, out Vector2 max)
        {
            min = max = Vector2.zero;
            if (m_Content == null) return;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            var view = ViewRect;
            min = max = view.InverseTransformPoint(corners[0]);
            for (int i = 1; i < 4; i++)
            {
                Vector2 p = view.InverseTransformPoint(corners[i]);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            var viewSize = view.rect.size;
            for (int a = 0; a < 2; a++)
            {
                float excess = viewSize[a] - (max[a] - min[a]);
                if (excess <= 0) continue;
                min[a] -= excess * m_Content.pivot[a];
                max[a] += excess * (1 - m_Content.pivot[a]);
            }
        }

        // How far the content, moved by delta, must move back to fill the view.
        Vector2 Offset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted || m_Content == null) return offset;
            Vector2 min, max;
            Bounds(out min, out max);
            var view = ViewRect.rect;
            for (int a = 0; a < 2; a++)
            {
                if (!(a == 0 ? m_Horizontal : m_Vertical)) continue;
                float lo = (a == 0 ? view.xMin : view.yMin) - (min[a] + delta[a]);
                float hi = (a == 0 ? view.xMax : view.yMax) - (max[a] + delta[a]);
                if (lo < -0.001f) offset[a] = lo;
                else if (hi > 0.001f) offset[a] = hi;
            }
            return offset;
        }

        float GetNormalized(int a)
        {
            Vector2 min, max;
            Bounds(out min, out max);
            var view = ViewRect.rect;
            float viewMin = a == 0 ? view.xMin : view.yMin, viewSize = view.size[a];
            float hidden = max[a] - min[a] - viewSize;
            if (hidden <= 0.001f) return viewMin > min[a] + 0.001f ? 1 : 0;
            return (viewMin - min[a]) / hidden;
        }

        void SetNormalized(float value, int a)
        {
            if (m_Content == null) return;
            Vector2 min, max;
            Bounds(out min, out max);
            var view = ViewRect.rect;
            float viewMin = a == 0 ? view.xMin : view.yMin;
            float hidden = max[a] - min[a] - view.size[a];
            float shift = viewMin - value * hidden - min[a];
            if (Mathf.Abs(shift) <= 0.01f) return;
            var pos = m_Content.anchoredPosition;
            pos[a] += shift;
            m_Content.anchoredPosition = pos;
            speed[a] = 0;
        }

        void Move(Vector2 position)
        {
            var pos = m_Content.anchoredPosition;
            if (m_Horizontal) pos.x = position.x;
            if (m_Vertical) pos.y = position.y;
            m_Content.anchoredPosition = pos;
        }

        bool Cursor(PointerEventData e, out Vector2 local)
            => RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, e.position, e.pressEventCamera, out local);

        /// <summary>
        /// Any pointer button resets the speed here and can start a drag, while Unity's ScrollRect
        /// ignores all but the left button in its drag handlers.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => speed = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null || !Cursor(eventData, out pointerStart)) return;
            contentStart = m_Content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 local;
            if (!dragging || !IsActive() || !Cursor(eventData, out local)) return;
            var position = contentStart + local - pointerStart;
            var offset = Offset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                // Past the edge the content follows the pointer less and less, as a rubber band.
                var viewSize = ViewRect.rect.size;
                for (int a = 0; a < 2; a++)
                    if (offset[a] != 0 && viewSize[a] > 0)
                        position[a] -= (1 - 1 / (Mathf.Abs(offset[a]) * 0.55f / viewSize[a] + 1)) * viewSize[a] * Mathf.Sign(offset[a]);
            }
            Move(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            var delta = data.scrollDelta;
            delta.y *= -1;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0; }
            var position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped) position += Offset(position - m_Content.anchoredPosition);
            Move(position);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            var offset = Offset(Vector2.zero);
            if (!dragging && dt > 0 && (offset != Vector2.zero || speed != Vector2.zero))
            {
                var position = m_Content.anchoredPosition;
                for (int a = 0; a < 2; a++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[a] != 0)
                    {
                        float v = speed[a];
                        position[a] = Mathf.SmoothDamp(position[a], position[a] + offset[a], ref v, Elasticity, float.PositiveInfinity, dt);
                        speed[a] = Mathf.Abs(v) < 1 ? 0 : v;
                    }
                    else if (m_Inertia)
                    {
                        speed[a] *= Mathf.Pow(DecelerationRate, dt);
                        if (Mathf.Abs(speed[a]) < 1) speed[a] = 0;
                        position[a] += speed[a] * dt;
                    }
                    else speed[a] = 0;
                }
                if (m_MovementType == MovementType.Clamped) position += Offset(position - m_Content.anchoredPosition);
                Move(position);
            }
            if (dragging && m_Inertia && dt > 0)
                speed = Vector2.Lerp(speed, (m_Content.anchoredPosition - prevPosition) / dt, dt * 10);
            // Only a change of position is reported here, while Unity also reports when the
            // content's or view's bounds change and the position stays the same.
            if (m_Content.anchoredPosition != prevPosition)
            {
                prevPosition = m_Content.anchoredPosition;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }
    }
}
