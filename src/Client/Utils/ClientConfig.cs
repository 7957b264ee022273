using zalroVex;

namespace Client.Utils
{
    /// <summary>
    /// Process-wide client settings. zalroVexEntry.Awake fills the values from info.ini and the
    /// inspector; zalroVexClient.StartUp loads programConfig from params.ini.
    /// </summary>
    public static class ClientConfig
    {
        // Data format version written into every saved file; a stored code that differs makes the
        // readers upgrade and re-save the file.
        public const string DataVersion = "3.1.0";
        public const int DataVersionCode = 2;

        public static EnumClientType clientType = EnumClientType.NONE;
        public static EnumSkinSetting skinType = EnumSkinSetting.Normal;
        public static EnumLanguage language;
        public static EnumModelType modelType = EnumModelType.FullBody;
        public static ProgramConfig programConfig = new ProgramConfig();
        public static WebViewType webViewType = WebViewType.None;

        public static int NetVesrion;
        public static string Version = string.Empty;
        public static string Commitid = string.Empty;
        public static string CompleteVersion = string.Empty;
        public static bool ReleaseFlag;

        public static int width;
        public static int height;
        // false: prefabs come from Resources; true: from AssetBundles under PersistentResourcePath.
        public static bool dynamicLoad = false;
    }
}
