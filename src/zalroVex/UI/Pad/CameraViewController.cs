using Client.Utils;
using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// View buttons of the left bar: puts the camera back to the face-on or the down-the-line view.
    /// </summary>
    public class CameraViewController : MonoBehaviour
    {
        public void ResetView()
        {
            MonoSingleton<CameraMag>.Instance.FronView();
        }

        public void ResetViewDownLine()
        {
            MonoSingleton<CameraMag>.Instance.DTLView();
        }
    }
}
