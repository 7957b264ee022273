/*
 * Drives a sensor status panel: it builds one list row per sensor known to SenserManager, tints
 * body-point images by each sensor's data ratio, and forwards power-off, sleep and wake button
 * clicks to SenserManager. Awake subscribes three Messenger events that OnDestroy removes, so
 * event names in both places must match. The list is rebuilt on enable and on user change, while
 * row and image colors are refreshed every frame while the offset object is active and on each
 * sensor state event. _SenserStatusList is the shared link between the rebuilt rows and the
 * per-frame refresh, keyed by skeleton type.
 */
using Client.Skin;
using Client.Utils;
using Com.Torvafen.PNLibrary;
using zalroVex.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// 穿戴状态，传感器选择控制器
    /// 显示传感器状态，点击开启和关闭传感器，显示传感器列表，更换默认人.
    /// </summary>
    public class SenserController : MonoBehaviour
    {
        public SenserImageItem[] senserImageArray;
        public GameObject senserImageParent;
        public GridLayoutGroup grid;
        public GameObject offset;
        /// <summary>
        /// Rows built by RefreshSensorList, keyed by skeleton type; Dictionary.Add throws if two
        /// listed sensors share a skeleton type.
        /// </summary>
        private Dictionary<SkeletonType, SettingsSenserItem> _SenserStatusList = new Dictionary<SkeletonType, SettingsSenserItem>();
        /// <summary>
        /// Starts as the model type at construction, so the first rebuild is skipped only if the
        /// list is already non-empty.
        /// </summary>
        EnumModelType currentModelType = ClientConfig.modelType;
        private void Awake()
        {
            Messenger.AddListener("m_evt_senser_state_changed", OnSenserStateChange);
            Messenger.AddListener("m_evt_connection_state_changed", OnConnectionStateChange);
            Messenger.AddListener("m_evt_current_apply_user_id_changed", OnCurrentApplyUserChange);
        }

        bool currentHand
        {
            get
            {
                // If any link in the property chain throws, such as a missing current person, the
                // getter falls back to true.
                try
                {
                    return PeopleMag.CurrentPeolpe.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                }
                catch { return true; }
            }
            set { }
        }
        private void OnEnable()
        {
            RefreshSensorList();

        }
        void RefreshSensorList()
        {
            try
            {

                // The rebuild is skipped only when the model type is unchanged, rows already exist
                // and the hand value matches the current user's; an exception here is logged and
                // the code falls through to a full rebuild.
                if (currentModelType == ClientConfig.modelType && _SenserStatusList.Any() && currentHand == PeopleMag.CurrentPeolpe.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    return;
                }
                else
                {
                    if (currentModelType != ClientConfig.modelType)
                    {
                        currentModelType = ClientConfig.modelType;
                    }
                    if (currentHand != PeopleMag.CurrentPeolpe.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
                    {
                        currentHand = PeopleMag.CurrentPeolpe.CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
                    }



                }

            }
            catch (System.SystemException ex) { Debug.Log(ex.ToString()); }
            // Old rows are destroyed and the dictionary emptied together so no entry points at a
            // destroyed row.
            Common.ClearChildren(grid.transform);
            _SenserStatusList.Clear();


            // Re-read on each rebuild; GetComponentsInChildren without arguments returns only
            // active children, so inactive images are not tinted.
            senserImageArray = senserImageParent.GetComponentsInChildren<SenserImageItem>();


            foreach (SenserStatusInfo item in MonoSingleton<SenserManager>.Instance.senserStatusList.Values)
            {

                // When no sensor filter is set, every sensor is listed.
                // Sensors the filter ignores are skipped.
                if (PNLibManager.sensorFilter != null && PNLibManager.sensorFilter.Ignore(item.sensorId))
                {
                    continue;
                }
                // Each row is created from a resource prefab; if it lacks a SettingsSenserItem it
                // is neither parented to the grid nor stored.
                GameObject instance = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_SETTINGSENSERITEM);
                SettingsSenserItem result = Common.GetComponet<SettingsSenserItem>(instance);
                if (result != null)
                {
                    result.Init(item.sensorName, item);
                    Common.AddChildRecTransform(grid.transform, instance.transform);
                    _SenserStatusList.Add(item.skeletonType, result);
                }
            }
        }
        private void OnDestroy()
        {
            Messenger.RemoveListener("m_evt_senser_state_changed", OnSenserStateChange);
            Messenger.RemoveListener("m_evt_connection_state_changed", OnConnectionStateChange);
            Messenger.RemoveListener("m_evt_current_apply_user_id_changed", OnCurrentApplyUserChange);
        }

        public void OnCurrentApplyUserChange()
        {
            RefreshSensorList();
        }



        void Update()
        {
            // While the offset object is shown, rows and images refresh every frame rather than
            // waiting for events.
            if (offset.activeSelf)
            {
                ShowAllSenserStatus();
            }
        }
        void OnSenserUIStateChange()
        {
            SenserShowState sunUIState = MonoSingleton<SenserContext>.Instance.SenserUIState;
        }
        public void OnSenserStateChange()
        {
            RefreshAllSenserStatus();
            RefreshAllSensorsState();
        }
        public void OnConnectionStateChange()
        {
            // Only a drop to Unconnect matters, and the prompt appears only on the Swing or
            // Tutorial page.
            if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Unconnect)
            {
                if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing
                    || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Tutorial)
                {
                    Singleton<PromptManager>.Instance.ShowPrompt(5021);
                }
            }
        }
        public void OnClickPowerOffButton()
        {
            // People are cleared before the connection check, so they are cleared even when no
            // sensors are connected and only the prompt is shown.
            MonoSingleton<PeopleMag>.Instance.Clear();
            if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
            {
                MonoSingleton<SenserManager>.Instance.StopSensors();
            }
            else
            {
                Singleton<PromptManager>.Instance.ShowPrompt(5014);
            }
            // The club stays visible only when the open data type is Swing or Swing_Softball; the
            // same rule ends the sleep and wake handlers.
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
            {
                MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
            }
        }
        public void OnClickSleepButton()
        {
            MonoSingleton<PeopleMag>.Instance.Clear();
            if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
            {
                // The stored last status is set to Unconnect before SleepSensors runs.
                MonoSingleton<SenserManager>.Instance.flag_lastConnectionStatus = EnumConnectionStatus.Unconnect;
                MonoSingleton<SenserManager>.Instance.SleepSensors();
            }
            else
            {
                Singleton<PromptManager>.Instance.ShowPrompt(5010);
            }
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
            {
                MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
            }
        }
        public void OnClickAwakButton()
        {
            MonoSingleton<SenserManager>.Instance.IgnoreNextConnectEventChange(false);
            // Any exception from clearing people is swallowed so the wake sequence always
            // continues.
            try
            {
                MonoSingleton<PeopleMag>.Instance.Clear();
            }
            catch (System.Exception)
            {
            }


            // When the connect tip flag is set, the help window opens instead and sensors are not
            // started by this click.
            if (MonoSingleton<PlayerContext>.Instance.ishows[(int)TipsTypeEnum.Connect])
            {
                HelpTipsController helpTips = Singleton<ApplicationUI>.Instance.openWindowObject<HelpTipsController>(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM);
                helpTips.RefreshUI(TipsTypeEnum.Connect);
            }
            else
            {
                // Order matters: the library is initialised, old sensor state cleared, then
                // sensors started with the current axis mode.
                PNLibManager.initForSensors();
                MonoSingleton<SenserManager>.Instance.ClearSenserState();
                MonoSingleton<SenserManager>.Instance.StartSensors(MonoSingleton<SenserManager>.Instance.currentSenserAxisMode);
            }
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
            {
                MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
            }
        }

        public void RefreshUI()
        {
            StartCoroutine(RefreshUI_impl());
        }

        IEnumerator RefreshUI_impl()
        {
            yield break;
        }

        private void ShowAllSenserStatus()
        {
            RefreshAllSenserStatus();
            RefreshAllSensorsState();
        }

        private void RefreshAllSenserStatus()
        {
            foreach (var item in _SenserStatusList)
            {
                // State is looked up per stored skeleton type; rows whose sensor has no state, or
                // whose row is null, are left unchanged.
                SenserStatusInfo info = MonoSingleton<SenserManager>.Instance.GetSenserStateBySkeletonType(item.Key);
                if (info != null && item.Value != null)
                {
                    item.Value.Refresh(info);
                }
            }
        }

        private void RefreshAllSensorsState()
        {
            // Each image's color is chosen from its sensor's dataRatio: at most 0.01 gives the
            // skin color or grey, above 0.01 up to 0.6 gives red, and above 0.6 gives the fixed
            // RGB color in the Normal skin or green otherwise. For example 0.01 is the first band,
            // 0.5 is red and 0.7 or 0.95 both get the same green-family color.
            for (int i = 0; i < senserImageArray.Length; i++)
            {
                SkeletonType type = senserImageArray[i].skeletonType;
                // Images whose skeleton type has no entry in the status list keep their previous
                // color.
                if (MonoSingleton<SenserManager>.Instance.senserStatusList.ContainsKey(type))
                {
                    SenserStatusInfo info = MonoSingleton<SenserManager>.Instance.senserStatusList[type];
                    if (info != null)
                    {
                        Image img = senserImageArray[i].sprite;
                        if (info.dataRatio <= 0.01f)
                        {
                            if (ClientConfig.skinType == EnumSkinSetting.Normal)
                            {
                                img.color = SkinManager.instance.GetColorFromExcel("TopMenuUI.Sensors.PeopleSensorPoint");
                            }
                            else
                            {
                                img.color = Color.grey; 
                            }
                        }
                        else if (info.dataRatio > 0.01f && info.dataRatio <= 0.6f)
                        {
                            img.color = Color.red;
                        }
                        else if (info.dataRatio > 0.6f && info.dataRatio <= 0.8f)
                        {
                            if (ClientConfig.skinType == EnumSkinSetting.Normal)
                            {
                                img.color = new Color(70 / 255f, 213 / 255f, 135 / 255f);
                            }
                            else
                            {
                                img.color = Color.green;
                            }
                        }
                        else if (info.dataRatio > 0.8f)
                        {
                            if (ClientConfig.skinType == EnumSkinSetting.Normal)
                            {
                                img.color = new Color(70 / 255f, 213 / 255f, 135 / 255f);
                            }
                            else
                            {
                                img.color = Color.green;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 依据数据比率判断传感器是否活跃入Dictionary
        /// </summary>
        public static bool CheckCurrentActiveSensor()
        {
            // A sensor counts as active when its ratio exceeds 0.01 and, if a filter exists, the
            // filter does not ignore its id, taken as one plus the key's index in BIND_BONE_TYPE.
            // For example a key at index 2 is checked as id 3, and a key absent from the array
            // gives IndexOf -1, so id 0.
            int activeCount = MonoSingleton<SenserManager>.Instance.senserStatusList.Count(ssl => ssl.Value.dataRatio > 0.01f 
            && (PNLibManager.sensorFilter == null 
            || !PNLibManager.sensorFilter.Ignore(1+System.Array.IndexOf(PNLibManager.BIND_BONE_TYPE, ssl.Key)))
            );
            // Without a filter every entry must be active, so an empty list also returns true (0
            // equals 0); with a filter the active count must equal the filter's expected active
            // count.
            if (PNLibManager.sensorFilter == null)
            {
                return activeCount == MonoSingleton<SenserManager>.Instance.senserStatusList.Count;
            }
            else
            {
                return activeCount == PNLibManager.sensorFilter.GetExceptingActiveSensorCount();
            }
        }

    }
}
