using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;
using System;
using zalroVex.UI.Pad;
using Client.Utils;
using Client.Skin;

namespace zalroVex.UI.Pad
{
/// <summary>
/// Serializable lets Unity store this plain class inside a component field, so its references can
/// be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class BaseInfoUI
{
    public Text BaseInfoTitle = null;
    public InputField LastNameIpt = null;
    public InputField FirstNameIpt = null;
    public InputField EmailNameIpt = null;
    public Text LastnameTxt = null;
    public Text FirstNameTxt = null;
    public Text EmailNameTxt = null;
    public GameObject ModeTog;
    public GameObject UnitTog;
    public GameObject SunshineGa;
    public GameObject ModelTog;
    public Toggle MetricTog;
    public Toggle ImperialTog;
    public Toggle BaseballTog;
    public Toggle SoftballTog;
    public Toggle SunshineTog;
    public Toggle NormalColorTog;
    public Toggle FullBodyTog;
    public Toggle UpperBodyTog;
    public Toggle KinematicSequenceTog;
    public Toggle ZendevelTog;
    public Toggle ZendevelTogNo;

    /// <summary>
    /// Each ToggleGroup holds the choices for one Zendevel category, so one toggle per category
    /// stays on.
    /// </summary>
    public ToggleGroup BioPelvicPivotAxisTogg;
    public ToggleGroup BioTrailActionTogg;
    public ToggleGroup BioPosturalReleaseTogg;
    public ToggleGroup BioLeverDeliveryActionTogg;
    public ToggleGroup BioDownswingPlaneTogg;
    public ToggleGroup BioHipDifferentialTogg;
    public GameObject ZendevelDynamicsCertified;
}

[System.Serializable]
public class PersonalInfoUI
{
    public Toggle genderMaleTog;
    public Toggle genderFemalTog;

    public Toggle hitterHandRightTog;
    public Toggle hitterHandLeftTog;

    public Toggle pitcherHandRightTog;
    public Toggle pitcherHandLeftTog;

    public GameObject agelist;
    public GameObject weightList;
    public GameObject HeightList;
    public GameObject HDCPList;
}
[System.Serializable]
public class ZendevelUI
{
    public Toggle PelvicPivotAxisTog;
}
/// <summary>
/// Profile editor of the user page (UserController.EditInfoUI). It shows UserContext.EidtUser, or
/// empty entries for a new athlete while that is null, and saves the entries into it. The display
/// toggles (units, sport, skin, body model) are the application's settings, kept in PlayerPrefs
/// where the start, the graphs and the user list read them.
/// </summary>
public class UserInfoEditorVB : MonoBehaviour
{
    // Prompt table rows for an entry the user record cannot do without.
    public const int PROMPT_NAME_EMPTY = 5001;
    public const int PROMPT_EMAIL_EMPTY = 5002;

    public BaseInfoUI baseInfoUI = new BaseInfoUI();
    public PersonalInfoUI personalInfoUI = new PersonalInfoUI();

    public void Awake()
    {
        // Both edit events refill the entries, so picking the same user again drops unsaved typing.
        Messenger.AddListener(UserContext.M_EVT_USER_EDIT_CHANGED, ShowEditUser);
        Messenger.AddListener(UserContext.M_EVT_USER_EDIT_UNCHANGED, ShowEditUser);
    }

    public void OnDestroy()
    {
        Messenger.RemoveListener(UserContext.M_EVT_USER_EDIT_CHANGED, ShowEditUser);
        Messenger.RemoveListener(UserContext.M_EVT_USER_EDIT_UNCHANGED, ShowEditUser);
    }

    public void OnEnable()
    {
        ShowEditUser();
    }

    /// <summary>
    /// Fills the entries from the edited user and the display toggles from the stored settings.
    /// </summary>
    public void ShowEditUser()
    {
        UserInfo info = MonoSingleton<UserContext>.Instance.EidtUser;
        UserBaseInfo baseInfo = info == null ? new UserBaseInfo() : info.userBaseInfo;
        baseInfoUI.FirstNameIpt.text = baseInfo.firstName;
        baseInfoUI.LastNameIpt.text = baseInfo.lastName;
        baseInfoUI.EmailNameIpt.text = baseInfo.email;
        // The email is the user's id: typed for a new user, changed later only where the settings allow.
        baseInfoUI.EmailNameIpt.interactable = info == null || Base.It.ConfigData.IsAllowAlterEmail;
        Choose((int)baseInfo.gender, personalInfoUI.genderMaleTog, personalInfoUI.genderFemalTog);
        Choose(baseInfo.hitter_Handedness ? 0 : 1, personalInfoUI.hitterHandRightTog, personalInfoUI.hitterHandLeftTog);
        Choose(baseInfo.pitcher_Handedness ? 0 : 1, personalInfoUI.pitcherHandRightTog, personalInfoUI.pitcherHandLeftTog);
        Choose(baseInfo.userAgeEnum, ListToggles(personalInfoUI.agelist));
        Choose(baseInfo.userWeightEnum, ListToggles(personalInfoUI.weightList));
        Choose(baseInfo.userHeightEnum, ListToggles(personalInfoUI.HeightList));
        Choose(baseInfo.userHDCPEnum, ListToggles(personalInfoUI.HDCPList));

        Choose(PlayerPrefs.GetInt("isMetric") != 0 ? 0 : 1, baseInfoUI.MetricTog, baseInfoUI.ImperialTog);
        Choose(PlayerPrefs.GetInt("SportMode", (int)SportMode.Baseball) == (int)SportMode.Baseball ? 0 : 1, baseInfoUI.BaseballTog, baseInfoUI.SoftballTog);
        Choose(SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal ? 0 : 1, baseInfoUI.NormalColorTog, baseInfoUI.SunshineTog);
        Choose((int)ClientConfig.modelType, baseInfoUI.FullBodyTog, baseInfoUI.UpperBodyTog, baseInfoUI.KinematicSequenceTog);
    }

    /// <summary>
    /// Refuses an empty name or email with its prompt; otherwise stores the display settings, adds
    /// or updates the user, saves and syncs as a delete does, and tells the user list.
    /// </summary>
    public void OnClickSaveButton()
    {
        string firstName = baseInfoUI.FirstNameIpt.text.Trim();
        string lastName = baseInfoUI.LastNameIpt.text.Trim();
        string email = baseInfoUI.EmailNameIpt.text.Trim();
        if (firstName.Length == 0 || lastName.Length == 0)
        {
            Singleton<PromptManager>.Instance.ShowPrompt(PROMPT_NAME_EMPTY);
            return;
        }
        if (email.Length == 0)
        {
            Singleton<PromptManager>.Instance.ShowPrompt(PROMPT_EMAIL_EMPTY);
            return;
        }
        bool isSportChanged = SaveDisplaySettings();

        UsersData usersData = Singleton<DataManager>.Instance.usersData;
        UserInfo info = MonoSingleton<UserContext>.Instance.EidtUser;
        if (info == null)
        {
            // A new athlete belongs to the signed-in coach and to the sport shown, and gets the
            // default bag as the coach's own record does.
            info = new UserInfo();
            info.userBaseInfo.coachID = usersData.CurrentUser.userBaseInfo.coachID;
            info.userBaseInfo.userType = Base.It.ConfigData.userType;
            info.bagInfo.CreateDefaultClubs();
            info.bagInfo.setCurrentClubByClubNum(1);
        }
        else if (info.syncVersion.state != SyncDataProcesState.ADD)
        {
            // The newer version wins the merge with the server's copy; a user never synced stays ADD.
            info.syncVersion.IncreaseVersionNumber();
            info.syncVersion.state = SyncDataProcesState.EDIT;
        }
        UserBaseInfo baseInfo = info.userBaseInfo;
        baseInfo.firstName = firstName;
        baseInfo.lastName = lastName;
        baseInfo.email = email;
        baseInfo.gender = personalInfoUI.genderFemalTog.isOn ? GenderEnum.Female : GenderEnum.Male;
        baseInfo.hitter_Handedness = personalInfoUI.hitterHandRightTog.isOn;
        baseInfo.pitcher_Handedness = personalInfoUI.pitcherHandRightTog.isOn;
        baseInfo.userAgeEnum = Chosen(ListToggles(personalInfoUI.agelist), baseInfo.userAgeEnum);
        baseInfo.userWeightEnum = Chosen(ListToggles(personalInfoUI.weightList), baseInfo.userWeightEnum);
        baseInfo.userHeightEnum = Chosen(ListToggles(personalInfoUI.HeightList), baseInfo.userHeightEnum);
        baseInfo.userHDCPEnum = Chosen(ListToggles(personalInfoUI.HDCPList), baseInfo.userHDCPEnum);
        // The record keeps its place under its (new) email.
        usersData.AddUser(info);

        Singleton<DataManager>.Instance.SaveUserData();
        if (PritaTix.client.BgNetManagerSimple.Instances != null)
        {
            PritaTix.client.BgNetManagerSimple.Instances.SyncUserData();
        }
        Messenger.Broadcast("m_evt_user_list_changed", MessengerMode.DONT_REQUIRE_LISTENER);
        MonoSingleton<UserContext>.Instance.EidtUser = info;
        // The list has just been sorted for the new sport, so its first athlete (or the coach)
        // becomes the edited and applied user.
        if (isSportChanged)
        {
            SearchuserNew searchUI = FindObjectOfType<SearchuserNew>();
            if (searchUI != null)
            {
                searchUI.OnChgModeSelDefUser();
            }
        }
    }

    /// <summary>
    /// Drops what was typed since the last save.
    /// </summary>
    public void OnClickCancelButton()
    {
        ShowEditUser();
    }

    /// <summary>
    /// Units (isMetric, read by Coordinate.Start), sport (SportMode, read by the user list and the
    /// exports: the user type of the sport, 2 for baseball), skin (SkinColorValue, read at the
    /// start; SkinManager repaints now) and body model. Returns whether the sport changed.
    /// </summary>
    bool SaveDisplaySettings()
    {
        Base.It.ConfigData.isMetricUnit = baseInfoUI.MetricTog.isOn;
        PlayerPrefs.SetInt("isMetric", Convert.ToInt32(baseInfoUI.MetricTog.isOn));
        UserType sport = baseInfoUI.SoftballTog.isOn ? UserType.Student_Softball : UserType.Student;
        bool isSportChanged = PlayerPrefs.GetInt("SportMode", (int)SportMode.Baseball) != (int)sport;
        Base.It.ConfigData.userType = sport;
        PlayerPrefs.SetInt("SportMode", (int)sport);
        EnumSkinSetting skin = baseInfoUI.NormalColorTog.isOn ? EnumSkinSetting.Normal : EnumSkinSetting.Sunshine;
        PlayerPrefs.SetInt("SkinColorValue", (int)skin);
        SkinManager.instance.CurrentSkin = skin;
        ClientConfig.modelType = (EnumModelType)Chosen(new Toggle[] { baseInfoUI.FullBodyTog, baseInfoUI.UpperBodyTog, baseInfoUI.KinematicSequenceTog }, (int)ClientConfig.modelType);
        return isSportChanged;
    }

    /// <summary>
    /// A list holds one toggle per group of its enum (UserAgeGroup and the like), in order.
    /// </summary>
    static Toggle[] ListToggles(GameObject list)
    {
        return list.GetComponentsInChildren<Toggle>(true);
    }

    /// <summary>
    /// Turns the toggle at index on first, so a toggle group never has to switch its last one off,
    /// then the others off. An index the choice does not hold leaves it as it is.
    /// </summary>
    static void Choose(int index, params Toggle[] toggles)
    {
        if (index < 0 || index >= toggles.Length) return;
        toggles[index].isOn = true;
        for (int i = 0; i < toggles.Length; i++)
        {
            if (i != index) toggles[i].isOn = false;
        }
    }

    /// <summary>
    /// Index of the toggle that is on, or current when none is.
    /// </summary>
    static int Chosen(Toggle[] toggles, int current)
    {
        int index = Array.FindIndex(toggles, t => t.isOn);
        return index < 0 ? current : index;
    }
}
}
