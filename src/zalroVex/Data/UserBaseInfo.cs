/*
 * Holds a user's profile and converts it to and from a JSON dictionary, with a nested SyncVersion
 * serialized under its own key. The parameterless constructor creates an empty SyncVersion because
 * Serialize calls syncVersion.Serialize unconditionally; the JSON constructor leaves that to
 * Deserialize. Field initializers run before either constructor, so any field Deserialize does not
 * reach keeps its default.
 */
using System;
using System.Collections.Generic;
using Client.Language;
using Client.MiniJson.Extension;

namespace zalroVex.Data
{
    /// <summary>
    /// Identity and playing style of a user. The email is the user's id. The handedness flags are
    /// true for a right-handed player, whose left limbs lead.
    /// </summary>
    [Serializable]
    public class UserBaseInfo : Json_BasicInfo
    {
        public string email = string.Empty;
        public string firstName = string.Empty;
        public string lastName = string.Empty;
        public string coachID = string.Empty;
        public UserType userType = UserType.Student;
        public GenderEnum gender = GenderEnum.Male;
        public bool grasp_ClubeStyle = true;
        public bool hitter_Handedness = true;
        public bool pitcher_Handedness = true;
        /// <summary>
        /// These four ints are stored and restored as they are, with no range check here.
        /// </summary>
        public int userAgeEnum;
        public int userHeightEnum;
        public int userWeightEnum;
        public int userHDCPEnum;
        public SyncVersion syncVersion;

        public UserBaseInfo()
        {
            syncVersion = new SyncVersion();
        }

        public UserBaseInfo(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        /// <summary>
        /// The name the user list groups and sorts by.
        /// </summary>
        public string UserSimpleName_FirstName
        {
            // Never returns null, even if firstName is set to null directly.
            get { return firstName ?? string.Empty; }
        }

        /// <summary>
        /// "First Last" in English, "Last First" in Chinese and Japanese.
        /// </summary>
        public string getCurrentLanguageShowName()
        {
            // Any language other than English gives last-name-first order, and with no
            // LocalLanguage instance the English order is used. Trim drops the joining space when
            // one part is empty; for example, firstName Ann with an empty lastName gives Ann.
            if (LocalLanguage.instance != null && LocalLanguage.instance.CurrentLanguage != EnumLanguage.English)
            {
                return string.Format("{0} {1}", lastName, firstName).Trim();
            }
            return string.Format("{0} {1}", firstName, lastName).Trim();
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.SetString("email", email);
            dic.SetString("firstName", firstName);
            dic.SetString("lastName", lastName);
            dic.SetString("coachID", coachID);
            // Enums are stored as their int values, so reordering UserType or GenderEnum changes
            // the meaning of stored data.
            dic.SetInteger("userType", (int)userType);
            dic.SetInteger("gender", (int)gender);
            dic.SetBoolean("grasp_ClubeStyle", grasp_ClubeStyle);
            dic.SetBoolean("hitter_Handedness", hitter_Handedness);
            dic.SetBoolean("pitcher_Handedness", pitcher_Handedness);
            dic.SetInteger("userAgeEnum", userAgeEnum);
            dic.SetInteger("userHeightEnum", userHeightEnum);
            dic.SetInteger("userWeightEnum", userWeightEnum);
            dic.SetInteger("userHDCPEnum", userHDCPEnum);
            dic.Set("syncVersion", syncVersion.Serialize(vercode));
            return dic;
        }

        /// <summary>
        /// syncVersion is always rebuilt, empty when the json has none.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            // A null dictionary stops here, after syncVersion is set, so every other field keeps
            // its current value.
            if (json == null) return;
            // Strings are coalesced to empty, so the name fields are never null after loading.
            email = json.GetString("email") ?? string.Empty;
            firstName = json.GetString("firstName") ?? string.Empty;
            lastName = json.GetString("lastName") ?? string.Empty;
            coachID = json.GetString("coachID") ?? string.Empty;
            // The ints are cast to the enums without a range check, so an unknown number is kept
            // as an unnamed enum value.
            userType = (UserType)json.GetInteger("userType");
            gender = (GenderEnum)json.GetInteger("gender");
            grasp_ClubeStyle = json.GetBoolean("grasp_ClubeStyle");
            hitter_Handedness = json.GetBoolean("hitter_Handedness");
            pitcher_Handedness = json.GetBoolean("pitcher_Handedness");
            userAgeEnum = json.GetInteger("userAgeEnum");
            userHeightEnum = json.GetInteger("userHeightEnum");
            userWeightEnum = json.GetInteger("userWeightEnum");
            userHDCPEnum = json.GetInteger("userHDCPEnum");
        }
    }
}
