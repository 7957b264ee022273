using UnityEngine;

namespace ALROVO
{
    /// <summary>
    /// Content of a scroll view: lists the active children from the top, each itemWidth wide
    /// and keeping its height, ySpace apart, and sizes the content to hold them.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class EScrollViewContent : MonoBehaviour
    {
        public void ResetContentLayout(float itemWidth, float ySpace)
        {
            float y = 0;
            int count = 0;
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (rect == null || !child.gameObject.activeSelf)
                {
                    continue;
                }
                if (count > 0)
                {
                    y += ySpace;
                }
                float height = rect.rect.height;
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, itemWidth);
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, y, height);
                y += height;
                count++;
            }
            RectTransform content = (RectTransform)transform;
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemWidth);
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y);
        }
    }
}
