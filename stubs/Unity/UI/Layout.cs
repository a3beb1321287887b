// Stand-in for UnityEngine.UI.HorizontalLayoutGroup: lays its active children out left to right, top
// aligned, spacing apart, keeping their sizes (src sets the spacing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField] float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }

        protected virtual void LateUpdate()
        {
            float x = 0;
            foreach (Transform child in transform)
            {
                var rt = child as RectTransform;
                if (rt == null || !child.gameObject.activeSelf) continue;
                var size = rt.rect.size;
                rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, x, size.x);
                rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, size.y);
                x += size.x + m_Spacing;
            }
        }
    }
}
