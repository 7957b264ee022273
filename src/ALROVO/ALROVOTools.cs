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
    }
}
