using Client.Utils;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// One user in the user list: the name, the letter header of its group and the selection mark.
    /// The GameObject is named by the user's sort key, since the list orders items by name.
    /// </summary>
    public class UserItem : MonoBehaviour
    {
        public UserInfo info;
        public GameObject parentObject;
        public Text text1Label;
        public Text nameLabel;
        public GameObject selectedMark;

        public void init(GameObject parentObject, UserInfo info, string letter, bool showLetter)
        {
            this.parentObject = parentObject;
            this.info = info;
            gameObject.name = UsersUIUtils.GetUserSortKeyString(info);
            nameLabel.text = UsersUIUtils.getUserName(info);
            text1Label.text = letter;
            text1Label.gameObject.SetActive(showLetter);
        }

        public void itemSelect()
        {
            selectedMark.SetActive(true);
        }

        public void itemDeSelect()
        {
            selectedMark.SetActive(false);
        }

        /// <summary>
        /// Makes this user the one being edited; the list highlights it on the change event.
        /// </summary>
        public void OnClickItem()
        {
            MonoSingleton<UserContext>.Instance.EidtUser = info;
        }

        public void OnClickDelButton()
        {
            if (parentObject != null)
            {
                parentObject.SendMessage("OnClickDelUserButton", this.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
