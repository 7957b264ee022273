/*
 * Recognises two kinds of gyroscope calibration frames in a received byte list and extracts their
 * payload, reading from a given frame start offset. getCommandGyroScopeCaliResult turns a
 * type-0x03 frame into a pass/fail result. getFailedSensorInfo copies the payload bytes of a
 * type-4, data-type-121 frame. Both methods return null when the frame does not match, so callers
 * must check for null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Torvafen.PNSerialPort
{
    public class PNSerialPortFrame_GyroScopeCaliInfo : PNSerialPortFrame_Base
    {
        
        public static readonly byte BYTE_FRAME_TYPE_GYRO_CALI_INFO = (byte)4;

        public static readonly byte BYTE_DATA_TYPE_GYRO_CALI_INFO = (byte)121;

        public static readonly int OFFSET_DATA_TYPE = 5;

        public static readonly int OFFSET_DATA_LEN = 6;

        private static bool isGyroScopeResultFrame(List<byte> data, int start, int len)
        {
            // Besides frame type 0x03, bytes 5, 6 and 7 must equal 0x01, 0x03 and 0x08.
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) == 0x03)
            {
                return (0x1 == (data[start + 5])
                    && (0x3 == data[start + 6]) && (0x8 == data[start + 7]));
            }
            else
                return false;
        }

        public static GyroScopeCaliResult getCommandGyroScopeCaliResult(List<byte> data, int start, int len)
        {
            GyroScopeCaliResult scaliResult = null;
            if (isGyroScopeResultFrame(data, start, len))
            {
                scaliResult = new GyroScopeCaliResult();


                // The three bytes are summed as non-negative ints, so the sum is zero, and result
                // is true, only when all three bytes are zero.
                scaliResult.result = (((data[start + 8] + data[start + 9] +
                    data[start + 10]) == 0x00));


            }
            return scaliResult;
        }

        public static List<byte> getFailedSensorInfo(List<byte> data, int start, int len) {
            List<byte> sensorInfo = null;
            if (getValidFrameType(data, start) == BYTE_FRAME_TYPE_GYRO_CALI_INFO &&
                data[start + OFFSET_DATA_TYPE] == BYTE_DATA_TYPE_GYRO_CALI_INFO)
            {
                int frameLen = data[start + OFFSET_DATA_LEN];
                sensorInfo = new List<byte>();
                // Copies from byte 7 up to but not including frameLen - 2, so frameLen 12 takes
                // the bytes at start+7 to start+9, and frameLen 9 or less yields an empty list.
                for (int i = start + OFFSET_DATA_LEN + 1; i < start + frameLen - 2; i++) {
                    sensorInfo.Add(data[i]);
                }
            }
            return sensorInfo;
        }
    }
}
