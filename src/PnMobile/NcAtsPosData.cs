/*
 * Records fixed-length runs of per-bone IMU frames for up to five calibration poses and hands
 * three of them to NclibAdapter for calibration. StartAtsPos picks a recording state and empties
 * that pose's buffers. Each RecordFrame call then samples every sensor once and appends one row to
 * the pose's quaternion, acceleration, gyro and lost lists. Once the frame quota is reached, the
 * state moves to the matching end state. State changes are reported through OnSetStateEvent.
 * NcSetAtsPos submits the A, T and W buffers, runs the calibration and nulls every buffer, so the
 * next StartAtsPos allocates fresh ones.
 */
using System.Collections.Generic;
using UnityEngine;
namespace PnMobile
{
    public class NcAtsPosData
    {
        /// <summary>
        /// RecordFrame only moves a recordingX state to its endX partner. Any other value is
        /// entered only by passing it to StartAtsPos, except notSet, which is also the default
        /// value of posState.
        /// </summary>
        public enum AtsPosState
        { //ATS state
            notSet = 0,
            recordingA = 1,
            endA = 2,
            recordingT = 3,
            endT = 4,
            recordingS = 5,
            endS = 6,
            allEnd = 7,
            recordingV = 8,
            endV = 9,
            recordingW = 10,
            endW = 11
        }

        public delegate void OnSetState(AtsPosState newState);

        public NcTransfromPlayer fakeAposPlayer;
        public NcTransfromPlayer fakeTposPlayer;
        public NcTransfromPlayer fakeSposPlayer;

        /// <summary>
        /// Starts as notSet (0) and changes only through SetState.
        /// </summary>
        AtsPosState posState;

        /// <summary>
        /// Per-pose buffers in which each outer entry is one recorded frame. Quaternion rows hold
        /// FULL_BODY_BONE_COUNT*4 floats, acce and gyro rows hold *3, and lost rows hold one byte
        /// per bone, with 1 meaning no sensor data. All twenty lists are null until the first
        /// StartAtsPos and again after NcSetAtsPos.
        /// </summary>
        List<List<float>> apose_quat;
        List<List<float>> apose_acce;
        List<List<float>> apose_gyro;
        List<List<byte>> apose_lost;

        List<List<float>> tpose_quat;
        List<List<float>> tpose_acce;
        List<List<float>> tpose_gyro;
        List<List<byte>> tpose_lost;

        List<List<float>> spose_quat;
        List<List<float>> spose_acce;
        List<List<float>> spose_gyro;
        List<List<byte>> spose_lost;

        List<List<float>> vpose_quat;
        List<List<float>> vpose_acce;
        List<List<float>> vpose_gyro;
        List<List<byte>> vpose_lost;

        List<List<float>> wpose_quat;
        List<List<float>> wpose_acce;
        List<List<float>> wpose_gyro;
        List<List<byte>> wpose_lost;

        /// <summary>
        /// Default frame quota per pose; RecordFrame raises it to 600 for the W pose only.
        /// </summary>
        private static int ATSPosFrameCount = 200;
        /// <summary>
        /// Reset only by StartAtsPos, not when a pose reaches its end state.
        /// </summary>
        int currentStateCounter = 0; //统计当前状态记录次数
        /// <summary>
        /// Divisor for currentPosRatio. RecordFrame rewrites it on every call, so before the first
        /// frame of a new pose it still holds the previous pose's quota.
        /// </summary>
        int currenNeedFrameCount = ATSPosFrameCount;

        public AtsPosState PosState
        {
            get { return posState; }
        }

        public event OnSetState OnSetStateEvent;

        public void ClearOnSetStateEvent()
        {
            OnSetStateEvent = null;
        }

        /// <summary>
        /// Raises OnSetStateEvent only on a real change, except for notSet, which is announced
        /// again even when already current. For example, SetState(endA) twice fires once, while
        /// SetState(notSet) twice fires twice.
        /// </summary>
        void SetState(AtsPosState newState)
        {
            if (newState == posState)
            {
                //状态未发生改变则忽略
                if (newState != AtsPosState.notSet)
                {
                    return;
                }
            }
            posState = newState;
            //触发状态变更事件
            if (OnSetStateEvent != null)
            {
                OnSetStateEvent(newState);
            }
        }

        public void StartAtsPos(AtsPosState state)
        {
            // The state is set, and listeners notified, before the counter reset and buffer
            // clearing below. A handler that reads currentPosRatio at this point still sees the
            // previous count.
            SetState(state);
            currentStateCounter = 0;
            // tpose_quat stands in for all twenty lists, since they are created together here and
            // nulled together in Clear.
            if (tpose_quat == null)
            {
                apose_quat = new List<List<float>>();
                apose_acce = new List<List<float>>();
                apose_gyro = new List<List<float>>();
                apose_lost = new List<List<byte>>();


                tpose_quat = new List<List<float>>();
                tpose_acce = new List<List<float>>();
                tpose_gyro = new List<List<float>>();
                tpose_lost = new List<List<byte>>();

                spose_quat = new List<List<float>>();
                spose_acce = new List<List<float>>();
                spose_gyro = new List<List<float>>();
                spose_lost = new List<List<byte>>();

                vpose_quat = new List<List<float>>();
                vpose_acce = new List<List<float>>();
                vpose_gyro = new List<List<float>>();
                vpose_lost = new List<List<byte>>();

                wpose_quat = new List<List<float>>();
                wpose_acce = new List<List<float>>();
                wpose_gyro = new List<List<float>>();
                wpose_lost = new List<List<byte>>();
            }
            // Only the pose being started loses its earlier frames; the other poses keep theirs. A
            // non-recording state clears nothing.
            switch (state)
            {
                case AtsPosState.recordingA:
                    apose_quat.Clear(); apose_acce.Clear(); apose_gyro.Clear(); apose_lost.Clear();
                    break;
                case AtsPosState.recordingT:
                    tpose_quat.Clear(); tpose_acce.Clear(); tpose_gyro.Clear(); tpose_lost.Clear();
                    break;
                case AtsPosState.recordingS:
                    spose_quat.Clear(); spose_acce.Clear(); spose_gyro.Clear(); spose_lost.Clear();
                    break;
                case AtsPosState.recordingV:
                    vpose_quat.Clear(); vpose_acce.Clear(); vpose_gyro.Clear(); vpose_lost.Clear();
                    break;
                case AtsPosState.recordingW:
                    wpose_quat.Clear(); wpose_acce.Clear(); wpose_gyro.Clear(); wpose_lost.Clear();
                    break;
            }
        }

        /// <summary>
        /// Drops every buffer rather than emptying it. StartAtsPos must run before the next
        /// RecordFrame, or RecordToPosList would receive null lists.
        /// </summary>
        void Clear()
        {
            apose_quat = null;
            apose_acce = null;
            apose_gyro = null;
            apose_lost = null;

            tpose_quat = null;
            tpose_acce = null;
            tpose_gyro = null;
            tpose_lost = null;

            spose_quat = null;
            spose_acce = null;
            spose_gyro = null;
            spose_lost = null;

            vpose_quat = null;
            vpose_acce = null;
            vpose_gyro = null;
            vpose_lost = null;

            wpose_quat = null;
            wpose_acce = null;
            wpose_gyro = null;
            wpose_lost = null;
        }

        /// <summary>
        /// Progress of the current pose from 0 to 1. For example, 50 frames of the A pose give
        /// 50/200 = 0.25, and 300 frames of the W pose give 300/600 = 0.5.
        /// </summary>
        public float currentPosRatio
        {
            get { return (float)currentStateCounter / currenNeedFrameCount; }
        }


        /// <summary>
        /// Called once per sampling tick. Outside a recording state it does nothing, so calls made
        /// after the quota is reached are ignored.
        /// </summary>
        public void RecordFrame()
        {
            if (posState == AtsPosState.recordingA || PosState == AtsPosState.recordingS || posState == AtsPosState.recordingT || posState == AtsPosState.recordingV || posState == AtsPosState.recordingW)
            {
                List<List<float>> quatPosList = null;
                List<List<float>> accPosList = null;
                List<List<float>> gyroPosList = null;
                List<List<byte>> lostPosList = null;
                // Reset to the default on every call so that only the W branch below raises it to
                // 600.
                currenNeedFrameCount = ATSPosFrameCount;

                switch (posState)
                {
                    case AtsPosState.recordingT:
                        quatPosList = tpose_quat;
                        accPosList = tpose_acce;
                        gyroPosList = tpose_gyro;
                        lostPosList = tpose_lost;
                        RecordToPosList(quatPosList, accPosList, gyroPosList, lostPosList, fakeTposPlayer);
                        break;
                    case AtsPosState.recordingA:
                        quatPosList = apose_quat;
                        accPosList = apose_acce;
                        gyroPosList = apose_gyro;
                        lostPosList = apose_lost;
                        RecordToPosList(quatPosList, accPosList, gyroPosList, lostPosList, fakeAposPlayer);
                        break;
                    case AtsPosState.recordingS:
                        quatPosList = spose_quat;
                        accPosList = spose_acce;
                        gyroPosList = spose_gyro;
                        lostPosList = spose_lost;
                        RecordToPosList(quatPosList, accPosList, gyroPosList, lostPosList, fakeSposPlayer);
                        break;
                    case AtsPosState.recordingV:
                        quatPosList = vpose_quat;
                        accPosList = vpose_acce;
                        gyroPosList = vpose_gyro;
                        lostPosList = vpose_lost;
                        Debug.Log("  ==== 1");
                        RecordToPosList(quatPosList, accPosList, gyroPosList, lostPosList, fakeSposPlayer);
                        break;
                    case AtsPosState.recordingW:
                        quatPosList = wpose_quat;
                        accPosList = wpose_acce;
                        gyroPosList = wpose_gyro;
                        lostPosList = wpose_lost;
                        currenNeedFrameCount = 600;
                        Debug.Log("  ==== w 1");
                        RecordToPosList(quatPosList, accPosList, gyroPosList, lostPosList, fakeSposPlayer);
                        break;
                }
                // The counter increments after the append, so the 200th call for A both stores
                // frame 200 and switches to endA, leaving exactly 200 rows.
                currentStateCounter++;
                if (currentStateCounter >= currenNeedFrameCount)
                {
                    switch (posState)
                    {
                        case AtsPosState.recordingT:
                            this.SetState(AtsPosState.endT);
                            break;
                        case AtsPosState.recordingA:
                            this.SetState(AtsPosState.endA);
                            break;
                        case AtsPosState.recordingS:
                            this.SetState(AtsPosState.endS);
                            break;
                        case AtsPosState.recordingW:
                            Debug.LogError("  W ==== 1");
                            this.SetState(AtsPosState.endW);
                            break;
                        case AtsPosState.recordingV:
                            Debug.LogError("  SetState(AtsPosState.endV==== 1");
                            this.SetState(AtsPosState.endV);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Submits the A pose on channel 12, T on 13 and W on 15, then runs the calibration; the S
        /// and V buffers are not passed here. Only the nc_run_cali result is returned, and the
        /// per-channel results are just logged. The buffers exist only if StartAtsPos has run since
        /// the last submission.
        /// </summary>
        public int NcSetAtsPos(int avatar_id)
        {
            int sensor_channel = 12;
            int ret = NclibAdapter.nc_set_input_imu(avatar_id, sensor_channel, apose_quat, apose_acce, apose_gyro, apose_lost);
            Debug.LogError("Apose ret:" + ret);
            sensor_channel = 13;
            ret = NclibAdapter.nc_set_input_imu(avatar_id, sensor_channel, tpose_quat, tpose_acce, tpose_gyro, tpose_lost);
            Debug.LogError("Tpose ret:" + ret);

            sensor_channel = 15;
            ret = NclibAdapter.nc_set_input_imu(avatar_id, sensor_channel, wpose_quat, wpose_acce, wpose_gyro, wpose_lost);
            Debug.LogError("Wpose ret:" + ret);
            ret = NclibAdapter.nc_run_cali(avatar_id);

            Debug.LogError("nc_run_cali ret:" + ret);
            // After this, all pose data is gone, and recording has to start again before another
            // submission.
            Clear();
            return ret;
        }

        /// <summary>
        /// Samples each bone's sensor through NcBoneIdToSensorTable and appends one row per list,
        /// so bone order, not sensor order, sets array positions. For bone i the quaternion fills
        /// floats i*4 to i*4+3, and acce and gyro fill i*3 to i*3+2; bone 2, for example, fills
        /// 8–11 and 6–8. A bone without sensor data keeps the arrays' zero defaults and gets lost
        /// flag 1.
        /// </summary>
        void RecordToPosList(List<List<float>> quatPosList, List<List<float>> accPosList, List<List<float>> gyroPosList, List<List<byte>> lostPosList, NcTransfromPlayer fakePlayer = null)
        {
            float[] quatArray = new float[NcLibDef.FULL_BODY_BONE_COUNT * 4];
            float[] accArray = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
            float[] gyroArray = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
            byte[] lostArray = new byte[NcLibDef.FULL_BODY_BONE_COUNT];

            for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++)
            {
                int sensorId = NcLibDef.NcBoneIdToSensorTable[i];
                var sensorData = SenserManager.Instance.captureDataManager.GetSensorData((uint)sensorId);
                if (sensorData != null)
                {
                    CommonUtility.SetQToFArray(ref quatArray, sensorData.nclibRotation, i * 4, true);
                    CommonUtility.SetVToFArray(ref accArray, sensorData.nclibAcc, i * 3);
                    CommonUtility.SetVToFArray(ref gyroArray, sensorData.nclibGyro, i * 3);
                }
                lostArray[i] = sensorData != null ? (byte)0 : (byte)1;
            }
            // Each frame becomes a new List, so every row is separate from these per-call arrays.
            // The acce and gyro lists may be null and are then skipped, while the quaternion and
            // lost lists are required.
            List<float> tempQList = new List<float>();
            tempQList.AddRange(quatArray);
            quatPosList.Add(tempQList);


            if (accPosList != null)
            {
                List<float> tempAccList = new List<float>();
                tempAccList.AddRange(accArray);
                accPosList.Add(tempAccList);
            }
            if (gyroPosList != null)
            {
                List<float> tempGyroList = new List<float>();
                tempGyroList.AddRange(gyroArray);
                gyroPosList.Add(tempGyroList);
            }

            List<byte> tempLostList = new List<byte>();
            tempLostList.AddRange(lostArray);
            lostPosList.Add(tempLostList);
        }
    }
}
