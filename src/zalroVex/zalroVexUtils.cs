/*
 * Saves the shared program configuration in Client.Utils.ClientConfig.programConfig as XML to
 * CommonVariable.SoftwareParamsFilePath through ProgramConfig.Serialize.
 */
using System.Xml.Serialization;


namespace zalroVex
{
    public class zalroVexUtils
    {

        
        public static void InitSoftParams()
        {
            ProgramConfig config = Client.Utils.ClientConfig.programConfig;
        }

        public static void SaveSoftParams()
        {
            Client.Utils.ClientConfig.programConfig.Serialize(CommonVariable.SoftwareParamsFilePath);
        }

  
    }
}
