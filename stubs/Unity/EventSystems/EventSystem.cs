// Stand-in for UnityEngine.EventSystems' UIBehaviour, BaseRaycaster, PhysicsRaycaster and EventSystem.
// The EventSystem also does the input module's part: each frame it turns the player's pointer
// (UnityEngine.Input) into enter/exit, down/up/click, drag and scroll events on what the raycasters
// find under it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> active = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        // Which raycaster's hits come first after the cameras' depths: overlay UI before the world behind it.
        public virtual int sortOrderPriority => int.MinValue;
        // Hits of raycasters under one root compare their graphics' depths.
        internal virtual BaseRaycaster rootRaycaster => this;

        protected override void OnEnable() => active.Add(this);
        protected override void OnDisable() => active.Remove(this);
    }

    // Hits the colliders under the pointer through its camera, nearest first.
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        public override Camera eventCamera => GetComponent<Camera>();

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var cam = eventCamera;
            if (cam == null) return;
            var hits = Physics.RaycastAll(cam.ScreenPointToRay(eventData.position), cam.farClipPlane - cam.nearClipPlane, cam.cullingMask);
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            foreach (var hit in hits)
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.collider.gameObject,
                    module = this,
                    distance = hit.distance,
                    worldPosition = hit.point,
                    worldNormal = hit.normal,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count,
                });
        }
    }

    public class EventSystem : UIBehaviour
    {
        const float DoubleClickTime = 0.3f;
        static readonly List<EventSystem> systems = new List<EventSystem>();

        [SerializeField] int m_DragThreshold = 10;
        GameObject selected;
        PointerEventData pointer;

        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject => selected;

        protected override void OnEnable()
        {
            systems.Add(this);
            if (current == null) current = this;
        }
        protected override void OnDisable()
        {
            systems.Remove(this);
            if (current == this) current = systems.Count > 0 ? systems[0] : null;
        }

        public void SetSelectedGameObject(GameObject go) => selected = go;
        /// <summary>
        /// This stub only stores the object. Unity's SetSelectedGameObject also sends a deselect
        /// event to the previously selected object and a select event to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject go, BaseEventData eventData) => selected = go;

        // Whether the pointer is over anything a raycaster hits (UI, or colliders with a PhysicsRaycaster).
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// The pointer id is ignored here, and the stub raycasts afresh at the mouse position.
        /// Unity instead asks its current input module whether that pointer's last known object is
        /// non-null.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }

        // Every enabled raycaster's hits, nearest first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in BaseRaycaster.active.ToArray())
                if (r && r.IsActive()) r.Raycast(eventData, raycastResults);
            raycastResults.Sort(Compare);
        }

        // Unity's order: hits of two raycasters with cameras by the deeper camera, then by the raycasters'
        // priority; then the higher sorting order, the higher depth under one root, the nearer hit.
        static int Compare(RaycastResult a, RaycastResult b)
        {
            if (a.module != b.module)
            {
                Camera ca = a.module.eventCamera, cb = b.module.eventCamera;
                if (ca != null && cb != null && ca.depth != cb.depth) return cb.depth.CompareTo(ca.depth);
                int m = b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                if (m != 0) return m;
            }
            if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
            if (a.depth != b.depth && a.module.rootRaycaster == b.module.rootRaycaster) return b.depth.CompareTo(a.depth);
            if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
            return a.index.CompareTo(b.index);
        }

        /// <summary>
        /// Unity's EventSystem also sends move, submit and cancel navigation events through its
        /// input module. This stub handles only the pointer.
        /// </summary>
        void Update()
        {
            if (current != this) return;
            // Only the left mouse button is read. Unity's standalone input module also handles the
            // right and middle buttons and touches.
            bool pressed = Input.GetMouseButtonDown(0), released = Input.GetMouseButtonUp(0);
            var p = pointer ?? (pointer = new PointerEventData(this));
            Vector2 pos = Input.mousePosition;
            p.Reset();
            p.delta = pressed ? Vector2.zero : pos - p.position;
            p.position = pos;
            p.scrollDelta = new Vector2(0, Input.GetAxis("Mouse ScrollWheel"));
            p.button = PointerEventData.InputButton.Left;
            var hits = new List<RaycastResult>();
            RaycastAll(p, hits);
            p.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default(RaycastResult);
            var over = p.pointerCurrentRaycast.gameObject;

            if (pressed) Press(p, over);
            // On release the stub sends no drop event. Unity's input module sends one up the
            // hierarchy of the object under the pointer when a drag was under way.
            if (released) Release(p, over);
            EnterExit(p, over);
            if (!pressed && p.pointerDrag != null && p.delta.sqrMagnitude > 0) Drag(p);
            if (p.scrollDelta.sqrMagnitude > 0) ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.scrollHandler);
        }

        void Press(PointerEventData p, GameObject over)
        {
            p.eligibleForClick = true;
            p.dragging = false;
            p.useDragThreshold = true;
            p.pressPosition = p.position;
            p.pointerPressRaycast = p.pointerCurrentRaycast;
            // Pressing elsewhere than the selected control clears the selection (a Selectable re-selects itself).
            if (SelectableUnder(over) != selected) SetSelectedGameObject(null, p);

            var press = ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            float now = Time.unscaledTime;
            p.clickCount = press == p.lastPress && now - p.clickTime < DoubleClickTime ? p.clickCount + 1 : 1;
            p.clickTime = now;
            p.pointerPress = press;
            p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (p.pointerDrag != null) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.initializePotentialDrag);
        }

        void Release(PointerEventData p, GameObject over)
        {
            ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (p.pointerPress != null && p.pointerPress == clickHandler && p.eligibleForClick)
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
            if (p.pointerDrag != null && p.dragging) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.endDragHandler);
            p.eligibleForClick = false;
            p.lastPress = p.pointerPress;
            p.pointerPress = null;
            p.dragging = false;
            p.pointerDrag = null;
        }

        void Drag(PointerEventData p)
        {
            if (!p.dragging && (!p.useDragThreshold
                || (p.position - p.pressPosition).sqrMagnitude >= (float)m_DragThreshold * m_DragThreshold))
            {
                ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.beginDragHandler);
                p.dragging = true;
            }
            if (!p.dragging) return;
            // A drag cancels the click: the pressed object gets its pointer-up now.
            if (p.pointerPress != p.pointerDrag)
            {
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
                p.eligibleForClick = false;
                p.pointerPress = null;
            }
            ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.dragHandler);
        }

        // Exit events up from the old object and enter events up from the new one, below their common parent.
        static void EnterExit(PointerEventData p, GameObject over)
        {
            var old = p.pointerEnter;
            if (old == over) return;
            Transform common = null;
            if (old != null && over != null)
                for (var t = old.transform; t != null && common == null; t = t.parent)
                    if (over.transform.IsChildOf(t)) common = t;
            for (var t = old != null ? old.transform : null; t != null && t != common; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerExitHandler);
            p.pointerEnter = over;
            for (var t = over != null ? over.transform : null; t != null && t != common; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerEnterHandler);
        }

        static GameObject SelectableUnder(GameObject go)
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                var s = t.GetComponent<UI.Selectable>();
                if (s != null && s.isActiveAndEnabled) return t.gameObject;
            }
            return null;
        }
    }
}
