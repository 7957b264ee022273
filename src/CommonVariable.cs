/*
 * Provides folder and file names for the program's on-disk data, and builds full paths from them.
 * Three roots are chosen per platform: PersistentsDataPath, ConfigDataPath and PrivateDataPath.
 * The table, config and hand folders sit under ConfigDataPath. The scene, resource, user, hit,
 * test, blank and log folders sit under PersistentsDataPath. The security key, user data and
 * update files sit under PrivateDataPath plus PrivateDirectory. Most path properties cache their
 * result on first read, so the public name fields must be set before any path is read. Helpers
 * read table files into byte arrays, read NUL-terminated strings, trim slashes and load JSON
 * tables from Resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Only static members are used, and the constructor-less class is never instantiated here. The
/// public name fields are mutable, but each cached path keeps the names that were current when it
/// was first built.
/// </summary>
public class CommonVariable
{
    #region 数据定义
    /*数据一定要在以下目录存放 如果修改那么就需要修改对应的导出工具软件*/
    public static string CompanyName = "Torvafen";   /*公司名字*/
    public static string ProductName = "myBaseBall";   /*产品名称*/
    /// <summary>
    /// Each folder name below is appended to a root with a '/' by one of the path properties. For
    /// example, PersistentTableDataPath is ConfigDataPath + "/" + DataTableDirectory.
    /// </summary>
    public static string DataTableDirectory = "table";  /*数据表存放 .txt*/
    public static string DataSceneDirectory = "scene"; /*场景资源存放*/
    public static string ResourceDirectory = "resources";   /*资源文件 比如贴图 模型等格式*/
    public static string UserDataDirectory = "userdata"; /*用户个人文件*/
    /*由于测试用户的特殊性，所以user相关的数据放到了应用程序同级的目录 因此就不需要和版本号挂钩*/
    public static string VdeosDirectory = "videos"; /*市场练习视频文件*/
    public static string ConfigDirectory = "config";  /*配置文件，如软硬件版本信息等*/
    /// <summary>
    /// Unlike its neighbours this is a const key name, not a folder. Its comment places it in
    /// ProgramConfigFileName, which SoftwareParamsFilePath resolves to PersistentConfigDataPath +
    /// "/params.ini".
    /// </summary>
    public const string isNeedUpdateSoft = "isNeedUpdateSoft"; /*是否需要更新，目前存于config文件夹的ProgramConfigFileName文件里*/
    /// <summary>
    /// Being const, this value is compiled into any caller that uses it.
    /// </summary>
    public const string ProgramConfigFileName = "params.ini";
    public static string HitDataDirectory = "hitdata";  /*击球数据*/
    public static string HandDataDirectory = "handdata";  /*手部数据文件*/
    public static string TestDataDirectory = "testdata";  /*测试数据文件*/
    public static string BlankDataDirectory = "blankdata";  /*挥杆间击球数据*/
    public static string PrivateDirectory = "zalroVexBaseball";  /*非隔离存放的数据 一般是需要永久存放的信息 如账号，个人信息等*/
    public static string LogDirectory = "log";
    /*数据一定要在以上目录存放 如果修改那么就需要修改对应的导出工具软件*/

    public static string TableExtension = ".txt";
    public static string CommentDirectory = "Comment";  /*Comment文件夹-后缀有sw和md5的文件*/
    /// <summary>
    /// Both radar folder names are kept as separate fields, so code can look under either the older
    /// or the newer name.
    /// </summary>
    public static string FlighScopeDataDirectoryOld = "FlighScopeData";  /*FlightScope,10.3之前使用的文件夹名*/
    public static string FlighScopeDataDirectory = "RadarData";  /*FlightScope，雷达文件夹，10.3后使用的文件夹名字*/
    public static string SnapShotDirectory = "SnapShot";  /*截图，以及视频文件夹*/
    public static string SwingDataDirectory = "SwingData";  /*Swing文件夹-后缀有md5的文件*/
    public static string TestGaugeDataDirectory = "TestGaugeData";  /*TestGauge文件夹-后缀有md5的文件*/
    /// <summary>
    /// These file names are not combined into paths anywhere in this class.
    /// </summary>
    public static string UsersDataFileName = "UserInfo";  //用户数据备份
    public static string HitHistoryFileName = "HitDatas";
    public static string SwingMappingFileName = "swingMapping";
    public static string TestMappingFileName = "testMapping";
    public static string BlankMappingFileName = "blankMapping";

    /// <summary>
    /// These six names are distinct per hand (right, left) and per step (init, grip, test).
    /// </summary>
    public static string RightHandInit = "RightHandInit";
    public static string RightHandGrip = "RightHandGrip";
    public static string RightHandTest = "RightHandTest";
    public static string LeftHandInit = "LeftHandInit";
    public static string LeftHandGrip = "LeftHandGrip";
    public static string LeftHandTest = "LeftHandTest";
    #endregion 

    #region 初始化设置的变量

    /*保存持久化数据的目录路径*/
    private static string _persistentDataPath; //默认路径
    /// <summary>
    /// Each cache field starts null and is filled the first time its property is read; afterwards
    /// the stored string is returned unchanged. _privateDataPath is the exception: PrivateDataPath
    /// overwrites it on every read.
    /// </summary>
    private static string _configDataPath; //配置文件目录
	private static string _privateDataPath; //非隔离存放的数据 不受版本号影响
    private static string _persistentTableDataPath;
    private static string _persistentSceneDataPath;
    private static string _persistentResourcePath;
    private static string _persistentUserDataPath;
    private static string _persistentConfigDataPath;
    private static string _handConfigDataPath; //惯用手数据文件路径
    private static string _persistentHitDataPath;
    private static string _persistentTestDataPath;
    private static string _persistentBlankDataPath;
    private static string _persistentLogPath;

    public static string PersistentsDataPath
    {
        get
        {
            // The null-or-empty check makes this a one-time computation: after the first read the
            // platform branches are skipped.
            if (string.IsNullOrEmpty(_persistentDataPath))
            {
                // The Windows editor and the Windows player both resolve to the same fixed
                // drive-root folder, so editor runs and installed builds share one data location.
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    _persistentDataPath = string.Format("c:/{0}/{1}", CompanyName, ProductName);
                }
                else if (Application.platform == RuntimePlatform.OSXEditor)
                {
                    _persistentDataPath = string.Format("/Users/devuser/Desktop/{0}/{1}", CompanyName, ProductName);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    _persistentDataPath = string.Format("/mnt/sdcard/{0}/{1}", CompanyName, ProductName);
                }
                else if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    _persistentDataPath = string.Format("c:/{0}/{1}", CompanyName, ProductName);
                }
                else
                {
                    // Platforms without a branch of their own nest Company/Product inside Unity's
                    // own persistent data folder.
                    _persistentDataPath = string.Format(Application.persistentDataPath + "/{0}/{1}", CompanyName, ProductName);
                }
                // Normalisation runs once, after whichever branch was taken, so every platform's
                // root is cached in the same FormatPath form.
                _persistentDataPath = Client.Utils.FileHelper.FormatPath(_persistentDataPath);
            }
            return _persistentDataPath;
        }
    }

    //和PersistentsDataPath的区别是不同版本会有多个 重装也不会丢失
    public static string ConfigDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_configDataPath))
            {
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    // Application.dataPath is the data folder of the running editor project or
                    // build. Going one level up ("..") places Company/Product beside it. For
                    // example, a dataPath ending in "/App_Data" gives
                    // "<install>/App_Data/../Company/Product" before FormatPath.
                    _configDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/../{1}/{2}", Application.dataPath, CompanyName, ProductName));
                }
                else if (Application.platform == RuntimePlatform.OSXEditor)
                {
                    _configDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/../{1}/{2}", Application.dataPath, CompanyName, ProductName));
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    // On Android this root is built the same way as PersistentsDataPath, so both
                    // roots name one folder there.
                    _configDataPath = string.Format("/mnt/sdcard/{0}/{1}", CompanyName, ProductName);
                }
                else if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    _configDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/../{1}/{2}", Application.dataPath, CompanyName, ProductName));
                }
                else
                {
                    _configDataPath = string.Format(Application.persistentDataPath + "/{0}/{1}", CompanyName, ProductName);
                }
                // FormatPath also runs here for the Android and fallback branches. For the editor
                // and Windows-player branches it is applied a second time to an already formatted
                // path.
                _configDataPath = Client.Utils.FileHelper.FormatPath(_configDataPath);
            }
            return _configDataPath;
        }
    }

	//和PersistentsDataPath的区别是不同版本会有多个 重装也不会丢失
	public static string PrivateDataPath
	{
		// There is no cache check, so the platform test runs and the field is reassigned on every
		// read. Unlike the other roots, this one is never passed through FormatPath.
		get
		{
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				// On Windows the root is the machine-wide common application data folder, with no
				// Company/Product suffix. Callers such as SecurityKeyPath append PrivateDirectory
				// themselves.
				_privateDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			}
			else if (Application.platform == RuntimePlatform.OSXEditor)
			{
				_privateDataPath = string.Format("/Users/devuser/Desktop/{0}/{1}", CompanyName, ProductName);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				// AndroidPrivateData begins with a dot, and it replaces Company/Product on
				// Android.
				_privateDataPath = string.Format("/mnt/sdcard/{0}", AndroidPrivateData);
			}                 
			else if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				_privateDataPath = System.Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData);
			}
			else
			{
				_privateDataPath = string.Format(Application.persistentDataPath + "/{0}/{1}", CompanyName, ProductName);
			}

			return _privateDataPath;
		}
	}

    //数据表目录
    public static string PersistentTableDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentTableDataPath))
            {
                // Table data hangs off ConfigDataPath rather than PersistentsDataPath. GetBuffer
                // reads tables from here.
                _persistentTableDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", ConfigDataPath, DataTableDirectory));
            }
            return _persistentTableDataPath;
        }
    }

    //场景数据目录
    public static string PersistentSceneDatapath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentSceneDataPath))
            {
                // This and the scene, resource, user, hit, test, blank and log paths all hang off
                // PersistentsDataPath. Reading any of them first forces that root to be computed
                // and cached.
                _persistentSceneDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", PersistentsDataPath, DataSceneDirectory));
            }
            return _persistentSceneDataPath;
        }
    }

    //资源数据目录
    public static string PersistentResourcePath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentResourcePath))
            {
                _persistentResourcePath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", PersistentsDataPath, ResourceDirectory));
            }
            return _persistentResourcePath;
        }
    }

    //用户个人数据目录
    public static string PersistentUserDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentUserDataPath))
            {
                _persistentUserDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", PersistentsDataPath, UserDataDirectory));
            }
            return _persistentUserDataPath;
        }
    }

    //程序配置文件目录
    public static string PersistentConfigDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentConfigDataPath))
            {
                _persistentConfigDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", ConfigDataPath, ConfigDirectory));
            }
            return _persistentConfigDataPath;
        }
    }

	//惯用手数据文件路径
	public static string HandConfigDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_handConfigDataPath))
            {
                // Like the table and config folders, hand data is placed under ConfigDataPath.
                _handConfigDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", ConfigDataPath, HandDataDirectory));
            }
            return _handConfigDataPath;
        }
    }

    public static string PersistentHitDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentHitDataPath))
            {
                _persistentHitDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", PersistentsDataPath, HitDataDirectory));
            }
            return _persistentHitDataPath;
        }
    }

    public static string PersistentTestDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentTestDataPath))
            {
                _persistentTestDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", PersistentsDataPath, TestDataDirectory));
            }
            return _persistentTestDataPath;
        }
    }

    public static string PersistentBlankDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentBlankDataPath))
            {
                _persistentBlankDataPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", PersistentsDataPath, BlankDataDirectory));
            }
            return _persistentBlankDataPath;
        }
    }

    public static string PersistentLogPath
    {
        get
        {
            if (string.IsNullOrEmpty(_persistentLogPath))
            {
                _persistentLogPath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/{1}", PersistentsDataPath, LogDirectory));
            }
            return _persistentLogPath;
        }
    }


    #endregion

    #region Methods
    public static string ShowAllPath()
    {
        // The format string has indices 0 through 21, matching the 22 arguments: eleven
        // label/value pairs, one per line. Reading it also builds and caches every listed path
        // that was not yet cached.
        string info = string.Format("{0}:{1}\n{2}:{3}\n{4}:{5}\n{6}:{7}\n{8}:{9}\n{10}:{11}\n{12}:{13}\n{14}:{15}\n{16}:{17}\n{18}:{19}\n{20}:{21}\n",
        "Application.dataPath", Application.dataPath,
        "Application.streamingAssetsPath", Application.streamingAssetsPath,
        "Application.persistentDataPath", Application.persistentDataPath,
        "Application.temporaryCachePath", Application.temporaryCachePath,
        "BasePath", PersistentsDataPath,
        "TableData", PersistentTableDataPath,
        "SceneData", PersistentSceneDatapath,
        "ResourcePath", PersistentResourcePath,
        "UserPath", PersistentUserDataPath,
        "LogPath", PersistentLogPath,
        "PrivateDataPaht", PrivateDataPath);

        return info;
    }

    /// <summary>
    /// Characters are read until a NUL; the NUL is consumed but not added. For example, input
    /// 'a','b',0 returns "ab" and leaves the reader just past the 0. ReadChar decodes using the
    /// reader's encoding, so one char may span several bytes.
    /// </summary>
    public static string ReadString(BinaryReader reader)
    {
        string destination = string.Empty;
        char chunk;
        while ((chunk = reader.ReadChar()) != 0x00)
        {
            destination += chunk;
        }
        return destination;
    }

    /// <summary>
    /// The name is passed without extension. For example, "items" becomes
    /// "&lt;PersistentTableDataPath&gt;/items.txt".
    /// </summary>
    public static byte[] GetBuffer(string resource)
    {
        return GetNormalBuffer(string.Format("{0}/{1}", PersistentTableDataPath, resource + TableExtension));
    }

    /// <summary>
    /// A null return means either a missing file (logged as "is null") or any exception while
    /// opening or reading it (logged with the exception text). Callers must check for null.
    /// </summary>
    public static byte[] GetNormalBuffer(string fileName)
    {
        try
        {
            if (!File.Exists(fileName))
            {
                Debug.LogError(string.Format("{0} is null", fileName));
                return null;
            }

            FileStream _temporaryFileStream = File.OpenRead(fileName);

            if (_temporaryFileStream == null)
                throw new Exception(string.Format("FileStream is null {0} file", fileName));

            long fileSize = _temporaryFileStream.Length;
            // The array is sized to the file's full length, so the single Read call is meant to
            // fill the whole buffer.
            byte[] _Bytes = new byte[fileSize];
            _temporaryFileStream.Read(_Bytes, 0, (int)fileSize);
            _temporaryFileStream.Close();
            return _Bytes;
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("GetNormalBuffer is error :{0}", e.ToString()));
        }
        return null;
    }

    /// <summary>
    /// Null or empty input gives string.Empty, never null. Only '/' is trimmed, and every repeat is
    /// removed: "//a/b/" with both flags gives "a/b", and with only trimEnd it gives "//a/b".
    /// </summary>
    public static string TrimPathSeperator(string path, bool trimStart, bool trimEnd)
    {
        string value = string.Empty;
        if (path == null || path.Length == 0)
        {
            return value;
        }

        value += path;
        if (trimStart)
        {
            value = value.TrimStart('/');
        }

        if (trimEnd)
        {
            value = value.TrimEnd('/');
        }

        return value;
    }

    #endregion

    /// <summary>
    /// This matches the '/' hard-coded in the path format strings and in TrimPathSeperator.
    /// </summary>
    public const char FilePathSeperator = '/';  /*这个统一*/


    /// <summary>
    /// These three file names live inside PrivateDirectory under PrivateDataPath. They are combined
    /// into full paths by the properties below.
    /// </summary>
    private static string SecurityKeyName = "SecurityKey.sk";  //用于标记是否需要显示用户激活界面
    private static string UserDataTxt = "userData.txt";  //用户数据
    private static string UserDataSync = "userData.txt.sync";  //同步的用户数据

    #region PathParam
    /// <summary>
    /// This is resolved once, when the class is first initialised, and is not referenced by any
    /// path built in this class.
    /// </summary>
    public static string LocalAppDataDirPersonal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    /// <summary>
    /// These caches use string.Empty rather than null as the "not built yet" marker. That is why
    /// the properties below compare with == string.Empty.
    /// </summary>
    private static string _SecurityKeyPath = string.Empty;
    private static string _UserDataTxtPath = string.Empty;
    private static string _UserDataSynPath = string.Empty;

    public static string SecurityKeyPath
    {
        get
        {
            if (_SecurityKeyPath == string.Empty)
            {
                // Once built, this path keeps the PrivateDataPath of that moment, even though
                // PrivateDataPath itself is recomputed on every read.
                _SecurityKeyPath = string.Format("{0}/{1}/{2}", PrivateDataPath, PrivateDirectory, SecurityKeyName);
            }
            return _SecurityKeyPath;
        }
    }

    public static string UserDataTxtPath
    {
        get
        {
            if (_UserDataTxtPath == string.Empty)
            {
                _UserDataTxtPath = string.Format("{0}/{1}/{2}", PrivateDataPath, PrivateDirectory, UserDataTxt);
            }
            return _UserDataTxtPath;
        }
    }

    public static string UserDataSynPath
    {
        get
        {
            if (_UserDataSynPath == string.Empty)
            {
                _UserDataSynPath = string.Format("{0}/{1}/{2}", PrivateDataPath, PrivateDirectory, UserDataSync);
            }
            return _UserDataSynPath;
        }
    }
    #endregion PathParam

    #region 上层可以应该才比较稳定的写法

    //基础配置文件
    public static string NetBaseConfigFileName = "NetBaseConfig.xml";
    /// <summary>
    /// This is rebuilt on each read from Application.streamingAssetsPath, so it points into files
    /// shipped with the build rather than into the writable data roots above.
    /// </summary>
    public static string NetBaseConfigPath
    {
        get
        {
            return string.Format("{0}/{1}/{2}", Application.streamingAssetsPath, ConfigDirectory, NetBaseConfigFileName);
        }
    }

    public static string BaseConfigFileName = "BaseConfig.xml";
    /// <summary>
    /// This is built like NetBaseConfigPath, from the shipped streaming assets folder plus
    /// ConfigDirectory.
    /// </summary>
    public static string BaseConfigPath
    {
        get
        {
            return string.Format("{0}/{1}/{2}", Application.streamingAssetsPath, ConfigDirectory, BaseConfigFileName);
        }
    }


    //local file list
    public static string privateListFileName = "private.txt";
    /// <summary>
    /// These list file names are plain names; no path is built for them in this class.
    /// </summary>
    public static string configListFileName = "config.txt";
    public static string persistensListFileName = "persistens.txt";

    //软件升级的目录
    private static string SoftwareUpdateConfigFileName = "NewVersionInfo.txt";
    /// <summary>
    /// This is not cached, so each read follows the current PrivateDataPath.
    /// </summary>
    public static string SoftwareUpdateConfigPath
    {
        get
        {
            return string.Format("{0}/{1}/{2}", PrivateDataPath, PrivateDirectory, SoftwareUpdateConfigFileName);
        }
    }
	    
	//更新的软件文件夹
	private static string UpdatestSoftCatalog="UpdatestzalroVexPro";
	
	/// <summary>
	/// This is a folder path, not a file: PrivateDataPath/PrivateDirectory/UpdatestSoftCatalog.
	/// </summary>
	public static string UpdatestzalroVexProPath
	{
		get
		{
			return string.Format("{0}/{1}/{2}", PrivateDataPath, PrivateDirectory, UpdatestSoftCatalog);
		}
	}

    /// <summary>
    /// This resolves to ConfigDataPath + "/config/params.ini", since PersistentConfigDataPath
    /// already includes ConfigDirectory.
    /// </summary>
    public static string SoftwareParamsFilePath
    {
        get
        {
            return string.Format("{0}/{1}", PersistentConfigDataPath, ProgramConfigFileName);
        }
    }

	//安卓存放目录
	private static string AndroidPrivateData=".AndroidPrivate";

    #endregion

    /// <summary>
    /// The asset is loaded from Resources by path without extension, e.g. "data/table/items". If
    /// the asset is missing or is not a TextAsset, the method returns without touching baseInfo.
    /// Otherwise the JSON text is parsed with MiniJSON, and the top-level object is handed to
    /// baseInfo.Deserialize.
    /// </summary>
    public static void ReadJsonData(string fileName, zalroVex.Data.Json_BasicInfo baseInfo)
    {
        UnityEngine.Debug.Log("data/table/" + fileName);
        UnityEngine.Object _object = Resources.Load("data/table/" + fileName);
        if (_object != null)
        {
            UnityEngine.Debug.Log("_object:" + _object);
            TextAsset sourceInfo = _object as TextAsset;
            if (sourceInfo != null)
            {
                UnityEngine.Debug.Log("text:" + sourceInfo);
                string jstr = sourceInfo.text;
                if (jstr != null)
                {
                    UnityEngine.Debug.Log("jstr:" + jstr);
                    object result = MiniJSON.Json.Deserialize(jstr);
                    if (result != null)
                    {
                        UnityEngine.Debug.Log("result:" + result);
                    }

                    // MiniJSON returns a JSON object as Dictionary<string, object>. Any other
                    // top-level value makes this cast yield null.
                    var jsonObject = result as Dictionary<string, object>;
                    if (jsonObject != null)
                    {
                        UnityEngine.Debug.Log("jsonObject:" + jsonObject);
                    }
                    // The version code is read from the same JSON object that is deserialised, so
                    // each table file states its own data version for Deserialize to act on.
                    int vercode = Client.MiniJson.Extension.JsonHelper.GetInteger(jsonObject, "DataVersionCode");
                    UnityEngine.Debug.Log("vercode:" + vercode);
                    baseInfo.Deserialize(jsonObject, vercode);
                    UnityEngine.Debug.Log("baseInfo.Deserialize");
                }
            }
        }
    }
}
