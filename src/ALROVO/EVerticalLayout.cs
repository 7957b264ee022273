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
            ((RectTransform)transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ALROVOTools.StackFromTop(transform, space));
        }
    }
}
