/*
 * Keeps the on/off state of 55 numbered display options for a swing model viewer and applies that
 * state to up to two on-screen people: a first (P1, the main one) and a second (P2). One master
 * array holds the chosen options. Two per-player arrays hold what is actually applied: either the
 * master array itself or the result of a model-type filter picked from the person's swing data or
 * the global configuration. A separate training array supplies P1's set while a training session
 * runs. Messenger events for page, open data type, applied user and training state decide which
 * arrays to bind and which user's handedness to use. The P1/P2 refresh methods then walk fixed
 * index ranges and call PeopleShowMag, PeopleMag, the main window and the camera controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.UI.Pad;
using zalroVex.Data;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// As a MonoSingleton it is reached through one shared instance. Awake subscribes the event
    /// handlers and fills the master and training arrays with defaults, and OnDestroy removes the
    /// same handlers. All toggle arrays hold only false until Awake has run, so a refresh called
    /// earlier would hide every option.
    /// </summary>
    public class SettingControlProcess : MonoSingleton<SettingControlProcess>
    {

        /// <summary>
        /// 55个开关， 
        /// 1-18个开关是身体展示和身体部位中间线
        /// 19-24 法拉利线段展示设置
        /// 25-34 身体部位中间线
        /// 38 -44 角度线
        /// 45-49 3DBox
        /// </summary>
        private bool[] _valuesToggles = new bool[Toggles_TotalCount];
        /// <summary>
        /// Returns the master array itself, not a copy, so a caller that writes an element changes
        /// what every later refresh reads. There is no setter, so this array instance stays the
        /// same for the object's life, and resetAllSetting can rely on binding the player arrays to
        /// it.
        /// </summary>
        public bool[] valuesToggles
        {
            get
            {
                return _valuesToggles;
            }
        }

        /// <summary>
        /// Array read by every P1 refresh. It is bound elsewhere to valuesToggles, trainValues or a
        /// filter result. Arrays are references, so while it is bound to valuesToggles, writing one
        /// of its elements also changes the master array.
        /// </summary>
        private bool[] _displayValuesToggles1 = new bool[Toggles_TotalCount];
        public bool[] displayValuesToggles1
        {
            get { return _displayValuesToggles1; }
            set { _displayValuesToggles1 = value; }
        }

        /// <summary>
        /// Counterpart read by the P2 refresh methods. resetAllSetting, the global model-type
        /// filter and RefreshDisTogglesBySwingData set it together with the P1 array, while the
        /// per-player overload and the Review branch of RefreshShowAfterCloseSettingsWnd can leave
        /// it as it was.
        /// </summary>
        private bool[] _displayValuesToggles2 = new bool[Toggles_TotalCount];
        public bool[] displayValuesToggles2
        {
            get { return _displayValuesToggles2; }
            set { _displayValuesToggles2 = value; }
        }

        /// <summary>
        /// Training set. It is filled with defaults in Awake and rebuilt by InitTrainValues, and
        /// OnTrainStateChange binds displayValuesToggles1 to this same instance. Its getter returns
        /// the array itself, so a caller's writes reach P1 while that binding lasts.
        /// </summary>
        private bool[] _trainValues = new bool[Toggles_TotalCount];
        public bool[] trainValues
        {
            get { return _trainValues; }
        }

        /// <summary>
        /// Length of every toggle array, so valid indexes are 0 to 54. The highest index read is 54
        /// (stride line). Because it is a const, the field initializers above can use it before any
        /// instance code runs.
        /// </summary>
        public const int Toggles_TotalCount = 55;

        public string PersistenceSettingDataStr = "PersistenceSettingDataStr";

        /// <summary>
        /// Used without a null check by showTiltP1, showTiltP2 and Show3Dbox whenever an enabled
        /// toggle asks for a view reset, so it must be assigned before those refreshes run. Only
        /// the P1 index-32 reset is wrapped in a catch.
        /// </summary>
        public CameraViewController cameraViewController;

        /// <summary>
        /// Only rebinds both player arrays to the master array. It draws nothing, so a refresh such
        /// as RefreshSettingOptionsByUserData has to follow before the scene changes.
        /// </summary>
        public void initialize()
        {
            resetAllSetting();
        }

        /// <summary>
        /// Each event name here must match, character for character, the one removed in OnDestroy,
        /// or a handler stays registered after the object is gone. The defaults loaded afterwards
        /// fill the master and training arrays that every handler reads.
        /// </summary>
        void Awake()
        {
            Messenger.AddListener("m_ui_evt_mainui_current_page_changed", OnPageChange);
            Messenger.AddListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataTypeChange);
            Messenger.AddListener("m_evt_current_apply_user_id_changed", OnCurrentApplyUserChange);
            Messenger.AddListener("m_evt_people_current_playertrainstate_change", OnTrainStateChange);

            AcquirePersistenceSettingData();
        }


        /// <summary>
        /// Removes the four handlers added in Awake, using the same names and method groups so each
        /// removal matches its registration.
        /// </summary>
        public void OnDestroy()
        {
            SavePersistenceSettingData();

            Messenger.RemoveListener("m_ui_evt_mainui_current_page_changed", OnPageChange);
            Messenger.RemoveListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataTypeChange);
            Messenger.RemoveListener("m_evt_current_apply_user_id_changed", OnCurrentApplyUserChange);
            Messenger.RemoveListener("m_evt_people_current_playertrainstate_change", OnTrainStateChange);
        }

        /// <summary>
        /// Reapplies only P1, using the currently applied user's handedness and the P1 array as it
        /// is now bound; nothing is rebound first. Any exception raised along the way is written to
        /// the Unity log as text and not rethrown, so the event dispatch that called this handler
        /// continues.
        /// </summary>
        public void OnCurrentApplyUserChange()
        {
            try
            {
                RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentApplyUser);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }


        /// <summary>
        /// Sets the default layout in both the master and the training array: indexes 0 to 17 are
        /// on (body rows 0–16 and the club model at 17), and 18 to 54 are off. For example, after
        /// this the club trace at 24, every middle line, tilt and angle line, and the planes at
        /// 44–49 all start hidden.
        /// </summary>
        private void AcquirePersistenceSettingData()
        {
            string saveSettingString = null;
            if (string.IsNullOrEmpty(saveSettingString))
            {
                for (int i = 0; i < valuesToggles.Length; i++)
                {
                    if (i >= 0 && i < 18)
                    {
                        valuesToggles[i] = true;
                        trainValues[i] = true;
                    }
                    else
                    {
                        valuesToggles[i] = false;
                        trainValues[i] = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < saveSettingString.Length; i++)
                {
                    int intval = int.Parse(saveSettingString[i].ToString());
                    valuesToggles[i] = Convert.ToBoolean(intval);
                }
            }
        }

        private void SavePersistenceSettingData()
        {
        }

        public OpenDataType lastOpenDataType = OpenDataType.Screens;
        /// <summary>
        /// Only the Compare, Review and Swing pages change any arrays. Compare rebinds both players
        /// to the unfiltered master and refreshes both with the current user. Swing filters both by
        /// the configured model type and refreshes P1 with the applied user. On any other page only
        /// LastPageType is updated.
        /// </summary>
        public void OnPageChange()
        {
            if (MainUIContext.Instance.currentPage == PageType.Compare)
            {
                resetAllSetting();
                RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentUser);

                RefreshAllSettingOptionsP2(zalroVex.Data.DataManager.Instance.usersData.CurrentUser);
            }

            else if (MainUIContext.Instance.currentPage == PageType.Review)
            {
                // Filtering by recorded swing data happens only when the user arrives at Review
                // directly from Swing while the first person holds swing data; that swing's own
                // userInfo then supplies handedness. Arriving from any other page resets to the
                // unfiltered master and uses the current user instead.
                if (PeopleMag.It.FirstPeople != null && PeopleMag.It.FirstPeople.CurrentSwingClubData != null && LastPageType == PageType.Swing)
                {
                    resetAllSetting();
                    RefreshDisTogglesBySwingData();
                    RefreshAllSettingOptionsP1(PeopleMag.It.G_PeopleList[0].CurrentSwingClubData.userInfo);

                }
                else
                {
                    resetAllSetting();
                    RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentUser);
                }
            }
            else if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                resetAllSetting();
                RefreshSettingsBySwingModel();
                RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentApplyUser);
            }
            // Recorded after the branches so that the next page change can tell which page it came
            // from. Only the Review branch above reads it.
            LastPageType = MainUIContext.Instance.currentPage;
        }

        private PageType LastPageType;
        /// <summary>
        /// Ignored unless Compare, Review or Swing is showing. On Review with swing data for the
        /// first person, it filters both players by their swing data and refreshes P1 with that
        /// swing's user. Otherwise it resets to the unfiltered master and lets
        /// RefreshSettingOptionsByUserData pick which players to refresh and which users to use for
        /// the current page.
        /// </summary>
        public void OnOpenDataTypeChange()
        {
            if (MainUIContext.Instance.currentPage == PageType.Compare || MainUIContext.Instance.currentPage == PageType.Review || MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (MainUIContext.Instance.currentPage == PageType.Review && PeopleMag.It.FirstPeople != null && PeopleMag.It.FirstPeople.CurrentSwingClubData != null)
                {
                    resetAllSetting();
                    RefreshDisTogglesBySwingData();
                    RefreshAllSettingOptionsP1(PeopleMag.It.G_PeopleList[0].CurrentSwingClubData.userInfo);
                }
                else
                {
                    resetAllSetting();
                    RefreshSettingOptionsByUserData();
                }
            }
        }

        /// <summary>
        /// When the state becomes Idle nothing happens, so whatever arrays were last applied stay
        /// on screen. In any other state the training set is rebuilt, bound as P1's array and
        /// applied with the applied user's handedness. Then the first person's club is hidden
        /// through PeopleMag's ShowClub with that user. P1 keeps this binding until a later reset
        /// or filter rebinds it.
        /// </summary>
        public void OnTrainStateChange()
        {
            if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Idle)
                return;
            InitTrainValues();

            // This binds rather than copies. displayValuesToggles1 and trainValues become one
            // array, so the next InitTrainValues call also changes what P1 reads, while
            // valuesToggles is not touched by training.
            displayValuesToggles1 = trainValues;
            RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentApplyUser);
            MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].ShowClub(false, zalroVex.Data.DataManager.Instance.usersData.CurrentApplyUser);
        }

        /// <summary>
        /// In Play state it restores the default layout and then turns on exactly one more index
        /// for the current training object. Any other state gets only the default. Example: Pelvis
        /// yields indexes 0–17 plus 27, and LeadElbow yields 0–17 plus 40. A training object state
        /// not listed below adds no extra index.
        /// </summary>
        private void InitTrainValues()
        {
            if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
            {

                for (int i = 0; i < trainValues.Length; i++)
                {
                    if (i >= 0 && i < 18)
                    {
                        trainValues[i] = true;
                    }
                    else
                    {
                        trainValues[i] = false;
                    }
                }
                //设置当前训练状态
                if (TrainActionView.CurrentTrainObjectState == TrainObjectState.None)
                {
                    trainValues[25] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs)
                {
                    trainValues[26] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis)
                {
                    trainValues[27] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders)
                {
                    trainValues[28] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage)
                {
                    trainValues[29] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Head)
                {
                    trainValues[30] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardTilt)
                {
                    trainValues[31] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardPelvis)
                {
                    trainValues[32] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardRibcage)
                {
                    trainValues[33] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.SideTilt)
                {
                    // The side-tilt states use 35–37. Index 34, the head forward tilt line, is
                    // never set by a training state.
                    trainValues[35] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.SidePelvis)
                {
                    trainValues[36] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.SideRibcage)
                {
                    trainValues[37] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.ShoulderTilt)
                {
                    // The last extra indexes come from the tilt and angle ranges read by
                    // showTiltP1 and showAnglesP1: 51 is the shoulder tilt line, 52 the trail
                    // elbow angle and 53 the trail knee angle.
                    trainValues[51] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.LeadWrist)
                {
                    trainValues[38] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.LeadArmAdduction)
                {
                    trainValues[39] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.LeadElbow)
                {
                    trainValues[40] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.TrailElbow)
                {
                    trainValues[52] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.LeadKnee)
                {
                    trainValues[41] = true;
                }
                else if (TrainActionView.CurrentTrainObjectState == TrainObjectState.TrailKnee)
                {
                    trainValues[53] = true;
                }
            }
            else
            {
                // Reached for every non-Play state that got past OnTrainStateChange's Idle check.
                // It produces only the default 0–17 layout, with no training line.
                for (int i = 0; i < trainValues.Length; i++)
                {
                    if (i >= 0 && i < 18)
                    {
                        trainValues[i] = true;
                    }
                    else
                    {
                        trainValues[i] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each player's array is chosen from the model type of that person's current swing: no
        /// swing or None gives the unfiltered master, UpperBody gives the upper-body filter, and
        /// every other type gives the arm-only filter. G_PeopleList must hold at least two entries.
        /// Afterwards, only one player is redrawn, and only on Review or Compare.
        /// </summary>
        public void RefreshSettingOptionByHistoryData(OpenDataType _openDataType, UserInfo info)
        {
            if (PeopleMag.It.G_PeopleList[0].CurrentSwingClubData == null || PeopleMag.It.G_PeopleList[0].CurrentSwingClubData.modelType == EnumModelType.None)
            {
                displayValuesToggles1 = valuesToggles;
            }
            else if (PeopleMag.It.G_PeopleList[0].CurrentSwingClubData.modelType == EnumModelType.UpperBody)
            {
                displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
            }
            else
            {
                displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
            }


            if (PeopleMag.It.G_PeopleList[1].CurrentSwingClubData == null || PeopleMag.It.G_PeopleList[1].CurrentSwingClubData.modelType == EnumModelType.None)
            {
                displayValuesToggles2 = valuesToggles;
            }
            else if (PeopleMag.It.G_PeopleList[1].CurrentSwingClubData.modelType == EnumModelType.UpperBody)
            {
                displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
            }
            else
            {
                displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
            }



            // The main person is refreshed as P1 and any other as P2. isNeedAdjustPeopleView is
            // passed as false, so enabled tilt toggles redraw their lines without resetting the
            // camera.
            if (MainUIContext.Instance.currentPage == PageType.Review || MainUIContext.Instance.currentPage == PageType.Compare)
            {
                if (PeopleMag.CurrentPeolpe.IsMain)
                {
                    RefreshAllSettingOptionsP1(info, false);
                }
                else
                {
                    RefreshAllSettingOptionsP2(info, false);
                }
            }
            // Runs on every page, not only on Review and Compare. It re-applies the down-the-line
            // view whenever the camera is already in DownLine mode.
            if (CameraMag.It.cameraMode == CameraMode.DownLine)
            {
                CameraMag.It.DTLView();
            }

        }

        /// <summary>
        /// Both player arrays become the very same array as the master, so any filter result bound
        /// before is dropped. Example: after this, setting valuesToggles[28] is seen by both the P1
        /// and the P2 refresh, because all three names refer to one array.
        /// </summary>
        public void resetAllSetting()
        {
            displayValuesToggles1 = valuesToggles;
            displayValuesToggles2 = valuesToggles;
        }

        /// <summary>
        /// Uses the global ClientConfig.modelType rather than any person's swing data, and binds
        /// both players the same way. FullBody and any unlisted type get the master array,
        /// UpperBody the upper-body filter, and KinematicSequence the arm-only filter. Each filter
        /// call builds a new ShowBodySettingFilter.
        /// </summary>
        private void RefreshSettingsBySwingModel()
        {
            switch (ClientConfig.modelType)
            {
                case EnumModelType.FullBody:
                    displayValuesToggles1 = valuesToggles;
                    displayValuesToggles2 = valuesToggles;
                    break;
                case EnumModelType.UpperBody:
                    displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
                    displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
                    break;
                case EnumModelType.KinematicSequence:
                    displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
                    displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
                    break;
                default:
                    displayValuesToggles1 = valuesToggles;
                    displayValuesToggles2 = valuesToggles;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the global overload, but for a given model type and one player: isMain
        /// true writes only P1's array and false only P2's, leaving the other player's binding
        /// unchanged.
        /// </summary>
        private void RefreshSettingsBySwingModel(EnumModelType model, bool isMain)
        {
            switch (model)
            {
                case EnumModelType.FullBody:
                    if (isMain)
                    {
                        displayValuesToggles1 = valuesToggles;
                    }
                    else
                    {
                        displayValuesToggles2 = valuesToggles;
                    }
                    break;
                case EnumModelType.UpperBody:
                    if (isMain)
                    {
                        displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
                    }
                    else
                    {
                        displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
                    }

                    break;
                case EnumModelType.KinematicSequence:
                    if (isMain)
                    {
                        displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
                    }
                    else
                    {
                        displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
                    }

                    break;
                default:
                    if (isMain)
                    {
                        displayValuesToggles1 = valuesToggles;
                    }
                    else
                    {
                        displayValuesToggles2 = valuesToggles;
                    }
                    break;
            }
        }

        /// <summary>
        /// Same per-person choice as the start of RefreshSettingOptionByHistoryData. It reads
        /// G_PeopleList[0] and [1] directly, so both entries must exist. A null
        /// CurrentSwingClubData is handled the same as model type None.
        /// </summary>
        public void RefreshDisTogglesBySwingData()
        {
            if (PeopleMag.It.G_PeopleList[0].CurrentSwingClubData == null || PeopleMag.It.G_PeopleList[0].CurrentSwingClubData.modelType == EnumModelType.None)
            {
                displayValuesToggles1 = valuesToggles;
            }
            else if (PeopleMag.It.G_PeopleList[0].CurrentSwingClubData.modelType == EnumModelType.UpperBody)
            {
                displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
            }
            else
            {
                displayValuesToggles1 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
            }


            if (PeopleMag.It.G_PeopleList[1].CurrentSwingClubData == null || PeopleMag.It.G_PeopleList[1].CurrentSwingClubData.modelType == EnumModelType.None)
            {
                displayValuesToggles2 = valuesToggles;
            }
            else if (PeopleMag.It.G_PeopleList[1].CurrentSwingClubData.modelType == EnumModelType.UpperBody)
            {
                displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltUpperBodyDisplay(valuesToggles);
            }
            else
            {
                displayValuesToggles2 = new global::UI.Pad.Swing.ShowBodySettingFilter().FiltArmOnlyDisplay(valuesToggles);
            }
        }

        /// <summary>
        /// Rebuilds the player arrays from the master array and pushes them to the scene. Swing
        /// uses the global model type. Review refilters only P1 by the first person's swing model
        /// and leaves P2's array as it was. Compare does the same for both people. Wherever a
        /// person has no swing data, FullBody is passed, which means the unfiltered master. Each
        /// branch ends with RefreshSettingOptionsByUserData.
        /// </summary>
        public void RefreshShowAfterCloseSettingsWnd()
        {
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                RefreshSettingsBySwingModel();
                RefreshSettingOptionsByUserData();
            }
            else if (MainUIContext.Instance.currentPage == PageType.Review)
            {


                if (PeopleMag.It.FirstPeople != null && PeopleMag.It.FirstPeople.CurrentSwingClubData != null)
                {
                    RefreshSettingsBySwingModel(PeopleMag.It.FirstPeople.CurrentSwingClubData.modelType, true);
                }
                else
                {
                    RefreshSettingsBySwingModel(EnumModelType.FullBody, true);
                }

                RefreshSettingOptionsByUserData();
            }
            else if (MainUIContext.Instance.currentPage == PageType.Compare)
            {
                if (PeopleMag.It.FirstPeople != null && PeopleMag.It.FirstPeople.CurrentSwingClubData != null)
                {
                    RefreshSettingsBySwingModel(PeopleMag.It.FirstPeople.CurrentSwingClubData.modelType, true);
                }
                else
                {
                    RefreshSettingsBySwingModel(EnumModelType.FullBody, true);
                }

                if (PeopleMag.It.SecondPeople != null && PeopleMag.It.SecondPeople.CurrentSwingClubData != null)
                {
                    RefreshSettingsBySwingModel(PeopleMag.It.SecondPeople.CurrentSwingClubData.modelType, false);
                }
                else
                {
                    RefreshSettingsBySwingModel(EnumModelType.FullBody, false);
                }

                RefreshSettingOptionsByUserData();
            }
        }

        /// <summary>
        /// Chooses which players to redraw and whose userInfo supplies handedness. Swing redraws P1
        /// with the applied user. Review uses the current person's swing user, or the current user
        /// when that person has no swing. In Compare, if the current person has no swing, both
        /// players use the current user. Otherwise each player uses its own swing's user, falling
        /// back to the applied user. Other pages draw nothing.
        /// </summary>
        public void RefreshSettingOptionsByUserData()
        {
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentApplyUser);
            }
            else if (MainUIContext.Instance.currentPage == PageType.Review)
            {
                if (PeopleMag.CurrentPeolpe.CurrentSwingClubData == null)
                {
                    RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentUser);
                }
                else
                {
                    RefreshAllSettingOptionsP1(PeopleMag.CurrentPeolpe.CurrentSwingClubData.userInfo);
                }
            }
            else if (MainUIContext.Instance.currentPage == PageType.Compare)
            {
                if (PeopleMag.CurrentPeolpe.CurrentSwingClubData == null)
                {
                    RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentUser);
                    RefreshAllSettingOptionsP2(zalroVex.Data.DataManager.Instance.usersData.CurrentUser);
                }
                else
                {
                    if (PeopleMag.It.G_PeopleList[0].CurrentSwingClubData != null)
                    {
                        RefreshAllSettingOptionsP1(PeopleMag.It.G_PeopleList[0].CurrentSwingClubData.userInfo);
                    }
                    else
                    {
                        RefreshAllSettingOptionsP1(zalroVex.Data.DataManager.Instance.usersData.CurrentApplyUser);
                    }

                    if (PeopleMag.It.G_PeopleList[1].CurrentSwingClubData != null)
                    {
                        RefreshAllSettingOptionsP2(PeopleMag.It.G_PeopleList[1].CurrentSwingClubData.userInfo);
                    }
                    else
                    {
                        RefreshAllSettingOptionsP2(zalroVex.Data.DataManager.Instance.usersData.CurrentApplyUser);
                    }
                }
            }
        }


        /// <summary>
        /// 刷新人物模型 观察视角 显示方式
        /// </summary>
        /// <param name="info"></param>
        private void RefreshAllSettingOptionsP2(UserInfo info, bool isNeedAdjustPeopleView = true)
        {
            // Handedness defaults to right-handed when no user is given. With a user it comes from
            // grasp_ClubeStyle, where true is treated as right-handed by SkeletonIdByUIorderID and
            // the trace methods.
            bool isRight = true;
            if (info != null)
                isRight = info.userBaseInfo.grasp_ClubeStyle;
            //刷新人体模型
            for (int i = 0; i < 17; i++)
            {
                // Each of the 17 body rows maps to a skeleton id that depends on handedness, so
                // one UI row shows the mirrored part for a left-handed user. Rows 9 and 10 also
                // switch SkeletonList entries 14 and 10 of the second person directly.
                // Right-handed, row 9 drives entry 14 and row 10 drives entry 10; left-handed, the
                // two are swapped. Example: right-handed row 9 calls ShowBodysObjP2 with id 16 and
                // also sets entry 14.
                MonoSingleton<PeopleShowMag>.Instance.ShowBodysObjP2(displayValuesToggles2[i], SkeletonIdByUIorderID(i, isRight));

                if (i == 9)
                {
                    int id = 0;
                    if (!isRight)
                    {
                        id = 10;
                    }
                    else
                    {
                        id = 14;
                    }
                    PeopleMag.It.SecondPeople.SkeletonList[id].gameObject.SetActive(displayValuesToggles2[i]);
                }
                else if (i == 10)
                {
                    int id = 0;
                    if (!isRight)
                    {
                        id = 14;
                    }
                    else
                    {
                        id = 10;
                    }
                    PeopleMag.It.SecondPeople.SkeletonList[id].gameObject.SetActive(displayValuesToggles2[i]);
                }
            }

            //击球模型
            if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
            {
                // Index 17 is applied to the club model only for Swing and Swing_Softball data.
                // For other data types setClubVisual is not called at all.
                MonoSingleton<PeopleShowMag>.Instance.setClubVisual(displayValuesToggles2[17], info);
            }

            // ShowTracesP2 only calls its show methods for enabled indexes 18–23, and always with
            // true. Hiding a trace whose toggle is off therefore depends on this clear running
            // first.
            MonoSingleton<PeopleShowMag>.Instance.ShowJointsLineClearP2();

            ShowTracesP2(isRight);
            showLinesP2(isRight);
            showTiltP2(isRight, isNeedAdjustPeopleView);
            showAnglesP2(isRight);
            Show3Dbox(isRight);
        }
        private void RefreshAllSettingOptionsP1(UserInfo info, bool isNeedAdjustPeopleView = true)
        {
            bool isRight = true;
            if (info != null)
                isRight = info.userBaseInfo.grasp_ClubeStyle;
            //刷新人体模型
            for (int i = 0; i < 17; i++)
            {
                // Same row-to-skeleton mapping as the P2 method, and the same extra switching of
                // entries 14 and 10 for rows 9 and 10, here applied to the first person.
                MonoSingleton<PeopleShowMag>.Instance.ShowBodysObjP1(displayValuesToggles1[i], SkeletonIdByUIorderID(i, isRight));

                if (i == 9)
                {
                    int id = 0;
                    if (!isRight)
                    {
                        id = 10;
                    }
                    else
                    {
                        id = 14;
                    }

                    PeopleMag.It.FirstPeople.SkeletonList[id].gameObject.SetActive(displayValuesToggles1[i]);
                }
                else if (i == 10)
                {
                    int id = 0;
                    if (!isRight)
                    {
                        id = 14;
                    }
                    else
                    {
                        id = 10;
                    }
                    PeopleMag.It.FirstPeople.SkeletonList[id].gameObject.SetActive(displayValuesToggles1[i]);
                }

            }

            //击球模型
            if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
            {
                MonoSingleton<PeopleShowMag>.Instance.setClubVisual(displayValuesToggles1[17], info);
            }



            // Clears P1's joint traces first, because ShowTracesP1 never switches a trace off for
            // indexes 18–23.
            MonoSingleton<PeopleShowMag>.Instance.ShowJointsLineClearP1();

            ShowTracesP1(isRight);
            // Index 24 is used twice: ShowTracesP1 uses it for ShowClub, and here it sets the club
            // transparency in the main window's center UI. The MainUI window is looked up and
            // dereferenced on every P1 refresh, so it must exist by then.
            ApplicationUI.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI).centerUI.RefreshClubTransty(displayValuesToggles1[24]);
            showLinesP1(isRight);
            showTiltP1(isRight, isNeedAdjustPeopleView);
            showAnglesP1(isRight);
            Show3Dbox(isRight);
        }

        /// <summary>
        /// Reads indexes 44–49 from the master array, not the per-player arrays, so model-type
        /// filters do not affect these objects. Each flag is written to every person that exists,
        /// so a P1 refresh also changes P2's planes. Index 44 sets the head cube and 45 the tush
        /// plane; each enabled flag among 46–49 resets the camera to the down-line view. With all
        /// four on, ResetViewDownLine runs four times in one call.
        /// </summary>
        void Show3Dbox(bool isRight)
        {
            for (int i = 44; i < 50; i++)
            {
                bool needDTLView = false;
                if (i == 44)
                {
                    if (PeopleMag.It.FirstPeople != null)
                    {
                        PeopleMag.It.FirstPeople.bodyLine.isShowHeadTransparentCube = valuesToggles[i];
                    }
                    if (PeopleMag.It.SecondPeople != null)
                    {
                        PeopleMag.It.SecondPeople.bodyLine.isShowHeadTransparentCube = valuesToggles[i];
                    }
                }
                else if (i == 45)
                {
                    if (PeopleMag.It.FirstPeople != null)
                    {
                        PeopleMag.It.FirstPeople.bodyLine.isShowTushPlane = valuesToggles[i];
                    }
                    if (PeopleMag.It.SecondPeople != null)
                    {
                        PeopleMag.It.SecondPeople.bodyLine.isShowTushPlane = valuesToggles[i];
                    }
                }
                else if (i == 46)
                {
                    if (PeopleMag.It.FirstPeople != null)
                    {
                        PeopleMag.It.FirstPeople.bodyLine.isShowShaftPlane = valuesToggles[i];
                    }
                    if (PeopleMag.It.SecondPeople != null)
                    {
                        PeopleMag.It.SecondPeople.bodyLine.isShowShaftPlane = valuesToggles[i];
                    }
                    needDTLView = valuesToggles[i];
                }
                else if (i == 47)
                {
                    if (PeopleMag.It.FirstPeople != null)
                    {
                        PeopleMag.It.FirstPeople.bodyLine.isShowElbowPlane = valuesToggles[i];
                    }
                    if (PeopleMag.It.SecondPeople != null)
                    {
                        PeopleMag.It.SecondPeople.bodyLine.isShowElbowPlane = valuesToggles[i];
                    }
                    needDTLView = valuesToggles[i];
                }
                else if (i == 48)
                {
                    if (PeopleMag.It.FirstPeople != null)
                    {
                        PeopleMag.It.FirstPeople.bodyLine.isShowSquaredShoulderPlane = valuesToggles[i];
                    }
                    if (PeopleMag.It.SecondPeople != null)
                    {
                        PeopleMag.It.SecondPeople.bodyLine.isShowSquaredShoulderPlane = valuesToggles[i];
                    }
                    needDTLView = valuesToggles[i];
                }
                else if (i == 49)
                {
                    if (PeopleMag.It.FirstPeople != null)
                    {
                        PeopleMag.It.FirstPeople.bodyLine.isShowTurnedShoulderPlane = valuesToggles[i];
                    }
                    if (PeopleMag.It.SecondPeople != null)
                    {
                        PeopleMag.It.SecondPeople.bodyLine.isShowTurnedShoulderPlane = valuesToggles[i];
                    }
                    needDTLView = valuesToggles[i];
                }
                if (needDTLView)
                {
                    cameraViewController.ResetViewDownLine();
                }
            }
        }

        public void RefreshSettingOptionByHistoryData(UserInfo info)
        {
            resetAllSetting();

            if (MainUIContext.Instance.currentPage == PageType.Compare)
            {
                if (PeopleMag.CurrentPeolpe.IsMain)
                {
                    RefreshAllSettingOptionsP1(info);
                }
                else
                {
                    RefreshAllSettingOptionsP2(info);
                }
            }
            else
            {
                RefreshAllSettingOptionsP1(info, false);
            }


            if (CameraMag.It.cameraMode == CameraMode.DownLine && CameraMag.It.ShowBodyType == ShowBodyEnum.AllBody)
            {
                CameraMag.It.DTLView();
            }
        }

        /// <summary>
        /// P1身体展示线段
        /// </summary>
        /// <param name="isRight"></param>
        private void ShowTracesP1(bool isRight)
        {
            // The loop covers 18 through 24 (18 + 6 + 1 = 25 is the exclusive end). Handedness
            // picks the mirrored side for 18–21 and 23. For example, index 19 shows the left-hand
            // joints for a right-handed user and the right-hand joints for a left-handed one.
            // Index 22 (hip) has no side.
            for (int i = 18; i < 18 + 6 + 1; i++)
            {
                if (i == 18)
                {
                    if (displayValuesToggles1[i])
                    {
                        //   isRight对应右利手拿0 && 左利手拿1 ||（不对应右利手拿右0 && 左利手拿左1）
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowRightElbowJointsP1(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowLeftElbowJointsP1(!isRight);
                        }
                    }
                }
                else if (i == 19)
                {
                    if (displayValuesToggles1[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowLeftHandJointsP1(true);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowRightHandJointsP1(!isRight);
                        }
                    }
                }
                else if (i == 20)
                {
                    if (displayValuesToggles1[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrRightNeekJointsP1(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrLeftNeekJointsP1(true);
                        }
                    }
                }
                else if (i == 21)
                {
                    if (displayValuesToggles1[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrLeftNeekJointsP1(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrRightNeekJointsP1(true);
                        }
                    }
                }
                else if (i == 22)
                {
                    if (displayValuesToggles1[i])
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowHipJointsP1(true);
                    }
                }
                else if (i == 23)
                {
                    if (displayValuesToggles1[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrRightArmJointsP1(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrLeftArmJointsP1(true);
                        }
                    }
                }
                else if (i == 24)
                {
                    // Index 24 always ends in a ShowClub call: true only when the toggle is on and
                    // the data type is Swing or Swing_Softball, and false otherwise. ShowClub
                    // takes no player argument, so whichever player is refreshed last decides the
                    // result.
                    if (displayValuesToggles1[i])
                    {
                        if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowClub(true);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowClub(false);
                        }
                    }
                    else
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowClub(false);
                    }
                }
            }
        }

        /// <summary>
        /// P2身体展示线段
        /// </summary>
        /// <param name="isRight"></param>
        private void ShowTracesP2(bool isRight)
        {
            // Same index handling as ShowTracesP1, calling the P2 variants. The club at index 24
            // goes through the same shared ShowClub, so a P2 refresh replaces what P1 set.
            for (int i = 18; i < 18 + 6 + 1; i++)
            {
                if (i == 18)
                {
                    if (displayValuesToggles2[i])
                    {
                        //   isRight对应右利手拿0 && 左利手拿1 ||（不对应右利手拿右0 && 左利手拿左1）
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowRightElbowJointsP2(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowLeftElbowJointsP2(!isRight);
                        }
                    }
                }
                else if (i == 19)
                {
                    if (displayValuesToggles2[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowLeftHandJointsP2(true);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowRightHandJointsP2(!isRight);
                        }
                    }
                }
                else if (i == 20)
                {
                    if (displayValuesToggles2[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrRightNeekJointsP2(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrLeftNeekJointsP2(true);
                        }
                    }
                }
                else if (i == 21)
                {
                    if (displayValuesToggles2[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrLeftNeekJointsP2(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrRightNeekJointsP2(true);
                        }
                    }
                }
                else if (i == 22)
                {
                    if (displayValuesToggles2[i])
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowHipJointsP2(true);
                    }
                }
                else if (i == 23)
                {
                    if (displayValuesToggles2[i])
                    {
                        if (isRight)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrRightArmJointsP2(isRight);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowrLeftArmJointsP2(true);
                        }
                    }
                }
                else if (i == 24)
                {
                    if (displayValuesToggles2[i])
                    {
                        if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowClub(true);
                        }
                        else
                        {
                            MonoSingleton<PeopleShowMag>.Instance.ShowClub(false);
                        }
                    }
                    else
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowClub(false);
                    }
                }
            }
        }

        /// <summary>
        /// The loop runs from 25 to 33, but only 25–30 are handled here; 31–33 belong to
        /// showTiltP1. Each call passes the toggle value itself, so a disabled line is hidden as
        /// well as an enabled one shown. The head line goes through the shared ShowHeadLine with
        /// true marking P1.
        /// </summary>
        private void showLinesP1(bool isRight)
        {
            for (int i = 25; i < 34; i++)
            {
                if (i == 25)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowKneesLineP1(displayValuesToggles1[i]);
                }
                else if (i == 26)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowThighLineP1(displayValuesToggles1[i]);
                }
                else if (i == 27)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowHipLineP1(displayValuesToggles1[i]);
                }
                else if (i == 28)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowShoulderLineP1(displayValuesToggles1[i]);
                }
                else if (i == 29)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowRibcageLineP1(displayValuesToggles1[i]);
                }
                else if (i == 30)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowHeadLine(displayValuesToggles1[i], true);
                }
            }
        }

        /// <summary>
        /// Same as showLinesP1 for the second person, reading displayValuesToggles2 and passing
        /// false to the shared ShowHeadLine.
        /// </summary>
        private void showLinesP2(bool isRight)
        {
            for (int i = 25; i < 34; i++)
            {
                if (i == 25)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowKneesLineP2(displayValuesToggles2[i]);
                }
                else if (i == 26)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowThighLineP2(displayValuesToggles2[i]);
                }
                else if (i == 27)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowHipLineP2(displayValuesToggles2[i]);
                }
                else if (i == 28)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowShoulderLineP2(displayValuesToggles2[i]);
                }
                else if (i == 29)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowRibcageLineP2(displayValuesToggles2[i]);
                }
                else if (i == 30)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowHeadLine(displayValuesToggles2[i], false);
                }
            }
        }

        /// <summary>
        /// Every tilt line is set to its toggle, and at most one camera reset happens per call.
        /// isFirst lets only the first enabled toggle, in the order 31–37, 50, 51, reset the view,
        /// and only when isNeedAdjustPeopleView is true. Here 31–34 use the down-line view and
        /// 35–37, 50 and 51 use ResetView. Example: with 33 and 36 on, only the down-line reset
        /// runs.
        /// </summary>
        private void showTiltP1(bool isRight, bool isNeedAdjustPeopleView = true)
        {
            bool isFirst = true;
            #region 31 - 37
            for (int i = 31; i < 37 + 1; i++)
            {
                if (i == 31)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowSpineForwardTiltLineP1(displayValuesToggles1[i]);
                    if (displayValuesToggles1[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetViewDownLine();
                        isFirst = false;
                    }
                }
                if (i == 32)
                {
                    if (displayValuesToggles1[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        // Any exception from this reset is discarded, so the pelvis line below is
                        // still set and isFirst still clears.
                        try
                        {
                            cameraViewController.ResetViewDownLine();
                        }
                        catch (Exception)
                        {

                        }
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowPelvisForwardTiltLine (displayValuesToggles1[i], true);
                }
                if (i == 33)
                {
                    if (displayValuesToggles1[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetViewDownLine();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowRibcageForwardTiltLine (displayValuesToggles1[i], true);
                }
                else if (i == 34)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowHeadForwardTiltLine (displayValuesToggles1[i], true);
                    if (displayValuesToggles1[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetViewDownLine();
                        isFirst = false;
                    }
                }
                else if (i == 35)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowSpineLineSideTiltP1(displayValuesToggles1[i]);
                    if (displayValuesToggles1[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetView();
                        isFirst = false;
                    }
                }
                else if (i == 36)
                {
                    if (displayValuesToggles1[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetView();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowHipTiltLine(displayValuesToggles1[i], true);
                }
                else if (i == 37)
                {
                    if (displayValuesToggles1[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetView();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowRibcageTiltLine(displayValuesToggles1[i], true);
                }
            }
            #endregion
            #region 50 51

            // Indexes 50 and 51 lie outside the loop range and are handled after it. They still
            // share isFirst, so they reset the camera only if none of 31–37 already did.
            int id = 50;
            MonoSingleton<PeopleShowMag>.Instance.ShowHeadSideTiltLine(displayValuesToggles1[id], true);
            if (displayValuesToggles1[id] && isFirst && isNeedAdjustPeopleView)
            {
                cameraViewController.ResetView();
                isFirst = false;
            }

            id = 51;
            MonoSingleton<PeopleShowMag>.Instance.ShowShoulderTiltLine(displayValuesToggles1[51], true);
            if (displayValuesToggles1[51] && isFirst && isNeedAdjustPeopleView)
            {
                cameraViewController.ResetView();
                isFirst = false;
            }
            #endregion
        }


        /// <summary>
        /// Same scheme as showTiltP1 for the second person. In this method the forward tilts 31–33
        /// reset to the down-line view, while 34–37, 50 and 51 use ResetView. Only the first
        /// enabled toggle resets, and only when isNeedAdjustPeopleView is true.
        /// </summary>
        private void showTiltP2(bool isRight, bool isNeedAdjustPeopleView = true)
        {
            bool isFirst = true;
            #region 31 - 37
            for (int i = 31; i < 37 + 1; i++)
            {
                if (i == 31)
                {
                    if (displayValuesToggles2[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetViewDownLine();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowSpineForwardTiltLineP2(displayValuesToggles2[i]);
                }
                if (i == 32)
                {
                    if (displayValuesToggles2[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetViewDownLine();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowPelvisForwardTiltLine (displayValuesToggles2[i], false);
                }
                if (i == 33)
                {
                    if (displayValuesToggles2[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetViewDownLine();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowRibcageForwardTiltLine (displayValuesToggles2[i], false);
                }
                else if (i == 34)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowHeadForwardTiltLine (displayValuesToggles2[i], false);
                    if (displayValuesToggles2[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetView();
                        isFirst = false;
                    }
                }
                else if (i == 35)
                {
                    if (displayValuesToggles2[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetView();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowSpineLineSideTiltP2(displayValuesToggles2[i]);
                }
                else if (i == 36)
                {
                    if (displayValuesToggles2[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetView();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowHipTiltLine(displayValuesToggles2[i], false);
                }
                else if (i == 37)
                {
                    if (displayValuesToggles2[i] && isFirst && isNeedAdjustPeopleView)
                    {
                        cameraViewController.ResetView();
                        isFirst = false;
                    }
                    MonoSingleton<PeopleShowMag>.Instance.ShowRibcageTiltLine(displayValuesToggles2[i], false);
                }
            }
            #endregion
            #region 50 51

            int id = 50;
            MonoSingleton<PeopleShowMag>.Instance.ShowHeadSideTiltLine(displayValuesToggles2[id], false);
            if (displayValuesToggles2[id] && isFirst && isNeedAdjustPeopleView)
            {
                cameraViewController.ResetView();
                isFirst = false;
            }

            id = 51;
            MonoSingleton<PeopleShowMag>.Instance.ShowShoulderTiltLine(displayValuesToggles2[id], false);
            if (displayValuesToggles2[id] && isFirst && isNeedAdjustPeopleView)
            {
                cameraViewController.ResetView();
                isFirst = false;
            }
            #endregion
        }

        /// <summary>
        /// The lead wrist line (38) is forced off unless the data type is Swing, Train,
        /// Swing_Softball or Train_Softball. Indexes 39–43 are passed straight through, and 52 and
        /// 53 are applied after the loop because they lie outside its range.
        /// </summary>
        private void showAnglesP1(bool isRight)
        {
            for (int i = 38; i < 44; i++)
            {
                if (i == 38)
                {
                    if (MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Train &&
                        MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Train_Softball)
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowLeadWristLineP1(false);
                    }
                    else
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowLeadWristLineP1(displayValuesToggles1[i]);
                    }
                }
                else if (i == 39)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowLeadArmAdductionLineP1(displayValuesToggles1[i]);
                }
                else if (i == 40)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowLeadElbowAngleLine(displayValuesToggles1[i], true);
                }
                else if (i == 41)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowLeadKneeAngleLine(displayValuesToggles1[i], true);
                }
                else if (i == 42)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowTrailWristLine(displayValuesToggles1[i], true);
                }
                else if (i == 43)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowTrailArmAdductionLine(displayValuesToggles1[i], true);
                }
            }
            MonoSingleton<PeopleShowMag>.Instance.ShowTrailElbowAngleLine(displayValuesToggles1[52], true);
            MonoSingleton<PeopleShowMag>.Instance.ShowTrailKneeAngleLine(displayValuesToggles1[53], true);

            //测试stride线段设置
            if ((MainUIContext.Instance.currentPage == PageType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball))
            {
                // The stride line is forced off on the Swing page and for Screens or
                // Screen_Softball data, whatever index 54 holds.
                MonoSingleton<PeopleShowMag>.Instance.ShowStrideLine(false, true);
            }
            else
            {
                MonoSingleton<PeopleShowMag>.Instance.ShowStrideLine(displayValuesToggles1[54], true);
            }

        }
        private void showAnglesP2(bool isRight)
        {
            for (int i = 38; i < 44; i++)
            {
                if (i == 38)
                {
                    // For the second person the lead wrist line is shown only for Swing or
                    // Swing_Softball data; the training data types force it off here.
                    if (MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowLeadWristLineP2(false);
                    }
                    else
                    {
                        MonoSingleton<PeopleShowMag>.Instance.ShowLeadWristLineP2(displayValuesToggles1[i]);
                    }
                }
                else if (i == 39)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowLeadArmAdductionLineP2(displayValuesToggles2[i]);
                }
                else if (i == 40)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowLeadElbowAngleLine (displayValuesToggles2[i], false);
                }
                else if (i == 41)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowLeadKneeAngleLine (displayValuesToggles2[i], false);
                }
                else if (i == 42)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowTrailWristLine(displayValuesToggles2[i], false);
                }
                else if (i == 43)
                {
                    MonoSingleton<PeopleShowMag>.Instance.ShowTrailArmAdductionLine(displayValuesToggles2[i], false);
                }
            }
            // Trail elbow (52) and trail knee (53) are applied after the 38–43 loop, through the
            // shared methods with false marking P2.
            MonoSingleton<PeopleShowMag>.Instance.ShowTrailElbowAngleLine(displayValuesToggles2[52], false);
            MonoSingleton<PeopleShowMag>.Instance.ShowTrailKneeAngleLine(displayValuesToggles2[53], false);

            //测试stride线段设置
            if ((MainUIContext.Instance.currentPage == PageType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball))
            {
                MonoSingleton<PeopleShowMag>.Instance.ShowStrideLine(false, false);
            }
            else
            {
                MonoSingleton<PeopleShowMag>.Instance.ShowStrideLine(displayValuesToggles1[54], false);
            }
        }

        /// <summary>
        /// Maps UI body row 0–16 to a skeleton id. Rows 0–2 give the same ids for both hands (0, 6,
        /// 7), and the rest swap between mirrored pairs. For example, row 3 gives 1 right-handed
        /// and 14 left-handed, and row 9 gives 16 and 15.
        /// </summary>
        private int SkeletonIdByUIorderID(int k, bool isRight)
        {
            if (isRight)
            {
                if (k == 0)
                {
                    return 0;
                }
                else if (k == 1)
                {
                    return 6;
                }
                else if (k == 2)
                {
                    return 7;
                }
                else if (k == 3)
                {
                    return 1;
                }
                else if (k == 4)
                {
                    return 14;
                }
                else if (k == 5)
                {
                    return 2;
                }
                else if (k == 6)
                {
                    return 4;
                }
                else if (k == 7)
                {
                    return 3;
                }
                else if (k == 8)
                {
                    return 5;
                }
                else if (k == 9)
                {
                    return 16;
                }
                else if (k == 10)
                {
                    return 15;
                }
                else if (k == 11)
                {
                    return 8;
                }
                else if (k == 12)
                {
                    return 10;
                }
                else if (k == 13)
                {
                    return 9;
                }
                else if (k == 14)
                {
                    return 11;
                }
                else if (k == 15)
                {
                    return 12;
                }
                else if (k == 16)
                {
                    return 13;
                }
            }
            else
            {
                if (k == 0)
                {
                    return 0;
                }
                else if (k == 1)
                {
                    return 6;
                }
                else if (k == 2)
                {
                    return 7;
                }
                else if (k == 3)
                {
                    return 14;
                }
                else if (k == 4)
                {
                    return 1;
                }
                else if (k == 5)
                {
                    return 4;
                }
                else if (k == 6)
                {
                    return 2;
                }
                else if (k == 7)
                {
                    return 5;
                }
                else if (k == 8)
                {
                    return 3;
                }
                else if (k == 9)
                {
                    return 15;
                }
                else if (k == 10)
                {
                    return 16;
                }
                else if (k == 11)
                {
                    return 10;
                }
                else if (k == 12)
                {
                    return 8;
                }
                else if (k == 13)
                {
                    return 11;
                }
                else if (k == 14)
                {
                    return 9;
                }
                else if (k == 15)
                {
                    return 13;
                }
                else if (k == 16)
                {
                    return 12;
                }
            }

            // Any row outside 0–16, including a negative one, falls through to id 0, the same id
            // as row 0.
            return 0;
        }
    }
}
