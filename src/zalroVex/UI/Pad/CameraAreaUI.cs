using System.Collections;
using Client.Utils;
using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Centre of the main window: the camera areas with the body-line labels of each person, the
    /// key-point edit bar and the club transparency control.
    /// </summary>
    public class CameraAreaUI : MonoBehaviour
    {
        public GameObject CameraArea_01;
        public GameObject CameraArea_02;
        public KeyPointEditUI keyPointEditUI;
        public ClubTransparencySettingUI clubTransparencyUI;

        /// <summary>
        /// The second person's area is shown only on the compare page.
        /// </summary>
        public void RefreshUI()
        {
            CameraArea_01.SetActive(true);
            CameraArea_02.SetActive(MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare);
            refreshBodyLineText();
        }

        public void RefreshClubTransty(bool isShow)
        {
            clubTransparencyUI.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// Turns each label canvas off for one frame so it rebuilds with the new data.
        /// </summary>
        public void refreshBodyLineText()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(RefreshBodyLineCanvas());
            }
        }

        IEnumerator RefreshBodyLineCanvas()
        {
            BodyLineUI[] lines = GetComponentsInChildren<BodyLineUI>();
            foreach (BodyLineUI line in lines)
            {
                Canvas canvas = line.GetComponent<Canvas>();
                if (canvas != null)
                {
                    canvas.enabled = false;
                }
            }
            yield return null;
            foreach (BodyLineUI line in lines)
            {
                Canvas canvas = line != null ? line.GetComponent<Canvas>() : null;
                if (canvas != null)
                {
                    canvas.enabled = true;
                }
            }
        }
    }
}
