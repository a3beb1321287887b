// Stand-in for Optimized ScrollView Adapter's adapter base, OSA<TParams, TItemViewsHolder>
// (Com.TheFallenGames.OSA.Core), written from the callers in src/: a recycling scroll list of N items
// along one axis. Only the items in the viewport have views; they come from CreateViewsHolder under
// the content, are placed by item size and spacing, and are recycled (IsRecyclable, then
// UpdateViewsHolder) as the list scrolls. The user drags it (elastic past the edges, with inertia
// after); SmoothScrollTo animates it; a Snapper8 beside it centres an item after a drag.
using System;
using System.Collections.Generic;
using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Com.TheFallenGames.OSA.Core
{
    public abstract class OSA<TParams, TItemViewsHolder> : UIBehaviour, IOSA,
        IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
        where TParams : BaseParams, new()
        where TItemViewsHolder : BaseItemViewsHolder
    {
        const float Elasticity = 0.1f, DecelerationRate = 0.135f;

        [SerializeField] protected TParams _Params;

        readonly ItemsDescriptor items = new ItemsDescriptor();
        readonly List<TItemViewsHolder> visible = new List<TItemViewsHolder>();
        readonly List<TItemViewsHolder> pool = new List<TItemViewsHolder>();
        bool initialized, dragging, snapPending, animating;
        // The scroll position: how far the viewport's start edge is into the content.
        double scroll, prevScroll, dragStartScroll, animFrom, animTo;
        float velocity, animTime, animDuration;
        Vector2 dragStartPointer;
        Func<float, bool> animProgress;

        bool Vertical => _Params.Orientation == BaseParams.OrientationEnum.VERTICAL;
        double ViewportSize => _Params.Viewport.rect.size[Vertical ? 1 : 0];
        double MaxScroll => Math.Max(0, items.Total - ViewportSize);

        // Hooks src overrides; as in OSA, the list sets itself up in Start.
        protected virtual void Awake() { }
        protected virtual void Start() => Init();
        protected virtual void OnDestroy() { }

        void Init()
        {
            if (initialized) return;
            initialized = true;
            if (_Params == null) _Params = new TParams();
            _Params.InitIfNeeded(this);
        }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);
        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

        // Every item starts at DefaultItemSize; an override may set other sizes through itemsDesc.
        protected virtual void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc) { }

        protected virtual bool IsRecyclable(TItemViewsHolder potentiallyRecyclable, int indexOfItemThatWillBecomeVisible, double sizeOfItemThatWillBecomeVisible) => true;

        // Called when an insert or a remove shifts a view's index; the count only resets here (src
        // inserts and removes nothing), so this stays uncalled.
        protected virtual void OnItemIndexChangedDueInsertOrRemove(TItemViewsHolder shiftedViewsHolder, int oldIndex, bool wasInsert, int removeOrInsertIndex) { }

        public int GetItemsCount() => items.Count;

        // A reset: all items get their sizes afresh and every view is bound again (UpdateViewsHolder).
        // The position is kept, within the new content, or kept from the end if contentPanelEndEdgeStationary.
        public virtual void ChangeItemsCount(ItemCountChangeMode changeMode, int itemsCount, int indexIfInsertingOrRemoving = -1,
            bool contentPanelEndEdgeStationary = false, bool keepVelocity = false)
        {
            Init();
            double oldTotal = items.Total;
            items.Reset(itemsCount, _Params.DefaultItemSize, _Params.ContentSpacing);
            CollectItemsSizes(changeMode, itemsCount, indexIfInsertingOrRemoving, items);
            if (contentPanelEndEdgeStationary) scroll += items.Total - oldTotal;
            scroll = prevScroll = Math.Min(Math.Max(scroll, 0), MaxScroll);
            animating = false;
            if (!keepVelocity) velocity = 0;
            pool.AddRange(visible);
            visible.Clear();
            Layout();
        }

        // Scrolls so that the point of the item at normalizedPositionOfItemPivotToUse (0 its start edge,
        // 1 its end edge) comes to normalizedOffsetFromViewportStart of the viewport, within the content.
        // onProgress gets the progress each frame (1 at the end) and stops the animation by returning false.
        public void SmoothScrollTo(int itemIndex, float duration, float normalizedOffsetFromViewportStart = 0f,
            float normalizedPositionOfItemPivotToUse = 0f, Func<float, bool> onProgress = null, bool overrideCurrentScrollingAnimation = false)
        {
            Init();
            if (animating && !overrideCurrentScrollingAnimation || items.Count == 0) return;
            itemIndex = Mathf.Clamp(itemIndex, 0, items.Count - 1);
            double target = items.Start(itemIndex) + items.Size(itemIndex) * normalizedPositionOfItemPivotToUse
                - ViewportSize * normalizedOffsetFromViewportStart;
            animFrom = scroll;
            animTo = Math.Min(Math.Max(target, 0), MaxScroll);
            animTime = 0;
            animDuration = duration;
            animProgress = onProgress;
            animating = true;
            velocity = 0;
            if (duration <= 0)
            {
                StepAnimation(0);
                Layout();
            }
        }

        public double OverPull
        {
            get
            {
                if (!initialized || ViewportSize <= 0) return 0;
                return scroll < 0 ? -scroll / ViewportSize : scroll > MaxScroll ? (MaxScroll - scroll) / ViewportSize : 0;
            }
        }

        bool ToViewport(PointerEventData e, Vector2 screen, out Vector2 local)
            => RectTransformUtility.ScreenPointToLocalPointInRectangle(_Params.Viewport, screen, e.pressEventCamera, out local);

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = 0;

        // The content follows the pointer from where it was pressed.
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!initialized || !IsActive() || !ToViewport(eventData, eventData.pressPosition, out dragStartPointer)) return;
            dragging = true;
            animating = false;
            snapPending = false;
            dragStartScroll = scroll;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 local;
            if (!dragging || !ToViewport(eventData, eventData.position, out local)) return;
            var moved = local - dragStartPointer;
            double target = dragStartScroll + (Vertical ? moved.y : -moved.x);
            double size = ViewportSize, over = target < 0 ? target : target > MaxScroll ? target - MaxScroll : 0;
            // Past an edge the content follows less and less, as a rubber band.
            if (over != 0 && size > 0) target -= over - Math.Sign(over) * (1 - 1 / (Math.Abs(over) * 0.55 / size + 1)) * size;
            scroll = target;
            Layout();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (!dragging) return;
            dragging = false;
            snapPending = true;
        }

        void Update()
        {
            if (!initialized) return;
            float dt = Time.unscaledDeltaTime;
            if (dt > 0 && !dragging)
            {
                if (animating) StepAnimation(dt);
                else Coast(dt);
            }
            if (dragging && dt > 0) velocity = Mathf.Lerp(velocity, (float)((scroll - prevScroll) / dt), dt * 10);
            prevScroll = scroll;
            Layout();
        }

        void StepAnimation(float dt)
        {
            animTime += dt;
            float p = animDuration > 0 ? Mathf.Clamp01(animTime / animDuration) : 1f;
            scroll = animFrom + (animTo - animFrom) * p * p * (3 - 2 * p);
            var callback = animProgress;
            bool done = p >= 1f;
            if (done) animating = false;
            if (callback != null && !callback(p) && !done && animProgress == callback) animating = false;
        }

        // After a drag: back within the edges on a spring, else gliding on and slowing down; once slow
        // enough, a Snapper8 beside the list centres the item at the viewport's centre.
        void Coast(float dt)
        {
            double edge = Math.Min(Math.Max(scroll, 0), MaxScroll);
            if (edge != scroll)
            {
                float v = velocity;
                scroll = Mathf.SmoothDamp((float)scroll, (float)edge, ref v, Elasticity, float.PositiveInfinity, dt);
                velocity = Mathf.Abs(v) < 1 ? 0 : v;
                if (Math.Abs(scroll - edge) < 0.5) { scroll = edge; velocity = 0; }
            }
            else if (velocity != 0)
            {
                velocity *= Mathf.Pow(DecelerationRate, dt);
                if (Mathf.Abs(velocity) < 1) velocity = 0;
                scroll += velocity * dt;
            }
            if (!snapPending || scroll < 0 || scroll > MaxScroll || Mathf.Abs(velocity) >= Snapper8.SnapBelowSpeed) return;
            snapPending = false;
            var snapper = GetComponent<Snapper8>();
            if (!snapper || !snapper.enabled || items.Count == 0) return;
            int index = Math.Min(items.IndexAt(scroll + ViewportSize / 2), items.Count - 1);
            SmoothScrollTo(index, Snapper8.Duration, 0.5f, 0.5f, null, true);
            snapper.Raise(index);
        }

        // Gives a view to each item in the viewport (its edges included) and takes them from the rest:
        // a freed view goes to the pool, and an item that needs one takes the first recyclable one from
        // it or gets a new one. Unused pooled views are deactivated.
        void Layout()
        {
            var content = _Params.Content;
            float total = (float)items.Total;
            content.sizeDelta = Vertical ? new Vector2(0, total) : new Vector2(total, 0);
            content.anchoredPosition = Vertical ? new Vector2(0, (float)scroll) : new Vector2((float)-scroll, 0);

            int first = items.IndexAt(scroll), last = first - 1;
            double end = scroll + ViewportSize;
            while (last + 1 < items.Count && items.Start(last + 1) <= end) last++;
            for (int k = visible.Count - 1; k >= 0; k--)
                if (visible[k].ItemIndex < first || visible[k].ItemIndex > last)
                {
                    pool.Add(visible[k]);
                    visible.RemoveAt(k);
                }
            for (int i = first; i <= last; i++)
            {
                if (visible.Exists(v => v.ItemIndex == i)) continue;
                TItemViewsHolder vh;
                int k = pool.FindIndex(v => IsRecyclable(v, i, items.Size(i)));
                if (k >= 0)
                {
                    vh = pool[k];
                    pool.RemoveAt(k);
                }
                else
                {
                    BaseItemViewsHolder.parentForNew = content;
                    try { vh = CreateViewsHolder(i); }
                    finally { BaseItemViewsHolder.parentForNew = null; }
                }
                vh.ItemIndex = i;
                visible.Add(vh);
                Place(vh);
                if (vh.root) vh.root.gameObject.SetActive(true);
                UpdateViewsHolder(vh);
            }
            foreach (var vh in visible) Place(vh);
            foreach (var vh in pool)
                if (vh.root && vh.root.gameObject.activeSelf) vh.root.gameObject.SetActive(false);
        }

        // Along the axis at the item's place and size; across it, stretched over the content.
        void Place(TItemViewsHolder vh)
        {
            var rt = vh.root;
            if (!rt) return;
            if (rt.parent != _Params.Content) rt.SetParent(_Params.Content, false);
            float start = (float)items.Start(vh.ItemIndex), size = (float)items.Size(vh.ItemIndex);
            if (Vertical)
            {
                rt.anchorMin = new Vector2(0, 1);
                rt.anchorMax = Vector2.one;
                rt.sizeDelta = new Vector2(0, size);
                rt.anchoredPosition = new Vector2(0, -start - size * (1 - rt.pivot.y));
            }
            else
            {
                rt.anchorMin = Vector2.zero;
                rt.anchorMax = new Vector2(0, 1);
                rt.sizeDelta = new Vector2(size, 0);
                rt.anchoredPosition = new Vector2(start + size * rt.pivot.x, 0);
            }
        }
    }
}
