/*
 * A Unity entry component that configures the client during Awake from inspector fields and from
 * info.ini in StreamingAssets. It then starts the client in Start and forwards the frame, destroy
 * and scene-loaded callbacks to the zalroVexClient and World singletons.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using Client.Utils;

namespace zalroVex
{
    public class zalroVexEntry : MonoBehaviour
    {
        #region [config]
        /// <summary>
        /// Awake copies these inspector settings into ClientConfig, and Start also passes
        /// clientType to StartUp.
        /// </summary>
        public EnumClientType clientType = EnumClientType.WINPAD;
        public EnumSkinSetting skinType = EnumSkinSetting.Normal;
        public EnumLanguage language;

        public LogManager.LOGLEVEL logLevel = LogManager.LOGLEVEL.INFO;
        [Range(0,100)]
        public int NetVersion = 0;
        #endregion


        #region [lifecycle]
        private zalroVexClient _client = null;
        private MainBehaviour _MainMono = null;

        public zalroVexEntry()
        {
        }

        void Awake()
        {
            var _clientInfo = Client.Build.ClientInfo.Deserialize(string.Format("{0}/{1}", Application.streamingAssetsPath, "info.ini"));
            CommonVariable.CompanyName = _clientInfo.CompanyName;
            CommonVariable.ProductName = _clientInfo.ProductName;

            ClientConfig.clientType = clientType;
            // The skin comes from PlayerPrefs rather than the skinType field: a stored value of 1
            // gives Normal, and anything else, including a missing key that reads as 0, gives
            // Black.
            ClientConfig.skinType = PlayerPrefs.GetInt("SkinColorValue") == 1 ? EnumSkinSetting.Normal : EnumSkinSetting.Black;
            ClientConfig.language = language;
            ClientConfig.NetVesrion = NetVersion;
            ClientConfig.Version = _clientInfo.Version;
            ClientConfig.Commitid = _clientInfo.Build_Number;
            ClientConfig.ReleaseFlag = _clientInfo.ReleaseFlag;
            
            // Joins the version and build number with a dot; for example, 2.1 and 345 give
            // "2.1.345".
            ClientConfig.CompleteVersion = string.Format("{0}.{1}", _clientInfo.Version, _clientInfo.Build_Number);
            //日志等级设置
            MonoSingleton<LogManager>.Instance.setLogLevel(logLevel);


            // Awake creates both singletons, so _client is ready when Start and Update use it.
            _client = Singleton<zalroVexClient>.Instance;
            _MainMono = MonoSingleton<MainBehaviour>.Instance;

            PnMobile.NcLibDef.Init();
        }

        // Use this for initialization
        void Start()
        {
            // The progress window opens before the startup coroutine begins.
            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, SHOW_EFFECT.NONE, false, false);
            Common.StartCoroutine(_client.StartUp(clientType));
        }

        void Update()
        {
            _client.update();
        }

        void OnApplicationQuit()
        {
        }

        void OnDestroy()
        {
            _client.Destroy();
        }

        void OnLevelWasLoaded(int level)
        {
            Debug.Log("OnLevelWasLoaded：" + UnityEngine.Time.time);
            World _world = Singleton<World>.Instance;
            // Passes the loaded scene's index to World, which marks the load as finished.
            _world.SetLoadEnd(level);
        }
        #endregion
    }
}
