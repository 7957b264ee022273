/*
 * One saved test entry in a list. init stores the record and parent object and fills the labels,
 * and the play and delete buttons report this GameObject to the parent through SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
using zalroVex;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    public class TestHistoryUIItem : MonoBehaviour
    {
        public TestConfigData data;

        public Text userNameLabel;

        public Text dateLabel;

        public Text timeLabel;

        public GameObject parentObject;

        public Image BackGroundUI;

        public void OnClickPlayButton()
        {
            if (parentObject != null)
            {
                // DontRequireReceiver means no error is raised if the parent has no method with
                // this name.
                parentObject.SendMessage("OnClickTestDataItem", this.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void OnClickDelButton()
        {
            if (parentObject != null)
            {
                parentObject.SendMessage("OnClickDeleteButton", this.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void init(TestConfigData value, GameObject parentObject)
        {
            data = value;
            this.parentObject = parentObject;
            // The d format gives the current culture's short date, and the time label is left
            // blank.
            dateLabel.text = string.Format("{0:d}", data.time);
            timeLabel.text = string.Empty;
            // First and last name joined with one space. A missing userInfo or userBaseInfo throws
            // here.
            userNameLabel.text = data.userInfo.userBaseInfo.firstName + " " + data.userInfo.userBaseInfo.lastName;
        }
    }
}
