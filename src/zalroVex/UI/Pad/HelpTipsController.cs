/*
 * Shows one of four help panels and then acts on the user's choice. RefreshUI must run first: it
 * stores the tips type that the button handlers read. Club and user tips lead to the matching
 * selection window. Connect tips start the sensors. Calibration tips offer quick or advanced
 * calibration, but only while SenserManager reports a connection; otherwise a prompt is shown.
 * Every button path closes the help window, and the checkbox records the choice in
 * PlayerContext.ishows.
 */
using UnityEngine;
using Client.Utils;
using UnityEngine.UI;
using Com.Torvafen.PNLibrary;

namespace zalroVex.UI.Pad
{
    public class HelpTipsController : MonoBehaviour
    {
        [SerializeField]
        GameObject clubHelpPanel;
        [SerializeField]
        GameObject selectUserPanel;
        [SerializeField]
        GameObject connectPanel;
        [SerializeField]
        GameObject calibrationPanel;
        [SerializeField]
        GameObject toggleGameObject;
        [SerializeField]
        GameObject okButtonGameObject;
        /// <summary>
        /// Set only by RefreshUI; read by OnClickOkButton and CancleHeleTips.
        /// </summary>
        TipsTypeEnum tipsType;
        [SerializeField]
        GameObject AdvanceCalibrationBtn;
        [SerializeField]
        GameObject QuickCalibrationBtn;
        [SerializeField]
        Toggle AxisModleToggle;

        public void RefreshUI(TipsTypeEnum _tipsType)
        {
            // Every panel is hidden and the OK button restored first, so exactly one panel shows
            // for a known type. The OK button is restored because the Calibration branch hides it.
            clubHelpPanel.SetActive(false);
            selectUserPanel.SetActive(false);
            connectPanel.SetActive(false);
            calibrationPanel.SetActive(false);
            okButtonGameObject.SetActive(true);
            tipsType = _tipsType;
            if (tipsType == TipsTypeEnum.Club)
            {
                clubHelpPanel.SetActive(true);
            }
            else if (tipsType == TipsTypeEnum.UserSelect)
            { 
                selectUserPanel.SetActive(true);
            }
            else if (tipsType == TipsTypeEnum.Connect)
            {
                connectPanel.SetActive(true);
            }
            else if (tipsType == TipsTypeEnum.Calibration)
            {
                // toggleGameObject is only ever deactivated here, so after a Calibration refresh
                // it stays hidden on later refreshes of the same instance.
                toggleGameObject.SetActive(false);
                calibrationPanel.SetActive(true);
                okButtonGameObject.SetActive(false);
                QuickCalibrationBtn.gameObject.SetActive(true);
            }
        }
    


        public void OnClickCloseButton()
        {
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true);
        }

        public void OnClickOkButton()
        {
            if (tipsType == TipsTypeEnum.Club)
            {
                Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTCLUB, SHOW_EFFECT.ZOOM, true, true);
            }
            else if (tipsType == TipsTypeEnum.UserSelect)
            {
                Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
            }
            else if (tipsType == TipsTypeEnum.Connect)
            {
                // Order matters: the PN library is initialised for sensors, old sensor state is
                // cleared, then sensors start in the current axis mode.
                PNLibManager.initForSensors();
                MonoSingleton<SenserManager>.Instance.ClearSenserState();
                MonoSingleton<SenserManager>.Instance.StartSensors(MonoSingleton<SenserManager>.Instance.currentSenserAxisMode);
            }
            else if (tipsType == TipsTypeEnum.Calibration)
            {
                // Not connected shows a prompt instead of opening calibration.
                if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus != EnumConnectionStatus.Connect)
                {
                    Singleton<PromptManager>.Instance.ShowPrompt(5010);
                }
                else
                    Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_CALIBRATATION, SHOW_EFFECT.ZOOM, true, true);
            }
            // Runs after every branch, so the window closes even when only a prompt was shown.
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true);
        }
        /// <summary>
        /// Differs from OnClickAdwanceButton only in setting isNewCalibrateMode to false rather
        /// than true.
        /// </summary>
        public void OnClickQuikeButton()
        {
            if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus!= EnumConnectionStatus.Connect)
            {
                Singleton<PromptManager>.Instance.ShowPrompt(5010);
            }
            else
            {
                if (MonoSingleton<WindowsPanelContext>.Instance.isNeedAxisMode)
                {
                    // When axis mode is needed, data collection is stopped before the calibration
                    // window opens.
                    MonoSingleton<SenserManager>.Instance.StopDataCollecting(true,true);
                }
                MonoSingleton<WindowsPanelContext>.Instance.isNewCalibrateMode = false;
                Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_CALIBRATATION, SHOW_EFFECT.ZOOM, true, true);
            }
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true);
        }

        public void OnClickAdwanceButton()
        {
            if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus != EnumConnectionStatus.Connect)
            {
                Singleton<PromptManager>.Instance.ShowPrompt(5010);
            }
            else
            {
                if (MonoSingleton<WindowsPanelContext>.Instance.isNeedAxisMode)
                {
                    MonoSingleton<SenserManager>.Instance.StopDataCollecting(true,true);
                }
                MonoSingleton<WindowsPanelContext>.Instance.isNewCalibrateMode = true;
                Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_CALIBRATATION, SHOW_EFFECT.ZOOM, true, true);
            }
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true);

        }
        /// <summary>
        /// Only a checked box has an effect. Club, UserSelect and Connect clear ishows entries 0, 1
        /// and 2; Calibration writes true to entry 3.
        /// </summary>
        public void CancleHeleTips(bool isTrue)
        {
            if (isTrue)
            {
                if (tipsType == TipsTypeEnum.Club)
                {
                    MonoSingleton<PlayerContext>.Instance.ishows[0] = false;
                }
                else if (tipsType == TipsTypeEnum.UserSelect)
                {
                    MonoSingleton<PlayerContext>.Instance.ishows[1] = false;
                }
                else if (tipsType == TipsTypeEnum.Connect)
                {
                    MonoSingleton<PlayerContext>.Instance.ishows[2] = false;
                }
                else if (tipsType == TipsTypeEnum.Calibration)
                {
                    MonoSingleton<PlayerContext>.Instance.ishows[3] = true;
                }
            }
        }
    }
}
