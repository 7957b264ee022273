/*
 * Collects debug data for a device session through one lazily created shared instance. Run-log
 * lines are appended to a file, timing samples go to FPS recorders, raw sensor packs are queued in
 * memory, and body and user calibration is serialized as JSON files. Every recording method except
 * the calibration save first checks that status is Recording and otherwise returns without doing
 * anything. Clear empties the queue and drops the recorder and writer references, leaving status
 * and paths unchanged.
 */
using System;
using UnityEngine;
using Client.Utils;
using zalroVex.Data;
using Client;
using Com.Torvafen.WR.Device;
using SensorModuleData = PnMobile.SensorModuleData;
using System.IO;
using PnMobile;
using Com.Torvafen.Utils;


namespace zalroVex.Test
{
    /// <summary>
    /// 记录调试数据
    /// </summary>
    public class DebugDeviceDataManager
    {
        /// <summary>
        /// Backing field for Instance. It is public, so code can also read or replace it directly.
        /// </summary>
        public static DebugDeviceDataManager _instance = null;
        private FPSRecorder fpsrecorder_libcwrCallback = null;
        private FPSRecorder fpsrecorder_callNCLib = null;

        /// <summary>
        /// Path that WriteRunLog appends to. It starts empty.
        /// </summary>
        private string RunLogFileName = string.Empty;
        private OriSenserDataStringWriter writer_origin_str = null;
        private OriSenserDataBinaryWriter writer_origin_bin = null;
        private CaptureDataWriter writer_packageData;
        private CaptureDataWriter writer_collectData;
        private CaptureDataWriter writer_callNClibData;

        /// <summary>
        /// Raw packs added by WriteOriginSenserData. The queue grows until Clear empties it.
        /// </summary>
        private LinkedQueue<SensorModuleAgqPack> agqPackQueue = new LinkedQueue<SensorModuleAgqPack>();

        /// <summary>
        /// Gate checked by the recording methods. It starts as NoStart.
        /// </summary>
        private DebugStatus status = DebugStatus.NoStart;

        /// <summary>
        /// Folder that SaveRecordingBodyInfo writes cali_body.txt and cali_user.txt into.
        /// </summary>
        private string dirName = string.Empty;

        public DebugDeviceDataManager()
        {
        }


        public static DebugDeviceDataManager Instance
        {
            get
            {
                // Creates the instance on first access and returns that same object afterwards.
                if (_instance == null) _instance = new DebugDeviceDataManager();
                return _instance;
            }
        }

        /// <summary>
        /// 开始记录中间件数据
        /// </summary>
        public void StartDebug(UserInfo _UserInfo = null)
        {
            
        }


        /// <summary>
        /// 将yaw相关信息输出到文本
        /// </summary>
        private static string GetDebugYawString(float[] values)
        {
            string str = string.Empty;
            // Reads exactly the first seven values, so a shorter array throws
            // IndexOutOfRangeException and any extra values are ignored. For example, values 1 to
            // 7 give "1\t2\t3\t4\t5\t6\t7\t", with a trailing tab.
            for (int j = 0; j < 7; j++)
            {
                str += values[j] + "\t";
            }
            return str;

        }

        /// <summary>
        /// 将yaw相关信息输出到文本
        /// </summary>
        public void WriteDebugYawString(float[] values)
        {
            
        }


        public void WriteDebugBindSensorID(int bone_id, int senser_id)
        {
            
        }

        public void WriteRunLog(string str)
        {
            if (status != DebugStatus.Recording)
            {
                return;
            }
            // Append mode creates the file if it is missing and writes at its end. The file is
            // opened and closed on every call, so each line is on disk before the method returns.
            using (StreamWriter writer_runlog = new StreamWriter(new FileStream(RunLogFileName, FileMode.Append)))
            {
                writer_runlog.WriteLine(str);
                writer_runlog.Close();
            }
        }


        /// <summary>
        /// 保存标定的数据
        /// </summary>
        public void SaveCalibrateBodyInfo(BodyInfo _bodyInfo)
        {
            // Serialized with ClientConfig.DataVersionCode so the file carries the current data
            // version.
            var dic = _bodyInfo.Serialize(ClientConfig.DataVersionCode);
            // The time stamp keeps saves on the same day apart. For example, 14:05:09.1234 gives
            // Cali_14_05_09_1234.txt.
            string filename = string.Format("C:/Users/torvafen/Desktop/Cali_{0}.txt", DateTime.Now.ToString("HH_mm_ss_ffff"));
            FileManager.Instance.WriteJsonObject(filename, dic);
        }


        public void SaveRecordingBodyInfo(UserInfo _UserInfo)
        {
            if (status != DebugStatus.Recording)
            {
                return;
            }
            BodyInfo _bodyInfo = _UserInfo.bodyInfo;
            var dic = _bodyInfo.Serialize(ClientConfig.DataVersionCode);
            // The same two file names are used on every call within dirName.
            string filename = string.Format("{0}/{1}.txt", dirName, "cali_body");
            FileManager.Instance.WriteJsonObject(filename, dic);

            var dic_user = _UserInfo.Serialize(ClientConfig.DataVersionCode);
            string filename_user = string.Format("{0}/{1}.txt", dirName, "cali_user");
            FileManager.Instance.WriteJsonObject(filename_user, dic_user);
        }


        /// <summary>
        /// 记录来自中间件的数据频率
        /// </summary>
        public void RecordLibcwrCallbackFPS()
        {
            if (status != DebugStatus.Recording)
            {
                return;
            }
            // The recorders can be null, for example after Clear, so they are checked before use.
            if (fpsrecorder_libcwrCallback != null)
            {
                fpsrecorder_libcwrCallback.Record();
            }
        }

        public void UpdateCallNCLibFPS(float time)
        {
            if (status != DebugStatus.Recording)
            {
                return;
            }

            if (fpsrecorder_callNCLib != null)
            {
                fpsrecorder_callNCLib.Add(time);
            }
        }


        /// <summary>
        /// 记录原始硬件数据
        /// </summary>
        public void WriteOriginSenserData(SensorModuleAgqPack moudlePack)
        {
            if (status != DebugStatus.Recording)
            {
                return;
            }
            // Packs are only queued here and are not written out by this method.
            agqPackQueue.Enqueue(moudlePack);
        }

        public void WriteCaptureData_Recevie(SensorModuleData[] array)
        {
            
        }



        public void WriteCaptureData_CallNCLib(SensorModuleData[] array)
        {
           
        }


        public void EndDebug()
        {
            
        }

        public void SaveDebugData()
        {
            
        }

        public void Clear()
        {
            // Status is not reset here, so recording methods still pass the gate, but they skip
            // the null recorders.
            agqPackQueue.Clear();

            fpsrecorder_libcwrCallback = null;
            fpsrecorder_callNCLib = null;

            writer_origin_str = null;
            writer_origin_bin = null;

            writer_collectData = null;
            writer_callNClibData = null;
            writer_packageData = null;
        }
    }
}
