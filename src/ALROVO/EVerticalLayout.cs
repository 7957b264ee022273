using UnityEngine;

namespace ALROVO
{
    /// <summary>
    /// Stacks the active children from the top, each keeping its height, space apart, and sizes
    /// this rect to hold them all.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class EVerticalLayout : MonoBehaviour
    {
        public float space = 0;

        public void RestLayout()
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
                    y += space;
                }
                float height = rect.rect.height;
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, y, height);
                y += height;
                count++;
            }
            ((RectTransform)transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y);
        }
    }
}
