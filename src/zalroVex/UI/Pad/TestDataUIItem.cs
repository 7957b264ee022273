using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// One row of the assessment history list: a user's tests of one day. Clicks are passed to
    /// parentObject by message name, with the row's GameObject as the argument.
    /// </summary>
    public class TestDataUIItem : MonoBehaviour
    {
        public TestSortTempObject data;
        public GameObject parentObject;
        public Image BackGroundUI;
        public GameObject lastOpenedHighLight;
        public Text userNameLabel;
        public Text dateLabel;

        public void init(TestSortTempObject value, GameObject parentObject)
        {
            data = value;
            this.parentObject = parentObject;
            userNameLabel.text = data.username;
            dateLabel.text = data.date;
            setLastOpenedHighLight(false);
        }

        public void setLastOpenedHighLight(bool isOn)
        {
            lastOpenedHighLight.SetActive(isOn);
        }

        public void OnClickItemButton()
        {
            SendToParent("OnClickTestDataItem");
        }

        public void OnClickDelButton()
        {
            SendToParent("OnClickDeleteTestDataButton");
        }

        private void SendToParent(string message)
        {
            if (parentObject != null)
            {
                parentObject.SendMessage(message, this.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
