/*
 * Decodes any frame whose valid type is 0x02 into a PNCommandResponseData holding the frame index,
 * command type, four parameter bytes and the response byte, and returns null for other frames.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Torvafen.PNSerialPort
{	
	/// <summary>
	/// Plain holder filled by getCommandResponseData, where commandParams is a new four-byte array
	/// copied from the received list.
	/// </summary>
	public class PNCommandResponseData
	{
		public byte frameIndex;
		
		public byte commandType;
		
		public byte[] commandParams;
		//execute result
		public byte commandResponse;
	}	

	public class PNSerialPortFrame_Response:PNSerialPortFrame_Base
	{	
		/// <summary>
		/// Possible values of PNCommandResponseData.commandType, although getCommandResponseData
		/// copies the byte without checking it against them.
		/// </summary>
		public const byte BYTE_COMMAND_TYPE_SYSTEM = 0x01;
	
		public const byte BYTE_COMMAND_TYPE_QUERY = 0x02;
		
		public const byte BYTE_COMMAND_TYPE_CONFIG = 0x03;
		
		private byte commandType;
		
		public static readonly int OFFSET_COMMAND_TYPE = 5;
		
		public static readonly int OFFSET_COMMAND_PARAMS = 6;
		public static readonly int LENGTH_COMMAND_PARAMS = 4;
		
		public static readonly int OFFSET_COMMAND_RESPONSE = 10;


        #region parsing

        public static PNCommandResponseData getCommandResponseData(List<byte> data, int start, int len)
		{ 
			PNCommandResponseData response = null;
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) == 0x02)
            {
                response = new PNCommandResponseData();
                // Byte 2 of the frame is its index, and the other fields come from offset 5,
                // offsets 6 to 9 and offset 10, so the list must hold at least start + 11 bytes.
                response.frameIndex = data[start + 2];
                response.commandType = data[start + PNSerialPortFrame_Response.OFFSET_COMMAND_TYPE];
                response.commandParams = data.GetRange(start + PNSerialPortFrame_Response.OFFSET_COMMAND_PARAMS,
                    PNSerialPortFrame_Response.LENGTH_COMMAND_PARAMS
                    ).ToArray();
                response.commandResponse = data[start + PNSerialPortFrame_Response.OFFSET_COMMAND_RESPONSE];
            }
			
			return response;
		}


        #endregion
    }
}
