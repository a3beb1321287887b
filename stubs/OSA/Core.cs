// Stand-in for Optimized ScrollView Adapter's core types (Com.TheFallenGames.OSA.Core) other than the
// adapter itself, written from the callers in src/: the count-change mode, the adapter interface the
// helpers talk to, the items' sizes and the views holder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    // src only ever resets the count (through the data helpers), so that is the one mode here.
    public enum ItemCountChangeMode { RESET }

    public interface IOSA
    {
        void ChangeItemsCount(ItemCountChangeMode changeMode, int itemsCount, int indexIfInsertingOrRemoving = -1,
            bool contentPanelEndEdgeStationary = false, bool keepVelocity = false);
        // How far the content is pulled past its start edge (positive) or its end edge (negative), as a
        // fraction of the viewport's size.
        double OverPull { get; }
    }

    // The items' sizes along the scroll axis, and where each one starts in the content.
    public class ItemsDescriptor
    {
        readonly List<double> sizes = new List<double>();
        readonly List<double> starts = new List<double>();
        double spacing;
        int changingFrom = -1;

        internal int Count => sizes.Count;
        internal double Size(int i) => sizes[i];
        internal double Start(int i) => starts[i];
        internal double End(int i) => starts[i] + sizes[i];
        internal double Total => Count == 0 ? 0 : End(Count - 1);

        internal void Reset(int count, double size, double itemSpacing)
        {
            spacing = itemSpacing;
            sizes.Clear();
            for (int i = 0; i < count; i++) sizes.Add(size);
            Recompute(0);
        }

        public void BeginChangingItemsSizes(int indexOfFirstItemThatWillChangeSize)
            => changingFrom = Math.Max(0, indexOfFirstItemThatWillChangeSize);

        public double this[int itemIndex]
        {
            set
            {
                if (changingFrom < 0 || itemIndex < changingFrom)
                    throw new InvalidOperationException("Item sizes change between BeginChangingItemsSizes and EndChangingItemsSizes, from its index on");
                sizes[itemIndex] = value;
            }
        }

        public void EndChangingItemsSizes()
        {
            Recompute(changingFrom);
            changingFrom = -1;
        }

        void Recompute(int from)
        {
            from = Math.Min(from, starts.Count);
            starts.RemoveRange(from, starts.Count - from);
            for (int i = from; i < sizes.Count; i++) starts.Add(i == 0 ? 0 : End(i - 1) + spacing);
        }

        // The first item that ends after pos (Count if none does).
        internal int IndexAt(double pos)
        {
            int lo = 0, hi = Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (End(mid) > pos) hi = mid; else lo = mid + 1;
            }
            return lo;
        }
    }

    // One view: the root made from the item prefab, and the index of the item it shows now.
    public class BaseItemViewsHolder
    {
        // Where new roots go: the adapter's content while it calls CreateViewsHolder.
        internal static Transform parentForNew;

        public RectTransform root;
        public int ItemIndex { get; set; }

        public void Init(RectTransform rootPrefab, int itemIndex, bool activateRootGameObject = true, bool callCollectViews = true)
        {
            ItemIndex = itemIndex;
            root = UnityEngine.Object.Instantiate(rootPrefab, parentForNew, false);
            if (activateRootGameObject) root.gameObject.SetActive(true);
            if (callCollectViews) CollectViews();
        }

        // Subclasses find and keep their views under root here.
        public virtual void CollectViews() { }
    }
}
