using System.Collections;
using UnityEngine;
using Client.Utils;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex
{
    /// <summary>
    /// The running client, driven by zalroVexEntry: StartUp brings it up while the start progress
    /// window shows, update() is the per-frame tick, Destroy() saves and stops on exit.
    /// </summary>
    public class zalroVexClient : Singleton<zalroVexClient>
    {
        public EnumClientType clientType = EnumClientType.NONE;

        private DataManager dataManager = null;
        private float realTime = 0f;

        public IEnumerator StartUp(EnumClientType type)
        {
            clientType = type;
            LogManager.Instance.info("zalroVexClient StartUp {0} {1}", type, ClientConfig.CompleteVersion);

            // Program settings (params.ini); the defaults stay when the file is absent.
            ProgramConfig config = ProgramConfig.Deserialize(CommonVariable.SoftwareParamsFilePath);
            if (config != null)
            {
                ClientConfig.programConfig = config;
            }
            ClientConfig.width = Screen.width;
            ClientConfig.height = Screen.height;
            yield return null;

            // Users (read in DataManager's constructor) and the swing, test and blank histories
            // (read by its initialize), then the service URLs from the UrlConfig table.
            dataManager = Singleton<DataManager>.Instance;
            dataManager.SetUrlConfig();
            yield return null;

            // UI root, then the main window in the root's canvas (the report's snapshot and editor
            // switch that canvas through the main window's parent); closing the start progress
            // window ends the start.
            ApplicationUI ui = Singleton<ApplicationUI>.Instance;
            ui.init();
            ui.mainUI = ui.openWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI, SHOW_EFFECT.NONE);
            ui.mainUI.transform.SetParent(ui.mainUIObject.transform, false);
            yield return null;
            ui.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.NONE, true);
            LogManager.Instance.info("zalroVexClient StartUp end");
        }

        public void update()
        {
            float realTimeSinceStartup = Time.realtimeSinceStartup;
            float realDeltaTime = realTimeSinceStartup - realTime;
            realTime = realTimeSinceStartup;
            Singleton<UpdateComponentManager>.Instance.update(Time.deltaTime, Time.fixedDeltaTime, realDeltaTime);
        }

        /// <summary>
        /// Saves the users and stops the history reader (DataManager.Destroy), then waits for the
        /// queued file writes.
        /// </summary>
        public void Destroy()
        {
            if (dataManager != null)
            {
                dataManager.Destroy();
            }
            MonoSingleton<FileManager>.Instance.Flush();
            LogManager.Instance.info("zalroVexClient Destroy");
        }
    }
}
