/*
 * Parses a power information frame of type 0x04 with data type 0x72 into one SensorPowerInfo per
 * three-byte record starting at byte 7, or returns null when the frame does not match.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Com.Torvafen.PNSerialPort
{
	public class PNSerialPortFrame_PowerInfo:PNSerialPortFrame_Base
	{		
		public static readonly byte BYTE_FRAME_TYPE_POWERINFO = 0x04;
	
		public static readonly byte BYTE_DATA_TYPE_POWERINFO = 0x72; 
				
		public static readonly int OFFSET_DATA_TYPE = 5;
		

        #region parsing

		public static List<SensorPowerInfo> getSensorPowerInfo(List<byte> data, int start, int len)
		{ 
			List<SensorPowerInfo> powerInfo = null;
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) == BYTE_FRAME_TYPE_POWERINFO &&
                ( data[start + OFFSET_DATA_TYPE] == BYTE_DATA_TYPE_POWERINFO))
            {
                // Nine bytes of len are not records, so len 18 gives (18 - 9) / 3 = 3 records and
                // len 9 to 11 gives none.
                int sensorPowerInfoCount = (len - 9) / 3;
                powerInfo = new List<SensorPowerInfo>(sensorPowerInfoCount);
                int sensorPowerIndex = start + 7;
                for (int i = 0; i < sensorPowerInfoCount; i++)
                {

                    SensorPowerInfo spi;
                    spi = new SensorPowerInfo();
                    // Only bytes 0 and 2 of each record are read. The power level is the top three
                    // bits of byte 2, so 0xA0 gives 5 and the range is 0 to 7.
                    spi.sensorId = 0xff & (data[sensorPowerIndex]);
                    spi.powerLevel = 0xff & ((data[sensorPowerIndex + 2] & 0xe0) >> 5);
                    sensorPowerIndex = sensorPowerIndex + 3;
                    powerInfo.Add(spi);
                }
            }

			
			return powerInfo;
		}		

        #endregion

	}
}
