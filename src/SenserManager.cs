/*
 * Runs a Unity singleton that owns the motion-sensor device connection, turns its raw sensor
 * packets into per-frame skeleton hit data, and drives gyroscope, compass, pose and magnetometer
 * calibration plus a staged firmware update. Device callbacks only change state and queue
 * System.Action items, and Update runs a snapshot of that queue each frame, so connection
 * broadcasts, capture start and calibration polling all happen on the main loop. Once the device
 * is receiving, RunRealtimeNCLib runs about 90 times a second, builds a PNHitData from the avatar
 * solver and enqueues it; handleHitDataReceived, itself a queued action, drains the queue to the
 * first person in PeopleMag. Firmware update walks the FirmWareUpdateStep enum in order, skips
 * stages with nothing to flash, and is advanced by serial-port progress strings. Sensor status
 * entries keyed by SkeletonType are refreshed every second from module signal quality.
 */
using zalroVex.Data;
using zalroVex.NCLib;
using zalroVex.Test;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

using PNLibCSharpImporter;
using Com.Torvafen.PNSerialPort;
using Com.Torvafen.PNLibrary;
using Client.Utils;
using Client.Language;
using Com.Torvafen.EmagCalib;
using System.Diagnostics;
using System.IO;
using Client.TableConversion;
using DG.Tweening;
using PnMobile;
using zalroVex;
using System;
using Com.Torvafen.WR.Device;
using Debug = UnityEngine.Debug;

public class SenserManager : MonoSingleton<SenserManager>
{
    /// <summary>
    /// Broadcast only when the channel property actually changes value; writing the same value
    /// sends nothing.
    /// </summary>
    public const string M_EVT_SENSER_CHANNEL_CHANGED = "m_evt_senser_channel_changed";
    private EnumSenserChannel _currentSenserChannel;

    public const string M_EVT_SENSER_AXISMODE_CHANGED = "m_evt_senser_axismode_changed";
    private EnmSenserAxisMode _currentSenserAxisMode = EnmSenserAxisMode.Nine;

    public const string M_EVT_SENSERSTATE_CHANGED = "m_evt_senser_state_changed";

    /// <summary>
    /// While true, the currentConnectionStatus setter still stores the new value but sends no
    /// broadcast; only IgnoreNextConnectEventChange writes this flag, so it stays set until cleared
    /// there.
    /// </summary>
    bool ignoreNextConnectEvent = false;
    public const string M_EVT_CONNECTIONSTATE_CHANGED = "m_evt_connection_state_changed";
    EnumConnectionStatus _currentConnectionStatus = EnumConnectionStatus.Unconnect;
    /// <summary>
    /// Static queue shared by every producer of hit data (the realtime solver, triggered and
    /// buffered club packets) and drained by handleHitDataReceived; being static, it outlives any
    /// one instance.
    /// </summary>
    private static PNHitDataQueue currentHitDataQueue = new PNHitDataQueue();

    /// <summary>
    /// Filled in Awake with one entry per body sensor; only AddSenserStateInfo can add entries,
    /// every other method updates existing ones.
    /// </summary>
    private Dictionary<SkeletonType, SenserStatusInfo> _senserStatusInfoList = new Dictionary<SkeletonType, SenserStatusInfo>();

    private bool _enableCheckHubConnectionStatus = false;
    private bool _enableCheckSensorStatus = false;

    /// <summary>
    /// Seconds between invokeCheckPNDateRate runs, used both as the first delay and as the repeat
    /// period.
    /// </summary>
    public const float REFRESH_SENSOR_DATA_RATIO_PERIOD = 1f;

    /// <summary>
    /// Sensor ids run 1 to 18. Loops written from Hips to below Club cover 1 to 17 and leave the
    /// club sensor out; gyroscopeCaliResult uses id minus 1 as its index, while sensorJumpStatus
    /// uses the id itself.
    /// </summary>
    public const Int32 SensorId_Hips                = 1;
    public const Int32 SensorId_RightUpLeg          = 2;
    public const Int32 SensorId_RightLeg            = 3;
    public const Int32 SensorId_RightFoot           = 4;
    public const Int32 SensorId_LeftUpLeg           = 5;
    public const Int32 SensorId_LeftLeg             = 6;
    public const Int32 SensorId_LeftFoot            = 7;
    public const Int32 SensorId_RightShoulder       = 8;
    public const Int32 SensorId_RightArm            = 9;
    public const Int32 SensorId_RightForeArm        = 10;
    public const Int32 SensorId_RightHand           = 11;
    public const Int32 SensorId_LeftShoulder        = 12;
    public const Int32 SensorId_LeftArm             = 13;
    public const Int32 SensorId_LeftForeArm         = 14;
    public const Int32 SensorId_LeftHand            = 15;
    public const Int32 SensorId_Head                = 16;
    public const Int32 SensorId_Spine2              = 17;
    public const Int32 SensorId_Club                = 18;
    #region 校准部分

    public const string M_EVT_CALIBRATION_PLAN_CHANGED = "m_evt_calibration_percent_changed";

    public CalibrationTypes currentCalibrationType = CalibrationTypes.Cali_APose;
    /// <summary>
    /// Kept within 0..1 by handleCalibrationProgressReceived.
    /// </summary>
    private float currentCalibrationProgress = 0f;
    protected KeyValuePair<CalibrationTypes, int> receivedCalibrationProgress;
    /// <summary>
    /// Completion flags written by handleCalibrationProgressReceived: index 0 for T pose, 1 for A
    /// pose, 2 for both W and S pose; index 3 is not written in this class.
    /// </summary>
    public bool[] demoBool = new bool[4];

    public CalibrationAPoseOver calibrationAPoseOverCallBack;
    public CalibrationWPoseOver calibrationWPoseOverCallBack;
    public CalibrationSPoseOver calibrationSPoseOverCallBack;
    public CalibrationOver calibrationOverCallBack;
    private bool _enableCheckCalibrationProgress = false;
    const int atsPosCount = 200;
    /// <summary>
    /// Fetched lazily from the default avatar's sensor adapter in SendCalibrateMessage, and read by
    /// RunRealtimeNCLib and handleCalibrationProgressReceived only while calibration progress
    /// checking is on.
    /// </summary>
    private NcAtsPosData atsPosData;

    public event SenserManager.OnSensorCalibrationFinishedHandler OnSensorCalibrationFinished;
    public event SenserManager.CalibrationProgressHandler OnCalibrationProgressChanged;
    public event SenserManager.CalibrationStatusChangeHandler OnCalibrationStatusChanged;
    public event SenserManager.CalibrationCalculteFinishedEvent OnCalibrationCalculteFinished;
    /// <summary>
    /// Per-sensor gyroscope result, index = sensor id − 1; reset to all true by CaliGyroscope and
    /// set false for each id reported as failed.
    /// </summary>
    public bool[] gyroscopeCaliResult = new bool[18];
    /// <summary>
    /// Counts result callbacks since CaliGyroscope, so PNGyroscopeCaliResult knows which stage has
    /// just finished.
    /// </summary>
    private int gyroscopeCaliStep = 0;

    /// <summary>
    /// Handles each stage result of the three-stage group gyroscope calibration: every callback
    /// marks failed sensors, then either sends the next stage or, after the third, reports the
    /// outcome. Example: a first callback with failedList {3, 7} clears indices 2 and 6 and sends
    /// step 2; on the third callback those two entries count as 2 failures and the report is
    /// (false, true).
    /// </summary>
    public void PNGyroscopeCaliResult(object sender, List<byte> failedList)
    {
        gyroscopeCaliStep++;
        if (failedList != null)
        {
            foreach (byte b in failedList)
            {
                // Failed ids are 1-based, so id b clears index b − 1.
                gyroscopeCaliResult[b - 1] = false;
            }
        }
        switch (gyroscopeCaliStep)
        {
            case 1:
                PNSerialPortSocket.Instance.GroupGyroscopeCaliStep2();
                break;
            case 2:
                PNSerialPortSocket.Instance.GroupGyroscopeCaliStep3();
                break;
            case 3:
                string result = string.Empty;
                int failed = 0;
                for (int i = 0; i < gyroscopeCaliResult.Length; i++)
                {
                    // A false entry from any of the three stages makes the whole run fail.
                    failed += gyroscopeCaliResult[i] ? 0 : 1;
                    result += string.Format("\t{0}: {1}\r\n", i + 1, gyroscopeCaliResult[i]);
                }
                Debug.LogFormat("Steady Cali Fin\r\n{0}", result);
                if (OnSensorCalibrationFinished != null)
                {
                    OnSensorCalibrationFinished(failed == 0, true);
                }
                break;
            // A callback arriving after the third stage without a new CaliGyroscope reports
            // failure.
            default:
                if (OnSensorCalibrationFinished != null)
                {
                    OnSensorCalibrationFinished(false, true);
                }
                break;
        }

    }
    /// <summary>
    /// Starts gyroscope calibration: collection is stopped first, the step counter and all results
    /// are reset, then stage 1 is sent; PNGyroscopeCaliResult, subscribed in Awake, drives stages 2
    /// and 3.
    /// </summary>
    public void CaliGyroscope()
    {
        StopDataCollecting(true,true);
        gyroscopeCaliStep = 0;
        for (int i = 0; i < gyroscopeCaliResult.Length; i++)
        {
            gyroscopeCaliResult[i] = true;
        }
        PNSerialPortSocket.Instance.GroupGyroscopeCaliStart();
    }
    /// <summary>
    /// Raw magnetometer samples per sensor id, stored flat as x, y, z triples;
    /// OnCompassCaliDataReceived appends to and trims these lists.
    /// </summary>
    public Dictionary<int, IList<short>> sensorCaliDatas = new Dictionary<int, IList<short>>();
    /// <summary>
    /// Ids whose compass fit has succeeded; further samples for them are ignored.
    /// </summary>
    public HashSet<int> calibrationDoneSets = new HashSet<int>();
    /// <summary>
    /// 48-byte calibration blobs per sensor id, written to the sensors by
    /// ConfigSensorCalibrationParams.
    /// </summary>
    public Dictionary<int, byte[]> sensorCaliParams = new Dictionary<int, byte[]>();


    /// <summary>
    /// Prepares compass calibration by stopping collection, forgetting all earlier samples, results
    /// and blobs, then running the handshake coroutine. StartCompassCalibration must be called
    /// separately before samples are consumed.
    /// </summary>
    public void CaliCompassConfig()
    {
        StopDataCollecting(false,true);

        sensorCaliDatas.Clear();
        sensorCaliParams.Clear();
        calibrationDoneSets.Clear();

        StartCoroutine(CompassCaliConfigCoroutine());

    }
    /// <summary>
    /// Becomes true only when the config coroutine reaches its end without any send failing.
    /// </summary>
    public bool canCompassCaliStart = false;
    /// <summary>
    /// Handshake before compass sampling. After stopping data mode and waiting 0.3 s, it sends the
    /// first calibration command to sensors 1 to 17 one at a time and waits for a reply whose frame
    /// index matches the latest send. It then requests data until caliDatas holds something, and
    /// finally starts compass calibration on the port; any step that never gets an answer ends the
    /// coroutine with a stopped status.
    /// </summary>
    IEnumerator CompassCaliConfigCoroutine()
    {
        canCompassCaliStart = false;

        PNSerialPortSocket.Instance.StopDataMode();
        yield return new WaitForSeconds(0.3f);
        int try_times = 0;
        int counter = 0;
        byte frameIdx = 0;
        string message = string.Empty;

        message = string.Format("Sending calibration command to all sensors");
        CompassCalibrationProgressChanged(false, false, message);

        for (int sensorid = SensorId_Hips; sensorid < SensorId_Club; sensorid++)
        {
            frameIdx = PNSerialPortSocket.Instance.SendCompassCali1(sensorid);
            message = string.Format("Send calibration command to sensor {0}, frame index = {1}", sensorid, frameIdx);
            Debug.LogError(message);
            yield return new WaitForSeconds(0.5f);
            try_times = 0;
            counter = 0;
            // A reply counts only if it echoes the frame index of the most recent send, so a late
            // answer to an earlier send does not satisfy a resend.
            while (PNSerialPortSocket.Instance.compassCaliCommandResult == null || PNSerialPortSocket.Instance.compassCaliCommandResult.frameIndex != frameIdx)
            {
                // Trace: counter values 1 and 2 each wait 0.3 s; value 3 resends and resets the
                // counter, so each sensor gets at most 4 sends before the run fails.
                counter++;
                if (counter < 3)
                {
                    yield return new WaitForSeconds(0.3f);
                }
                else
                {
                    if (try_times < 3)
                    {
                        frameIdx = PNSerialPortSocket.Instance.SendCompassCali1(sensorid);
                        counter = 0;
                        try_times += 1;

                        //当测量距离比较远的时候容易发送失败
                        message = string.Format("Send calibration command to sensor {0}, try times {1}, frame index = {2}", sensorid, try_times, frameIdx);
                        Debug.LogError(message);
                        yield return new WaitForSeconds(1f);
                        continue;
                    }
                    else
                    {
                        message = string.Format("Sending calibration command to sensor id {0} failed, no response data!", sensorid);
                        CompassCalibrationProgressChanged(true, false, message);
                        Debug.LogError(message);
                        yield break;
                    }
                }
            }

        }

        // Old calibration data is cleared so the wait below sees only replies to this run.
        PNSerialPortSocket.Instance.clearCompassCalidata();


        message = "Sending calibration command(get data)!";
        CompassCalibrationProgressChanged(false, false, message);

        frameIdx = PNSerialPortSocket.Instance.SendCompassCali2();
        try_times = 0;
        counter = 0;
        // Here any arriving data counts as success; no frame index is compared.
        while (PNSerialPortSocket.Instance.caliDatas.Count <= 0)
        {

            counter++;
            if (counter < 3)
            {
                yield return new WaitForSeconds(1f);
            }
            else
            {
                if (try_times < 3)
                {
                    message = string.Format("Send calibration command(get data), try times {0}", try_times);
                    Debug.LogError(message);

                    frameIdx = PNSerialPortSocket.Instance.SendCompassCali2();
                    counter = 0;
                    try_times += 1;
                    yield return new WaitForSeconds(0.4f);
                    continue;
                }
                else
                {
                    message = "Sending calibration command(get data) failed, no response data!";
                    CompassCalibrationProgressChanged(true, false, message);
                    Debug.LogError(message);
                    yield break;
                }
            }
        }
        message = "Compass calibration Config finished!";
        CompassCalibrationProgressChanged(false, false, message);

        canCompassCaliStart = true;
        PNSerialPortSocket.Instance.CompassCaliStart();

    }

    /// <summary>
    /// Forwards status to OnCalibrationStatusChanged; stopped true means the flow has ended, and
    /// succ tells whether it ended well.
    /// </summary>
    void CompassCalibrationProgressChanged(bool stopped, bool succ, string message)
    {
        if (OnCalibrationStatusChanged != null)
        {
            OnCalibrationStatusChanged(stopped, succ, message);
        }
    }
    /// <summary>
    /// Subscribes the sample handler; FinishCompassCalibration is the matching call that
    /// unsubscribes it.
    /// </summary>
    public void StartCompassCalibration()
    {
        PNSerialPortSocket.Instance.OnCompassCaliDataReceived += OnCompassCaliDataReceived;
    }

    /// <summary>
    /// Sampling stops in every case; only on success is the end of calculation announced and the
    /// computed blobs written to the sensors.
    /// </summary>
    public void FinishCompassCalibration(bool succ = true)
    {
        PNSerialPortSocket.Instance.OnCompassCaliDataReceived -= OnCompassCaliDataReceived;
        PNSerialPortSocket.Instance.CompassCaliStop();
        if (succ)
        {
            if (OnCalibrationCalculteFinished != null)
            {
                OnCalibrationCalculteFinished();
            }
            StartCoroutine(ConfigSensorCalibrationParams());
        }
    }

    /// <summary>
    /// Writes each sensor's 48-byte blob and then asks the sensor to persist it, for sensors 1 to
    /// 17 in order; sensors without a blob are skipped with a log. Each command waits for a reply
    /// with the matching frame index and value bytes 0, 1 and 2 all zero, polling twice at 1 s and
    /// then resending, up to 3 times. A sensor that still fails ends the whole run with a stopped,
    /// unsuccessful status, and later sensors are not written.
    /// </summary>
    IEnumerator ConfigSensorCalibrationParams()
    {
        int done = 0;
        string message = string.Empty;
        for (int sensorid = SensorId_Hips; sensorid < SensorId_Club; sensorid++)
        {
            if (!sensorCaliParams.ContainsKey(sensorid) || !sensorCaliParams[sensorid].Any())
            {
                UnityEngine.Debug.LogErrorFormat("Sensor {0} has no new calibration config data!", sensorid);
                continue;
            }

            message = string.Format("Write sensor {0} configration data", sensorid);
            OnCalibrationStatusChanged(false, false, message);
            Debug.Log(message);
            byte frameIdx = PNSerialPortSocket.Instance.CompassSetCalibrationData(sensorid, sensorCaliParams[sensorid]);
            // Yielding a plain value waits one frame before the reply is polled.
            yield return 0;
            int try_times = 0;
            int counter = 0;
            while (PNSerialPortSocket.Instance.compassCaliCommandResult == null ||
                PNSerialPortSocket.Instance.compassCaliCommandResult.frameIndex != frameIdx ||
                PNSerialPortSocket.Instance.compassCaliCommandResult.value[0] != 0 || PNSerialPortSocket.Instance.compassCaliCommandResult.value[1] != 0 || PNSerialPortSocket.Instance.compassCaliCommandResult.value[2] != 0)
            {
                // A reply to this frame with nonzero values is a device-side error; it is logged,
                // and the command is still retried.
                if (PNSerialPortSocket.Instance.compassCaliCommandResult != null && PNSerialPortSocket.Instance.compassCaliCommandResult.frameIndex == frameIdx)
                {
                    UnityEngine.Debug.LogErrorFormat("Write sensor {0} configration data error: {1},{2},{3}", sensorid, PNSerialPortSocket.Instance.compassCaliCommandResult.value[0], PNSerialPortSocket.Instance.compassCaliCommandResult.value[1], PNSerialPortSocket.Instance.compassCaliCommandResult.value[2]);
                }
                counter++;
                if (counter < 3)
                {
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    if (try_times < 3)
                    {
                        message = string.Format("Write sensor {0} configration data, try times {1}!", sensorid, try_times + 1);
                        OnCalibrationStatusChanged(false, false, message);
                        Debug.Log(message);
                        frameIdx = PNSerialPortSocket.Instance.CompassSetCalibrationData(sensorid, sensorCaliParams[sensorid]);
                        counter = 0;
                        try_times += 1;
                        yield return 2;
                        continue;
                    }
                    else
                    {
                        message = string.Format("Write sensor {0} configration data failed!", sensorid);
                        OnCalibrationStatusChanged(true, false, message);
                        Debug.LogError(message);
                        yield break;
                    }
                }
            }
            message = string.Format("Persistent sensor {0} configration data.", sensorid);
            OnCalibrationStatusChanged(false, false, message);
            Debug.Log(message);
            // Persisting starts only after the write was acknowledged with all-zero values.
            frameIdx = PNSerialPortSocket.Instance.SensorDataPersistent(sensorid);
            yield return new WaitForSeconds(0.5f);
            try_times = 0;
            counter = 0;
            while (PNSerialPortSocket.Instance.compassCaliCommandResult == null || PNSerialPortSocket.Instance.compassCaliCommandResult.frameIndex != frameIdx ||
                PNSerialPortSocket.Instance.compassCaliCommandResult.value[0] != 0 || PNSerialPortSocket.Instance.compassCaliCommandResult.value[1] != 0 || PNSerialPortSocket.Instance.compassCaliCommandResult.value[2] != 0)
            {
                counter++;
                if (counter < 3)
                {
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    if (try_times < 3)
                    {
                        message = string.Format("Persistent sensor {0} configration data, try times {1}.", sensorid, try_times + 1);
                        OnCalibrationStatusChanged(false, false, message);
                        Debug.Log(message);
                        frameIdx = PNSerialPortSocket.Instance.SensorDataPersistent(sensorid);
                        counter = 0;
                        try_times += 1;
                        yield return 2;
                        continue;
                    }
                    else
                    {
                        message = string.Format("Persistent sensor {0} configration data failed!", sensorid);
                        OnCalibrationStatusChanged(true, false, message);
                        Debug.LogError(message);
                        yield break;
                    }
                }
            }
            // Reports progress as finished sensors out of the number of blob keys; for example, 5
            // of 17 after the fifth sensor.
            if (OnCalibrationProgressChanged != null)
            {
                OnCalibrationProgressChanged(sensorid, ++done, sensorCaliParams.Keys.Count);
            }
        }

        // Reached only when no sensor failed, so this is the single success report.
        message = "Compass Calibration done successfully!";
        OnCalibrationStatusChanged(true, true, message);
    }

    /// <summary>
    /// Feeds incoming magnetometer samples into per-sensor buffers and tries a fit for every sensor
    /// not yet done. Once 17 sensors (the value of SensorId_Spine2) are done, the next batch
    /// finishes calibration instead of being processed.
    /// </summary>
    public void OnCompassCaliDataReceived(object sender, IList<CompassCaliData> datas)
    {
        if (calibrationDoneSets.Count() == SensorId_Spine2)
        {
            FinishCompassCalibration();
            return;
        }
        foreach (CompassCaliData data in datas)
        {
            // Ids outside 1..18 are dropped.
            if (data.sensorID < SensorId_Hips || data.sensorID > SensorId_Club)
            {
                continue;
            }
            if (!calibrationDoneSets.Contains(data.sensorID))
            {
                if (!sensorCaliDatas.ContainsKey(data.sensorID) || sensorCaliDatas[data.sensorID] == null)
                {
                    sensorCaliDatas[data.sensorID] = new List<short>();
                }
                sensorCaliDatas[data.sensorID].Add(data.x);
                sensorCaliDatas[data.sensorID].Add(data.y);
                sensorCaliDatas[data.sensorID].Add(data.z);
            }
        }
        // The output buffers are reused across sensors; each success copies them into a new byte
        // array straight away.
        float[] commatrix = new float[9];
        float[] offset = new float[3];
        foreach (int sensorId in sensorCaliDatas.Keys)
        {
            if (calibrationDoneSets.Contains(sensorId))
                continue;
            EMAG_CALIB_CFG_t calib_cfg = new EMAG_CALIB_CFG_t();

            // The same fit settings are passed to emag_calib_msp for every sensor.
            calib_cfg.grip_threshold = 40;
            calib_cfg.point_threshold_percent = 0.33f;
            short[] data = sensorCaliDatas[sensorId].ToArray();
            // The count passed is the number of shorts, three per sample.
            if (EmagCalib.emag_calib_msp(data, (uint)data.Count(), 0, 0, 0, false, calib_cfg, commatrix, offset))
            {
                UnityEngine.Debug.LogErrorFormat("Sensor id {0} is calibrated succ!", sensorId);
                calibrationDoneSets.Add(sensorId);

                // Layout: the 9 matrix floats row by row, then the 3 offset floats, each as 4
                // bytes from BitConverter in the machine's byte order, giving 12 × 4 = 48 bytes.
                byte[] configdata = new byte[48];
                // Starts at −1 because every write pre-increments, so the first byte goes to index
                // 0.
                int configdata_cnt = -1;
                for (int i = 0; i < 3; ++i)
                {
                    for (int j = 0; j < 3; ++j)
                    {
                        byte[] bytes = BitConverter.GetBytes(commatrix[i * 3 + j]);
                        for (int k = 0; k < bytes.Count(); ++k)
                        {
                            configdata[++configdata_cnt] = bytes[k];
                        }
                    }
                }
                for (int i = 0; i < offset.Count(); ++i)
                {
                    byte[] bytes = BitConverter.GetBytes(offset[i]);
                    for (int k = 0; k < bytes.Count(); ++k)
                    {
                        configdata[++configdata_cnt] = bytes[k];
                    }
                }
                sensorCaliParams[sensorId] = configdata;
            }
            else
            {
                // While a fit keeps failing, the buffer is capped: at 6000 or more shorts, the
                // oldest are removed down to 2001. Both counts are multiples of 3 (2001 = 667 ×
                // 3), so only whole triples are removed and x, y, z stay aligned; the modulo loop
                // trims only a partial triple at the end.
                if (sensorCaliDatas[sensorId].Count() >= MAX_COMPASSCALI_DATA_BUFFER)
                {
                    while (sensorCaliDatas[sensorId].Count() > MIN_COMPASSCALI_DATA_BUFFER)
                    {
                        sensorCaliDatas[sensorId].RemoveAt(0);
                    }
                    while (sensorCaliDatas[sensorId].Count() % 3 != 0)
                    {
                        sensorCaliDatas[sensorId].RemoveAt(sensorCaliDatas[sensorId].Count() - 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counted in shorts, not samples: 6000 shorts are 2000 samples.
    /// </summary>
    const int MAX_COMPASSCALI_DATA_BUFFER = 6000;
    const int MIN_COMPASSCALI_DATA_BUFFER = 2001;


    #endregion

    #region 数据回调部分

    /// <summary>
    /// Gate for every enqueue into currentHitDataQueue; while false, incoming hit data is dropped.
    /// </summary>
    private bool _enableReceiveHitData = false;
    public bool enableReceiveHitData { get { return _enableReceiveHitData; } set { _enableReceiveHitData = value; } }

    /// <summary>
    /// Gate for draining the queue in handleHitDataReceived.
    /// </summary>
    bool enableBroadcastHitData = false;
    /// <summary>
    /// DateTime ticks of the last drain that found data; 0 means there has been no such drain yet.
    /// </summary>
    long lastBroadcastHitDataTime = 0;
    /// <summary>
    /// Frames per second used to estimate how many frames are due since the last drain.
    /// </summary>
    const int BROADCAST_HITDATA_FRAME_COUNT = 120 * 4;
    /// <summary>
    /// The same delegate instance is added to and removed from the update actions, so it is created
    /// once, in initForHitData, for Remove to find it.
    /// </summary>
    private System.Action HandleHitDataReceivedTask;
    /// <summary>
    /// Requests for triggered club data sent since the last triggered packet; capped at 3.
    /// </summary>
    private int getTriggeredDataCount = 0;

    /// <summary>
    /// Run from initialize, before any data can arrive.
    /// </summary>
    private void initForHitData()
    {
        currentHitDataQueue.Clear();
        lastBroadcastHitDataTime = 0;
        HandleHitDataReceivedTask = handleHitDataReceived;
    }

    private void invokeCheckHitData()
    {
        handleHitDataReceived();
    }

    public void WaitForFullBufferedData(float waitingTime)
    {
    }

    public void CancelWaitForFullBufferedData()
    {
    }

    public void StartHitDataBroadcasting()
    {
        enableBroadcastHitData = true;

        lastBroadcastHitDataTime = 0;
    }
    public void StopHitDataBroadcasting()
    {
        enableBroadcastHitData = false;

        lastBroadcastHitDataTime = 0;
    }

    public void ClearHitDataQueue()
    {
        currentHitDataQueue.Clear();
    }

    /// <summary>
    /// Single entry point for hit frames, including those built by RunRealtimeNCLib.
    /// </summary>
    public void PNHitDataReceived(PNHitData data)
    {
        if (enableReceiveHitData)
        {
            currentHitDataQueue.Enqueue(data);
        }
    }

    /// <summary>
    /// Any triggered packet resets the request counter, even while receiving is off.
    /// </summary>
    public void PNTriggeredClubDataReceived(PNTriggeredBoneData data)
    {
        Debug.LogError("Received triggered data, frameIndex:" + data.frameIndex + ",offsetIndex:" + data.offsetIndex);
        getTriggeredDataCount = 0;
        if (enableReceiveHitData)
        {
            currentHitDataQueue.EnqueueTiggeredClubData(data);
            Debug.LogError("triggered data, push to queue, frameIndex:" + data.frameIndex + ",offsetIndex:" + data.offsetIndex);
        }
    }

    /// <summary>
    /// While the queue has no valid triggered data, each buffered packet asks the port for it, at
    /// most 3 times until a triggered packet resets the count; the buffered data itself is queued
    /// independently of that request.
    /// </summary>
    public void PNBufferedClubDataReceived(PNBufferedBoneData data)
    {
        if (!currentHitDataQueue.hasValidTriggeredData() && getTriggeredDataCount < 3)
        {
            PNSerialPortSocket.Instance.GetTriggeredClubData();
            getTriggeredDataCount++;
        }
        if (enableReceiveHitData)
        {
            currentHitDataQueue.EnqueueBufferedClubData(data);
        }
    }

    /// <summary>
    /// Runs every frame as a queued update action while collecting; when broadcasting is off, it
    /// only resets the timer.
    /// </summary>
    public void handleHitDataReceived()
    {
        if (!enableBroadcastHitData)
        {
            lastBroadcastHitDataTime = 0;
            return;
        }
        // Frames due since the last drain are elapsed seconds × 480 + 1. Example: 0.5 s is
        // 5,000,000 ticks, × 480 / 10,000,000 = 240, plus 1 gives 241; the first drain counts 1.
        long framesToBroadcast = lastBroadcastHitDataTime == 0 ? 1 : (DateTime.Now.Ticks - lastBroadcastHitDataTime) * BROADCAST_HITDATA_FRAME_COUNT / TimeSpan.TicksPerSecond + 1;
        int broadcastCount = 0;
        // The timestamp moves only when there is something to send; broadcastCount is still 0 at
        // this point.
        if (currentHitDataQueue.Count > 0 && broadcastCount < framesToBroadcast)
        {
            lastBroadcastHitDataTime = DateTime.Now.Ticks;
        }
        // Each call drains the whole queue, independent of framesToBroadcast.
        while (currentHitDataQueue.Count > 0)
        {
            PNHitData hitData = currentHitDataQueue.Dequeue();
            if (hitData != null)
            {
                // The second argument is true only for the last frame of this batch.
                MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].PNHitDataReceived(hitData, currentHitDataQueue.Count == 0);
            }
            broadcastCount++;
        }
    }
    #endregion

    #region 其他


    /// <summary>
    /// Reset to 0 by CheckElectricQuantity.
    /// </summary>
    public static float CheckElectricQuantityTime = 0f;
    public static string FirmwareDownloadAddr = "https://firmware.example/firmware/";
    public static readonly string FirmwareDownloadZipFileName = "firmware.zip";
    public static readonly bool FirmwareDownloadZipFile = true;
    /// <summary>
    /// Seconds that UpdateFirmWareFinish is delayed after the version requests at the end of an
    /// update.
    /// </summary>
    public static readonly float GetFirmwareVersionDur = 10;
    public static readonly float CheckElectricQuantityTimeOutDur = 15;
    /// <summary>
    /// Minimum data ratio for the single active sensor in CanChangeSendorID.
    /// </summary>
    public static readonly float DataRatoExpectForChangeID = 0.8f;


    /// <summary>
    /// Reason returned by CanChangeSendorID when it refuses.
    /// </summary>
    public enum ChangeSensorIDFailReason
    {
        None,
        MoreThanOneSensorActive,
        NoneSensorActive,
        DataRatoLow
    }
    #endregion

    #region 传感器状态信息维护部分

    /// <summary>
    /// Changing the value broadcasts M_EVT_SENSER_CHANNEL_CHANGED; writes of the same value are
    /// ignored.
    /// </summary>
    public EnumSenserChannel currentSenserChannel
    {
        get
        {
            return _currentSenserChannel;
        }
        set
        {
            if (_currentSenserChannel != value)
            {
                _currentSenserChannel = value;
                Messenger.Broadcast(M_EVT_SENSER_CHANNEL_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    /// <summary>
    /// Same change-only broadcast rule as currentSenserChannel, with the axis-mode event.
    /// </summary>
    public EnmSenserAxisMode currentSenserAxisMode
    {
        get
        {
            return _currentSenserAxisMode;
        }
        set
        {
            if (_currentSenserAxisMode != value)
            {
                _currentSenserAxisMode = value;
                Messenger.Broadcast(M_EVT_SENSER_AXISMODE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    public void IgnoreNextConnectEventChange(bool ignore = true)
    {
        ignoreNextConnectEvent = ignore;
    }
    /// <summary>
    /// Device callbacks bypass this setter: they write _currentConnectionStatus directly and queue
    /// UpdateCurrentConnectionStatusAction, which broadcasts by comparing against
    /// flag_lastConnectionStatus instead.
    /// </summary>
    public EnumConnectionStatus currentConnectionStatus
    {
        get
        {
            return _currentConnectionStatus;
        }
        set
        {
            if (_currentConnectionStatus != value)
            {
                _currentConnectionStatus = value;
                if (!ignoreNextConnectEvent)
                {
                    Messenger.Broadcast(M_EVT_CONNECTIONSTATE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
    }
    public Dictionary<SkeletonType, SenserStatusInfo> senserStatusList
    {
        get
        {
            return _senserStatusInfoList;
        }
    }
    /// <summary>
    /// For a registered type, the existing entry is updated in place, so references already handed
    /// out see the new values; otherwise a new entry is added.
    /// </summary>
    public void AddSenserStateInfo(SkeletonType type, string name, int serserID, float ratio, float power)
    {
        if (_senserStatusInfoList.ContainsKey(type))
        {
            _senserStatusInfoList[type].sensorId = serserID;
            _senserStatusInfoList[type].powerLevel = power;
            _senserStatusInfoList[type].dataRatio = ratio;
            _senserStatusInfoList[type].sensorName = name;
        }
        else
        {
            _senserStatusInfoList.Add(type, new SenserStatusInfo(type, name, serserID, ratio, power));
        }
    }
    /// <summary>
    /// Zeroes power and data ratio, but keeps each entry's id and name.
    /// </summary>
    public void ClearSenserState()
    {
        foreach (KeyValuePair<SkeletonType, SenserStatusInfo> item in _senserStatusInfoList)
        {
            item.Value.powerLevel = 0;
            item.Value.dataRatio = 0;
        }
    }


    /// <summary>
    /// Does nothing for a type that has no entry.
    /// </summary>
    public void SetSenserPowerInfo(SkeletonType type, int serserID, float power)
    {
        if (_senserStatusInfoList.ContainsKey(type))
        {
            _senserStatusInfoList[type].sensorId = serserID;
            _senserStatusInfoList[type].powerLevel = power;
        }
    }
    public void SetSenserDataRate(SkeletonType type, int serserID, float ratio)
    {
        if (_senserStatusInfoList.ContainsKey(type))
        {
            _senserStatusInfoList[type].sensorId = serserID;
            _senserStatusInfoList[type].dataRatio = ratio;
        }
    }
    public SenserStatusInfo GetSenserStateBySkeletonType(SkeletonType type)
    {
        if (_senserStatusInfoList.ContainsKey(type))
        {
            return _senserStatusInfoList[type];
        }
        return null;
    }
    /// <summary>
    /// Resolves the skeleton type through PNLibManager, then returns the registered entry; the
    /// result is null if either lookup fails.
    /// </summary>
    public SenserStatusInfo GetSenserStateByBySensorId(int sensorId)
    {
        PNLibSensorInfo sensorInfo = PNLibManager.GetSensorsRateBySensorId(sensorId);
        if (sensorInfo != null && _senserStatusInfoList.ContainsKey(sensorInfo.skeletonType))
        {
            return _senserStatusInfoList[sensorInfo.skeletonType];
        }
        return null;
    }

    public bool enableCheckHubConnectionStatus
    {
        get
        {
            return _enableCheckHubConnectionStatus;
        }
        set
        {
            _enableCheckHubConnectionStatus = value;
        }
    }

    public bool enableCheckSensorStatus
    {
        get
        {
            return _enableCheckSensorStatus;
        }
        set
        {
            _enableCheckSensorStatus = value;
        }
    }

    /// <summary>
    /// Registers the 18 sensors with localized names and zero ratio and power, resets calibration
    /// state, hooks the serial-port callbacks and starts the one-second data-rate refresh.
    /// </summary>
    void Awake()
    {
        _senserStatusInfoList.Clear();
        AddSenserStateInfo(SkeletonType.Head, LanguageCommon.GetValue("SenserStatusUI.SensorItem_Head"), SensorId_Head, 0, 0);
        AddSenserStateInfo(SkeletonType.Club, LanguageCommon.GetValue("SenserStatusUI.SensorItem_Club"), SensorId_Club, 0, 0);
        AddSenserStateInfo(SkeletonType.Spine2, LanguageCommon.GetValue("SenserStatusUI.SensorItem_Ribcage"), SensorId_Spine2, 0, 0);
        AddSenserStateInfo(SkeletonType.Hips, LanguageCommon.GetValue("SenserStatusUI.SensorItem_Pelvis"), SensorId_Hips, 0, 0);
        AddSenserStateInfo(SkeletonType.LeftShoulder, LanguageCommon.GetValue("SenserStatusUI.SensorItem_LShoulder"), SensorId_LeftShoulder, 0, 0);
        AddSenserStateInfo(SkeletonType.RightShoulder, LanguageCommon.GetValue("SenserStatusUI.SensorItem_RShoulder"), SensorId_RightShoulder, 0, 0);
        AddSenserStateInfo(SkeletonType.LeftArm, LanguageCommon.GetValue("SenserStatusUI.SensorItem_LArm"), SensorId_LeftArm, 0, 0);
        AddSenserStateInfo(SkeletonType.RightArm, LanguageCommon.GetValue("SenserStatusUI.SensorItem_RArm"), SensorId_RightArm, 0, 0);
        AddSenserStateInfo(SkeletonType.LeftForeArm, LanguageCommon.GetValue("SenserStatusUI.SensorItem_LForearm"), SensorId_LeftForeArm, 0, 0);
        AddSenserStateInfo(SkeletonType.RightForeArm, LanguageCommon.GetValue("SenserStatusUI.SensorItem_RForearm"), SensorId_RightForeArm, 0, 0);
        AddSenserStateInfo(SkeletonType.LeftHand, LanguageCommon.GetValue("SenserStatusUI.SensorItem_LHand"), SensorId_LeftHand, 0, 0);
        AddSenserStateInfo(SkeletonType.RightHand, LanguageCommon.GetValue("SenserStatusUI.SensorItem_RHand"), SensorId_RightHand, 0, 0);
        AddSenserStateInfo(SkeletonType.LeftUpLeg, LanguageCommon.GetValue("SenserStatusUI.SensorItem_LThigh"), SensorId_LeftUpLeg, 0, 0);
        AddSenserStateInfo(SkeletonType.RightUpLeg, LanguageCommon.GetValue("SenserStatusUI.SensorItem_RThigh"), SensorId_RightUpLeg, 0, 0);
        AddSenserStateInfo(SkeletonType.LeftLeg, LanguageCommon.GetValue("SenserStatusUI.SensorItem_LShin"), SensorId_LeftLeg, 0, 0);
        AddSenserStateInfo(SkeletonType.RightLeg, LanguageCommon.GetValue("SenserStatusUI.SensorItem_RShin"), SensorId_RightLeg, 0, 0);
        AddSenserStateInfo(SkeletonType.LeftFoot, LanguageCommon.GetValue("SenserStatusUI.SensorItem_LFoot"), SensorId_LeftFoot, 0, 0);
        AddSenserStateInfo(SkeletonType.RightFoot, LanguageCommon.GetValue("SenserStatusUI.SensorItem_RFoot"), SensorId_RightFoot, 0, 0);
        initForCalibration();
        PNSerialPortSocket.Instance.OnPNTaskProgress += PNTaskProgress;
        PNSerialPortSocket.Instance.OnPNFirmwareCertReceived += PNFirmwareCertReceived;
        PNSerialPortSocket.Instance.OnPNGyroscopeCaliResult += PNGyroscopeCaliResult;
        // The refresh repeats for the object's lifetime; what it does depends on
        // enableCheckSensorStatus.
        this.InvokeRepeating("invokeCheckPNDateRate", REFRESH_SENSOR_DATA_RATIO_PERIOD, REFRESH_SENSOR_DATA_RATIO_PERIOD);
    }

    #endregion

    #region 固件升级部分

    public event SenserManager.OnProgressHandler OnProgress;
    public event SenserManager.OnUpdateFirmWareFinishedHandler OnUpdateFirmWareFinished;

    /// <summary>
    /// True when every registered sensor (the club only if includeClub) has a data ratio above 0.5;
    /// if nothing is counted, the result is true because 0 equals 0.
    /// </summary>
    public bool isAllSensorConnected(bool includeClub)
    {
        int aliveCount = 0;
        int totalCount = 0;
        foreach (var ss in this.senserStatusList.Keys)
        {
            if (!includeClub && ss == SkeletonType.Club) continue;
            totalCount++;
            var info = this.senserStatusList[ss];
            if (info != null && info.dataRatio > 0.5d)
            {
                aliveCount++;
            }
        }
        return totalCount == aliveCount;
    }

    /// <summary>
    /// During an update, a progress string ending in .fin advances to the next step, and one ending
    /// in .failed jumps straight to the final check. Every string is then logged and passed to
    /// OnProgress, whether or not an update is running.
    /// </summary>
    private void PNTaskProgress(object sender, List<string> progress)
    {
        if (startUpdateFirmWare)
        {
            foreach (string pg in progress)
            {

                if (pg.EndsWith(".fin"))
                {
                    StartNextFirmwareUpdateStep();
                }
                else if (pg.EndsWith(".failed"))
                {
                    firmwareUpdateStep = FirmWareUpdateStep.FinishCheck;
                    ExecuteFirmwareUpdateStep();
                }
            }
        }
        foreach (string pg in progress)
        {
            Debug.LogFormat("recv task progress {0}", pg);

            if (OnProgress != null)
            {
                OnProgress(pg);
            }
        }

    }

    private void PNFirmwareCertReceived(object sender, List<byte> cert)
    {
        if (this.startUpdateFirmWare)
        {
            PNFimwareCertReceived = true;
        }
    }


    private bool startUpdateFirmWare = false;
    private bool hasDownloadError = false;
    private string downloadError = string.Empty;
    /// <summary>
    /// Indexed directly by sensor id 1..18; index 0 is unused and kept at 0 by
    /// ClearSensorJumpStatus.
    /// </summary>
    private byte[] sensorJumpStatus = new byte[19];
    /// <summary>
    /// Sensors that should jump after flashing; rebuilt at the SensorJump step.
    /// </summary>
    IList<int> sensorIdsToJump = new List<int>();
    /// <summary>
    /// Filled by the port's sensor update coroutines, and excluded from jumping.
    /// </summary>
    IList<int> updateFailedSensorIds = new List<int>();
    /// <summary>
    /// Holds the keys hubboot, hubapp, sensorboot, sensorm0 and sensorm4, all set by
    /// CheckFirmwareversionAndStart; the step methods index these keys directly, so that method
    /// must have run first.
    /// </summary>
    private Dictionary<string, List<int>> upgradeDict = new Dictionary<string, List<int>>();
    private LatestFirmwareVersion latestVersion;

    private void ClearSensorJumpStatus()
    {
        sensorJumpStatus[0] = 0;
        for (int i = 1; i < sensorJumpStatus.Length; i++)
        {
            sensorJumpStatus[i] = 1;//1:jumping in progress,0:success,2:fail
        }
    }
    /// <summary>
    /// Checks from the highest id downward; ids not in sensorIdsToJump are ignored, so an empty
    /// list counts as all passed.
    /// </summary>
    private bool AllSensorJumped()
    {

        for (int i = sensorJumpStatus.Length - 1; i > 0; i--)
        {
            if (sensorIdsToJump.Contains(i) && sensorJumpStatus[i] != 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Ignored unless an update is running; the result's sensor id indexes sensorJumpStatus
    /// directly.
    /// </summary>
    private void PNSensorJumpResultReceived(object sender, SensorJumpResult result)
    {
        if (startUpdateFirmWare)
        {
            if (result.result)
            {
                int sensorid = result.sensorId;
                Debug.LogFormat("Sensor Jump Pass: {0}", sensorid);
                sensorJumpStatus[sensorid] = 0;
            }
            else
            {
                int sensorid = result.sensorId;
                Debug.LogFormat("Sensor Jump failed: {0}", sensorid);
                sensorJumpStatus[sensorid] = 2;
            }
        }
    }
    /// <summary>
    /// Stops waiting for jump results, unsubscribes, and moves on to the next step.
    /// </summary>
    private void SensorJumpCheckTimeOut()
    {
        Debug.LogFormat("Sensor Jump All TimeOut.");
        PNSerialPortSocket.Instance.OnPNSensorJumpResult -= PNSensorJumpResultReceived;
        StartNextFirmwareUpdateStep();
    }

    public HubVersion GetHubVersion()
    {
        return PNSerialPortSocket.Instance.hubVersion;
    }
    public List<SensorVersion> GetSensorsVersion()
    {
        return PNSerialPortSocket.Instance.sensorsVersion;
    }

    /// <summary>
    /// Current position in the update sequence; the enum order is the execution order, and the
    /// arithmetic in checkFirmwareUpdateStep depends on it.
    /// </summary>
    private FirmWareUpdateStep firmwareUpdateStep = FirmWareUpdateStep.HubBootStart;
    /// <summary>
    /// Skips stages whose id list is empty, moving only forward from the current step. Each Start
    /// step is followed by its work step, so +2 lands on the next Start. Because the checks run in
    /// order, empty stages chain: with no hub boot and no hub app update, HubBootStart becomes
    /// HubAppStart and then SensorBootStart. An empty M4 list skips three steps, past SensorJump,
    /// to FinishCheck.
    /// </summary>
    void checkFirmwareUpdateStep()
    {
        if (firmwareUpdateStep == FirmWareUpdateStep.HubBootStart && upgradeDict["hubboot"].Count == 0)
        {
            firmwareUpdateStep += 2;
        }
        if (firmwareUpdateStep == FirmWareUpdateStep.HubAppStart && upgradeDict["hubapp"].Count == 0)
        {
            firmwareUpdateStep += 2;
        }
        if (firmwareUpdateStep == FirmWareUpdateStep.SensorBootStart && upgradeDict["sensorboot"].Count == 0)
        {
            firmwareUpdateStep += 2;
        }
        if (firmwareUpdateStep == FirmWareUpdateStep.SensorM0Start && upgradeDict["sensorm0"].Count == 0)
        {
            firmwareUpdateStep += 2;
        }
        if (firmwareUpdateStep == FirmWareUpdateStep.SenserM4Start && upgradeDict["sensorm4"].Count == 0)
        {
            firmwareUpdateStep += 3;//for jump
        }
    }

    bool PNFimwareCertReceived = false;
    /// <summary>
    /// Start steps request the firmware certificate, work steps run the port's flashing coroutines,
    /// and the last two steps jump sensors or verify the result.
    /// </summary>
    private void ExecuteFirmwareUpdateStep()
    {
        switch (firmwareUpdateStep)
        {
            case FirmWareUpdateStep.HubBootStart:
            case FirmWareUpdateStep.HubAppStart:
            case FirmWareUpdateStep.SensorBootStart:
            case FirmWareUpdateStep.SensorM0Start:
            case FirmWareUpdateStep.SenserM4Start:
                // Cleared before the request; PNFirmwareCertReceived sets it again if a
                // certificate arrives while updating.
                this.PNFimwareCertReceived = false;
                PNSerialPortSocket.Instance.Cmd_GetFirmareCert();
                break;
            case FirmWareUpdateStep.HubBoot:
                StartCoroutine(PNSerialPortSocket.Instance.UpdateFirmWare_HubBoot());
                break;
            case FirmWareUpdateStep.HubApp:
                StartCoroutine(PNSerialPortSocket.Instance.UpdateFirmWare_HubApp());
                break;
            case FirmWareUpdateStep.SensorBoot:
                StartCoroutine(PNSerialPortSocket.Instance.UpdateFirmWare_SensorBoot(upgradeDict["sensorboot"], updateFailedSensorIds));
                break;
            case FirmWareUpdateStep.SensorM0:
                StartCoroutine(PNSerialPortSocket.Instance.UpdateFirmWare_SensorM0(upgradeDict["sensorm0"], updateFailedSensorIds));
                break;
            case FirmWareUpdateStep.SenserM4:
                StartCoroutine(PNSerialPortSocket.Instance.UpdateFirmWare_SensorM4(upgradeDict["sensorm4"], updateFailedSensorIds));
                break;
            case FirmWareUpdateStep.SensorJump:
                string sIds = string.Empty;
                if (updateFailedSensorIds.Any())
                {
                    foreach (int sid in updateFailedSensorIds)
                    {
                        sIds += sid + ",";
                    }
                    Debug.LogError("sensorIds to failed: " + sIds);
                }
                sensorIdsToJump.Clear();
                // Ids flashed in any sensor stage, each listed once, minus those whose update
                // failed; the trailing Concat of the just-cleared list adds nothing.
                sensorIdsToJump = upgradeDict["sensorboot"].Concat(upgradeDict["sensorm0"]).Concat(upgradeDict["sensorm4"]).Concat(sensorIdsToJump).Distinct().Except(updateFailedSensorIds).ToList();
                sIds = string.Empty;
                foreach (int sid in sensorIdsToJump)
                {
                    sIds += sid + ",";
                }
                Debug.LogError("sensorIds to jump: " + sIds);
                ClearSensorJumpStatus();
                // Subscribed before the jump coroutine starts so that no result is missed; the
                // coroutine unsubscribes when it finishes.
                PNSerialPortSocket.Instance.OnPNSensorJumpResult += PNSensorJumpResultReceived;
                StartCoroutine(UpdateFirmWare_SensorJump(sensorIdsToJump));
                break;
            case FirmWareUpdateStep.FinishCheck:
            default:
                // Cached hub versions are invalidated so a stale value cannot pass the final
                // comparison.
                PNSerialPortSocket.Instance.hubVersion.bootVer = VersionDef.InvalidVersion();
                PNSerialPortSocket.Instance.hubVersion.appVer = VersionDef.InvalidVersion();

                PNSerialPortSocket.Instance.Cmd_GetHubVersion_New();
                PNSerialPortSocket.Instance.Cmd_ResetHubWithDelay();

                PNSerialPortSocket.Instance.sensorsVersion.Clear();
                PNSerialPortSocket.Instance.Cmd_GetSensorsVersion();
                // Allows 10 s for the hub reset and version replies before comparing.
                Invoke("UpdateFirmWareFinish", GetFirmwareVersionDur);
                break;
        }
    }
    /// <summary>
    /// Moves one step forward, skips empty stages, then runs whatever step results.
    /// </summary>
    private void StartNextFirmwareUpdateStep()
    {
        firmwareUpdateStep++;
        checkFirmwareUpdateStep();
        ExecuteFirmwareUpdateStep();
    }

    /// <summary>
    /// Jumps each sensor in turn, up to 5 tries: send, wait 0.2 s, then poll every 0.2 s for up to
    /// 50 polls until the status is 0. A failed status (2) does not shorten the wait, and it is set
    /// back to 1 before the next try. After all sensors the handler is removed and the sequence
    /// moves on, whether or not all passed.
    /// </summary>
    public IEnumerator UpdateFirmWare_SensorJump(IList<int> tojump)
    {
        if (tojump == null || tojump.Count == 0) yield break;
        foreach (var i in tojump)
        {
            int try_times = 0;
            while (try_times < MAX_TRY_JUMP_TIMES)
            {
                sensorJumpStatus[i] = 1;
                Debug.LogErrorFormat("sensor jump: {0}, try times {1}", i, try_times);
                PNSerialPortSocket.Instance.Cmd_SenSorJump(i);
                yield return new WaitForSeconds(0.2f);
                int cnt = 0;
                while (sensorJumpStatus[i] != 0 && cnt < 50)   //10 seconds
                {
                    cnt++;
                    yield return new WaitForSeconds(0.2f);
                }
                if (sensorJumpStatus[i] == 0)
                {
                    break;
                }
                else
                {
                    try_times++;
                    continue;
                }
            }

        }


        PNSerialPortSocket.Instance.OnPNSensorJumpResult -= PNSensorJumpResultReceived;
        if (AllSensorJumped())
        {
            Debug.LogFormat("Sensor Jump All Passed");
        }
        else
        {
            Debug.LogFormat("Sensor Jump Not All Passed");
        }
        StartNextFirmwareUpdateStep();
    }
    /// <summary>
    /// Attempts per sensor in UpdateFirmWare_SensorJump.
    /// </summary>
    private int MAX_TRY_JUMP_TIMES = 5;


    /// <summary>
    /// An invalid or not-latest hub boot version ends the sequence at the final check; a matching
    /// one advances it.
    /// </summary>
    private void invokeCheckHubBootVersion()
    {
        var version = GetHubVersion();
        if (!version.bootVer.isValidVersion() || !version.bootVer.Equals(latestVersion.hub.bootVer))
        {
            firmwareUpdateStep = FirmWareUpdateStep.FinishCheck;
            ExecuteFirmwareUpdateStep();
        }
        else
        {
            StartNextFirmwareUpdateStep();
        }
    }


    /// <summary>
    /// Same rule as invokeCheckHubBootVersion, applied to the hub app version.
    /// </summary>
    private void invokeCheckHubAppVersion()
    {
        HubVersion version = GetHubVersion();
        if (!version.appVer.isValidVersion() || !version.appVer.Equals(latestVersion.hub.appVer))
        {
            firmwareUpdateStep = FirmWareUpdateStep.FinishCheck;
            ExecuteFirmwareUpdateStep();
        }
        else
        {
            StartNextFirmwareUpdateStep();
        }
    }

    /// <summary>
    /// Adds to sensorIdsToJump each sensor that was in an update list and now reports the latest
    /// boot, m0 and m4 versions.
    /// </summary>
    private void invokeCheckSensorFWVersion()
    {
        var sensorIds = new List<int>();
        sensorIds = upgradeDict["sensorboot"].Concat(upgradeDict["sensorm0"]).Concat(upgradeDict["sensorm4"]).Concat(sensorIds).Distinct().ToList();
        foreach (var ver in GetSensorsVersion())
        {
            if (ver.bootVer.Equals(latestVersion.sensor.bootVer) && ver.m0Ver.Equals(latestVersion.sensor.m0Ver) && ver.m4Ver.Equals(latestVersion.sensor.m4Ver) && sensorIds.Contains(ver.sensorId))
            {
                sensorIdsToJump.Add(ver.sensorId);
            }
        }
        if (!sensorIdsToJump.Any())
        {
            Debug.LogError("No sensor is upgrated!");
        }
    }
    /// <summary>
    /// Final verdict: hub versions are checked only for hub stages that were needed, and sensors
    /// only if the hub passed. Every sensor in any sensor list must report a valid version equal to
    /// the latest in all three parts. The reason passed on is a language key, and empty on success.
    /// </summary>
    public void UpdateFirmWareFinish()
    {
        var sensors = GetSensorsVersion();
        var hub = GetHubVersion();

        var latest = latestVersion.sensor;
        var upBoot = upgradeDict["sensorboot"];
        var upM0 = upgradeDict["sensorm0"];
        var upM4 = upgradeDict["sensorm4"];

        IList<int> changedSensorIds = new List<int>();
        changedSensorIds = upBoot.Concat(upM0).Concat(upM4).Concat(changedSensorIds).Distinct().ToList();

        bool Success = true;
        string failReason = string.Empty;
        if (upgradeDict["hubboot"].Count > 0)
        {
            Success = Success && (latestVersion.hub.bootVer.Equals(hub.bootVer));

        }
        if (Success && upgradeDict["hubapp"].Count > 0)
        {
            Success = Success && (latestVersion.hub.appVer.Equals(hub.appVer));

        }
        if (Success)
        {
            foreach (int sensorId in changedSensorIds)
            {
                var sv = sensors.FirstOrDefault(s => s.sensorId == sensorId);
                if (!sv.isValid() || !latest.bootVer.Equals(sv.bootVer) || !latest.m0Ver.Equals(sv.m0Ver) || !latest.m4Ver.Equals(sv.m4Ver))
                {
                    failReason = "UpdFirware.sensorUpdFailed";
                    Debug.LogFormat("Sensor {0} Version mismatch boot:{1} m0:{2} m4:{3} latest boot:{4} m0:{5} m4:{6}", sv.sensorId, sv.bootVer.str(), sv.m0Ver.str(), sv.m4Ver.str(), latest.bootVer.str(), latest.m0Ver.str(), latest.m4Ver.str());
                    Success = false;
                }
            }
        }
        else
        {
            failReason = "UpdFirware.hubUpdFailed";
            Debug.LogFormat("Hub Version mismatch boot:{0} app:{1} latest boot:{2} m0:{3}", hub.bootVer.str(), hub.appVer.str(), latestVersion.hub.bootVer.str(), latestVersion.hub.appVer.str());
        }

        if (OnUpdateFirmWareFinished != null)
        {
            OnUpdateFirmWareFinished(Success, failReason);
        }
    }

    /// <summary>
    /// Downloads firmware into the port's firmware path. With FirmwareDownloadZipFile set (it is
    /// readonly true), a single zip is fetched and unpacked, and each of the five images is checked
    /// against the MD5 in the unpacked version JSON. The other branch downloads the version file
    /// and then each image separately, checking MD5 as it goes. Success continues to
    /// GetFirmwareversionAndCheck; failures end in DownLoadError.
    /// </summary>
    public IEnumerator DownLoadFirmWare()
    {
        if (OnProgress != null)
        {
            OnProgress("UpdFirware.downloadlatest");
        }
        string localPath = PNSerialPortSocket.Instance.GetFirmwareFilePath();
        if (FirmwareDownloadZipFile)
        {
            yield return StartCoroutine(DownloadAndSaveFile(FirmwareDownloadAddr, FirmwareDownloadZipFileName, localPath, null));

            if (!hasDownloadError)
            {
                Debug.LogError(localPath + FirmwareDownloadZipFileName);
                // The zip code page is switched to UTF-8 only for this unzip and restored right
                // after, because ZipStrings.CodePage is a global setting.
                int originalencode = ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage;
                ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
                bool unzip = ZipHelper.UnZip(localPath + FirmwareDownloadZipFileName, localPath);
                ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = originalencode;
                if (unzip)
                {
                    string name = "version";
                    var ver = FileHelper.ReadJsonFromFile(localPath + name) as Dictionary<string, object>;
                    bool ignoreMd5Check = false;
                    if (ver != null)
                    {
                        string[] files = new string[] { "mbh_b.bin", "mbh_a.bin", "mbs_b.bin", "mbs_am0.bin", "mbs_am4.bin" };
                        string md5 = string.Empty;
                        string md5c = string.Empty;
                        for (int i = 0; i < files.Length; i++)
                        {
                            name = files[i];
                            // ignoreMd5Check is false here, so each image's expected hash comes
                            // from the JSON entry named after that file.
                            md5 = ignoreMd5Check ? null : ver[name] as string;
                            long size = 0;
                            FileHelper.GetMD5HashFromFile(localPath + name, ref md5c, ref size);
                            // A null expected hash skips the check for that file.
                            if (md5 != null && !md5.Equals(md5c))
                            {

                                hasDownloadError = true;
                                downloadError = string.Format("MD5 of file mismatch got {0} except {1}", md5c, md5);
                                break;
                            }
                        }
                        if (!hasDownloadError)
                        {
                            Debug.LogFormat("Down fin");
                            GetFirmwareversionAndCheck();
                        }
                    }
                    else
                    {
                        // The version file is read raw only to log why parsing failed.
                        StreamReader sr = new StreamReader(localPath + name);
                        string content = sr.ReadToEnd();
                        sr.Close();
                        Debug.LogFormat("File {0} Parse error Content: {1}", name, content);
                        DownLoadError();
                    }
                }
                else
                {
                    hasDownloadError = true;
                    downloadError = "Uncompress Error";
                }
            }

            // Covers download, unzip and hash failures of the zip branch alike.
            if (hasDownloadError)
            {
                Debug.LogFormat("Download {0} got ERROR: {1}", this.name, downloadError);
                DownLoadError();
            }
        }
        else
        {
            string name = "version";
            yield return StartCoroutine(DownloadAndSaveFile(FirmwareDownloadAddr, name, localPath, null));
            if (!hasDownloadError)
            {
                var ver = FileHelper.ReadJsonFromFile(localPath + name) as Dictionary<string, object>;
                bool ignoreMd5Check = false;
                if (ver != null)
                {
                    string[] files = new string[] { "mbh_b.bin", "mbh_a.bin", "mbs_b.bin", "mbs_am0.bin", "mbs_am4.bin" };
                    string md5 = string.Empty;
                    for (int i = 0; i < files.Length; i++)
                    {
                        name = files[i];
                        md5 = ignoreMd5Check ? null : ver[name] as string;
                        yield return StartCoroutine(DownloadAndSaveFile(FirmwareDownloadAddr, name, localPath, md5));
                        if (hasDownloadError)
                        {
                            Debug.LogFormat("Download {0} got ERROR: {1}", name, downloadError);
                            DownLoadError();
                            break;
                        }
                    }
                    if (!hasDownloadError)
                    {
                        Debug.LogFormat("Down fin");
                        GetFirmwareversionAndCheck();
                    }
                }
                else
                {
                    StreamReader sr = new StreamReader(localPath + name);
                    string content = sr.ReadToEnd();
                    sr.Close();
                    Debug.LogFormat("File {0} Parse error Content: {1}", name, content);
                    DownLoadError();
                }
            }
            else
            {
                Debug.LogFormat("Download {0} got ERROR: {1}", name, downloadError);
                DownLoadError();
            }
        }
    }

    private void DownLoadError()
    {
        if (OnUpdateFirmWareFinished != null)
        {
            OnUpdateFirmWareFinished(false, "UpdFirware.DownloadError");
        }
    }


    /// <summary>
    /// Fetches url + name with Unity's WWW, saves the bytes under savePath + name and, when an MD5
    /// is given, compares it with the saved file's hash. The error state is reset at the start of
    /// every call, so callers read hasDownloadError right after yielding to it.
    /// </summary>
    IEnumerator DownloadAndSaveFile(string url, string name, string savePath, string md5Checksum)
    {
        this.hasDownloadError = false;
        downloadError = string.Empty;
        WWW www = new WWW(url + name);
        yield return www;
        if (www.error == null)
        {
            ConversionCommon.CreateFile(savePath + name, www.bytes);
            if (md5Checksum != null)
            {
                string d = string.Empty;
                long s = 0;
                Client.Utils.FileHelper.GetMD5HashFromFile(savePath + name, ref d, ref s);
                if (!d.Equals(md5Checksum))
                {
                    hasDownloadError = true;
                    downloadError = string.Format("MD5 of file mismatch got {0} except {1}", d, md5Checksum);
                }
            }
        }
        else
        {
            hasDownloadError = true;
            downloadError = www.error;
        }
    }

    /// <summary>
    /// Defers the version comparison through Invoke with zero delay, so it runs from Unity's invoke
    /// scheduling rather than inside the download coroutine.
    /// </summary>
    public void GetFirmwareversionAndCheck()
    {
        if (OnProgress != null)
        {
            OnProgress("UpdFirware.genupdatelist");
        }
        this.Invoke("CheckFirmwareversionAndStart", 0);
    }

    /// <summary>
    /// Compares the reported hub and sensor versions with the latest from the downloaded files and
    /// builds upgradeDict. Each hub list holds a single 1 when needed; a sensor whose m0 or m4
    /// differs goes into both the m0 and m4 lists. Example: two sensors, one with only an old boot
    /// and one with only an old m4, give upCount 3. With nothing to do it reports success at once;
    /// otherwise it moves the step past empty stages and starts the port's update.
    /// </summary>
    public void CheckFirmwareversionAndStart()
    {
        var sensors = GetSensorsVersion();
        var hub = GetHubVersion();
        PNSerialPortSocket.Instance.GetLatestFirmwareVersion(out latestVersion);
        HubVersion latestHub = latestVersion.hub;
        SensorVersion latestSensor = latestVersion.sensor;

        Debug.LogFormat("Update firmware to hub boot {0} app {1}, sensor boot {2} am0 {3} am4 {4}", latestVersion.hub.bootVer.str(), latestVersion.hub.appVer.str(), latestVersion.sensor.bootVer.str(), latestVersion.sensor.m0Ver.str(), latestVersion.sensor.m4Ver.str());

        // An invalid latest version is reported as a download error before any list is built.
        if (!latestVersion.isValid())
        {
            Debug.LogFormat("Get Invalid version form downloaded firmware files.");
            if (OnUpdateFirmWareFinished != null)
            {
                OnUpdateFirmWareFinished(false, "UpdFirware.DownloadError");
            }
            return;
        }

        upgradeDict.Clear();
        int upCount = 0;


        List<int> upHubBoot = new List<int>(1);
        if (!latestHub.bootVer.Equals(hub.bootVer))
        {
            upHubBoot.Add(1);
            upCount++;
            Debug.LogFormat("Need Update: hub boot");
        }
        upgradeDict["hubboot"] = upHubBoot;

        List<int> upHubApp = new List<int>(1);
        if (!latestHub.appVer.Equals(hub.appVer))
        {
            upHubApp.Add(1);
            upCount++;
            Debug.LogFormat("Need Update: hub app");
        }
        upgradeDict["hubapp"] = upHubApp;




        int sc = sensors.Count;
        List<int> upBoot = new List<int>(sc);
        List<int> upM0 = new List<int>(sc);
        List<int> upM4 = new List<int>(sc);
        if (sc > 0)
        {
            for (int i = 0; i < sc; i++)
            {
                var sv = sensors[i];
                if (!latestSensor.bootVer.Equals(sv.bootVer))
                {
                    upBoot.Add(sv.sensorId);
                    upCount++;
                    Debug.LogFormat("Need Update: sensor {0} boot", sv.sensorId);
                }
                if (!latestSensor.m0Ver.Equals(sv.m0Ver) || !latestSensor.m4Ver.Equals(sv.m4Ver))
                {
                    upM0.Add(sv.sensorId);
                    upCount++;
                    Debug.LogFormat("Need Update: sensor {0} m0app", sv.sensorId);
                    upM4.Add(sv.sensorId);
                    upCount++;
                    Debug.LogFormat("Need Update: sensor {0} m4app", sv.sensorId);
                }
            }
        }
        upgradeDict["sensorboot"] = upBoot;
        upgradeDict["sensorm0"] = upM0;
        upgradeDict["sensorm4"] = upM4;

        if (upCount > 0)
        {
            checkFirmwareUpdateStep();
            Debug.LogFormat("Update start {0}", firmwareUpdateStep);
            PNSerialPortSocket.Instance.StartUpdateFirmware();
        }
        else
        {
            if (OnUpdateFirmWareFinished != null)
            {
                OnUpdateFirmWareFinished(true, string.Empty);
            }
        }
    }

    /// <summary>
    /// Clears cached power info, resets the hub, requests power info, then moves on to the download
    /// 0.5 s later.
    /// </summary>
    public void CheckElectricQuantity()
    {
        if (OnProgress != null)
        {
            OnProgress("UpdFirware.checkElectricQuantity");
        }
        PNSerialPortSocket.Instance.currentSensorsPowerInfo.Clear();
        PNSerialPortSocket.Instance.Cmd_ResetHub();
        PNSerialPortSocket.Instance.Cmd_GetSensorsPowerInfo();
        CheckElectricQuantityTime = 0;
        this.InvokeRepeating("CheckElectricQuantityResult", 0.5f, 0.5f);
    }

    /// <summary>
    /// Cancels its own repeat on the first run, so it acts only once.
    /// </summary>
    public void CheckElectricQuantityResult()
    {
        this.CancelInvoke("CheckElectricQuantityResult");
        StartCoroutine("DownLoadFirmWare");
    }

    /// <summary>
    /// Entry point of a firmware update: marks the update as active, starts at HubBootStart with no
    /// failed sensors, stops capture, points the port at the config firmware folder and starts the
    /// download.
    /// </summary>
    public void UpdateFirmWare()
    {
        startUpdateFirmWare = true;
        firmwareUpdateStep = FirmWareUpdateStep.HubBootStart;
        updateFailedSensorIds.Clear();
        StopDataCollecting(true,true);
        string path = FileHelper.FormatPath(string.Format("{0}/firmware/", CommonVariable.ConfigDataPath));
        PNSerialPortSocket.Instance.SetFirmwareFilePath(path);
        StartCoroutine("DownLoadFirmWare");
    }

    #endregion

    #region Datemanager

    public void SetHubFrequency(EnumSenserChannel freq)
    {
        StopDataCollecting(true,true);

        StartNCDataCollecting();

    }
    /// <summary>
    /// Counts sensors whose data ratio is above 0.01.
    /// </summary>
    public int GetOpenedSensorCount()
    {
        int aliveCount = 0;
        foreach (var ss in this.senserStatusList.Keys)
        {
            var info = this.senserStatusList[ss];
            if (info != null && info.dataRatio > 0.01)
            {
                aliveCount++;

            }
        }
        return aliveCount;
    }
    /// <summary>
    /// Allows an id change only when exactly one sensor has a data ratio above 0.01 and that ratio
    /// is at least 0.8. Example: a single sensor at 0.75 gives DataRatoLow; two sensors at 0.9 give
    /// MoreThanOneSensorActive.
    /// </summary>
    public bool CanChangeSendorID(out ChangeSensorIDFailReason reason)
    {
        int aliveCount = 0;
        float dataRato = 0;
        // Only logged; holds the id of the last active sensor found.
        int currentSensorId = 1;
        reason = ChangeSensorIDFailReason.None;
        foreach (var ss in this.senserStatusList.Keys)
        {
            var info = this.senserStatusList[ss];
            if (info != null && info.dataRatio > 0.01)
            {
                currentSensorId = info.sensorId;
                dataRato = info.dataRatio;
                aliveCount++;
            }
        }

        if (aliveCount > 1)
        {
            Debug.LogFormat("sensorCount = {0}", aliveCount);
            reason = ChangeSensorIDFailReason.MoreThanOneSensorActive;
            return false;
        }

        if (aliveCount == 0)
        {
            reason = ChangeSensorIDFailReason.NoneSensorActive;
            return false;
        }

        if (aliveCount == 1 && dataRato < DataRatoExpectForChangeID)
        {
            Debug.LogFormat("Data rato = {0}", dataRato);
            reason = ChangeSensorIDFailReason.DataRatoLow;
            return false;
        }
        Debug.LogFormat("Ok to change sensor ID oldId: {0}", currentSensorId);
        return true;
    }
    /// <summary>
    /// When the change is allowed, capture is stopped and started again.
    /// </summary>
    public void ChangeSensorId(int oldId,int newId)
    {
        ChangeSensorIDFailReason reason;
        if (CanChangeSendorID(out reason))
        {
            StopDataCollecting(true,true);

            StartNCDataCollecting();
        }
    }

    /// <summary>
    /// Result 0 means success; only then is the status set and the broadcast queued for the main
    /// loop.
    /// </summary>
    public void PNStudioDeviceCloseResult(int result)
    {
        System.Console.WriteLine("PNStudio 关闭设备，{0}", result == 0 ? "成功" : "失败");
        if (result == 0)
        {
            _currentConnectionStatus = EnumConnectionStatus.Unconnect;
            AddUpdateActions(UpdateCurrentConnectionStatusAction);
        }
    }

    public void PNStudioDeviceStopReceiveResult(int result)
    {
        System.Console.WriteLine("PNStudio 停止接受数据，{0}", result == 0 ? "成功" : "失败");
        if (result == 0)
        {
            _currentConnectionStatus = EnumConnectionStatus.Unconnect;
            AddUpdateActions(UpdateCurrentConnectionStatusAction);
        }
    }
    /// <summary>
    /// Marks the link as lost only if the device has already reached Closed.
    /// </summary>
    public void PNHubLosted(SensorHubRef sensorHubRef)
    {
        System.Console.WriteLine("PNStudio hub连接断开");
        if (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.Closed)
        {
            _currentConnectionStatus = EnumConnectionStatus.Unconnect;
            AddUpdateActions(UpdateCurrentConnectionStatusAction);
        }
    }
    /// <summary>
    /// Raw packets are ignored until enableNCDataCalculate is set. After that they go to the debug
    /// writer when present, to the offline collector while it is recording, and always to
    /// captureDataManager, which RunRealtimeNCLib reads.
    /// </summary>
    public void PNDeviceSensorDataHandler(SensorModuleAgqPack agqPack)
    {
        if (enableNCDataCalculate)
        {
            DebugDeviceDataManager DEBUG_DATA_MGR = DebugDeviceDataManager._instance;
            if (DEBUG_DATA_MGR != null)
                DEBUG_DATA_MGR.WriteOriginSenserData(agqPack);
            if (SwingOfflineNCLibManager._instance != null && SwingOfflineNCLibManager._instance.isStartCollectOfflineData)
                SwingOfflineNCLibManager.Instance.HandleCWRRawData(agqPack);
            captureDataManager.OnReceiveSensorModuleAgqPack(agqPack);
        }
    }

    public Com.Torvafen.WR.Device.SensorModuleRef[] ConnectedModules;
    public WRDeviceController PNStudioDevice = new WRDeviceController();

    /// <summary>
    /// Called after startRecv reports its modules. Only in the Receiving state does it mark the
    /// link connected, keep the module list for rate checks and StartNCDataCollecting, and queue
    /// the start-capture action for the next Update.
    /// </summary>
    public void PNDeviceModuleRefsHandler(SensorModuleRef[] modules)
    {
        if (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.Receiving)
        {
            _currentConnectionStatus = EnumConnectionStatus.Connect;
            AddUpdateActions(UpdateCurrentConnectionStatusAction);
            Console.WriteLine("启动采集成功");
            ConnectedModules = modules;
            this.enableCheckSensorStatus = true;
            foreach (SensorModuleRef sensorModuleRef in modules)
            {
                Console.WriteLine("module id= " + sensorModuleRef.id);
            }
            AddUpdateActions(pnStudioDeviceStartCaptureAction);
        }
        else
        {
            Console.WriteLine("启动采集失败,走到这里是因为没有找到imu");
        }
    }
    public void PNDeviceOpenResult(int res)
    {
        System.Console.WriteLine("libcwr listen: " + (res == 0 ? "成功" : "失败"));
    }
    #endregion

    #region update actions
    /// <summary>
    /// Actions run every frame by Update; access is guarded by a lock on the list itself.
    /// </summary>
    List<System.Action> UpdateCheckActions = new List<System.Action>();
    /// <summary>
    /// These delegates are created once in InitUpdateAction, so the same instance can be added and
    /// later removed.
    /// </summary>
    private System.Action updateCheckCompassCalibrationAction;
    private System.Action checkNCLibCalibrationProcessAction;
    private System.Action pnStudioDeviceStartCaptureAction;
    private System.Action UpdateCurrentConnectionStatusAction;

    /// <summary>
    /// Last status broadcast by UpdateCurrentConnectionStatusAction; a new broadcast happens only
    /// when the current status differs.
    /// </summary>
    public EnumConnectionStatus flag_lastConnectionStatus;
    public bool canQuitApp;

    private System.Action<bool, string> MagnetometerCalibrationCallback;
    private void AddUpdateActions(System.Action action)
    {
        lock (UpdateCheckActions)
        {
            // The Contains check keeps the same delegate from being queued twice.
            if (!UpdateCheckActions.Contains(action))
                UpdateCheckActions.Add(action);
        }
    }
    private void RemoveUpdateActions(System.Action action)
    {
        lock (UpdateCheckActions)
        {
            UpdateCheckActions.Remove(action);
        }
    }
    /// <summary>
    /// Builds the queued actions. Most remove themselves after running once; the calibration check
    /// stays queued until enableCheckCalibrationProgress is turned off.
    /// </summary>
    private void InitUpdateAction()
    {
        updateCheckCompassCalibrationAction = UpdateCheckCompassCalibration;
        checkNCLibCalibrationProcessAction = handleCalibrationProgressReceived;

        // One-shot: runs StartNCDataCollecting from the main loop after modules are reported.
        pnStudioDeviceStartCaptureAction = delegate ()
        {
            UnityEngine.Debug.LogError("连接设备成功，开始接受数据");
            this.enableCheckSensorStatus = true;
            StartNCDataCollecting();
            RemoveUpdateActions(pnStudioDeviceStartCaptureAction);
        };

        UpdateCurrentConnectionStatusAction = delegate ()
        {
            UnityEngine.Debug.LogError("UpdateCurrentConnectionStatusAction currentConnectionStatus = " + currentConnectionStatus);
            if (this.flag_lastConnectionStatus != currentConnectionStatus)
            {
                this.flag_lastConnectionStatus = currentConnectionStatus;
                Messenger.Broadcast(M_EVT_CONNECTIONSTATE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            RemoveUpdateActions(UpdateCurrentConnectionStatusAction);
        };

        // One-shot retry, queued after closing a device that was opened for a different IP.
        StartSensorAction = delegate ()
        {
            StartSensors(EnmSenserAxisMode.Nine);
            RemoveUpdateActions(StartSensorAction);
        };
    }

    void OnApplicationQuit()
    {
        ClosePNStudioDevice();
    }

    /// <summary>
    /// Runs once the device confirms the magnetometer reset: cancels the 1 s timeout and schedules
    /// the success report 8 s later.
    /// </summary>
    void UpdateCheckCompassCalibration()
    {
        this.CancelInvoke("ResetMagnetometerFactorTimeOut");
        Invoke("FinishCompassCalibrate", 8);
        RemoveUpdateActions(updateCheckCompassCalibrationAction);
    }
    void FinishCompassCalibrate()
    {
        HandleMagnetometerResult(true, string.Empty);
    }
    void ResetMagnetometerFactorTimeOut()
    {
        HandleMagnetometerResult(false, "简易校准没有启动，请检查是否设备连接是否正常！");
    }
    void HandleMagnetometerResult(bool result, string message)
    {
        if (this.MagnetometerCalibrationCallback != null)
        {
            this.MagnetometerCalibrationCallback(result, message);
        }
    }

    /// <summary>
    /// Starts the simple magnetometer calibration. The callback gets (true, empty) about 8 s after
    /// the device confirms, or (false, message) if a calibration is already pending or no
    /// confirmation is handled within 1 s.
    /// </summary>
    public void ResetMagnetometerFactor(System.Action<bool, string> callback)
    {
        // Stored before the busy check, so a busy refusal is also reported to the new callback.
        this.MagnetometerCalibrationCallback = callback;
        if (this.IsInvoking("FinishCompassCalibrate"))
        {
            UnityEngine.Debug.LogError("正在进行简易校准，请先等待当前校准结束");
            HandleMagnetometerResult(false, "正在进行简易校准，请先等待当前校准结束");
            return;
        }

        PNStudioDevice.ResetMagnetometerFactor(delegate (SensorModuleRef[] modules)
        {
            if (modules != null && modules.Any())
            {
                StringBuilder SB = new StringBuilder();
                SB.Append("下列传感器连接成功，将会被执行磁校准，请等待8秒左右，自动结束!").Append("\n");
                foreach (var module in modules)
                {
                    SB.Append(module.id).Append(" ");
                }
                Console.WriteLine(SB.ToString());
            }
            AddUpdateActions(updateCheckCompassCalibrationAction);
        });
        Invoke("ResetMagnetometerFactorTimeOut", 1f);
    }
    #endregion

    #region MonoSingleton interface


    /// <summary>
    /// Singleton setup: prepares the default avatar, then builds the queued actions and the
    /// hit-data drain before anything can queue them.
    /// </summary>
    public override void initialize()
    {
        NcAvatarManager.Instance.DefaultNcAvatar.Init();
        InitUpdateAction();
        initForHitData();
    }
    /// <summary>
    /// On a failed connect, closes the device without disposing of the controller.
    /// </summary>
    private void IsConnected(bool success)
    {
        if (!success)
        {
            ClosePNStudioDevice(false);
        }
    }

    private void OnDestroy()
    {

    }
    /// <summary>
    /// Closes the device and, unless dispose is false, disposes the controller afterwards.
    /// </summary>
    public void ClosePNStudioDevice(bool dispose = true)
    {
        PNStudioDevice.close(PNStudioDeviceCloseResult);
        if (dispose)
            PNStudioDevice.Dispose();
    }

    /// <summary>
    /// Runs a snapshot of the action list, so actions may add or remove entries, including
    /// themselves, while the loop runs; the lock covers only the copy.
    /// </summary>
    void Update()
    {

        System.Action[] temp = null;
        lock (UpdateCheckActions)
        {
            temp = UpdateCheckActions.ToArray();
        }
        foreach (var me in temp)
        {
            me();
        }
    }
    #endregion

    /// <summary>
    /// Stops solving and the 90 Hz loop, then stops receiving; shutdown selects shutting the
    /// modules down instead of hibernating them. The optional action runs after the stop result is
    /// handled. Status checks and hit-data draining are turned off too.
    /// </summary>
    public void StopSensors(bool shutdown = true, System.Action action = null)
    {
        MonoSingleton<LogManager>.Instance.error("StopSensors");
        enableNCDataCalculate = false;
        NcAvatarManager.Instance.DefaultNcAvatar.sensorAdapter.StopRealTime();
        CancelInvoke("RunRealtimeNCLib");

        PNStudioDevice.stopRecv(shutdown ? WRDeviceController.EOperation.kShutdownSensorModule : WRDeviceController.EOperation.kHibernateSensorModule, (int result) =>
        {
            PNStudioDeviceStopReceiveResult(result);
            if (action != null)
            {
                action();
            }
        });
        this.enableCheckSensorStatus = false;
        RemoveUpdateActions(HandleHitDataReceivedTask);
    }

    /// <summary>
    /// Stops receiving with module shutdown and turns off status checks, leaving the solver loop
    /// untouched.
    /// </summary>
    public void StopForQuit()
    {
        PNStudioDevice.stopRecv(WRDeviceController.EOperation.kShutdownSensorModule, PNStudioDeviceStopReceiveResult);
        this.enableCheckSensorStatus = false;
    }

    /// <summary>
    /// Last frame per module id; entries are updated in place.
    /// </summary>
    public Dictionary<uint, PnMobile.SensorModuleData> current_SensorModuleDatas = new Dictionary<uint, PnMobile.SensorModuleData>();

    /// <summary>
    /// Copies each frame's fields into one cached object per id; existing objects are mutated, so a
    /// reference from GetSensorModuleData keeps seeing new frames.
    /// </summary>
    public void UpdateCurrentFrameData(PnMobile.SensorModuleData[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (!current_SensorModuleDatas.ContainsKey(array[i].id))
            {
                PnMobile.SensorModuleData data = new PnMobile.SensorModuleData();
                data.id = array[i].id;
                data.timeStamp = array[i].timeStamp;
                data.accelerometer = new Vector3(array[i].accelerometer.x, array[i].accelerometer.y, array[i].accelerometer.z);
                data.gyroscope = new Vector3(array[i].gyroscope.x, array[i].gyroscope.y, array[i].gyroscope.z);
                data.rotation = new Quaternion(array[i].rotation.x, array[i].rotation.y, array[i].rotation.z, array[i].rotation.w);
                current_SensorModuleDatas.Add(data.id, data);
            }
            else
            {
                current_SensorModuleDatas[array[i].id].id = array[i].id;
                current_SensorModuleDatas[array[i].id].timeStamp = array[i].timeStamp;
                current_SensorModuleDatas[array[i].id].accelerometer = new Vector3(array[i].accelerometer.x, array[i].accelerometer.y, array[i].accelerometer.z);
                current_SensorModuleDatas[array[i].id].gyroscope = new Vector3(array[i].gyroscope.x, array[i].gyroscope.y, array[i].gyroscope.z);
                current_SensorModuleDatas[array[i].id].rotation = new Quaternion(array[i].rotation.x, array[i].rotation.y, array[i].rotation.z, array[i].rotation.w);
            }
        }
    }

    public PnMobile.SensorModuleData GetSensorModuleData(uint id)
    {
        if (current_SensorModuleDatas.ContainsKey(id))
        {
            return current_SensorModuleDatas[id];
        }
        return null;
    }

    private Stopwatch timeWatch = new Stopwatch();

    public CaptureDataManager captureDataManager = new CaptureDataManager();

    /// <summary>
    /// Scheduled about 90 times a second by StartNCDataCollecting. Each run advances capture and
    /// the avatar solver, records a calibration frame while progress is checked, then builds one
    /// PNHitData from solver bone rotations and positions plus sensor accelerations and rates, and
    /// hands it to PNHitDataReceived.
    /// </summary>
    public void RunRealtimeNCLib()
    {
        if (enableNCDataCalculate)
        {
            captureDataManager.Update();
            NcAvatarManager.Instance.Update();
            NcAvatar ncAvatar = NcAvatarManager.Instance.DefaultNcAvatar;
            if (enableCheckCalibrationProgress)
                atsPosData.RecordFrame();

            PNHitData _PNHitData = new PNHitData();
            _PNHitData.hitData = new HitData();
            // The frame number goes up by one per run and is never reset in this class.
            _PNHitData.hitData.totalIndex = this.fakeNCLibDataFrameIndex += 1;

            // Flat solver arrays: 4 floats per bone rotation and 3 per bone position, indexed by
            // bone.
            float[] boneArray = NclibAdapter.NCGetBoneQuat(ncAvatar.GetAvatarId());
            float[] transArray = NclibAdapter.NCGetJointPosi(ncAvatar.GetAvatarId());
            float[] yawModify = NclibAdapter.nc_get_yaw_modify(ncAvatar.GetAvatarId());
            // Bone whose yaw correction is applied to the club heading below; its bound sensor id
            // is only written to the debug output.
            int index = (int)NcBoneMain.ArmL_IK2;
            int boneSensorId = NclibAdapter.NCGetBindSensorID(ncAvatar.GetAvatarId(), index);

            zalroVex.Test.DebugDeviceDataManager.Instance.WriteDebugYawString(yawModify);
            zalroVex.Test.DebugDeviceDataManager.Instance.WriteDebugBindSensorID(index, boneSensorId);



            // Positions kept before the handedness flip, for the mass-center calculation.
            Vector3[] worldT = new Vector3[21];
            
            // Applied to every rotation, position and rate, so all output shares the avatar's
            // zero-out frame.
            Quaternion offsetInbyndpose = ncAvatar.zerooutRotation;
            for (uint boneindex = 0; boneindex <= (uint)SBoneMainExtend.PocketRig; boneindex++)
            {
                Quaternion worldQ = new Quaternion(boneArray[boneindex * 4], boneArray[boneindex * 4 + 1], boneArray[boneindex * 4 + 2], boneArray[boneindex * 4 + 3]);
                worldQ = PnMobile.Math.FlipLRHandedRotation(worldQ);
                // Bones with a NaN or zero rotation are skipped and keep default values in this
                // frame.
                if (PnMobile.Math.IsNaN(worldQ) || worldQ.IsZero())
                {
                    Console.WriteLine("" + (NcBoneMain)boneindex + ": worldQ.IsNaN() || worldQ.IsZero() ");
                    continue;
                }
                Vector3 t = new Vector3(transArray[boneindex * 3], transArray[boneindex * 3 + 1], transArray[boneindex * 3 + 2]);
                worldT[boneindex] = t;

                t = PnMobile.Math.FlipLRHandedPosition(t);
                SkeletonType type = SkelectonCommon.GetMappingType((NcBoneMain)boneindex);
                _PNHitData.hitData.skeletonsData[(int)type].rotation = (offsetInbyndpose * worldQ).eulerAngles;
                _PNHitData.hitData.skeletonsData[(int)type].position = offsetInbyndpose * t;

                // Maps bone index to sensor id; bones without a current sensor frame leave
                // accSpeed and angleSpeed at their defaults.
                uint sensorid = (uint)NcLibDef.NcBoneIdToSensorTable[boneindex];
                PnMobile.SensorModuleData sensorData = captureDataManager.GetSensorData(sensorid);
                if (sensorData != null)
                {
                    // Sensor-frame acceleration and gyro are flipped in handedness, rotated into
                    // world by the sensor's rotation, then into the zero-out frame.
                    _PNHitData.hitData.skeletonsData[(int)type].accSpeed = offsetInbyndpose*(PnMobile.Math.FlipLRHandedRotation(sensorData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(sensorData.nclibAcc));
                    _PNHitData.hitData.skeletonsData[(int)type].angleSpeed = offsetInbyndpose*(PnMobile.Math.FlipLRHandedRotation(sensorData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(sensorData.nclibGyro));
                }
            }

            _PNHitData.hitData.massCenter = ncAvatar.GetBoneMassInUnity(worldT);
            // Some slots take another bone's rates: LeftHandJoint from Hips, ClubHand from Club,
            // Head from LeftHand.
            _PNHitData.hitData.skeletonsData[(int)SkeletonType.LeftHandJoint].accSpeed = _PNHitData.hitData.skeletonsData[(int)SkeletonType.Hips].accSpeed;
            _PNHitData.hitData.skeletonsData[(int)SkeletonType.LeftHandJoint].angleSpeed = _PNHitData.hitData.skeletonsData[(int)SkeletonType.Hips].angleSpeed;


            _PNHitData.hitData.skeletonsData[(int)SkeletonType.ClubHand].accSpeed = _PNHitData.hitData.skeletonsData[(int)SkeletonType.Club].accSpeed;
            _PNHitData.hitData.skeletonsData[(int)SkeletonType.ClubHand].angleSpeed = _PNHitData.hitData.skeletonsData[(int)SkeletonType.Club].angleSpeed;


            _PNHitData.hitData.skeletonsData[(int)SkeletonType.Head].accSpeed = _PNHitData.hitData.skeletonsData[(int)SkeletonType.LeftHand].accSpeed;
            _PNHitData.hitData.skeletonsData[(int)SkeletonType.Head].angleSpeed = _PNHitData.hitData.skeletonsData[(int)SkeletonType.LeftHand].angleSpeed;

            // 18 is the club sensor id.
            PnMobile.SensorModuleData clubSensorData = captureDataManager.GetSensorData(18);

            if (clubSensorData != null)
            {
                float yaw = yawModify[index];

                // Rotation about Y by yaw is (0, sin(yaw/2), 0, cos(yaw/2)); for example, yaw = π
                // gives (0, 1, 0, 0), a half turn.
                Quaternion yawQ = new Quaternion(0.0f, Mathf.Sin(yaw / 2.0f), 0.0f, Mathf.Cos(yaw / 2.0f));    // yaw 的四元数
                Quaternion yawQRH = PnMobile.SensorModuleData.NCLibRhandToUnityLHand(yawQ);
                Quaternion worldZDownRH = PnMobile.SensorModuleData.NCLibRhandToUnityLHand(clubSensorData.nclibRotation);
                // The club handle direction is the sensor's back axis in world space; the rotation
                // taking down onto it, followed by the yaw correction, gives the club orientation
                // stored in slot 21.
                Vector3 handleHeading = worldZDownRH * Vector3.back;
                worldZDownRH = yawQRH * Quaternion.FromToRotation(Vector3.down, handleHeading);

                _PNHitData.hitData.skeletonsData[21].rotation = (offsetInbyndpose * worldZDownRH).eulerAngles;

                _PNHitData.hitData.skeletonsData[21].accSpeed = offsetInbyndpose*(PnMobile.Math.FlipLRHandedRotation(clubSensorData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(clubSensorData.nclibAcc));
                _PNHitData.hitData.skeletonsData[21].angleSpeed = offsetInbyndpose*(PnMobile.Math.FlipLRHandedRotation(clubSensorData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(clubSensorData.nclibGyro));
            }
            else
            {
                // Without a club frame, only the rates are zeroed; the rotation stays at its
                // default.
                _PNHitData.hitData.skeletonsData[21].accSpeed = Vector3.zero;
                _PNHitData.hitData.skeletonsData[21].angleSpeed = Vector3.zero;
            }

            // Passes through the receive gate, so frames are dropped while enableReceiveHitData is
            // false.
            PNHitDataReceived(_PNHitData);
        }
    }

    /// <summary>
    /// Stops solving, the 90 Hz loop and hit-data draining, and asks the device to stop receiving
    /// with the modules hibernated.
    /// </summary>
    public void StopDataCollecting(bool sleepSensor = true,bool stopsensors = true)
    {
        enableNCDataCalculate = false;
        NcAvatarManager.Instance.DefaultNcAvatar.sensorAdapter.StopRealTime();
        CancelInvoke("RunRealtimeNCLib");

        PNStudioDevice.stopRecv(WRDeviceController.EOperation.kHibernateSensorModule, PNStudioDeviceStopReceiveResult);
        RemoveUpdateActions(HandleHitDataReceivedTask);
    }


    /// <summary>
    /// Gate for raw packet handling and for RunRealtimeNCLib.
    /// </summary>
    public bool enableNCDataCalculate = false;

    #region 新Nc Lib

    private int fakeNCLibDataFrameIndex = 0;

    public void StartNCDataCollecting()
    {
        StartNCDataCollecting(true, currentSenserAxisMode);
    }

    /// <summary>
    /// Three outcomes by device state. Closed with startSensors returns. Listening with
    /// startSensors starts receiving and returns; the module callback later calls back in through
    /// the start-capture action. Otherwise it needs Receiving and a non-empty module list, then
    /// enables capture, resets the realtime solver, sets the player and starts the 90 Hz loop.
    /// </summary>
    public void StartNCDataCollecting(bool startSensors, EnmSenserAxisMode axisMode)
    {
        if ((PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.Closed) && startSensors)
        {
            return;
        }
        UnityEngine.Debug.LogError("开始启动采集:" + PNStudioDevice.currentStatus);

        if (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.Listening && startSensors)
        {
            PNStudioDevice.startRecv(PNDeviceSensorDataHandler, PNDeviceModuleRefsHandler);
            return;
        }

        if ((PNStudioDevice.currentStatus != WRDeviceController.EnumWRDeviceStatus.Receiving) || (ConnectedModules == null || !ConnectedModules.Any()))
        {
            return;
        }
        this.enableReceiveHitData = true;
        enableNCDataCalculate = true;
        this.enableCheckSensorStatus = true;
        NcAvatarManager.Instance.DefaultNcAvatar.StartRealTime();
        NcAvatarManager.Instance.DefaultNcAvatar.NcRealtimeReset();
        PNLibManager.SetCurrentPlayer(DataManager.Instance.CurrentApplyUser);
        // The IsInvoking check keeps a second call from starting a second loop.
        if (!this.IsInvoking("RunRealtimeNCLib"))
        {
            // An interval of 1/90 s is about 11.1 ms.
            this.InvokeRepeating("RunRealtimeNCLib", 0, 1f / 90);


        }
        AddUpdateActions(HandleHitDataReceivedTask);
    }
    public void SetSensorFrequency(EnumSenserChannel freq)
    {
        StartNCDataCollecting(true, currentSenserAxisMode);
    }

    /// <summary>
    /// Stops capture only when connected, but always turns status checks off.
    /// </summary>
    public void SleepSensors()
    {
        if (currentConnectionStatus == EnumConnectionStatus.Connect)
        {
            StopDataCollecting(true, true);
        }
        this.enableCheckSensorStatus = false;
    }

    #endregion


    #region check连接状态

    /// <summary>
    /// Every second, while checks are on and modules are known, copies each module's signal quality
    /// into its status entry and broadcasts. The club module is matched by id to the Club entry;
    /// other modules by sensorId, and modules without an entry are skipped. Otherwise all ratios
    /// and power are zeroed, and the broadcast still goes out.
    /// </summary>
    public void invokeCheckPNDateRate()
    {
        if (this.enableCheckSensorStatus && this.ConnectedModules != null)
        {
            foreach (var module in this.ConnectedModules)
            {
                if (module.id == SensorId_Club)
                {
                    _senserStatusInfoList[SkeletonType.Club].dataRatio = module.signalQuality;
                    continue;
                }
                // FirstOrDefault on the dictionary yields a pair with a null Value when no entry
                // matches.
                var match = _senserStatusInfoList.FirstOrDefault(s => s.Value.sensorId == module.id);
                if (match.Value != null)
                {
                    match.Value.dataRatio = module.signalQuality;
                }
            }
            Messenger.Broadcast(M_EVT_SENSERSTATE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);

        }
        else
        {
            ClearSenserState();
            Messenger.Broadcast(M_EVT_SENSERSTATE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);

        }
    }


    public void StartSensors(EnmSenserAxisMode axisMode = EnmSenserAxisMode.Nine)
    {
        i_StartSensors(axisMode);
    }

    string connectedIpAddress = string.Empty;
    /// <summary>
    /// Connects or reconnects. A device open for a different IP is closed first, and the start is
    /// retried from Update; transitional states are left alone. Hub callbacks are set on every
    /// call, and a hub connect starts receiving. From Closed it opens the configured IP; from
    /// Listening or Receiving it calls startRecv directly.
    /// </summary>
    private void i_StartSensors(EnmSenserAxisMode axisMode)
    {
        if ((!string.IsNullOrEmpty(connectedIpAddress)) && (!string.Equals(SensorConfig.ConnectingPNStudioIP, connectedIpAddress)) && (PNStudioDevice.currentStatus != WRDeviceController.EnumWRDeviceStatus.Closed))
        {
            UnityEngine.Debug.LogErrorFormat("ip不同，需要先断开之前的");
            PNStudioDevice.close(result =>
            {
                connectedIpAddress = string.Empty;
                ConnectedModules = null;
                AddUpdateActions(StartSensorAction);
            });
            // Status checks stay off until the retry reconnects.
            this.enableCheckSensorStatus = false;
            return;
        }
        if ((PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.StartListening) ||
            (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.StartReceiving) ||
            (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.StopListening) ||
            (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.StopReceiving))
        {
            return;
        }
        PNStudioDevice.setSensorHubLostCallback(sensorHubRef =>
        {
            PNHubLosted(sensorHubRef);
        });
        PNStudioDevice.setSensorHubConnectCallback(sensorHubRef =>
        {
            if (sensorHubRef != null)
            {
                PNStudioDevice.startRecv(PNDeviceSensorDataHandler, PNDeviceModuleRefsHandler);
                Console.WriteLine("hub连接成功");
            }
            else
            {
                Console.WriteLine("hub连接失败！");
            }
        });

        if (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.Closed)
        {
            if (!string.IsNullOrEmpty(SensorConfig.ConnectingPNStudioIP))
            {
                connectedIpAddress = SensorConfig.ConnectingPNStudioIP;
                var result = WRDeviceController.IpToInt(SensorConfig.ConnectingPNStudioIP);
                PNStudioDevice.open(result, PNDeviceOpenResult);
                UnityEngine.Debug.LogErrorFormat("当前连接的ip:{0}", connectedIpAddress);
            }
            else
            {
                UnityEngine.Debug.LogError("i_StartSensors ConnectingPNStudioIP is null ");
            }
        }
        else if ((PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.Listening) || (PNStudioDevice.currentStatus == WRDeviceController.EnumWRDeviceStatus.Receiving))
        {
            UnityEngine.Debug.LogError("======= i_StartSensors =========5");
            PNStudioDevice.startRecv(PNDeviceSensorDataHandler, PNDeviceModuleRefsHandler);
        }
    }


    /// <summary>
    /// Same as the other overload, but with a caller-given threshold; the comparison is strictly
    /// greater-than, so a ratio equal to the threshold counts as not connected.
    /// </summary>
    public bool isAllSensorConnected(bool includeClub, float _dataRatio)
    {
        int aliveCount = 0;
        int totalCount = 0;
        foreach (var ss in this.senserStatusList.Keys)
        {
            if (!includeClub && ss == SkeletonType.Club) continue;
            totalCount++;
            var info = this.senserStatusList[ss];
            if (info != null && info.dataRatio > _dataRatio)
            {
                aliveCount++;
            }
        }
        return totalCount == aliveCount;
    }

    public void StartNCDataCollecting(EnmSenserAxisMode axisMode)
    {
        StartNCDataCollecting();
    }

    public void ResumeDataCollecting()
    {
        StartNCDataCollecting();
    }

    public void ResumeDataCollecting(EnmSenserAxisMode axisMode)
    {
        StartDataCollecting(DataManager.Instance.usersData.CurrentApplyUser, DataManager.Instance.usersData.CurrentApplyUser.bagInfo.GetCurrentClub(), false, axisMode);
    }


    /// <summary>
    /// Resets and starts the hit-data pipeline for a user and club: clears the queue and sensor
    /// state, optionally starts 9-axis or 6-axis realtime recording on the serial port, and opens
    /// both hit-data gates. A null club turns club collecting off; otherwise the impact thresholds
    /// from config are sent to the port.
    /// </summary>
    public void StartDataCollecting(UserInfo user, ClubInfo club, bool startSensors, EnmSenserAxisMode axisMode)
    {
        if (true)
        {
            PNLibManager.SetCurrentPlayer(user);
            PNLibManager.SetCurrentClubInfo(club);
            currentHitDataQueue.Clear();
            currentHitDataQueue.SetApplyUser(user);

            PNLibManager.initForSensors();
            MonoSingleton<SenserManager>.Instance.ClearSenserState();
            PNLibManager.StartHitDataCollecting();

            if (startSensors)
            {
                if (axisMode == EnmSenserAxisMode.Nine)
                {
                    PNSerialPortSocket.Instance.StartRealtimeRecording();
                }
                else
                {
                    PNSerialPortSocket.Instance.StartSixAxisRealtimeRecording();
                }
            }

            enableReceiveHitData = true;
            enableBroadcastHitData = true;
            if (club == null)
            {
                currentHitDataQueue.IsClubCollecting = false;
            }
            else
            {
                currentHitDataQueue.IsClubCollecting = true;

                PNSerialPortSocket.Instance.SetImpactThreshold(
                    Base.It.ConfigData.impactAngleSpeedThreshold,
                    Base.It.ConfigData.maybeImpactAngleSpeedThreshold,
                    Base.It.ConfigData.maybeStartAngleSpeedThreshold);
            }
            this.enableCheckSensorStatus = true;
        }
    }
    /// <summary>
    /// Built in InitUpdateAction and queued by i_StartSensors after a close.
    /// </summary>
    private System.Action StartSensorAction;
    #endregion
    #region 校准
    public delegate void OnProgressHandler(string progressName);
    public delegate void OnSensorCalibrationFinishedHandler(bool result, bool isSteady);
    public delegate void CalibrationProgressHandler(int sensorid, int num_done, int total);
    public delegate void OnUpdateFirmWareFinishedHandler(bool result, string reason);
    public delegate void CalibrationStatusChangeHandler(bool stopped, bool succ, string message);
    public delegate void CalibrationCalculteFinishedEvent();

    /// <summary>
    /// The order is the execution order: StartNextFirmwareUpdateStep increments it and
    /// checkFirmwareUpdateStep adds 2 or 3, so inserting or moving members changes the flow.
    /// </summary>
    private enum FirmWareUpdateStep
    {
        HubBootStart,
        HubBoot,
        HubAppStart,
        HubApp,
        SensorBootStart,
        SensorBoot,
        SensorM0Start,
        SensorM0,
        SenserM4Start,
        SenserM4,
        SensorJump,
        FinishCheck
    }

    /// <summary>
    /// Turning this on queues handleCalibrationProgressReceived to run every frame; turning it off
    /// removes it.
    /// </summary>
    public bool enableCheckCalibrationProgress
    {
        get
        {
            return _enableCheckCalibrationProgress;
        }
        set
        {
            _enableCheckCalibrationProgress = value;
            if (value)
            {
                this.AddUpdateActions(checkNCLibCalibrationProcessAction);
            }
            else
            {
                this.RemoveUpdateActions(checkNCLibCalibrationProcessAction);
            }
        }
    }

    public void initForCalibration()
    {
        currentCalibrationType = CalibrationTypes.Cali_APose;
        currentCalibrationProgress = 0;
    }

    public CalibrationTypes calibrationType
    {
        get
        {
            return currentCalibrationType;
        }
    }

    public float calibrationProgress
    {
        get
        {
            return currentCalibrationProgress;
        }
    }

    public void UseNewCalibrationPose(bool isUseNew)
    {
    }

    /// <summary>
    /// Starts recording one calibration pose: turns on per-frame progress checking, fetches
    /// atsPosData on first use, resets progress and, when clear is set, first puts the recorder in
    /// notSet. Types not listed in the switch leave the recorder state unchanged.
    /// </summary>
    public void SendCalibrateMessage(CalibrationTypes type, bool clear)
    {
        Debug.LogError("********SendCalibrateMessage***********" + type);
        this.enableCheckCalibrationProgress = true;
        if (atsPosData == null)
            atsPosData = NcAvatarManager.Instance.DefaultNcAvatar.sensorAdapter.atsPosData;
        currentCalibrationType = type;
        currentCalibrationProgress = 0;
        if (clear)
            atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.notSet);
        switch (type)
        {
            case CalibrationTypes.Cali_APose:
                atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingA);
                break;
            case CalibrationTypes.Cali_TPose:
                atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingT);
                break;
            case CalibrationTypes.Cali_SPose:
                atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingS);
                break;
            case CalibrationTypes.Cali_VHandPose:
                atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingV);
                break;
            case CalibrationTypes.Cali_WPose:
                atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingW);
                break;
        }
    }

    public void SetSensorAxis()
    {
    }

    public void SetSensorAxis(EnmSenserAxisMode mode)
    {
    }

    public void SendEnableAxisModeApose()
    {
    }

    /// <summary>
    /// Stops progress checking and resets the type to A pose and the progress to 0.
    /// </summary>
    public void CancelCalibration()
    {
        enableCheckCalibrationProgress = false;
        currentCalibrationType = CalibrationTypes.Cali_APose;
        currentCalibrationProgress = 0;
        receivedCalibrationProgress = new KeyValuePair<CalibrationTypes, int>(currentCalibrationType, 0);
    }

    /// <summary>
    /// Requires a connected status and, for each SkeletonType value from 0 to 20, a registered
    /// entry with a data ratio of at least 0.6; a missing entry fails the check.
    /// </summary>
    public bool readyForCalibration()
    {
        if (this.currentConnectionStatus != EnumConnectionStatus.Connect)
        {
            return false;
        }
        for (int i = 0; i < 21; ++i)
        {
            if (_senserStatusInfoList.ContainsKey((SkeletonType)i))
            {
                if (_senserStatusInfoList[(SkeletonType)i].dataRatio < 0.6f)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs every frame while checking. It copies the recorder's pose ratio, clamps values below 0
    /// to 0, and treats anything above 0.99 as complete: it sets 1, stops checking, records the
    /// pose flag and calls that pose's callback. Completing the W pose also ends ATS recording and
    /// runs the avatar's ATS calibration. The progress event is broadcast on every call.
    /// </summary>
    public void handleCalibrationProgressReceived()
    {
        currentCalibrationProgress = atsPosData.currentPosRatio;
        if (currentCalibrationProgress < 0)
        {
            currentCalibrationProgress = 0;
        }
        else if (currentCalibrationProgress > 0.99f)
        {
            currentCalibrationProgress = 1;

            enableCheckCalibrationProgress = false;

            switch (this.calibrationType)
            {
                case CalibrationTypes.Cali_TPose:
                    demoBool[0] = true;
                    Debug.LogError("Tpose 数据采集完成");
                    break;
                case CalibrationTypes.Cali_APose:
                    demoBool[1] = true;
                    if (this.calibrationAPoseOverCallBack != null)
                    {
                        this.calibrationAPoseOverCallBack(true);
                    }
                    Debug.LogError("Apose 数据采集完成");
                    break;
                case CalibrationTypes.Cali_WPose:
                    demoBool[2] = true;
                    if (this.calibrationWPoseOverCallBack != null)
                    {
                        this.calibrationWPoseOverCallBack(true);
                    }
                    Debug.LogError("Apose 数据采集完成");
                    // Progress was just set to 1, so this branch always runs after a completed W
                    // pose.
                    if (this.currentCalibrationProgress == 1)
                    {
                        Debug.LogError("s pose 数据采集完成,校准完成");
                        atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.allEnd);
                        NcAvatarManager.Instance.DefaultNcAvatar.RunNCLibATSCalibration(atsPosData);
                    }
                    break;
                case CalibrationTypes.Cali_SPose:
                    demoBool[2] = true;
                    if (this.calibrationSPoseOverCallBack != null)
                    {
                        this.calibrationSPoseOverCallBack(true);
                    }
                    Debug.LogError("Spose 数据采集完成,校准完成");
                    break;
            }
            Debug.LogErrorFormat("当前校准完成");
        }
        Messenger.Broadcast(M_EVT_CALIBRATION_PLAN_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public delegate void CalibrationAPoseOver(bool isSuccess);
    public delegate void CalibrationWPoseOver(bool isSuccess);
    public delegate void CalibrationSPoseOver(bool isSuccess);
    public delegate void CalibrationOver(bool isSuccess);
    #endregion

}
