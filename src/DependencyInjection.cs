/*
 * Sets up platform-specific services at startup and provides a check for whether a file is in use.
 * Start first loads the launch switches from the extension file, then picks the serial-port
 * device. On Windows it uses a simulated or a real device depending on SerialPortSimu and adds a
 * WindowMod window setup; on Android it uses the Android device; other platforms get no device. A
 * non-empty firmware address from the file then overrides the sensor manager's address.
 * FileStatus.FileIsOpen returns -1, 1 or 0 after trying to open the file for writing.
 */
using Client.Utils;
using Com.Torvafen.PNSerialPort;
using System.IO;
using UnityEngine;

/// <summary>
/// 说明： 扩展应用程序依赖注入接口
/// </summary>
public class DependencyInjection : MonoBehaviour
{
    void Start()
    {
        // This call must come before the branches below, because they read SerialPortSimu and
        // FirmwareDownloadAddr, which it fills.
        ReadExtensionArgus();

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (ApplicationExtensionArgus.SerialPortSimu)
            {
                MonoSingleton<PNSerialPortSocket>.Instance.myDevice = new PNSerialPortDeviceSimu();
            }
            else
            {
                MonoSingleton<PNSerialPortSocket>.Instance.myDevice = new PNSerialPortDeviceWin();
            }

            WindowMod mod = gameObject.AddComponent<WindowMod>();
            mod.windowLeft = mod.windowTop = 10;
            mod.windowWidth = 800;
            mod.windowHeight = 600;
            mod.ScreenDepth = WindowMod.zDepth.Normal;
            mod.AppWindowStyle = WindowMod.appStyle.FullScreen;
            MonoSingleton<LogManager>.Instance.error("Initilize PNSerialPortDeviceWin");
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            MonoSingleton<PNSerialPortSocket>.Instance.myDevice = new PNSerialPortDeviceAndroid();
            MonoSingleton<LogManager>.Instance.error("Initilize PNSerialPortDeviceAndroid");
        }
        if (!string.IsNullOrEmpty(ApplicationExtensionArgus.FirmwareDownloadAddr))
        {
            SenserManager.FirmwareDownloadAddr = ApplicationExtensionArgus.FirmwareDownloadAddr;
        }
    }
    private void ReadExtensionArgus()
    {
        string filePath = Path.Combine(ApplicationExtensionArgus.EXTENSION_DIRECTORY, ApplicationExtensionArgus.EXTENSION_ARGUS_FILE);
        // If the file is missing, the switches keep whatever values they already hold.
        if (!File.Exists(filePath))
        {
            return;
        }
        var json = MonoSingleton<FileManager>.Instance.ReadJsonObject(filePath);
        ApplicationExtensionArgus.Deserialize(json, 0);
    }
    // Update is called once per frame
    void Update()
    {
    }
}
/// <summary>
/// 说明： 文件状态操作类
/// </summary>
public class FileStatus
{

    #region 查看一个文件是否已经打开

    /// <summary>
    /// 检测指定文件是否处于打开状态
    /// </summary>
    /// <param name="fileFullName">文件的绝对路径</param>
    /// <returns></returns>
    public static int FileIsOpen(string fileFullName)
    {


        //尝试以独占方式打开文件，来间接判断。
        if (!File.Exists(fileFullName))
        {
            return -1;//文件不存在
        }


        try
        {
            // A failed write open is taken to mean the file is in use. Any other failure, such as
            // a missing permission, also returns 1 after logging the message.
            using (FileStream f = System.IO.File.Open(fileFullName, FileMode.Open, FileAccess.Write))
            {
                f.Close();
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return 1;//已打开
        }

        return 0;//未打开
    }
    #endregion
}
