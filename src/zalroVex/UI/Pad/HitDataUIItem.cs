/*
 * Fills one history row from a HitConfigData and relays the row's button and toggle events to a
 * parent object. init must run first, because the labels, the sort-key properties and SendToParent
 * all read the data and parent it stores. Each event sends a named message to the parent with this
 * row's GameObject, so the parent learns which row was used. With no parent set, clicks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// One swing row of the history list. Clicks are passed to parentObject by message name, with
    /// the row's GameObject as the argument. The get*Str names are sort keys: the list orders rows
    /// by GameObject name.
    /// </summary>
    public class HitDataUIItem : MonoBehaviour
    {
        public HitConfigData data;
        public GameObject parentObject;
        public Toggle selectToggle;
        public Image BackGroundUI;
        public GameObject lastOpenedHighLight;
        public Text playerNameLabel;
        public Text dateLabel;
        public Text clubLabel;
        public Text titleLabel;

        public string getTimeStr
        {
            // The format is fixed-width, year-first and 24-hour, so comparing two such strings
            // character by character orders them by time.
            get { return data.time.ToString("yyyy-MM-dd HH:mm:ss"); }
        }

        public string getPalyerNameStr
        {
            // The time follows the user's key, so rows of one user are ordered by time among
            // themselves.
            get { return UsersUIUtils.GetUserSortKeyString(data.userInfo) + "_" + getTimeStr; }
        }

        public string getClubStr
        {
            // With no user or bag the club name is empty, so the key is "_" plus the time and such
            // rows sort by time alone.
            get { return getClubName() + "_" + getTimeStr; }
        }

        public void init(HitConfigData value, GameObject parentObject)
        {
            data = value;
            this.parentObject = parentObject;
            playerNameLabel.text = UsersUIUtils.getUserName(data);
            // "{0:g}" is the current culture's short date and time, unlike the fixed sort format.
            dateLabel.text = string.Format("{0:g}", data.time);
            clubLabel.text = getClubName();
            titleLabel.text = data.swingDescTitle;
            // Resets reused rows. Setting isOn fires the Toggle's onValueChanged when the value
            // changes, so any listener on it runs here too.
            selectToggle.isOn = false;
            setLastOpenedHighLight(false);
        }

        public void setLastOpenedHighLight(bool isOn)
        {
            lastOpenedHighLight.SetActive(isOn);
        }

        public void OnClickItemButton()
        {
            SendToParent("OnClickHitDataItem");
        }

        public void OnSelectToggleChange(bool isOn)
        {
            // isOn is not passed on, so the parent gets only the row's GameObject and must read
            // selectToggle itself.
            SendToParent("OnClickSelectToggle");
        }

        public void OnClickDelButton()
        {
            SendToParent("OnClickDeleteButton");
        }

        private string getClubName()
        {
            if (data.userInfo == null || data.userInfo.bagInfo == null)
            {
                return string.Empty;
            }
            return data.userInfo.bagInfo.GetCurrentClubName();
        }

        private void SendToParent(string message)
        {
            if (parentObject != null)
            {
                // With DontRequireReceiver, a parent that has no method of that name is not an
                // error.
                parentObject.SendMessage(message, this.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
