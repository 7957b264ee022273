/*
 * Draws a red label with the playback frame index of the first entry in PeopleMag.G_PeopleList,
 * redrawn on every OnGUI call at a fixed screen rectangle.
 */
using Client.Utils;

using UnityEngine;

namespace zalroVex
{
    public class DebugStatePoint : MonoSingleton<DebugStatePoint>
    {
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnGUI()
        {
            People _Playperson = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0];
            if (_Playperson != null)
            {
                GUI.color = Color.red;
                GUI.Label(new Rect(300, 200, 300, 100), "CurrentFrame:" + _Playperson.PlayCurrentIndex.ToString());
            }

        }
    }
}
