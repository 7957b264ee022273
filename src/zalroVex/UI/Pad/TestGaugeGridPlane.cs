/*
 * Sets up the gauge grid background: both side planes start hidden, and ShowGrid activates as many
 * line objects as rows are shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class TestGaugeGridPlane : MonoBehaviour 
    {
        public Image leftPlane;
        public Image rightPlane;
        public bool isCompare = false; 
        public GameObject[] lineObjects;
        /// <summary>
        /// Rows per person; ShowGrid doubles it in compare mode.
        /// </summary>
        public int showCount = 3;
        public int planeHeight = 335;
        void Start()
        {
            leftPlane.gameObject.SetActive(false);
            rightPlane.gameObject.SetActive(false);
        }

        /// <summary>
        /// Compare mode switches to the taller height and doubles the rows, so count 3 in compare
        /// mode activates the first 6 line objects. Lines past the count are hidden, and a count
        /// above the array length shows all of them.
        /// </summary>
        public void ShowGrid(int count, bool isCompare)
        {
            this.showCount = count;
            this.isCompare = isCompare;
            if (this.isCompare)
            {
                this.planeHeight = 687;
            }
            else
            {
                this.planeHeight = 335;               
            }
            if (this.isCompare)
                this.showCount *= 2;
            for (int i = 0; i < lineObjects.Length; i++)
            {
                if (i < this.showCount)
                {
                    lineObjects[i].gameObject.SetActive(true);
                }
                else
                {
                    lineObjects[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
