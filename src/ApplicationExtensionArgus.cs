/*
 * Holds launch switches read from a JSON side file: where that file lives on each platform,
 * whether the serial port is simulated, whether its data is saved, and a firmware download
 * address. Deserialize fills the static properties and Serialize writes them back under the same
 * three key names, so the two methods must change together.
 */
using System.Collections.Generic;
using Client.MiniJson.Extension;
using Client.Utils;
using UnityEngine;

public class ApplicationExtensionArgus
{
    public const string CALIBRATIONDATA_FILE = "calibrationdata.txt";
    public const string EXTENSION_ARGUS_FILE = "extension_argus.txt";

    /// <summary>
    /// Returns a Windows path with a trailing separator, an Android path without one, and an empty
    /// string on other platforms. Callers join it with Path.Combine, which accepts either form; an
    /// empty value leaves only the bare file name.
    /// </summary>
    public static string EXTENSION_DIRECTORY
    {
        get
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                return "C:\\programdata\\zalroVexProSimu\\";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                return "/mnt/sdcard/zalroVexProSimu";
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// 串口模拟器
    /// </summary>
    public static bool SerialPortSimu
    {
        get;
        set;
    }
    public static bool SaveSerialPortData
    {
        get;
        set;
    }
    public static string FirmwareDownloadAddr
    {
        get;
        set;
    }
    /// <summary>
    /// 封包
    /// </summary>
    /// <returns></returns>
    public static Dictionary<string, object> Serialize(int vercode)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();

        JsonHelper.SetBoolean(json, "SerialPortSimu", SerialPortSimu);
        JsonHelper.SetBoolean(json, "SaveSerialPortData", SaveSerialPortData);
        JsonHelper.SetString(json, "FirmwareDownloadAddr", FirmwareDownloadAddr);
        return json;
    }
    /// <summary>
    /// 解包
    /// </summary>
    /// <param name="json"></param>
    public static void Deserialize(Dictionary<string, object> json, int vercode)
    {
        SerialPortSimu = JsonHelper.GetBoolean(json, "SerialPortSimu");
        SaveSerialPortData = JsonHelper.GetBoolean(json, "SaveSerialPortData");
        FirmwareDownloadAddr = JsonHelper.GetString(json, "FirmwareDownloadAddr");
    }
}
