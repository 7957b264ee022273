using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Lays the active children out in one row, cellWidth apart in sibling order, on the first
    /// Update after repositionNow is set.
    /// </summary>
    public class UIGrid : MonoBehaviour
    {
        public float cellWidth = 200f;
        public bool repositionNow;

        void Update()
        {
            if (repositionNow)
            {
                repositionNow = false;
                Reposition();
            }
        }

        public void Reposition()
        {
            int x = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                child.localPosition = new Vector3(cellWidth * x, 0f, child.localPosition.z);
                x++;
            }
        }
    }
}
