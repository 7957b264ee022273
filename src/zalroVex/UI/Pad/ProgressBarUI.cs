using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Busy window shown while a long job runs; its opener closes it.
    /// </summary>
    public class ProgressBarUI : MonoBehaviour
    {
    }
}
