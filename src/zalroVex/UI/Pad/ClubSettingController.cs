/*
 * Sets up the club selection window. The toggle for the current club is switched on. Clicking a
 * toggle parses the club number from its name, stores it as the current user's club and broadcasts
 * M_UI_EVT_CURRENT_APPLAYCLUB_CHANGED.
 */
using UnityEngine;
using UnityEngine.UI;

using Client.Skin;
using Client.Utils;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    public class ClubSettingController : MonoBehaviour
    {
        public Toggle Woodtg;

        public Transform woodOptions;
       
        public ToggleGroup parentGroup;
        public ToggleGroup childrenGroup;

        public const string M_UI_EVT_CURRENT_APPLAYCLUB_CHANGED = "m_ui_evt_currentApplyClub_changed";
        // Use this for initialization

        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Each child of woodOptions must carry a Toggle whose name starts with its club digit. The
        /// one matching the bag's current club is turned on, and all of them get the child group, a
        /// fixed blue check colour and a skin colour key on their Label child.
        /// </summary>
        void Initialize()
        {
            Woodtg.group = parentGroup;


            int clubNum = Singleton<DataManager>.Instance.CurrentApplyUser.bagInfo.GetCurrentClubNum();

            Color c = new Color(0f, 81f / 255f, 166f / 255f);
            foreach (Transform t in woodOptions)
            {
                Toggle toggle = t.GetComponent<Toggle>();


                if (int.Parse(toggle.gameObject.name.Substring(0, 1)) == clubNum)
                {
                    toggle.isOn = true;
                }

                toggle.group = childrenGroup;
                toggle.graphic.color = c;
                toggle.gameObject.transform.Find("Label").gameObject.AddComponent<UISkinColor>().key = "Common.PopWndUI.PlainTxt";
            }
        }

        public void CloseClubSetting()
        {
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTCLUB, SHOW_EFFECT.ZOOM, true);

        }

        // 点击Toggle的操作函数(来自触发器)
        public void toggleChange(GameObject go)
        {
            string trans = go.transform.parent.name;
            if (trans.Equals("Woods"))
            {
                // Choosing any wood also switches on the Wood tab toggle in the parent group.
                Woodtg.isOn = true;
            }


            // 解析当前点击的Toggle对应的杆头是多少号杆
            int clubNum = -1;
            // Wood toggles have a one-digit name prefix and the others two digits, so "3…" gives 3
            // and "10…" gives 10. A non-numeric prefix makes int.Parse throw.
            if (trans.Equals("Woods"))
            {
                clubNum = int.Parse(go.name.Substring(0, 1));
            }
            else
            {
                clubNum = int.Parse(go.name.Substring(0, 2));
            }

            // Only positive numbers change the club and send the event.
            if (clubNum > 0)
            {
                Singleton<DataManager>.Instance.CurrentApplyUser.bagInfo.setCurrentClubByClubNum(clubNum);
                string clubName = Singleton<DataManager>.Instance.CurrentApplyUser.bagInfo.GetCurrentClubName();

                Messenger.Broadcast(M_UI_EVT_CURRENT_APPLAYCLUB_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }
}
