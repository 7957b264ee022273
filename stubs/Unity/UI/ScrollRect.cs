// Stand-in for UnityEngine.UI.ScrollRect (Unity engine, not available here): the scroll position is plain state,
// passed on to the vertical scrollbar when there is one.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Scrollbar verticalScrollbar;

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set
            {
                m_NormalizedPosition.y = value;
                if (verticalScrollbar != null)
                    verticalScrollbar.value = value;
            }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(m_NormalizedPosition.x, verticalNormalizedPosition); }
            set
            {
                m_NormalizedPosition.x = value.x;
                verticalNormalizedPosition = value.y;
            }
        }
    }
}
