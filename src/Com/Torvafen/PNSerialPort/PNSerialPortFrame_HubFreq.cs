/*
 * Reads the hub frequency from a frame of type 4 whose data type, at offset 5, is 18.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Torvafen.PNSerialPort {
    public class PNSerialPortFrame_HubFreq : PNSerialPortFrame_Base {
        
        public static readonly byte BYTE_FRAME_TYPE_HUB_FREQ = (byte)4;

        public static readonly byte BYTE_DATA_TYPE_HUB_FREQ = (byte)18;
        
        public static readonly int OFFSET_DATA_TYPE = 5;

        public const int HUB_FREQ_BASE_OFFSET = 2400;
        
        
        public static int getHubFreq(List<byte> data, int start, int len) {
            // Stays -1 when the frame type or data type does not match, which tells the caller
            // that no hub frequency was found.
            int freq = -1;
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) == BYTE_FRAME_TYPE_HUB_FREQ &&
                data[start + OFFSET_DATA_TYPE] == BYTE_DATA_TYPE_HUB_FREQ) {
                int hubFreqIndex = start + 7;
                int freqParam = (data[hubFreqIndex] & 0xff);
                // The byte at start+7 is an unsigned offset from 2400, so 0x10 gives 2416 and
                // results range from 2400 to 2655.
                freq = freqParam + HUB_FREQ_BASE_OFFSET;
            }
            return freq;
        }
	}
}
