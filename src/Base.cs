/*
 * Gives the scene one globally reachable component that loads the base and network settings from
 * XML on Awake and hands them out, along with Inspector-assigned colors and materials, through
 * read-only properties. Base.It returns the most recently awakened instance, so callers must run
 * after that Awake. Most properties read fields straight from the loaded ConfigData, so they
 * depend on that load succeeding. The path properties, by contrast, come from CommonVariable and
 * do not touch configData.
 */
using UnityEngine;
using Client.Utils;
using zalroVex.Utls;

public class Base : MonoBehaviour {

    private static Base _this;

    [SerializeField]
    private ConfigData configData;
    [SerializeField]
    private NetBaseConfig netBaseConfig;

    [SerializeField]
    private Color[] graphBaseColors;
    [SerializeField]
    private Material renderLineMat;
    [SerializeField]
    private Material renderUpClubMat;
    [SerializeField]
    private Material renderBackClubMat;
    [SerializeField]
    private Material whiteMat;
    [SerializeField]
    private Material backMat;

    [SerializeField]
    private Transform uiParrent;

	#region Interface-------------------------------------------------------------

    //配置文件数据
    public ConfigData ConfigData
    {
        get
        {
            return configData;
        }
    }

    //网络配置文件数据
    public NetBaseConfig NetConfigData
    {
        get
        {
            return netBaseConfig;
        }
    }

    public static Base It
    {
        get
        {
            return _this;
        }
    }

    void Awake()
    {
        // Assigned before the files load, so It returns this instance even if a load below fails;
        // until any Base has awoken, It returns null.
        _this = this;
        
        // Replaces whatever configData the scene serialized with the file contents; the path is
        // the config directory and file name joined with a leading slash, resolved by
        // FileSave.XMLToObject.
        configData = FileSave.XMLToObject<ConfigData>(string.Format("/{0}/{1}", CommonVariable.ConfigDirectory, CommonVariable.BaseConfigFileName));
        // Same as above for the network settings, which also overwrite the serialized value.
        netBaseConfig = FileSave.XMLToObject<NetBaseConfig>(string.Format("/{0}/{1}", CommonVariable.ConfigDirectory, CommonVariable.NetBaseConfigFileName));
    }

    /// <summary>
    /// 剪影绘制的骨骼数；
    /// 需要手动赋值；
    /// 用处：在绘制剪影动画时，初始化数据。
    /// </summary>
    public int SkeletonCount
    {
        get
        {
            // Only logs here; the return below still reads through configData.
            if(configData == null)
            {
                Debug.LogError("configData is null..... ");
            }
            return configData.skeletonCount;
        }
    }

	/// <summary>
	/// Gets the club path angle.
	/// </summary>
	/// <value>The club path angle.</value>
	public float ClubPathAngle
    {
		get
        {
			return configData.clubPathAngle;
		}
	}

	/// <summary>
	/// Gets the club path position.
	/// </summary>
	/// <value>The club path position.</value>
	public float ClubPathPos
    {
		get
        {
			return configData.clubPathPos;
		}
	}

	/// <summary>
	/// Gets the insert frame count.
	/// </summary>
	/// <value>The insert frame count.</value>
	public int InsertFrameCount
    {
		get
        {
			return configData.insertFrameCount;
		}
	}

	/// <summary>
	/// Gets the graph key points.
	/// </summary>
	/// <value>The graph key points.</value>
	public int[] GraphKeyPoints
    {
		get
        {
			// Hands out the loaded array itself, so element edits by a caller change the values
			// every other caller sees.
			return configData.graphKeyPoints;
		}
	}

    /// <summary>
    /// 数据包路径
    /// </summary>
    public string DataPath
    {
        get
        {
            // The trailing slash lets GetDataFilePath append a bare file name.
            return CommonVariable.PersistentHitDataPath + "/";
        }
    }

    /// <summary>
    /// 配置文件路径
    /// </summary>
    public string ConfigPath
    {
        get
        {
            return CommonVariable.ConfigDataPath + "/";
        }
    }

    public string FileExtension
    {
        get
        {
            return configData.fileExtension;
        }
    }

    /// <summary>
    /// 播放速度。
    /// </summary>
    public float PlaySpeed
    {
        // Writes into the loaded configData in memory; nothing in this class saves it back to the
        // file.
        set { configData.playSpeed = value; }
        get
        {
            return configData.playSpeed;
        }
    }

    public string GetDataFilePath(string fileName)
    {
        // Result is PersistentHitDataPath + "/" + fileName + configData.fileExtension, with the
        // extension appended verbatim, so any dot must be part of the configured extension.
        return fileName = DataPath + fileName + FileExtension;
    }
    /// <summary>
    /// 获取图表基础颜色
    /// </summary>
	public Color[] GraphBaseColors
    {
		get
        {
			// Returns the serialized array by reference, so changes to its elements are shared
			// with all users.
			return graphBaseColors;
		}
	}

    public Material RenderLineMat
    {
        get
        {
            return renderLineMat;
        }
    }
    public Material RenderUpClubMat
    {
        get
        {
            return renderUpClubMat;
        }
    }
    public Material RenderBackClubMat
    {
        get
        {
            return renderBackClubMat;
        }
    }
    public Material WhiteMat
    {
        get
        {
            return whiteMat;
        }
    }
    public Material BackMat
    {
        get
        {
            return backMat;
        }
    }
    public int GraphLineSize
    {
        get
        {
            return configData.graphLineSize;
        }
    }
}
#endregion
