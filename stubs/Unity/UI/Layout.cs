// Stand-in for UnityEngine.UI layout components (Unity engine, not available here): settings only, children are not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment = TextAnchor.UpperLeft;
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Unity also defines FixedColumnCount (1), which this stub omits.
        /// </summary>
        public enum Constraint
        {
            Flexible = 0,
            FixedRowCount = 2
        }

        private int m_ConstraintCount = 2;

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Constraint constraint = Constraint.Flexible;

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>
        /// Unity also defines MinSize (1), which this stub omits.
        /// </summary>
        public enum FitMode
        {
            Unconstrained = 0,
            PreferredSize = 2
        }

        public FitMode horizontalFit = FitMode.Unconstrained;
    }
}
