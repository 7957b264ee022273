using UnityEngine;

namespace ALROVO
{
    /// <summary>
    /// Places the active children in a grid filled row by row from the top left: col cells of
    /// itemWidth x itemHeight per row, xSpace/ySpace apart, at most row rows (0 = no limit).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class EHorizontalLayout : MonoBehaviour
    {
        public int row = 1;
        public int col = 1;
        public float itemWidth = 100;
        public float itemHeight = 30;
        public float xSpace = 0;
        public float ySpace = 0;

        public void ResetLayoutParams(int row, int col, float itemWidth, float itemHeight, float xSpace, float ySpace)
        {
            this.row = row;
            this.col = col;
            this.itemWidth = itemWidth;
            this.itemHeight = itemHeight;
            this.xSpace = xSpace;
            this.ySpace = ySpace;
            ResetLayout();
        }

        public void ResetLayout()
        {
            int columns = Mathf.Max(1, col);
            int index = 0;
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (rect == null || !child.gameObject.activeSelf)
                {
                    continue;
                }
                if (row > 0 && index >= row * columns)
                {
                    break;
                }
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, (index % columns) * (itemWidth + xSpace), itemWidth);
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, (index / columns) * (itemHeight + ySpace), itemHeight);
                index++;
            }
        }
    }
}
