/*
 * Holds program settings, including frame rates, a network address, an activation code and a hub
 * id, as public fields saved to and read from XML through Client.Utils.FileHelper. SensorConfig
 * keeps one static address string that stays null until assigned.
 */
using System;

namespace zalroVex
{
    /// <summary>
    /// 环境文件类。
    /// 用于存储应用程序使用到的环境变量，比如IP网络地址等。
    /// </summary>
    public class ProgramConfig
    {
        /// <summary>
        /// XmlSerializer leaves these initial values in place for elements missing from the file.
        /// </summary>
        public int PostureFrameRate = 90;
        public int HardwareFrameRate = 90;
        public string PNStudioIP = "192.168.1.100";
        public bool isEnableSingleROMCalibrate;

        public ProgramConfig()
        {
        }
        public string ActivationCode = String.Empty;
        public void Serialize(String fileName)
        {
            Client.Utils.FileHelper.ObjectToXML<ProgramConfig>(this, fileName);
        }
        public static ProgramConfig Deserialize(String fileName)
        {
			return Client.Utils.FileHelper.XMLToObject<ProgramConfig>(fileName);
        }

        public String hubid;
    }

    /// <summary>
    /// 传感器配置，包含了系统当前主机的IP地址。
    /// </summary>
    public class SensorConfig
    {
        /// <summary>
        /// 系统当前主机的IP地址。
        /// </summary>
        public static string ConnectingPNStudioIP = null;
    }
   
}
