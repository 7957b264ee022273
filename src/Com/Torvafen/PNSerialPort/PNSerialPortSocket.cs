/*
 * Drives the serial link to the sensor hub from Unity's frame loop. Each Update checks that the
 * device is still open, appends the bytes read to streamBuffer and cuts out complete frames.
 * Frames are routed by type to handlers that update the public version, power and calibration
 * state or raise events. Outgoing commands are queued as CommandTask objects, and
 * ProcessCommandTasks sends only the head of the queue, so commands reach the hub in order and
 * spaced apart. Firmware updates are coroutines that queue one packet at a time and wait until the
 * response handler or the resend limit removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Client.Utils;

namespace Com.Torvafen.PNSerialPort
{
    /// <summary>
    /// Serial link to the sensor hub: opens the chosen device, reads its stream each frame, cuts and
    /// parses frames, keeps what the hub reports and sends commands through a paced CommandTask queue.
    /// Command codes: class 01 system (00 0A sensor jump, 01 reset, 02 data mode, 03 08 gyro
    /// calibration step, 04 firmware start), class 02 query (param = data type of the 04 reply),
    /// class 0B compass calibration (01 start, 02 get data, 03 set data, 04 persist).
    /// </summary>
    public class PNSerialPortSocket : MonoSingleton<PNSerialPortSocket>
    {
        /// <summary>
        /// Passed to OpenConnection for every port that is tried.
        /// </summary>
        public const string BAUD_RATE = "115200";
        /// <summary>
        /// Seconds the queue waits after sending an ordinary command before the next one goes out.
        /// </summary>
        public const float COMMAND_INTERVAL = 0.1f;
        /// <summary>
        /// Pause of the queue after a reset command, longer than COMMAND_INTERVAL.
        /// </summary>
        public const float RESET_DELAY = 1f;
        /// <summary>
        /// A firmware packet without an accepted response is sent again after this many seconds.
        /// </summary>
        public const float FIRMWARE_RESEND_DELAY = 0.5f;
        /// <summary>
        /// If no certificate frame arrives within this many seconds of the request, Update reports
        /// "UpdFirware.cert.failed".
        /// </summary>
        public const float FIRMWARE_CERT_TIMEOUT = 5f;
        /// <summary>
        /// For example, a 300-byte image goes out as packets of 128, 128 and 44 bytes.
        /// </summary>
        public const int FIRMWARE_PACKET_SIZE = 128;
        public const int FIRMWARE_VERSION_OFFSET = 0;

        public const byte QUERY_HUB_VERSION = 0x01;
        public const byte QUERY_FIRMWARE_CERT = 0x16;
        public const byte QUERY_SENSOR_VERSION = 0x71;
        public const byte QUERY_POWER_INFO = 0x72;
        public const byte QUERY_TRIGGERED_DATA = 0x32;

        public const byte SYSTEM_SENSOR_JUMP = 0x00;
        public const byte SYSTEM_RESET_HUB = 0x01;
        public const byte SYSTEM_DATA_MODE = 0x02;
        public const byte SYSTEM_GYRO_CALI = 0x03;
        public const byte SYSTEM_FIRMWARE_START = 0x04;

        public const byte COMPASS_CALI_START = 0x01;
        public const byte COMPASS_CALI_GET_DATA = 0x02;
        public const byte COMPASS_CALI_SET_DATA = 0x03;
        public const byte COMPASS_CALI_PERSIST = 0x04;

        /// <summary>
        /// Must be assigned before Start or StartHubConnection. While it is null, Update does
        /// nothing and StartHubConnection reports PortInvalid.
        /// </summary>
        public IComDevice myDevice;

        public event EventHandler<SerialPortStatus> OnPNSerialPortOpenResult;
        public event EventHandler<IList<CompassCaliData>> OnCompassCaliDataReceived;
        public event EventHandler<SensorJumpResult> OnPNSensorJumpResult;
        public event EventHandler<List<byte>> OnPNGyroscopeCaliResult;
        public event EventHandler<List<byte>> OnPNFirmwareCertReceived;
        public event EventHandler<List<string>> OnPNTaskProgress;

        public HubVersion hubVersion;
        /// <summary>
        /// One entry per sensor id, replaced by newer reports.
        /// </summary>
        public List<SensorVersion> sensorsVersion = new List<SensorVersion>();
        public List<SensorPowerInfo> currentSensorsPowerInfo = new List<SensorPowerInfo>();
        /// <summary>
        /// The latest compass calibration command result, overwritten by each new one; no event is
        /// raised for it.
        /// </summary>
        public CompassCaliCmdResult compassCaliCommandResult;
        /// <summary>
        /// Compass calibration frames waiting for dispatch. They pile up until calibration is
        /// started and a listener is attached.
        /// </summary>
        public List<CompassCaliData> caliDatas = new List<CompassCaliData>();

        private SerialPortStatus currentStatus = SerialPortStatus.PortClosed;
        private readonly PNSerialPortStreamDataPool streamDataPool = new PNSerialPortStreamDataPool();
        private readonly List<byte> streamBuffer = new List<byte>();
        private readonly List<CommandTask> commandTasks = new List<CommandTask>();
        /// <summary>
        /// Counter behind NextFrameIndex; as a byte it wraps from 255 back to 0.
        /// </summary>
        private byte frameIndex = 0;
        private bool compassCaliStarted = false;
        /// <summary>
        /// Failed sensor ids from long data frames, gathered until the next gyroscope calibration
        /// result hands them out.
        /// </summary>
        private List<byte> gyroCaliFailedSensors = new List<byte>();
        private string firmwareFilePath = string.Empty;
        /// <summary>
        /// Set when a firmware packet exceeds its send limit, and read by the update coroutines
        /// after each image.
        /// </summary>
        private bool firmwareTaskFailed = false;
        /// <summary>
        /// Time of the pending certificate request, or -1 when none is pending.
        /// </summary>
        private float certRequestTime = -1f;

        void Start()
        {
            // Connects at once if a device was assigned before Start.
            if (myDevice != null && currentStatus != SerialPortStatus.PortOpened)
            {
                StartHubConnection();
            }
        }

        void Update()
        {
            if (myDevice == null)
            {
                return;
            }
            if (currentStatus == SerialPortStatus.PortOpened)
            {
                // The port is polled every frame. When it closes, the new status is reported once,
                // and reading stops until a reconnect.
                SerialPortStatus status = myDevice.IsDeviceOpenning();
                if (status != SerialPortStatus.PortOpened)
                {
                    currentStatus = status;
                    RaiseOpenResult(status);
                    return;
                }
                // The order matters: parsing can remove an answered firmware packet before
                // ProcessCommandTasks looks at the head of the queue.
                ReadStream();
                ParseStream();
                DispatchCompassCaliData();
                ProcessCommandTasks();
            }
            // Checked outside the open-port branch, so the timeout still fires after the link is
            // lost.
            if (certRequestTime >= 0 && Time.time - certRequestTime > FIRMWARE_CERT_TIMEOUT)
            {
                certRequestTime = -1f;
                ReportTaskProgress("UpdFirware.cert.failed");
            }
        }

        void OnDestroy()
        {
            if (myDevice != null)
            {
                myDevice.CloseDevice();
            }
        }

        #region link

        /// <summary>
        /// Opens the first port that accepts the connection (already open: reports it again).
        /// </summary>
        public void StartHubConnection()
        {
            if (myDevice == null)
            {
                RaiseOpenResult(SerialPortStatus.PortInvalid);
                return;
            }
            SerialPortStatus status = myDevice.IsDeviceOpenning();
            if (status != SerialPortStatus.PortOpened)
            {
                myDevice.OpenDevice();
                string[] ports = myDevice.GetAvailableDevices();
                if (ports != null)
                {
                    foreach (string port in ports)
                    {
                        // Ports are tried in the order listed; if none opens, the status of the
                        // last attempt is reported.
                        status = myDevice.OpenConnection(port, BAUD_RATE);
                        if (status == SerialPortStatus.PortOpened)
                        {
                            break;
                        }
                    }
                }
                if (status == SerialPortStatus.PortOpened)
                {
                    // Bytes left from an earlier connection are dropped so they do not get mixed
                    // into the new stream's frames.
                    streamBuffer.Clear();
                }
            }
            // Reported even when the port was already open, so a caller always gets an answer.
            currentStatus = status;
            RaiseOpenResult(status);
        }

        private void RaiseOpenResult(SerialPortStatus status)
        {
            if (OnPNSerialPortOpenResult != null)
            {
                OnPNSerialPortOpenResult(this, status);
            }
        }

        private void ReadStream()
        {
            // A pooled array avoids a new buffer every frame. Only the first len bytes are valid,
            // and the array that DeviceRead leaves in buffer is the one returned to the pool.
            byte[] buffer = streamDataPool.GetItem();
            int len = myDevice.DeviceRead(ref buffer, buffer.Length);
            for (int i = 0; i < len; i++)
            {
                streamBuffer.Add(buffer[i]);
            }
            streamDataPool.RecycleItem(buffer);
        }

        private void ParseStream()
        {
            // Example: with 3 stray bytes, a complete 20-byte frame and half of the next frame,
            // the first frame starts at 3 and is handled, and offset becomes 23. The half frame
            // then reports NA, so RemoveRange drops 23 bytes and leaves the half frame at index 0
            // for the next read.
            int offset = 0;
            while (offset < streamBuffer.Count)
            {
                int start = PNSerialPortFrame_Base.getValidFrameStart(streamBuffer, offset);
                if (start < 0)
                {
                    // No frame start remains in the buffer, so all of it is discarded.
                    offset = streamBuffer.Count;
                    break;
                }
                int len;
                try
                {
                    len = PNSerialPortFrame_Base.getValidFrameLen(streamBuffer, start);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // An index past the end while the length is checked is treated like an invalid
                    // result.
                    len = PNSerialPortFrame_Base.FRAME_VALIDATION_RESULT_INVALID;
                }
                if (len == PNSerialPortFrame_Base.FRAME_VALIDATION_RESULT_NA)
                {
                    // The frame is not complete yet, so it is kept from its start and parsing
                    // resumes when more bytes arrive.
                    offset = start;
                    break;
                }
                if (len < PNSerialPortFrame_Base.MIN_FRAME_LENGTH)
                {
                    // Skips one byte and searches again, which resynchronizes the stream after a
                    // false start byte.
                    offset = start + 1;
                    continue;
                }
                try
                {
                    HandleFrame(streamBuffer, start, len);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // A frame that cannot be parsed is logged and still skipped by its full
                    // length.
                    Debug.LogError("Malformed serial frame type " + streamBuffer[start + 1]);
                }
                offset = start + len;
            }
            // Removes everything before offset: handled frames and junk, but never an incomplete
            // frame.
            streamBuffer.RemoveRange(0, offset);
        }

        private void HandleFrame(List<byte> data, int start, int len)
        {
            // Frames of any other type are consumed without being handled.
            byte type = PNSerialPortFrame_Base.getValidFrameType(data, start);
            if (type == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_RESPONSE)
            {
                HandleResponse(PNSerialPortFrame_Response.getCommandResponseData(data, start, len));
            }
            else if (type == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_RESULT)
            {
                HandleResult(data, start, len);
            }
            else if (type == PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_LONG_U)
            {
                HandleLongData(data, start, len);
            }
        }

        private void HandleResult(List<byte> data, int start, int len)
        {
            // The parsers are tried in order, and the first that recognizes the frame decides what
            // it is.
            GyroScopeCaliResult gyro = PNSerialPortFrame_GyroScopeCaliInfo.getCommandGyroScopeCaliResult(data, start, len);
            if (gyro != null)
            {
                // The list goes to the listener and is replaced with a new one, so the listener
                // keeps its own list and later failures start from empty.
                List<byte> failed = gyroCaliFailedSensors;
                gyroCaliFailedSensors = new List<byte>();
                if (OnPNGyroscopeCaliResult != null)
                {
                    OnPNGyroscopeCaliResult(this, failed);
                }
                return;
            }
            SensorJumpResult jump = PNSerialPortFrame_SensorJumpResult.getCommandJumpResult(data, start, len);
            if (jump != null)
            {
                if (OnPNSensorJumpResult != null)
                {
                    OnPNSensorJumpResult(this, jump);
                }
                return;
            }
            CompassCaliCmdResult compass = PNSerialPortFrame_CompassCaliCmdResult.getCommandCompassCaliResult(data, start, len);
            if (compass != null)
            {
                compassCaliCommandResult = compass;
            }
        }

        private void HandleLongData(List<byte> data, int start, int len)
        {
            // As in HandleResult, the recognizers run in a fixed order and the first match ends
            // the method.
            List<HubVersion> hub = PNSerialPortFrame_HubVersion.getHubVersion(data, start, len);
            if (hub != null && hub.Count > 0)
            {
                hubVersion = hub[0];
                return;
            }
            List<SensorVersion> versions = PNSerialPortFrame_SensorVersion.getSensorVersion(data, start, len);
            if (versions != null)
            {
                foreach (SensorVersion sv in versions)
                {
                    int index = sensorsVersion.FindIndex(s => s.sensorId == sv.sensorId);
                    // Replaces the entry with the same sensor id or appends a new one, so each
                    // sensor appears once.
                    if (index >= 0) sensorsVersion[index] = sv; else sensorsVersion.Add(sv);
                }
                return;
            }
            List<SensorPowerInfo> power = PNSerialPortFrame_PowerInfo.getSensorPowerInfo(data, start, len);
            if (power != null)
            {
                foreach (SensorPowerInfo spi in power)
                {
                    int index = currentSensorsPowerInfo.FindIndex(s => s.sensorId == spi.sensorId);
                    if (index >= 0) currentSensorsPowerInfo[index] = spi; else currentSensorsPowerInfo.Add(spi);
                }
                return;
            }
            // Compass calibration data is recognized only by its data-type byte.
            if (data[start + PNSerialPortFrame_CompassCaliInfo.OFFSET_DATA_TYPE] == PNSerialPortFrame_CompassCaliInfo.BYTE_DATA_TYPE_COMPASS_CALI_INFO)
            {
                caliDatas.Add(PNSerialPortFrame_CompassCaliInfo.getCommandCompassCaliResult(data, start, len));
                return;
            }
            List<byte> failed = PNSerialPortFrame_GyroScopeCaliInfo.getFailedSensorInfo(data, start, len);
            if (failed != null)
            {
                gyroCaliFailedSensors.AddRange(failed);
                return;
            }
            if (data[start + PNSerialPortFrame_FirmWareInfo.OFFSET_DATA_TYPE] == PNSerialPortFrame_FirmWareInfo.BYTE_DATA_TYPE_FIRMWAREINFO
                && len >= PNSerialPortFrame_FirmWareInfo.OFFSET_DATA_LEN + 10)
            {
                List<byte> cert = PNSerialPortFrame_FirmWareInfo.getFirmWareInfo(data, start, len);
                if (OnPNFirmwareCertReceived != null)
                {
                    OnPNFirmwareCertReceived(this, cert);
                }
                // Only a pending request ends with "UpdFirware.cert.fin"; a certificate that was
                // not requested just raises the event.
                if (certRequestTime >= 0)
                {
                    certRequestTime = -1f;
                    ReportTaskProgress("UpdFirware.cert.fin");
                }
            }
        }

        private void DispatchCompassCaliData()
        {
            // While calibration is off or no listener is attached, the data stays in caliDatas.
            if (!compassCaliStarted || caliDatas.Count == 0 || OnCompassCaliDataReceived == null)
            {
                return;
            }
            // Listeners get a copy, so clearing caliDatas does not empty the list they received.
            List<CompassCaliData> received = new List<CompassCaliData>(caliDatas);
            caliDatas.Clear();
            OnCompassCaliDataReceived(this, received);
        }

        private void ReportTaskProgress(string progress)
        {
            if (OnPNTaskProgress != null)
            {
                OnPNTaskProgress(this, new List<string> { progress });
            }
        }

        #endregion

        #region command queue

        private static bool IsFirmwareTask(CommandTask task)
        {
            // DeviceCommand headers have two bytes and firmware packet headers have five, so only
            // firmware packets count. They are the only tasks that wait for a response.
            return task.extHeaderParams != null && task.extHeaderParams.Length > 2;
        }

        private byte NextFrameIndex()
        {
            // Pre-increment, so the first index used is 1.
            return ++frameIndex;
        }

        private byte AddTask(byte type, byte[] cmdParams, byte[] extHeaderParams, float delay)
        {
            byte index = NextFrameIndex();
            commandTasks.Add(new CommandTask(index, type, cmdParams, extHeaderParams, delay));
            return index;
        }

        private byte HubCommand(byte type, float delay, params byte[] args)
        {
            return AddTask(type, CommandParams(args), null, delay);
        }

        private byte DeviceCommand(byte dest, byte type, params byte[] args)
        {
            // Routed from the host to the given device; such tasks are paced by time like hub
            // commands.
            return AddTask(type, CommandParams(args), new byte[] { PNSerialPortFrame_Base.BYTE_DEVICE_HOST, dest }, COMMAND_INTERVAL);
        }

        /// <summary>
        /// Command frames carry five parameter bytes, zero-padded.
        /// </summary>
        private static byte[] CommandParams(byte[] args)
        {
            // For example, (03, 08, 2) becomes 03 08 02 00 00; arguments beyond the fifth are
            // dropped.
            byte[] cmdParams = new byte[5];
            Array.Copy(args, cmdParams, Math.Min(args.Length, cmdParams.Length));
            return cmdParams;
        }

        private byte CompassCommand(byte dest, byte subCommand, byte[] payload)
        {
            // Unlike CommandParams, these parameters are not padded: one sub-command byte is
            // followed by the whole payload.
            byte[] cmdParams = new byte[1 + (payload == null ? 0 : payload.Length)];
            cmdParams[0] = subCommand;
            if (payload != null)
            {
                payload.CopyTo(cmdParams, 1);
            }
            return AddTask(PNSerialPortFrame_Base.BYTE_COMMAND_TYPE_COMPASS_CALI, cmdParams,
                new byte[] { PNSerialPortFrame_Base.BYTE_DEVICE_HOST, dest }, COMMAND_INTERVAL);
        }

        /// <summary>
        /// Commands go out one at a time, delayTime apart; firmware packets wait for their response and
        /// are resent until CommandTask's send limit, after which the running update fails.
        /// </summary>
        private void ProcessCommandTasks()
        {
            if (commandTasks.Count == 0)
            {
                return;
            }
            CommandTask task = commandTasks[0];
            // Waits until the head task's delay after its last send has passed.
            if (task.sendCount > 0 && Time.time - task.sendTime < task.delayTime)
            {
                return;
            }
            // An ordinary command is finished once its delay has passed, so it is removed and the
            // next task is handled in the same frame. A new head task has never been sent, so it
            // goes out at once.
            if (task.sendCount > 0 && !IsFirmwareTask(task))
            {
                commandTasks.RemoveAt(0);
                ProcessCommandTasks();
                return;
            }
            task.sendCount++;
            // sendCount already includes the attempt about to be made. Exceeding the limit
            // therefore drops the packet without sending it again and marks the update as failed.
            if (task.exceedMaxSendCount())
            {
                commandTasks.RemoveAt(0);
                firmwareTaskFailed = true;
                return;
            }
            Write(task.getCommandStream());
            task.sendTime = Time.time;
        }

        private void HandleResponse(PNCommandResponseData response)
        {
            if (response == null || commandTasks.Count == 0)
            {
                return;
            }
            CommandTask task = commandTasks[0];
            // Only an accepted answer (response code zero) for the packet at the head of the
            // queue, with the same frame index, removes it. Ordinary commands are removed by time
            // in ProcessCommandTasks.
            if (IsFirmwareTask(task) && task.sendCount > 0 && task.frameIndex == response.frameIndex
                && response.commandResponse == 0 && task.hasResponse(response))
            {
                commandTasks.RemoveAt(0);
            }
        }

        private void Write(byte[] frame)
        {
            if (myDevice != null && frame != null)
            {
                myDevice.DeviceWrite(frame, frame.Length);
            }
        }

        #endregion

        #region commands

        public void Cmd_GetHubVersion_New()
        {
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_QUERY, COMMAND_INTERVAL, QUERY_HUB_VERSION);
        }

        public void Cmd_GetSensorsVersion()
        {
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_QUERY, COMMAND_INTERVAL, QUERY_SENSOR_VERSION);
        }

        public void Cmd_GetSensorsPowerInfo()
        {
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_QUERY, COMMAND_INTERVAL, QUERY_POWER_INFO);
        }

        public void Cmd_GetFirmareCert()
        {
            // Starts the timeout that Update checks.
            certRequestTime = Time.time;
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_QUERY, COMMAND_INTERVAL, QUERY_FIRMWARE_CERT);
        }

        public void Cmd_ResetHub()
        {
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, RESET_DELAY, SYSTEM_RESET_HUB);
        }

        /// <summary>
        /// Reset, then hold the queue for delay seconds while the hub restarts.
        /// </summary>
        public void Cmd_ResetHubWithDelay(int delay = 3)
        {
            // The int delay becomes the task's delayTime in seconds, which holds later commands
            // back.
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, delay, SYSTEM_RESET_HUB);
        }

        public void Cmd_SenSorJump(int sensorId)
        {
            // Only the low byte of sensorId is sent.
            DeviceCommand((byte)sensorId, PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, SYSTEM_SENSOR_JUMP, 0x0a);
        }

        public void StopDataMode()
        {
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, COMMAND_INTERVAL, SYSTEM_DATA_MODE, 0x00);
        }

        public void StartRealtimeRecording()
        {
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, COMMAND_INTERVAL, SYSTEM_DATA_MODE, PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_REALTIME);
        }

        public void StartSixAxisRealtimeRecording()
        {
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, COMMAND_INTERVAL, SYSTEM_DATA_MODE, PNSerialPortFrame_Base.BYTE_FRAME_TYPE_DATA_SHORT);
        }

        public void GetTriggeredClubData()
        {
            DeviceCommand(PNSerialPortFrame_Base.BYTE_DEVICE_SENSOR_CLUB, PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_QUERY, QUERY_TRIGGERED_DATA);
        }

        /// <summary>
        /// Sent straight to the club sensor as the impact-threshold frame (not queued).
        /// </summary>
        public void SetImpactThreshold(int impactThreshold, int maybeImpactThreshold, int startThreshold)
        {
            // Written at once without going through the queue, but it still takes a frame index
            // from the shared counter.
            Write(PNSerialPortFrame_ImpactThreshold.getImpactThresholdStream(NextFrameIndex(), impactThreshold, maybeImpactThreshold, startThreshold));
        }

        #endregion

        #region calibration

        public void GroupGyroscopeCaliStart()
        {
            GyroscopeCaliStep(1);
        }

        public void GroupGyroscopeCaliStep2()
        {
            GyroscopeCaliStep(2);
        }

        public void GroupGyroscopeCaliStep3()
        {
            GyroscopeCaliStep(3);
        }

        private void GyroscopeCaliStep(byte step)
        {
            // Cleared so that each step's result reports only the failures gathered after that
            // step was sent.
            gyroCaliFailedSensors.Clear();
            HubCommand(PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, COMMAND_INTERVAL, SYSTEM_GYRO_CALI, 0x08, step);
        }

        public byte SendCompassCali1(int sensorId)
        {
            // Returns the frame index of the queued command.
            return CompassCommand((byte)sensorId, COMPASS_CALI_START, null);
        }

        public byte SendCompassCali2()
        {
            // Addressed to the hub rather than to a sensor.
            return CompassCommand(PNSerialPortFrame_Base.BYTE_DEVICE_HUB, COMPASS_CALI_GET_DATA, null);
        }

        public byte CompassSetCalibrationData(int sensorId, byte[] caliData)
        {
            return CompassCommand((byte)sensorId, COMPASS_CALI_SET_DATA, caliData);
        }

        public byte SensorDataPersistent(int sensorId)
        {
            return CompassCommand((byte)sensorId, COMPASS_CALI_PERSIST, null);
        }

        public void clearCompassCalidata()
        {
            caliDatas.Clear();
        }

        public void CompassCaliStart()
        {
            // Only enables dispatch of received data; no command is sent.
            compassCaliStarted = true;
        }

        public void CompassCaliStop()
        {
            compassCaliStarted = false;
            caliDatas.Clear();
            // The stop command is queued, so it follows any commands still waiting.
            StopDataMode();
        }

        #endregion

        #region firmware

        public string GetFirmwareFilePath()
        {
            return firmwareFilePath;
        }

        public void SetFirmwareFilePath(string path)
        {
            firmwareFilePath = path;
        }

        /// <summary>
        /// Versions of the downloaded images: 3 bytes at FIRMWARE_VERSION_OFFSET of each file, in the
        /// hub's version format; a missing file gives an invalid version.
        /// </summary>
        public void GetLatestFirmwareVersion(out LatestFirmwareVersion version)
        {
            // Files are looked up under firmwareFilePath, so SetFirmwareFilePath has to be called
            // first.
            version = new LatestFirmwareVersion();
            version.hub.bootVer = ReadFirmwareVersion("mbh_b.bin");
            version.hub.appVer = ReadFirmwareVersion("mbh_a.bin");
            version.sensor.bootVer = ReadFirmwareVersion("mbs_b.bin");
            version.sensor.m0Ver = ReadFirmwareVersion("mbs_am0.bin");
            version.sensor.m4Ver = ReadFirmwareVersion("mbs_am4.bin");
        }

        private VersionDef ReadFirmwareVersion(string fileName)
        {
            byte[] image = ReadFirmwareFile(fileName);
            // At least three bytes must exist from the offset, or the version is invalid.
            if (image == null || image.Length < FIRMWARE_VERSION_OFFSET + 3)
            {
                return VersionDef.InvalidVersion();
            }
            return VersionDef.GetVersion(new List<byte>(image), FIRMWARE_VERSION_OFFSET);
        }

        private byte[] ReadFirmwareFile(string fileName)
        {
            string path = Path.Combine(firmwareFilePath, fileName);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// Starts the first update step: the hub's firmware certificate is fetched, and its arrival
        /// is reported as "UpdFirware.cert.fin".
        /// </summary>
        public void StartUpdateFirmware()
        {
            // Pending commands are dropped so that the certificate request goes out first.
            commandTasks.Clear();
            Cmd_GetFirmareCert();
        }

        public IEnumerator UpdateFirmWare_HubBoot()
        {
            // A coroutine to run with StartCoroutine; it reports "UpdFirware.hubboot.start" and
            // then ".fin" or ".failed".
            return UpdateHubFirmware("hubboot", "mbh_b.bin", 0x01);
        }

        public IEnumerator UpdateFirmWare_HubApp()
        {
            return UpdateHubFirmware("hubapp", "mbh_a.bin", 0x02);
        }

        public IEnumerator UpdateFirmWare_SensorBoot(List<int> sensorIds, IList<int> failedSensorIds)
        {
            return UpdateSensorFirmware("sensorboot", "mbs_b.bin", 0x03, sensorIds, failedSensorIds);
        }

        public IEnumerator UpdateFirmWare_SensorM0(List<int> sensorIds, IList<int> failedSensorIds)
        {
            return UpdateSensorFirmware("sensorm0", "mbs_am0.bin", 0x04, sensorIds, failedSensorIds);
        }

        public IEnumerator UpdateFirmWare_SensorM4(List<int> sensorIds, IList<int> failedSensorIds)
        {
            return UpdateSensorFirmware("sensorm4", "mbs_am4.bin", 0x05, sensorIds, failedSensorIds);
        }

        private IEnumerator UpdateHubFirmware(string step, string fileName, byte kind)
        {
            string progress = "UpdFirware." + step;
            ReportTaskProgress(progress + ".start");
            byte[] image = ReadFirmwareFile(fileName);
            bool ok = false;
            if (image != null)
            {
                // The inner coroutine's yields are passed on, so one StartCoroutine drives the
                // whole transfer.
                IEnumerator send = SendFirmwareImage(PNSerialPortFrame_Base.BYTE_DEVICE_HUB, kind, image);
                while (send.MoveNext())
                {
                    yield return send.Current;
                }
                // A missing image leaves ok false and reports ".failed".
                ok = !firmwareTaskFailed;
            }
            ReportTaskProgress(progress + (ok ? ".fin" : ".failed"));
        }

        private IEnumerator UpdateSensorFirmware(string step, string fileName, byte kind, List<int> sensorIds, IList<int> failedSensorIds)
        {
            string progress = "UpdFirware." + step;
            ReportTaskProgress(progress + ".start");
            byte[] image = ReadFirmwareFile(fileName);
            int updated = 0;
            if (image != null && sensorIds != null)
            {
                foreach (int sensorId in sensorIds)
                {
                    // Sensors that failed an earlier step are skipped. New failures are added to
                    // the caller's list so that later steps skip them too.
                    if (failedSensorIds.Contains(sensorId))
                    {
                        continue;
                    }
                    IEnumerator send = SendFirmwareImage((byte)sensorId, kind, image);
                    while (send.MoveNext())
                    {
                        yield return send.Current;
                    }
                    if (firmwareTaskFailed)
                    {
                        failedSensorIds.Add(sensorId);
                    }
                    else
                    {
                        updated++;
                    }
                }
            }
            // Succeeds when the image exists and either no sensors were given or at least one was
            // updated. Example: with sensors 1, 2 and 3, where 2 had already failed and 3 fails
            // now, one sensor is updated, ".fin" is reported and 3 is added to the failed list.
            bool ok = image != null && (sensorIds == null || sensorIds.Count == 0 || updated > 0);
            ReportTaskProgress(progress + (ok ? ".fin" : ".failed"));
        }

        /// <summary>
        /// Announces the image (kind, 24-bit length) then sends it in numbered 07 frames, one at a time.
        /// </summary>
        private IEnumerator SendFirmwareImage(byte dest, byte kind, byte[] image)
        {
            // Reset for each image and sensor, so an earlier failure does not end this transfer.
            firmwareTaskFailed = false;
            // The length goes out low byte first, so 300 bytes (0x12C) become 2C 01 00. Together
            // with the start code and kind, this fills the five parameter bytes.
            DeviceCommand(dest, PNSerialPortFrame_Command.BYTE_COMMAND_TYPE_SYSTEM, SYSTEM_FIRMWARE_START, kind,
                (byte)(image.Length & 0xff), (byte)((image.Length >> 8) & 0xff), (byte)((image.Length >> 16) & 0xff));
            // Rounds up, so a partial last packet is counted.
            int packets = (image.Length + FIRMWARE_PACKET_SIZE - 1) / FIRMWARE_PACKET_SIZE;
            for (int i = 0; i < packets; i++)
            {
                int size = Math.Min(FIRMWARE_PACKET_SIZE, image.Length - i * FIRMWARE_PACKET_SIZE);
                byte[] packet = new byte[size];
                Array.Copy(image, i * FIRMWARE_PACKET_SIZE, packet, 0, size);
                // The header holds host, destination, a zero byte and the 16-bit packet number,
                // low byte first. The frame index is the low byte of the packet number, which
                // HandleResponse compares.
                byte[] header = new byte[] { PNSerialPortFrame_Base.BYTE_DEVICE_HOST, dest, 0, (byte)(i & 0xff), (byte)((i >> 8) & 0xff) };
                CommandTask task = new CommandTask((byte)(i & 0xff), PNSerialPortFrame_Base.BYTE_FRAME_FIREWARE_DATA, packet, header, FIRMWARE_RESEND_DELAY);
                commandTasks.Add(task);
                // The packet leaves the queue when its response arrives or when
                // ProcessCommandTasks gives up on it, and only then is the next packet queued.
                while (commandTasks.Contains(task))
                {
                    yield return null;
                }
                if (firmwareTaskFailed)
                {
                    // Stops after a failed packet; the caller then reads firmwareTaskFailed.
                    yield break;
                }
            }
        }

        #endregion
    }
}
