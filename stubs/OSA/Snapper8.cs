// Stand-in for Optimized ScrollView Adapter's Snapper8, written from the caller in src/
// (OSA_Page_Simple). It sits in the GridView namespace, the only OSA namespace that file imports
// that could hold it.
using System;
using UnityEngine;

namespace Com.TheFallenGames.OSA.CustomAdapters.GridView
{
    // Beside an adapter: once a dragged list slows below SnapBelowSpeed (units a second), the adapter
    // centres the item at the viewport's centre, and SnappingIndex reports that item.
    public class Snapper8 : MonoBehaviour
    {
        internal const float SnapBelowSpeed = 300f, Duration = 0.2f;

        public event Action<int> SnappingIndex;

        internal void Raise(int itemIndex) => SnappingIndex?.Invoke(itemIndex);
    }
}
