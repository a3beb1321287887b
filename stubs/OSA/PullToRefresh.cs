// Stand-in for Optimized ScrollView Adapter's pull-to-refresh utility
// (Com.TheFallenGames.OSA.Util.PullToRefresh), written from the callers in src/.
using Com.TheFallenGames.OSA.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Com.TheFallenGames.OSA.Util.PullToRefresh
{
    // Beside an adapter: while the user drags, the gizmo among its children shows how far the list is
    // pulled past an edge; letting go of it pulled far enough past its start raises OnRefresh.
    public class PullToRefreshBehaviour : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        // The pull, as a fraction of the viewport's size, that refreshes (a power of 1).
        const double RefreshPull = 0.15;

        public UnityEvent OnRefresh = new UnityEvent();
        IOSA adapter;
        PullToRefreshGizmo gizmo;

        void Awake()
        {
            adapter = GetComponent<IOSA>();
            gizmo = GetComponentInChildren<PullToRefreshGizmo>(true);
            if (gizmo) gizmo.gameObject.SetActive(false);
        }

        double Power => adapter == null ? 0 : adapter.OverPull / RefreshPull;

        public void OnDrag(PointerEventData eventData)
        {
            if (gizmo) gizmo.OnPull(Power);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            double power = Power;
            if (gizmo) gizmo.OnPull(0);
            if (power >= 1) OnRefresh.Invoke();
        }
    }

    // Shows the pull: power is past the start edge (positive) or the end edge (negative), 1 being far
    // enough to refresh; it is shown while non-zero.
    public class PullToRefreshGizmo : MonoBehaviour
    {
        public virtual void OnPull(double power) => gameObject.SetActive(power != 0);
    }
}
