/*
 * Parses a sensor version frame of type 0x04 with data type 0x71 into one SensorVersion per
 * 13-byte record starting at byte 7, each carrying a sensor id and three VersionDef values. A
 * frame that does not match yields null.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Com.Torvafen.PNSerialPort
{
	/// <summary>
	/// Valid only when the boot, m0 and m4 versions each pass VersionDef.isValidVersion.
	/// </summary>
	public struct SensorVersion
	{
		public int sensorId;
		public VersionDef bootVer;
		public VersionDef m0Ver;
		public VersionDef m4Ver;
        public bool isValid() {
            return (bootVer.isValidVersion() && m0Ver.isValidVersion() && m4Ver.isValidVersion());
        }
	}
	public class PNSerialPortFrame_SensorVersion : PNSerialPortFrame_Base
	{		
		public static readonly byte BYTE_FRAME_TYPE_SENSORVERSION = 0x04;
		
		public static readonly byte BYTE_DATA_TYPE_SENSORVERSION = 0x71; 
		
		public static readonly int OFFSET_DATA_TYPE = 5;
		
		
		

		
		public static List<SensorVersion> getSensorVersion(List<byte> data, int start, int len)
		{ 
			List<SensorVersion> versions = null;
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) == BYTE_FRAME_TYPE_SENSORVERSION &&
                (data[start + OFFSET_DATA_TYPE] == BYTE_DATA_TYPE_SENSORVERSION))
            {
                // Nine bytes of len are not records, so len 35 gives (35 - 9) / 13 = 2 sensors,
                // and any remainder is ignored.
                int sensorVersionCount = (len - 9) / 13;
                versions = new List<SensorVersion>(sensorVersionCount);
                int sensorVersionIndex = start + 7;
                for (int i = 0; i < sensorVersionCount; i++)
                {

                    SensorVersion sv;
                    sv = new SensorVersion();
                    // Within a record the id is byte 0, m4Ver is bytes 1 to 3, m0Ver is bytes 7 to
                    // 9 and bootVer is bytes 10 to 12; bytes 4 to 6 are not read.
                    sv.sensorId = 0xff & (data[sensorVersionIndex]);
                    sv.bootVer = VersionDef.GetVersion(data, sensorVersionIndex + 10);
                    sv.m0Ver = VersionDef.GetVersion(data, sensorVersionIndex + 7);
                    sv.m4Ver = VersionDef.GetVersion(data, sensorVersionIndex + 1);
                    sensorVersionIndex += 13;
                    versions.Add(sv);
                }
            }
			
			return versions;
		}		
		
	}
}
