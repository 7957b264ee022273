/*
 * Holds one serial-port command with its frame index, delay and send counter, and builds its byte
 * frame on demand. getCommandStream chooses a PNSerialPortFrame_Command builder from commandType
 * and from whether extHeaderParams is null, at most two bytes, or longer. This class only sets
 * sendCount to zero and compares it.
 */
namespace Com.Torvafen.PNSerialPort
{
    public class CommandTask
    {
        /// <summary>
        /// The check is strict, so counts 0 to 3 pass and 4 is the first count over the limit.
        /// </summary>
        public const int MAX_SEND_COUNT = 3;

        public byte commandType;
        public byte frameIndex;
        public byte[] commandParams;
        public float delayTime;

        public float sendTime;
        public int sendCount;
        public byte[] extHeaderParams;

        public CommandTask(byte index, byte type, byte[] cmd, float delay)
        {
            frameIndex = index;
            commandType = type;
            commandParams = cmd;
            delayTime = delay;
            sendCount = 0;//发送次数

            extHeaderParams = null;
        }

        public CommandTask(byte index, byte type, byte[] cmd, byte[] extHeaderParams, float delay)
        {
            frameIndex = index;
            commandType = type;
            commandParams = cmd;
            delayTime = delay;
            sendCount = 0;

            this.extHeaderParams = extHeaderParams;
        }

        public bool hasResponse(PNCommandResponseData response)
        {
            return true;
        }

        public bool exceedMaxSendCount()
        {
            return this.sendCount > MAX_SEND_COUNT;
        }

        public byte[] getCommandStream()
        {
            // This is tested before the null check and reads extHeaderParams[0] and [1], so a type
            // 11 task needs two header bytes.
            if (this.commandType == 11)
            {
                return PNSerialPortFrame_Command.getCompassSetCalibrationDataStream(frameIndex,
                   extHeaderParams[0],
                   extHeaderParams[1],
                   commandType,
                   commandParams);
            }

            // With no extra header, only index, type and params are framed; two bytes or fewer go
            // to the plain command frame.
            if (extHeaderParams == null)
            {
                return PNSerialPortFrame_Command.getHubCommandStream(frameIndex, commandType, commandParams);
            }
            else if (extHeaderParams.Length > 2)
            {
                //firmware
                int firmwareFlag = extHeaderParams[3] + (extHeaderParams[4] << 8);

                // Bytes 3 and 4 form a little-endian flag, so 0x34 then 0x12 give 0x1234, and the
                // firmware frame takes it in place of frameIndex.
                return PNSerialPortFrame_Command.getFirmwareDataStream(firmwareFlag,
                    extHeaderParams[0],
                    extHeaderParams[1],
                    commandType,
                    commandParams);
            }
            else
            {
                //command
                return PNSerialPortFrame_Command.getCommandStream(frameIndex,
                    extHeaderParams[0],
                    extHeaderParams[1],
                    commandType,
                    commandParams);
            }
        }
    }
}
