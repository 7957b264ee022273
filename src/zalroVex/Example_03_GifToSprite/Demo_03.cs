/*
 * Draws an IMGUI button whose click restarts the assigned CaliAnim's idle-then-play sequence.
 */
using UnityEngine;
using zalroVex.UI.Pad;

namespace zalroVex.Example_03_GifToSprite
{
    public class Demo_03 : MonoBehaviour
    {
        public CaliAnim CaliAnim;
        private void OnGUI()
        {
            if (GUILayout.Button("============== 1 ==============="))
            {
                CaliAnim.StartPlay();
            }
        }
    }
}
