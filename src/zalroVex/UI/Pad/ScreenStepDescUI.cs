/*
 * Drives the step-description panel shown on the Swing page for screen tests. It shows the current
 * action's picture, a step counter and description text for the main person, and runs a countdown
 * timer that stops recording when it runs out. Messenger events about the open data type, player
 * state, test config and test step decide when the panel is shown and refreshed. Update reads the
 * first person's recording state every frame to advance or reset the timer.
 */
using UnityEngine;
using zalroVex.Data;
using System;
using Client.Utils;
using Client.TableConversion;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class ScreenStepDescUI : MonoBehaviour
    {
        public GameObject offset;
        public Text contextLabel;
        public Image actionSprite;
        public Text titleLabel;
        public Text stepLabel;
        public GameObject offset2;

        public GameObject timeOffset;
        public Text timelabel;
        /// <summary>
        /// Countdown in seconds; Update resets it to 5.6 while the first person is ReadyToRecord
        /// and lowers it while Recording.
        /// </summary>
        float testTime = 5.6f;
        /// <summary>
        /// Subscribes in Start; OnDestroy removes the same four handlers.
        /// </summary>
        public void Start()
        {
            Client.Utils.Messenger.AddListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataTypeChange);
            Client.Utils.Messenger<People>.AddListener("m_evt_people_current_playerstate_change", OnPlayerStateChange);
            Client.Utils.Messenger<People>.AddListener("m_evt_people_current_testconfigdata_change", OnTestConfigDataChange);
            Client.Utils.Messenger<People>.AddListener("m_ui_evt_current_teststep_change", OnTestStepChange);
        }

        public void OnDestroy()
        {
            Client.Utils.Messenger.RemoveListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataTypeChange);
            Client.Utils.Messenger<People>.RemoveListener("m_evt_people_current_playerstate_change", OnPlayerStateChange);
            Client.Utils.Messenger<People>.RemoveListener("m_evt_people_current_testconfigdata_change", OnTestConfigDataChange);
            Client.Utils.Messenger<People>.RemoveListener("m_ui_evt_current_teststep_change", OnTestStepChange);
        }

        void OnPlayerStateChange(People _people)
        {
            SetTimeOffsetVis(_people);
        }

        /// <summary>
        /// Shows the timer only for the main person on the Swing page with a screen data type and a
        /// current test whose testID is 5. In every other case the timer's visibility stays as it
        /// was.
        /// </summary>
        public void SetTimeOffsetVis(People _people)
        {
            if(_people != null)
            {
                if (_people.IsMain && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
                {
                    if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
                        || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                    {
                        PlayerState state = _people.playerState;
                        if (_people.CurrentTestConfigData != null && _people.CurrentTestConfigData.testID == 5)
                        {
                            timeOffset.gameObject.SetActive(true);
                        }
                        else
                        {
                            timeOffset.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs each frame from the first person's state. While recording, it counts down by the
        /// frame time and checks for timeout. Being ready to record resets the countdown. Any other
        /// state only redraws the label.
        /// </summary>
        public void Update()
        {
            if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].playerState == PlayerState.Recording) {
                testTime -= Time.deltaTime;
                RefreashTime(true);
            } else if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].playerState == PlayerState.ReadyToRecord)
            {
                testTime = 5.6f;
                RefreashTime(false);
            }
            else
            {
                RefreashTime(false);
            }
        }

        /// <summary>
        /// Draws whole seconds as mm:ss, truncating: 5.6 shows "00:05" and -0.3 shows "00:00". It
        /// works only while the timer is visible on the Swing page with a screen data type.
        /// </summary>
        public void RefreashTime(bool isRecoding)
        {
            if(timeOffset.activeSelf && MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
            {
                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
                        || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                {
                    TimeSpan span = new TimeSpan(0, 0, (int)testTime);
                    timelabel.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
                    // Once the countdown reaches zero during recording, this marks the sensor as
                    // unconnected and stops the recording. It does so on every frame until the
                    // first person leaves the Recording state.
                    if (isRecoding && testTime <= 0)
                    {
                        MonoSingleton<SenserManager>.Instance.flag_lastConnectionStatus = EnumConnectionStatus.Unconnect;
                        MonoSingleton<PeopleMag>.Instance.StopTestRecord();
                    }
                }
            }          
        }

        /// <summary>
        /// Shows the panel only on the Swing page with a screen data type, then fills it from the
        /// first person. Any other page or type hides it.
        /// </summary>
        void OnOpenDataTypeChange()
        {
            PageType page = MonoSingleton<MainUIContext>.Instance.currentPage;
            OpenDataType dataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
            if (page == PageType.Swing && (dataType == OpenDataType.Screens || dataType == OpenDataType.Screen_Softball))
            {
                offset.SetActive(true);
                RefreshUI( MonoSingleton<PeopleMag>.Instance.G_PeopleList[0]);
            }else
            {
                offset.SetActive(false);
            }
        }

        void OnTestConfigDataChange(People _people)
        {
            RefreshUI(_people); 
            SetTimeOffsetVis(_people);
        }

        void OnTestStepChange(People _people)
        {
            RefreshUI(_people);
        }

        /// <summary>
        /// Does nothing while the panel is hidden or for a non-main person. With no current test it
        /// hides the inner content. A missing table entry is logged and leaves the panel as it was.
        /// </summary>
        void RefreshUI(People _peole)
        {
            if (!offset.activeSelf)
            {
                return;
            }
            if (_peole != null)
            {
                if (_peole.IsMain)
                {
                    TestConfigData test = _peole.CurrentTestConfigData;
                    int testStep = _peole.CurrentTestStep;
                    if (test != null)
                    {
                        MT_Data_TestConfig configData = TableManager.Instance.TableTestConfig.GetElement(test.testID);
                        if (configData == null)
                        {
                            MonoSingleton<LogManager>.Instance.error("MT_Data_TestConfig  is null.");
                            return;
                        }
                        offset2.SetActive(true);
                        // When the step is past the last action, no action is found, so the inner
                        // content stays shown with its previous picture and text.
                        MT_Data_TestAction action = GetTestActionDataByStep(testStep, configData);
                        if (action != null)
                        {
                            // The image name from the action table is joined onto a fixed
                            // Resources folder path.
                            Sprite sprite = Resources.Load<Sprite>("Pad/UI/ScreenDataUI/TestImage/"+ action.Image);
                            actionSprite.sprite = sprite;
                            if (configData.Action.Count == 1)
                            {
                                stepLabel.text = "One Step";
                            }
                            else
                            {
                                // The step is zero-based, so step 1 in a three-action test shows
                                // "Step 2 of 3".
                                stepLabel.text = "Step " + (testStep + 1) + " of " + configData.Action.Count;
                            }
                            
                            contextLabel.text = action.Desc;
                        }
                    }
                    else
                    {
                        offset2.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a zero-based step to its action ID in the config's Action list, then looks the
        /// action up. Returns null for a null config or a step at or past the end.
        /// </summary>
        MT_Data_TestAction GetTestActionDataByStep (int step, MT_Data_TestConfig testConfigData) 
        {
            if (testConfigData != null && step < testConfigData.Action.Count)
            {
                int actionID = testConfigData.Action[step];
                MT_Data_TestAction data = TableManager.Instance.TableTestAction.GetElement(actionID);    
                return data;              
            }
            return null;
        }
    }
}
