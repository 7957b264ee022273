/*
 * Holds left and right sliders for a bar. Calling init, Clear or UpdateProgress has no effect on
 * either slider.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.Graph
{
    public class ThreeAxisGraphBar : MonoBehaviour
    {
        public Slider leftSlider;
        public Slider rightSlider;

        public void init(float min, float max, float current)
        {
        }
        
        public void Clear()
        {
        }

        public void UpdateProgress(float progress) {
        }
    }
}
