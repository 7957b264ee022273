/*
 * Debug IMGUI panel whose buttons call WebPlayerPlugin.Review or Compare with fixed swing ids.
 * Compare takes two ids joined by '&'.
 */
using zalroVex.UI.Pad;
using UnityEngine;

public class TestWeb : MonoBehaviour
{
	void OnGUI()
    {
            // 跳转页面
        if (GUILayout.Button("DownLoadTest_KinematicSequence"))
        {
            WebPlayerPlugin.Instance.Review("3cd2b1f4-f9be-4bf9-8ecf-4b5acda539e5");
        }

        if (GUILayout.Button("DownLoadTest_FullBody"))
        {
            WebPlayerPlugin.Instance.Review("0656a716-acd0-44f0-9106-1069d9e5bae9");
        }

        if (GUILayout.Button("CompareDownLoadTest_FullBody"))
        {
            // Splits on '&' into a player-1 id and a player-2 id.
            WebPlayerPlugin.Instance.Compare("0656a716-acd0-44f0-9106-1069d9e5bae9&c64e2f10-cfe7-463e-9577-01f0b8cc96e1");
        }

        if (GUILayout.Button("DownLoadTest_ErrorSwingID"))
        {
            WebPlayerPlugin.Instance.Review("485de6ae-1981-4d29-8a6f-4b5b312b0262");
        }

        if (GUILayout.Button("CompareDownLoadTest_ErrorSwingID"))
        {
            // Pairs an id with itself, so both players request the same swing.
            WebPlayerPlugin.Instance.Compare("485de6ae-1981-4d29-8a6f-4b5b312b0262&485de6ae-1981-4d29-8a6f-4b5b312b0262");
        }
    }
}
