/*
 * Turns an avatar's bone rotations back into sensor-style quaternion packets on a background
 * thread. Each frame, Update copies the avatar's transform rotations into the ncTransforms list,
 * because the Unity objects are read on the main thread. The worker started by StartThread loops
 * about every 11 ms, converting the buffered rotations into one SensorModuleAgqPack per mapped
 * bone. Clearing runningFlag stops both the per-frame sampling and the worker loop.
 */
using System;
using UnityEngine;
using System.Threading;
using Com.Torvafen.WR.Device;
using System.Collections.Generic;

namespace PnMobile
{
    public class MakeFakeDataFromTransfrom : MonoBehaviour
    {
        private Thread athread;
        public NcTransfromPlayer fakeDataAvatar;
        /// <summary>
        /// One rotation per bone index, grown to FULL_BODY_BONE_COUNT on first sampling; unmapped
        /// bones stay identity.
        /// </summary>
        private List<Quaternion> ncTransforms = new List<Quaternion>(21);
        /// <summary>
        /// Incremented under lockd once per worker iteration.
        /// </summary>
        private int threadIndex;
        private object lockd = new object();
        /// <summary>
        /// Cleared on quit or destroy; the worker sees it at its next loop check.
        /// </summary>
        bool runningFlag = true;

        void Update()
        {
            if (fakeDataAvatar != null && runningFlag)
            {
                GetTransfromQ();
            }
        }

        /// <summary>
        /// Bone i takes the avatar rotation only if it has a non-negative sensor table entry and
        /// the avatar has a transform at i. Example: a bone mapped to -1 stays identity.
        /// </summary>
        private void GetTransfromQ()
        {
            for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; ++i)
            {
                if (ncTransforms.Count <= i)
                {
                    ncTransforms.Add(Quaternion.identity);
                }

                var ncq = Quaternion.identity;
                //0-NcLibDef.NCNumSensors-1
                if (i < NcLibDef.NcBoneIdToSensorTable.Length && NcLibDef.NcBoneIdToSensorTable[i] >= 0 && i < fakeDataAvatar.ncTransforms.Count)
                {
                    ncq = fakeDataAvatar.ncTransforms[i].rotation;
                }
                ncTransforms[i] = ncq;
            }
        }

        /// <summary>
        /// Each iteration runs under lockd. The 11 ms sleep caps the loop at roughly 90 iterations
        /// a second.
        /// </summary>
        private void goThread()
        {
            while (runningFlag)
            {
                lock (lockd)
                {
                    threadIndex++;
                    MakeFakeAgqData();
                }
                Thread.Sleep(11);
            }
        }

        //把动捕的骨架的q数据，倒回去做成agq数据
        private void MakeFakeAgqData()
        {
            // Only bones with a non-negative table entry build a packet. The packet id is that
            // entry, and the rotation is converted to sensor handedness first.
            for(int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; ++i)
            {
                //0-NcLibDef.NCNumSensors-1
                var ncq = Quaternion.identity;
                if (i < NcLibDef.NcBoneIdToSensorTable.Length&& NcLibDef.NcBoneIdToSensorTable[i] >= 0)
                {
                    if (i < ncTransforms.Count)
                    {
                        ncq = ncTransforms[i];
                    }
                    ncq = SensorModuleData.UnityToSensorLhandQuaternion(ncq);
                    var pack = new SensorModuleAgqPack();
                    pack._data._id = (UInt32)NcLibDef.NcBoneIdToSensorTable[i];
                    pack._data._quaternion._x = ncq.x;
                    pack._data._quaternion._y = ncq.y;
                    pack._data._quaternion._z = ncq.z;
                    pack._data._quaternion._w = ncq.w;
                    

                }
            }
        }

        /// <summary>
        /// A null argument keeps the previously assigned avatar. Sampling once before starting
        /// means the worker's first pass sees a filled list. As a background thread, it does not
        /// keep the process alive.
        /// </summary>
        public void StartThread(NcTransfromPlayer _fakeDataAvatar)
        {
            if (_fakeDataAvatar != null)
            {
                fakeDataAvatar = _fakeDataAvatar;
            }
            GetTransfromQ();
            NLog.Log("Start fake data Thread");
            athread = new Thread(new ThreadStart(goThread));
            athread.IsBackground = true;
            athread.Start();
        }

        /// <summary>
        /// Both quit and destroy stop the loop and end the thread, so either one ending first is
        /// enough.
        /// </summary>
        void OnApplicationQuit()
        {
            runningFlag = false;
            if (athread != null)
            {
                athread.Abort();
            }
        }

        void OnDestroy()
        {
            runningFlag = false;
            if (athread != null)
            {
                athread.Abort();
            }
        }
    }
}
