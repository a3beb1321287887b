// Stand-in for Optimized ScrollView Adapter's data helpers (Com.TheFallenGames.OSA.DataHelpers), written
// from the callers in src/: they keep an adapter's items and tell it when their count changes.
using System;
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;

namespace Com.TheFallenGames.OSA.DataHelpers
{
    // The items' models; after List is edited directly, NotifyListChangedExternally resets the adapter to it.
    public class SimpleDataHelper<T>
    {
        readonly IOSA adapter;

        public SimpleDataHelper(IOSA iAdapter) => adapter = iAdapter;

        public List<T> List { get; } = new List<T>();
        public int Count => List.Count;
        public T this[int index] => List[index];

        public void NotifyListChangedExternally() => adapter.ChangeItemsCount(ItemCountChangeMode.RESET, List.Count);
    }

    // A count of items whose models the creator would make on first use; src only resets the count and
    // reads no model, so none is made.
    public class LazyDataHelper<T>
    {
        readonly IOSA adapter;

        public LazyDataHelper(IOSA iAdapter, Func<int, T> newModelCreator) => adapter = iAdapter;

        public void ResetItems(int count) => adapter.ChangeItemsCount(ItemCountChangeMode.RESET, count);
    }
}
