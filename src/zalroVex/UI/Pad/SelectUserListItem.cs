/*
 * A single row of the user picker, also used as its header. setContent writes the name and email
 * labels. The Email getter reads the email back from its label, so the controller identifies the
 * clicked user through the displayed text.
 */
using UnityEngine;
using zalroVex.Data;
using UnityEngine.UI;
using Client.Skin;
namespace zalroVex.UI.Pad
{
    public class SelectUserListItem : MonoBehaviour
    {
        public string Email
        {
            get
            {
                return emailLabel.text;
            }
        }

        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Text emailLabel;

        [SerializeField]
        private Text heightLabel;
        [SerializeField]
        private GameObject line;

        public void SetHighLight()
        {
            nameLabel.gameObject.GetComponent<UISkinColor>().enabled = false;
            nameLabel.GetComponent<Graphic>().color = new Color(0f, 81f/255f, 166/255f);
        }

        public void setContent(UserInfo userinfo,bool isList = false,bool isCurrentUser = false)
        {
            // The divider is hidden only on the plain header, that is, when both flags are false.
            if (!isList && !isCurrentUser)
            {
                line.SetActive(false);
            }
            else
            {
                line.SetActive(true);
            }
            // Disabled by default. Only list rows re-enable the button further down.
            this.gameObject.GetComponent<Button>().interactable = false;
            nameLabel.text = userinfo.userBaseInfo.firstName + " " +  userinfo.userBaseInfo.lastName;
            // Demo and coach accounts show a fixed placeholder instead of their name.
            if (userinfo.userBaseInfo.userType == UserType.Demo || userinfo.userBaseInfo.userType == UserType.Coach)
            {
                nameLabel.text = "No Player";
            }
            emailLabel.text = userinfo.userBaseInfo.email;
            if (isList)
            {
                if(isCurrentUser)
                {
                    // Uses the same colour as SetHighLight. The skin colour is disabled first so
                    // it does not override this colour.
                    nameLabel.gameObject.GetComponent<UISkinColor>().enabled = false;
                    nameLabel.GetComponent<Graphic>().color = new Color(0f, 81f / 255f, 166 / 255f);
                }
                emailLabel.GetComponent<Graphic>().color = Color.white;
                heightLabel.GetComponent<Graphic>().color = Color.white;
                this.gameObject.GetComponent<Button>().interactable = true;
                string sortKey = UsersUIUtils.GetUserSortKeyString(userinfo);
                // The row's name becomes its sort key, which ReSortPlayerList compares.
                gameObject.name = sortKey;
            }

        }

        /// <summary>
        /// Sums the six body segment lengths. For example, 0.2, 0.1, 0.6, 0.45, 0.45 and 0.03 give
        /// 1.83.
        /// </summary>
        public float getHeight(UserInfo userinfo)
        {
            return userinfo.bodyInfo.head + userinfo.bodyInfo.neck + userinfo.bodyInfo.body + userinfo.bodyInfo.upperLeg + userinfo.bodyInfo.lowerLeg + userinfo.bodyInfo.heelHeight;
        }
	
	}
}
