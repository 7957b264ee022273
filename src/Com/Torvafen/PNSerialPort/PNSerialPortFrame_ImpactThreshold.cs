/*
 * Builds 15-byte outgoing frames that set impact thresholds. Each frame has a 0xFD start byte,
 * frame type 0x0A, the low byte of the sequence number and two fixed bytes. These are followed by
 * data type 0x55, a length byte, six parameter bytes at offsets 7 to 12, a parity byte at 13 and
 * 0xFE at 14. The single-threshold overload takes its six parameter bytes from
 * getImpactThresholdParamsStream, while the other overload packs two 16-bit thresholds and a start
 * threshold itself.
 */
using UnityEngine;
using System;
namespace Com.Torvafen.PNSerialPort
{	
	public class PNSerialPortFrame_ImpactThreshold : PNSerialPortFrame_Base
	{
		public static readonly byte BYTE_FRAME_TYPE_IMPACTTHRSHOLD = 0x0A;
		public static readonly byte BYTE_DATA_TYPE_IMPACTTHRESHOLD = 0x55;
		
		public static readonly int OFFSET_DATA_TYPE = 5;
		
		public static readonly int OFFSET_PARAMS_IMPACTTHRESHOLD = 7;
		
		private const byte LEN_FRAME_TYPE_IMPACTTHRESHOLD = (byte)15;
		private const int LEN_PARAMS_IMPACTTHRESHOLD = 6;
		
		public static byte[] getImpactThresholdStream(int seq, int threshold)
		{
			byte[] stream = new byte[15];
			#region frame header
			stream[0] = 0xFD;
			stream[1] = (byte)PNSerialPortFrame_ImpactThreshold.BYTE_FRAME_TYPE_IMPACTTHRSHOLD;
            // Only the low 8 bits of seq are sent, so seq 257 is encoded as 1.
            stream[2] = (byte)(seq&0xff);
			stream[3] = (byte)(0xA0);
			stream[4] = (byte)(0x12);
			#endregion
			
			#region frame params
			stream[5] = (byte)(PNSerialPortFrame_ImpactThreshold.BYTE_DATA_TYPE_IMPACTTHRESHOLD);
			
			stream[6] = (byte)(0x0f);//获得的参数长度
			
			byte[] params_temp= PNSerialPortFrame_ImpactThreshold.getImpactThresholdParamsStream(threshold);
			params_temp.CopyTo(stream, OFFSET_PARAMS_IMPACTTHRESHOLD);
			#endregion
			
			// Parity is computed from the buffer with count 13 only after every earlier byte,
			// including the parameters, has been written, so it must stay after the parameter
			// copy.
			stream[13] = (byte)Com.Torvafen.Utils.ByteUtils.GetParity(stream, 13);
			
			stream[14] = 0xFE;
			
			return stream;
		}


        public static byte[] getImpactThresholdStream(int seq, int threshold, int threshold1, int startThreshold)

        {

            byte[] stream = new byte[15];

            #region frame header

            stream[0] = 0xFD;

            stream[1] = (byte)PNSerialPortFrame_ImpactThreshold.BYTE_FRAME_TYPE_IMPACTTHRSHOLD;

            stream[2] = (byte)(seq & 0xff);

            stream[3] = (byte)(0xA0);

            stream[4] = (byte)(0x12);

            #endregion



            #region frame params

            stream[5] = (byte)(PNSerialPortFrame_ImpactThreshold.BYTE_DATA_TYPE_IMPACTTHRESHOLD);

            stream[6] = (byte)(0x0f);//获得的参数长度



            // Each threshold is cast to short, which keeps its low 16 bits (70000 becomes 4464),
            // and BitConverter writes the two bytes in the platform's byte order.
            byte[] params_temp= System.BitConverter.GetBytes((short)threshold);

            params_temp.CopyTo(stream, OFFSET_PARAMS_IMPACTTHRESHOLD);

            params_temp = System.BitConverter.GetBytes((short)threshold1);

            params_temp.CopyTo(stream, OFFSET_PARAMS_IMPACTTHRESHOLD+2);



            // Only the low byte of startThreshold is kept, at offset 11, and offset 12 is left at
            // its initial zero.
            stream[OFFSET_PARAMS_IMPACTTHRESHOLD + 2 + 2] = (byte)startThreshold;

            #endregion

            stream[13] = (byte)Com.Torvafen.Utils.ByteUtils.GetParity(stream, 13);

            stream[14] = 0xFE;

            return stream;

        }

        /// <summary>
        /// Writes threshold least significant byte first into bytes 0 to 3 and zeros bytes 4 and 5,
        /// so 0x01020304 becomes 04 03 02 01 00 00.
        /// </summary>
        public static byte[] getImpactThresholdParamsStream (int threshold)
		{
			byte[] stream = new byte[6];
			
			stream[5] = (byte)0;
			
			stream[4] = (byte)0;
			
			stream[3] = (byte)((threshold >> 24)&0xff);
			
			stream[2] = (byte)((threshold >> 16)&0xff);
			
			stream[1] = (byte)((threshold >> 8)&0xff);
			
			stream[0] = (byte)((threshold >> 0)&0xff);
			
			return stream;
		}
	}
}
