/*
 * Defines the serial frame layout. Frames start with 0xFD, carry their type at offset 1, and end
 * with a parity byte followed by 0xFE; command-style frames also put the sequence at 2, the sender
 * at 3 and the receiver at 4. getValidFrameStart and getValidFrameLen let a receiver scan a
 * growing byte list for a start byte, then decide whether a complete, checked frame is there. The
 * accessors read fields from such a frame. The command class builds outgoing frames in this
 * layout, and the compass and firmware classes pull their payloads out of frames that already
 * passed validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Torvafen.Utils;

using UnityEngine;

namespace Com.Torvafen.PNSerialPort
{
    /// <summary>
    /// Holds the frame constants and the static helpers that find and validate frames in a received
    /// byte list.
    /// </summary>
    public class PNSerialPortFrame_Base
    {
        /// <summary>
        /// 起始字节(0xFD) 包含
        /// </summary>
        public const byte BYTE_FRAME_START = 0xFD;

        /// <summary>
        /// 结束字节(0xFE) 包含
        /// </summary>
        public const byte BYTE_FRAME_END = 0xFE;

        /// <summary>
        /// 类型字节的偏移量
        /// </summary>
        public const int OFFSET_FRAME_TYPE = 1;

        /// <summary>
        /// 序号字节偏移量
        /// </summary>
        public const int OFFSET_FRAME_SEQ = 2;
        
        /// <summary>
        /// 命令识别
        /// </summary>
        public const byte BYTE_FRAME_TYPE_COMMAND = 0x01;
        /// <summary>
        /// Fixed lengths are totals counted from the 0xFD start byte through the 0xFE end byte.
        /// </summary>
        public const int LEN_FRAME_TYPE_COMMAND = 13;

        /// <summary>
        /// 命令应答
        /// </summary>
        public const byte BYTE_FRAME_TYPE_RESPONSE = 0x02;
        public const int LEN_FRAME_TYPE_RESPONSE = 13;

        /// <summary>
        /// 命令结果
        /// </summary>
        public const byte BYTE_FRAME_TYPE_RESULT = 0x03;
        public const int LEN_FRAME_TYPE_RESULT = 13;

        /// <summary>
        /// 数据上报 远
        /// </summary>
        public const byte BYTE_FRAME_TYPE_DATA_LONG_U = 0x04;
        /// <summary>
        /// Long frames carry their own total length in one byte at this offset from the start: 6
        /// for upward frames and, below, 7 for downward ones.
        /// </summary>
        public const int OFFSET_FRAME_LEN_TYPE_DATA_LONG_U = 6;
        /// <summary>
        /// 数据上报 近
        /// </summary>
        public const byte BYTE_FRAME_TYPE_DATA_LONG_D = 0x0a;
        public const int OFFSET_FRAME_LEN_TYPE_DATA_LONG_D = 7;

        /// <summary>
        /// 裸数据 角度(长度+裸数据) ：BB A F1 : 23 
        /// </summary>
        public const byte BYTE_FRAME_TYPE_DATA_SHORT = 0x05;
        public const int LEN_FRAME_TYPE_DATA_SHORT = 23;

        /// <summary>
        /// 固件数据
        /// </summary>
        public const byte BYTE_FRAME_FIREWARE_DATA = 0x07;

        /// <summary>
        /// 裸数据 角度 第二种类型
        /// </summary>
        public const byte BYTE_FRAME_TYPE_DATA_REALTIME = 0x09;
        /// <summary>
        /// Realtime, triggered and buffered frames are each 37 bytes long; getValidFrameLen uses
        /// the literal 37 for all three.
        /// </summary>
        public const int LEN_FRAME_TYPE_DATA_REALTIME = 37;

        public const byte BYTE_FRAME_TYPE_DATA_TRIGGERED = 0x32;
        public const int LEN_FRAME_TYPE_DATA_TRIGGERED = 37;

        public const byte BYTE_FRAME_TYPE_DATA_BUFFERED = 0x33;
        public const int LEN_FRAME_TYPE_DATA_BUFFERED = 37;

        /// <summary>
        /// 告警
        /// </summary>
        public const byte BYTE_FRAME_TYPE_ALARM = 0x06;
        public const int LEN_FRAME_TYPE_ALARM = 13;

        /// <summary>
        /// 帧序列最小长度
        /// </summary>
        public const int MIN_FRAME_LENGTH = 0x05;

        /// <summary>
        /// 无效数据
        /// </summary>
        public const int FRAME_VALIDATION_RESULT_NA = -1;
        /// <summary>
        /// 校验失败
        /// </summary>
        public const int FRAME_VALIDATION_RESULT_INVALID = -2;

        /// <summary>
        /// 发送者标识字节偏移量
        /// </summary>
        public const int OFFSET_DEVICE_FROM = 3;
        /// <summary>
        /// 接收者标识字节偏移量
        /// </summary>
        public const int OFFSET_DEVICE_TO = 4;
        /// <summary>
        /// 主机消息标识
        /// </summary>
        public const byte BYTE_DEVICE_HOST = 0xa0;
        /// <summary>
        /// 集线器消息标识
        /// </summary>
        public const byte BYTE_DEVICE_HUB = 0xb0;
        /// <summary>
        /// 传感器 球杆
        /// </summary>
        public const byte BYTE_DEVICE_SENSOR_CLUB = 0x12;

        public const byte BYTE_COMMAND_TYPE_COMPASS_CALI = 0x0b;

        /// <summary>
        /// These three fields are set only by the three-argument constructor.
        /// </summary>
        private byte frameType;
        private int frameSeq;
        private int frameLength;

        public PNSerialPortFrame_Base()
        {

        }

        public PNSerialPortFrame_Base(byte type, int seq, int len)
        {
            frameType = type;
            frameSeq = seq;
            frameLength = len;
        }

        /// <summary>
        /// Returns the index of the next 0xFD at or after offset, or -1 when none remains. A 0xFD
        /// inside payload is found too, so getValidFrameLen must reject false starts.
        /// </summary>
        public static int getValidFrameStart(List<byte> buffer, int offset)
        {
            return buffer.IndexOf(PNSerialPortFrame_Base.BYTE_FRAME_START,offset);
        }

        /// <summary>
        /// Returns the total frame length when a whole frame starting at start is present and
        /// passes the checks. It returns FRAME_VALIDATION_RESULT_NA (-1) when more bytes are
        /// needed, and FRAME_VALIDATION_RESULT_INVALID (-2) when the bytes can't form a frame. A
        /// caller can wait on -1 and skip past the start byte on -2.
        /// </summary>
        public static int getValidFrameLen(List<byte> buffer, int start)
        {
            if (buffer[start] != PNSerialPortFrame_Base.BYTE_FRAME_START)
            {
                return FRAME_VALIDATION_RESULT_INVALID;
            }

            // At least start+6 bytes must be present before the type byte is read; with start 0, a
            // 5-byte list gives -1 and a 6-byte list goes on.
            if (start + MIN_FRAME_LENGTH >= buffer.Count)
            {
                return FRAME_VALIDATION_RESULT_NA;
            }

            // Unknown types keep this -2, pass the completeness check below, and are rejected as
            // invalid.
            int frameLength = FRAME_VALIDATION_RESULT_INVALID;
            byte frameType = buffer[start + OFFSET_FRAME_TYPE];

            //警报帧
            if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_ALARM)
            {
                frameLength = PNSerialPortFrame_Base.LEN_FRAME_TYPE_ALARM;
            }
            //命令帧
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_COMMAND)
            {
                frameLength = PNSerialPortFrame_Base.LEN_FRAME_TYPE_COMMAND;
            }
            //上行 长数据帧
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_LONG_U)
            {
                // The length byte needs at least one byte after it; with start 0 the list must
                // hold 8 bytes, or 9 for the downward type below, or the result is -1.
                if (start + PNSerialPortFrame_Base.OFFSET_FRAME_LEN_TYPE_DATA_LONG_U >= buffer.Count-1)
                {
                    frameLength = FRAME_VALIDATION_RESULT_NA;
                }
                else
                {
                    // The length byte gives the total frame length, so a long frame can declare at
                    // most 255 bytes.
                    frameLength = buffer[start + PNSerialPortFrame_Base.OFFSET_FRAME_LEN_TYPE_DATA_LONG_U] & 0xff;
                }
            }
            //下行 长数据
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_LONG_D)
            {
                if (start + PNSerialPortFrame_Base.OFFSET_FRAME_LEN_TYPE_DATA_LONG_D >= buffer.Count -1)
                {
                    frameLength = FRAME_VALIDATION_RESULT_NA;
                }
                else
                {
                    frameLength = buffer[start + PNSerialPortFrame_Base.OFFSET_FRAME_LEN_TYPE_DATA_LONG_D] & 0xff;
                }
            }
            
            //数据帧
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_SHORT)
            {
                frameLength = PNSerialPortFrame_Base.LEN_FRAME_TYPE_DATA_SHORT;
            }
            //真实时间 帧数据
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_REALTIME)
            {
                frameLength = 37;

            }
            //触发帧
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_TRIGGERED)
            {
                frameLength = 37;

            }
            //记录的触发前数据
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_BUFFERED)
            {
                frameLength = 37;

            }
            //响应帧
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_RESPONSE)
            {
                frameLength = PNSerialPortFrame_Base.LEN_FRAME_TYPE_RESPONSE;
            }
            //结果帧
            else if (frameType == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_RESULT)
            {
                frameLength = PNSerialPortFrame_Base.LEN_FRAME_TYPE_RESULT;
            }

            // A declared length running past the list means the frame isn't complete yet. For
            // example, start 10, length 13 and 20 bytes give -1, since 23 > 20.
            if(frameLength == FRAME_VALIDATION_RESULT_NA || start + frameLength > buffer.Count)
            {
                return FRAME_VALIDATION_RESULT_NA;
            }

            // The last byte of the frame, at start+length-1, must be 0xFE.
            if (frameLength == FRAME_VALIDATION_RESULT_INVALID || buffer[start + frameLength - 1] != PNSerialPortFrame_Base.BYTE_FRAME_END)
            {
                return FRAME_VALIDATION_RESULT_INVALID;
            }

            // The byte before 0xFE must equal ByteUtils.GetParity over the length-2 bytes from
            // start, which are all the bytes before the parity byte.
            if(buffer[start + frameLength-2] != ByteUtils.GetParity(buffer,start,frameLength - 2))
            {
                return FRAME_VALIDATION_RESULT_INVALID;
            }

            return frameLength;
        }

        /// <summary>
        /// The field readers assume start points at a frame already accepted by getValidFrameLen,
        /// and they do no bounds checks of their own.
        /// </summary>
        public static byte getValidFrameType(List<byte> buffer, int start)
        {
            return buffer[start + PNSerialPortFrame_Base.OFFSET_FRAME_TYPE];
        }

        public static byte getValidFrameSender(List<byte> buffer, int start)
        {
            return buffer[start + OFFSET_DEVICE_FROM];
        }

        public static byte getValidFrameReceiver(List<byte> buffer, int start)
        {
            return buffer[start + OFFSET_DEVICE_TO];
        }

        public static byte getValidFrameSeq(List<byte> buffer, int start)
        {
            return buffer[start + PNSerialPortFrame_Base.OFFSET_FRAME_SEQ];
        }
    }

    /// <summary>
    /// Builds outgoing frames as byte arrays through static methods.
    /// </summary>
    public class PNSerialPortFrame_Command:PNSerialPortFrame_Base
    {
        private byte senderId;
        private byte receiverId;

        public const byte BYTE_COMMAND_TYPE_SYSTEM = 0x01;
        public const byte BYTE_COMMAND_TYPE_QUERY = 0x02;
        public const byte BYTE_COMMAND_TYPE_CONFIG = 0x03;

        //symbol type
        private byte commandType;
        private byte[] commandParams;

        public PNSerialPortFrame_Command()
        {
        }

        /// <summary>
        /// Lays out 0xFD, type 0x01, the low byte of seq, source, destination, command type and the
        /// parameters. Then it adds a parity byte from ByteUtils.GetParity, given the array and the
        /// count of bytes before it, and 0xFE. The total is 8 plus the parameter count, so 5
        /// parameter bytes make the 13-byte command frame; seq 0x1234 is sent as 0x34.
        /// </summary>
        public static byte[] getCommandStream(int seq, byte src, byte dest, byte cmdType, byte[] cmdParams)
        {
            byte[] data = new byte[8 + cmdParams.Length];

            data[0] = PNSerialPortFrame_Base.BYTE_FRAME_START;
            data[1] = PNSerialPortFrame_Base.BYTE_FRAME_TYPE_COMMAND;
            data[2] = (byte)(seq & 0x00ff);
            data[3] = src;
            data[4] = dest;
            data[5] = cmdType;

            cmdParams.CopyTo(data, 6);

            data[6+cmdParams.Length] = ByteUtils.GetParity(data,6 + cmdParams.Length);
            data[7+cmdParams.Length] = PNSerialPortFrame_Base.BYTE_FRAME_END;

            return data;           
        }

        /// <summary>
        /// Same framing with type 0x07, but seq takes two bytes, low byte first (0x0102 becomes
        /// 0x02, 0x01). Source and destination therefore move to offsets 4 and 5, and cmdType is
        /// not written into the frame.
        /// </summary>
        public static byte[] getFirmwareDataStream(int seq, byte src, byte dest, byte cmdType, byte[] cmdParams)
        {
            byte[] data = new byte[8 + cmdParams.Length];

            data[0] = PNSerialPortFrame_Base.BYTE_FRAME_START;
            data[1] = PNSerialPortFrame_Base.BYTE_FRAME_FIREWARE_DATA;
            data[2] = (byte)(seq & 0x00ff);
            data[3] = (byte)((seq & 0xff00) >> 8);
            data[4] = src;
            data[5] = dest;

            cmdParams.CopyTo(data, 6);

            data[6+cmdParams.Length] = ByteUtils.GetParity(data,6 + cmdParams.Length);
            data[7+cmdParams.Length] = PNSerialPortFrame_Base.BYTE_FRAME_END;

            return data;           
        }

        /// <summary>
        /// Addresses the frame from host 0xA0 to hub 0xB0.
        /// </summary>
        public static byte[] getHubCommandStream(int seq, byte cmdType, byte[] cmdParams)
        {
            return getCommandStream(seq, BYTE_DEVICE_HOST, BYTE_DEVICE_HUB, cmdType, cmdParams);
        }

        /// <summary>
        /// Builds a downward long frame with one more header byte than a command frame: the total
        /// array length is stored at offset 6, after the command type. For example, 6 parameter
        /// bytes give a 15-byte frame with 15 at offset 6.
        /// </summary>
        public static byte[] getCompassSetCalibrationDataStream(int seq, byte src, byte dest, byte cmdType, byte[] cmdParams)
        {
            byte[] data = new byte[9 + cmdParams.Length];

            data[0] = PNSerialPortFrame_Base.BYTE_FRAME_START;
            data[1] = PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_LONG_D;
            data[2] = (byte)(seq & 0x00ff);
            data[3] = src;
            data[4] = dest;
            data[5] = cmdType;
            // The cast keeps only the low byte, so the stored length is exact only while the frame
            // is at most 255 bytes.
            data[6] = (byte)data.Length;

            cmdParams.CopyTo(data, 7);

            data[7 + cmdParams.Length] = ByteUtils.GetParity(data, 7 + cmdParams.Length);
            data[8 + cmdParams.Length] = PNSerialPortFrame_Base.BYTE_FRAME_END;

            return data;
        }
    }


    /// <summary>
    /// Sensor id and three signed 16-bit compass axes read from a calibration info frame.
    /// </summary>
    public class CompassCaliData
    {
        public int sensorID;
        public short x;
        public short y;
        public short z;
    }
    /// <summary>
    /// Sequence byte and three result bytes taken from a calibration result frame.
    /// </summary>
    public class CompassCaliCmdResult
    {
        public int frameIndex;
        public IList<byte> value;
    }

    /// <summary>
    /// 指南针校准指令结果帧 
    /// 
    /// FD 03 38 A0 10 03 0F 01 00 00 00 00 00 00 BB FE
    ///         00 - 启动成功
    ///         01 - 传感器故障
    ///         02 - 角速度不满足
    ///         03 - 方差定不满足
    ///         04 - 能量不满足
    /// </summary>
    public class PNSerialPortFrame_CompassCaliCmdResult : PNSerialPortFrame_Base
    {
        public PNSerialPortFrame_CompassCaliCmdResult() : base()
        {
        }

        /// <summary>
        /// Accepts only type-0x03 result frames whose validated length is exactly 13.
        /// </summary>
        private static bool isCompassResultFrame(List<byte> data, int start, int len)
        {
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) ==
                PNSerialPortFrame_Base.BYTE_FRAME_TYPE_RESULT &&
                len == PNSerialPortFrame_Base.LEN_FRAME_TYPE_RESULT)
            {
                return true;
            }

            return false;
        }


        public static readonly int OFFSET_DATA_TYPE = 5;
        public static readonly int OFFSET_DATA_LEN = 6;
        /// <summary>
        /// Returns the sequence byte at offset 2 and the three bytes at offsets 8 to 10, or null
        /// for any other frame. GetRange returns a new list, so later changes to the receive list
        /// don't reach value.
        /// </summary>
        public static CompassCaliCmdResult getCommandCompassCaliResult(List<byte> data, int start, int len)
        {
            if (isCompassResultFrame(data, start, len))
            {
                return new CompassCaliCmdResult
                {
                    frameIndex = data[start + 2],
                    value = data.GetRange(start + 8, 3)
                };
            }

            return null;
        }
    }

    /// <summary>
    /// 传感器指南针校准结果/进度查询 上行帧
    ///  OFFSET_X=7
    ///  OFFSET_Y=9
    ///  OFFSET_Z=11
    /// </summary>
    public class PNSerialPortFrame_CompassCaliInfo : PNSerialPortFrame_Base
    {
        /// <summary>
        /// Same value as BYTE_FRAME_TYPE_DATA_LONG_U; the data type byte at offset 5 tells
        /// calibration info frames apart.
        /// </summary>
        public static readonly byte BYTE_FRAME_TYPE_COMPASS_CALI_INFO = 0x04;
        public static readonly byte BYTE_DATA_TYPE_COMPASS_CALI_INFO = 0x08;
        public static readonly int OFFSET_DATA_TYPE = 5;
        public static readonly int OFFSET_DATA_LEN = 6;
        public PNSerialPortFrame_CompassCaliInfo()
            : base()
        {

        }

        /// <summary>
        /// Matches type-0x04 frames whose data type byte at offset 5 is 0x08; len plays no part in
        /// the match.
        /// </summary>
        private static bool isCompassResultFrame(List<byte> data, int start, int len)
        {
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) ==
                PNSerialPortFrame_CompassCaliInfo.BYTE_FRAME_TYPE_COMPASS_CALI_INFO)
            {
                return data[start + OFFSET_DATA_TYPE] == BYTE_DATA_TYPE_COMPASS_CALI_INFO;
            }

            return false;
        }

        /// <summary>
        /// Always returns an object; for a non-matching frame its fields stay zero. The len bytes
        /// are copied before the type check, and a matching frame needs len of at least 13 so z at
        /// offsets 11 and 12 exists. The sensor id comes from the sender byte at offset 3. Axes use
        /// BitConverter's machine byte order, so on little-endian hardware 0x34 0x12 at offsets 7
        /// and 8 give x = 0x1234.
        /// </summary>
        public static CompassCaliData getCommandCompassCaliResult(List<byte> data, int start, int len)
        {
            var result=new CompassCaliData();

            byte[] realData = data.GetRange(start, len).ToArray();
            if (isCompassResultFrame(data, start, len))
            {
                result.sensorID=realData[3];
                result.x=BitConverter.ToInt16(realData, 7);
                result.y=BitConverter.ToInt16(realData, 9);
                result.z=BitConverter.ToInt16(realData, 11);
            }

            return result;
        }
    }

    public class GyroScopeCaliResult
    {
        public bool result;
    }

    public class PNSerialPortFrame_FirmWareInfo : PNSerialPortFrame_Base
    {
        public static readonly byte BYTE_FRAME_TYPE_FIRMWAREINFO = 0x04;
        public static readonly byte BYTE_DATA_TYPE_FIRMWAREINFO = 0x16;
        public static readonly int OFFSET_DATA_TYPE = 5;
        public static readonly int OFFSET_DATA_LEN = 6;
        /// <summary>
        /// For a type-0x04 frame with data type 0x16, copies offsets 7 up to n-2, where n is the
        /// length byte at offset 6; n = 20 copies offsets 7 to 17, 11 bytes. Any other frame gives
        /// null.
        /// </summary>
        public static List<byte> getFirmWareInfo(List<byte> data,int start, int len)
        {
            List<byte> info=null;
            if(getValidFrameType(data,start)==BYTE_FRAME_TYPE_FIRMWAREINFO&&data[start+OFFSET_DATA_TYPE]==BYTE_DATA_TYPE_FIRMWAREINFO)
            {
                int n=data[start+OFFSET_DATA_LEN];
                info=new List<byte>();
                for(int i=start+OFFSET_DATA_LEN+1;i<start+n-2;i++)
                {
                    info.Add(data[i]);
                }
                // Overwrites positions 0, 2, 4 and 6 of the copied payload with fixed values. The
                // payload therefore needs at least 7 bytes (n of at least 16), or the indexer
                // throws.
                info[0]=0x90;
                info[2]=0x48;
                info[4]=0x91;
                info[6]=0x22;
            }
            return info;
        }
    }

}
