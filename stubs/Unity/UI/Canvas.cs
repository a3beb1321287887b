// Stand-in for UnityEngine's Canvas, CanvasGroup and RectTransformUtility and for UnityEngine.UI's
// CanvasScaler and GraphicRaycaster. Every canvas is laid out as Screen Space Overlay: a root canvas covers the
// screen, so a RectTransform's world corners are screen pixels. A canvas set to another render mode keeps that
// layout but takes its pointer hits through its camera (worldCamera), which must see those pixels; unlike Unity,
// a nested canvas may set its own render mode.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : MonoBehaviour
    {
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        float scale = 1f;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public float scaleFactor { get => scale; set { scale = Mathf.Max(value, 0.0001f); Fit(); } }
        public bool isRootCanvas => Parent == null;
        public Canvas rootCanvas { get { var c = this; while (c.Parent != null) c = c.Parent; return c; } }
        Canvas Parent => transform.parent != null ? transform.parent.GetComponentInParent<Canvas>() : null;

        // The sorting order that this canvas's graphics draw with.
        internal int SortingOrder => isRootCanvas || overrideSorting ? sortingOrder : Parent.SortingOrder;

        void Awake() => Fit();
        void Update() => Fit();

        // A root canvas's rect is the screen divided by the scale factor, scaled back up to screen pixels.
        internal void Fit()
        {
            var rt = transform as RectTransform;
            if (rt == null || !isRootCanvas) return;
            var size = new Vector2(Screen.width, Screen.height) / scale;
            if (rt.sizeDelta == size && rt.localScale.x == scale && rt.anchorMin == Vector2.zero) return;
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = size;
            rt.localScale = new Vector3(scale, scale, scale);
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }

    public static class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        // Where the ray through the screen point meets the rect's plane, in world space.
        static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float enter;
            if (!plane.Raycast(ray, out enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] float m_MatchWidthOrHeight;

        /// <summary>
        /// Both setters rescale the canvas at once here. Unity's CanvasScaler only stores the value
        /// and applies it in its next Update.
        /// </summary>
        public float scaleFactor { get => m_ScaleFactor; set { m_ScaleFactor = Mathf.Max(0.01f, value); Handle(); } }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set { m_ScreenMatchMode = value; Handle(); } }

        protected override void OnEnable() => Handle();
        void Update() => Handle();

        void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas) return;
            float s = m_ScaleFactor;
            // A world-space root canvas gets this screen-based scale here. Unity's CanvasScaler
            // instead sets a world canvas's scale factor to its dynamic pixels per unit.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
                switch (m_ScreenMatchMode)
                {
                    case ScreenMatchMode.Expand: s = Mathf.Min(w, h); break;
                    case ScreenMatchMode.Shrink: s = Mathf.Max(w, h); break;
                    default: s = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), m_MatchWidthOrHeight)); break;
                }
            }
            if (canvas.scaleFactor != s) canvas.scaleFactor = s;
        }
    }

    // Hits the raycast-target graphics of its canvas under a screen point, topmost first. An overlay canvas's
    // hits come before every camera's; a camera's canvas's hits lie as far away as its plane along the ray.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            // A world-space canvas with no worldCamera gets null here and is then hit as an
            // overlay. Unity's GraphicRaycaster uses Camera.main for it, and only a Screen Space
            // Camera canvas without a camera gets null.
            get { var c = GetComponent<Canvas>(); return c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera; }
        }
        public override int sortOrderPriority => eventCamera == null ? GetComponent<Canvas>().SortingOrder : base.sortOrderPriority;
        internal override BaseRaycaster rootRaycaster
        {
            get { var root = GetComponent<Canvas>().rootCanvas.GetComponent<GraphicRaycaster>(); return root != null ? root : this; }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            var cam = eventCamera;
            var ray = RectTransformUtility.ScreenPointToRay(cam, eventData.position);
            var all = canvas.rootCanvas.GetComponentsInChildren<Graphic>();
            for (int depth = 0; depth < all.Length; depth++)
            {
                var g = all[depth];
                // Graphics that face away from the camera, or from the screen on an overlay
                // canvas, are hit here too. Unity's GraphicRaycaster skips them while
                // ignoreReversedGraphics is on, which is its default.
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.canvas != canvas) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                if (!g.Raycast(eventData.position, cam)) continue;
                float distance = 0;
                if (cam != null) new Plane(g.transform.rotation * Vector3.back, g.transform.position).Raycast(ray, out distance);
                // Unity's GraphicRaycaster also fills each result's worldPosition and worldNormal.
                // Here they stay at their default values.
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    depth = depth,
                    distance = distance,
                    sortingOrder = canvas.SortingOrder,
                    index = resultAppendList.Count,
                    screenPosition = eventData.position,
                });
            }
        }
    }
}
