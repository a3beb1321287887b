// Stand-in for UnityEngine.RectTransform: anchors, pivot and size, with the rect and local position
// that follow from the parent's rect as Unity computes them.
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 anchorMinField = new Vector2(0.5f, 0.5f), anchorMaxField = new Vector2(0.5f, 0.5f);
        Vector2 anchoredPos, sizeDeltaField = new Vector2(100, 100), pivotField = new Vector2(0.5f, 0.5f);
        float z;

        internal RectTransform() { }

        public Vector2 anchorMin { get => anchorMinField; set => anchorMinField = value; }
        public Vector2 anchorMax { get => anchorMaxField; set => anchorMaxField = value; }
        public Vector2 anchoredPosition { get => anchoredPos; set => anchoredPos = value; }
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPos.x, anchoredPos.y, z); set { anchoredPos = value; z = value.z; } }
        public Vector2 sizeDelta { get => sizeDeltaField; set => sizeDeltaField = value; }
        public Vector2 pivot { get => pivotField; set => pivotField = value; }

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        public Rect rect
        {
            get
            {
                var ps = ParentRect.size;
                var size = Vector2.Scale(ps, anchorMaxField - anchorMinField) + sizeDeltaField;
                return new Rect(-pivotField.x * size.x, -pivotField.y * size.y, size.x, size.y);
            }
        }

        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = anchorMinField + Vector2.Scale(anchorMaxField - anchorMinField, pivotField);
                return new Vector2(pr.xMin, pr.yMin) + Vector2.Scale(pr.size, a);
            }
        }

        public override Vector3 localPosition
        {
            get { var p = AnchorReference + anchoredPos; return new Vector3(p.x, p.y, z); }
            set { anchoredPos = (Vector2)value - AnchorReference; z = value.z; hasChanged = true; }
        }

        public Vector2 offsetMin
        {
            get => anchoredPos - Vector2.Scale(sizeDeltaField, pivotField);
            set
            {
                var d = value - offsetMin;
                sizeDeltaField -= d;
                anchoredPos += Vector2.Scale(d, Vector2.one - pivotField);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPos + Vector2.Scale(sizeDeltaField, Vector2.one - pivotField);
            set
            {
                var d = value - offsetMax;
                sizeDeltaField += d;
                anchoredPos += Vector2.Scale(d, pivotField);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var s = sizeDeltaField;
            s[i] = size - ParentRect.size[i] * (anchorMaxField[i] - anchorMinField[i]);
            sizeDeltaField = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool fromMax = edge == Edge.Top || edge == Edge.Right;
            var aMin = anchorMinField; var aMax = anchorMaxField; var s = sizeDeltaField; var p = anchoredPos;
            aMin[i] = aMax[i] = fromMax ? 1 : 0;
            s[i] = size;
            p[i] = fromMax ? -inset - size * (1 - pivotField[i]) : inset + size * pivotField[i];
            anchorMinField = aMin; anchorMaxField = aMax; sizeDeltaField = s; anchoredPos = p;
        }

        /// <summary>
        /// Unity logs an error and returns when the array is null or has fewer than four elements,
        /// but this stub indexes the array directly and throws; GetWorldCorners fills its array
        /// through here, so it behaves the same way.
        /// </summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin);
            corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax);
            corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            var m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) corners[i] = m.MultiplyPoint3x4(corners[i]);
        }

        internal void CopyRectFrom(RectTransform s)
        {
            anchorMinField = s.anchorMinField; anchorMaxField = s.anchorMaxField;
            anchoredPos = s.anchoredPos; sizeDeltaField = s.sizeDeltaField; pivotField = s.pivotField; z = s.z;
        }
    }
}
