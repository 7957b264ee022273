using UnityEngine;

namespace ALROVO
{
    public static class ALROVOTools
    {
        /// <summary>
        /// The world-space box around the rect's four corners.
        /// </summary>
        public static Bounds getWorldBounds(RectTransform rectTransform)
        {
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            Bounds bounds = new Bounds(corners[0], Vector3.zero);
            for (int i = 1; i < corners.Length; i++)
            {
                bounds.Encapsulate(corners[i]);
            }
            return bounds;
        }

        /// <summary>
        /// Stacks the active children of parent from the top, each keeping its height, space apart;
        /// a width of 0 or more is also given to each of them. Returns the height they take.
        /// </summary>
        public static float StackFromTop(Transform parent, float space, float width = -1)
        {
            float y = 0;
            int count = 0;
            foreach (Transform child in parent)
            {
                RectTransform rect = child as RectTransform;
                if (rect == null || !child.gameObject.activeSelf)
                {
                    continue;
                }
                if (count > 0)
                {
                    y += space;
                }
                float height = rect.rect.height;
                if (width >= 0)
                {
                    rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, width);
                }
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, y, height);
                y += height;
                count++;
            }
            return y;
        }
    }
}
