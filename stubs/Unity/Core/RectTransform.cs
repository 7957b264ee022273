// Stand-in for UnityEngine.RectTransform and RectTransformUtility (Unity engine, not available here).
// Stores what Unity stores (anchors, pivot, sizeDelta, anchoredPosition); rect and localPosition follow from the parent's rect.
// Screen points map to canvas space as for a screen-space-overlay canvas (world units = screen pixels); cameras are ignored.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector3 m_AnchoredPosition = Vector3.zero;

        internal RectTransform()
        {
        }

        // Empty when the parent is not a RectTransform.
        Rect ParentRect
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                return p is null ? new Rect() : p.rect;
            }
        }

        // Where the anchors put the pivot in the parent's local space (before anchoredPosition).
        Vector3 AnchorReference
        {
            get
            {
                Rect r = ParentRect;
                float nx = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ny = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector3(r.x + nx * r.width, r.y + ny * r.height, 0f);
            }
        }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            RectTransform r = (RectTransform)src;
            m_AnchorMin = r.m_AnchorMin;
            m_AnchorMax = r.m_AnchorMax;
            m_Pivot = r.m_Pivot;
            m_SizeDelta = r.m_SizeDelta;
            m_AnchoredPosition = r.m_AnchoredPosition;
        }

        internal override Vector3 GetLocalPosition()
        {
            return AnchorReference + m_AnchoredPosition;
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = value - AnchorReference;
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * pr.width;
                float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * pr.height;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_AnchoredPosition.x, m_AnchoredPosition.y); }
            set { m_AnchoredPosition = new Vector3(value.x, value.y, m_AnchoredPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect;
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size - pr.width * (m_AnchorMax.x - m_AnchorMin.x);
            }
            else
            {
                m_SizeDelta.y = size - pr.height * (m_AnchorMax.y - m_AnchorMin.y);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                m_AnchorMin.x = m_AnchorMax.x = anchor;
                m_SizeDelta.x = size;
                m_AnchoredPosition.x = end ? -inset - size * (1f - m_Pivot.x) : inset + size * m_Pivot.x;
            }
            else
            {
                m_AnchorMin.y = m_AnchorMax.y = anchor;
                m_SizeDelta.y = size;
                m_AnchoredPosition.y = end ? -inset - size * (1f - m_Pivot.y) : inset + size * m_Pivot.y;
            }
        }

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // Unity logs an error and returns when the array is null or has fewer than four
            // elements; this stub makes no such check, so a short or null array throws here
            // instead.
            Rect r = rect;
            Matrix4x4 m = localToWorldMatrix;
            fourCornersArray[0] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin, 0f));
        }
    }

    public static class RectTransformUtility
    {
        // The screen point's ray (along +z) meets the rect's plane; the hit is given in the rect's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(Vector3.forward, normal);
            if (Mathf.Abs(denom) < 1e-6f)
            {
                return false;
            }
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            float t = Vector3.Dot(rect.position - origin, normal) / denom;
            Vector3 local = rect.InverseTransformPoint(origin + Vector3.forward * t);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }
}
