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
            float height = ALROVOTools.StackFromTop(transform, ySpace, itemWidth);
            RectTransform content = (RectTransform)transform;
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemWidth);
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }
}
