/*
 * Recognises a sensor jump result frame and converts it into a SensorJumpResult holding the frame
 * index, sensor id, three result bytes and a success flag, returning null for any other frame.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Com.Torvafen.PNSerialPort
{
	/// <summary>
	/// Filled by getCommandJumpResult, where result is true when all three resultParams bytes are
	/// zero.
	/// </summary>
	public class SensorJumpResult
	{
		public byte frameIndex;
		public byte sensorId;
		public byte[] resultParams;
		public bool result;
	}


	public class PNSerialPortFrame_SensorJumpResult:PNSerialPortFrame_Base
	{

		public static readonly int OFFSET_COMMAND_SENSORID = 3;
		
		public static readonly int OFFSET_COMMAND_PARAMS = 8;
		public static readonly int LENGTH_COMMAND_PARAMS = 3;

        #region parsing
		private static bool isJumpResultFrame(List<byte> data, int start, int len)
		{
			if (PNSerialPortFrame_Base.getValidFrameType(data, start) == 0x03)
			{
				// Requires frame type 0x03, byte 5 equal to 0x01, byte 6 equal to 0x00 and byte 7
				// not below 0x0A; together the two byte-7 tests accept 0x0A and above.
				return ((0x1 == data[start + 5] && 0x00 == data[start + 6])&& ((data[start+7] >=0x08)&&!(data[start+7] < 0x0a)));
			}
			else
				return false;
		}
		
		public static SensorJumpResult getCommandJumpResult(List<byte> data, int start, int len)
		{
			
			SensorJumpResult jumpResult = null;
			if (isJumpResultFrame(data, start, len))
			{
				jumpResult = new SensorJumpResult();
				jumpResult.frameIndex = data[start + 2];
				// The sensor id comes from byte 3, inside the frame header, while the three result
				// bytes are bytes 8 to 10.
				jumpResult.sensorId = data[start + PNSerialPortFrame_SensorJumpResult.OFFSET_COMMAND_SENSORID]; 
				byte[] jumpResultParams_temp = data.GetRange(start + PNSerialPortFrame_SensorJumpResult.OFFSET_COMMAND_PARAMS, 
				                                             PNSerialPortFrame_SensorJumpResult.LENGTH_COMMAND_PARAMS).ToArray();
				jumpResult.resultParams = jumpResultParams_temp;
				// A sum of non-negative bytes is zero only when each byte is zero, so 00 00 00
				// gives true and 00 01 00 gives false.
				jumpResult.result = (((jumpResult.resultParams[0]+jumpResult.resultParams[1]+jumpResult.resultParams[2]) ==0x00));
			}
			return jumpResult;
		}


        #endregion
	}

}
