/*
 * Collects sensor module packets that may arrive on other threads and hands their latest values to
 * the main loop. OnReceiveSensorModuleAgqPack stamps each arrival time and then takes one of two
 * paths: a known module is updated in place, and an unknown one is staged together with a queued
 * event callback. Update runs the queued callbacks first and then merges staged modules into
 * SensorModuleDatas. IsSensorExist and GetSensorData report a module only if it has been merged
 * and heard from within the last second. Instance returns the most recently constructed object.
 */
using System;
using System.Collections.Generic;
using Com.Torvafen.WR.Device;
using UnityEngine;

namespace PnMobile
{
    //执行Update的数据管理，从需求上考虑可以用单例dontdestroy类,会多线程更新SensorModuleDatas
    public class CaptureDataManager
    {
        /// <summary>
        /// Raised from Update on the thread that calls it, not on the receiving thread, with the
        /// module id and the packet that introduced it.
        /// </summary>
        public delegate void OnRecevieNewMoudle(UInt32 id, SensorModuleAgqPack moudlePack);
        public event OnRecevieNewMoudle OnRecevieNewMoudleEvent;
        /// <summary>
        /// Next dictionary key used by MimicAdd; grows by one per call.
        /// </summary>
        private UInt32 mimicIdCount = 0;
        /// <summary>
        /// Looked up by the receiving thread under newReceiveMOudlePackLock, but entries are added
        /// only in UpdateAddNewMoudle and MimicAdd.
        /// </summary>
        public Dictionary<UInt32, SensorModuleData> SensorModuleDatas = new Dictionary<uint, SensorModuleData>();
        /// <summary>
        /// Last arrival time per module id, used for the one-second freshness test in
        /// IsSensorExist.
        /// </summary>
        public Dictionary<uint, System.DateTime> SensorModuleDataCaptureTime = new Dictionary<uint, System.DateTime>();

        /// <summary>
        /// Modules seen for the first time, waiting for UpdateAddNewMoudle to move them into
        /// SensorModuleDatas.
        /// </summary>
        private Dictionary<UInt32, SensorModuleData> newReceivedModuleDatas = new Dictionary<uint, SensorModuleData>();
        private object newReceiveMOudlePackLock = new object();

        private delegate void UpdataAction();
        /// <summary>
        /// Callbacks queued by the receive path and run by Update; guarded by locking the list
        /// object itself.
        /// </summary>
        private List<UpdataAction> _updateActions = new List<UpdataAction>();


        public CaptureDataManager() 
        {
            _instance = this;
        }
        private static CaptureDataManager _instance = null;
        public static CaptureDataManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Until the next Update merges a new id, each further packet for it also takes the else
        /// branch. Such packets queue another event callback, but only the first packet's data is
        /// staged.
        /// </summary>
        public void OnReceiveSensorModuleAgqPack(SensorModuleAgqPack agqPack)
        {
            lock (SensorModuleDataCaptureTime)
            {
                SensorModuleDataCaptureTime[agqPack._data._id] = System.DateTime.Now;
            }
            SensorModuleData knownModule;
            lock (newReceiveMOudlePackLock)
            {
                // TryGetValue leaves knownModule null when the id is absent, which selects the
                // staging branch.
                SensorModuleDatas.TryGetValue(agqPack._data._id, out knownModule);
            }
            if (knownModule != null)
            {
                knownModule.UpgradeByModulePack(agqPack);
            }
            else
            {
                lock (newReceiveMOudlePackLock)
                {
                    if (!newReceivedModuleDatas.ContainsKey(agqPack._data._id))
                    {
                        newReceivedModuleDatas.Add(agqPack._data._id, new SensorModuleData(agqPack));
                    }

                    lock (_updateActions)
                    {
                        // The delegate captures agqPack, so the handler receives this packet's
                        // values when Update runs it later.
                        _updateActions.Add(delegate
                        {
                            if (OnRecevieNewMoudleEvent != null)
                            {
                                OnRecevieNewMoudleEvent.Invoke(agqPack._data._id, agqPack);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Holding the lock keeps the receive path from staging while this loop iterates. Ids
        /// already present are skipped, so an existing entry is never replaced.
        /// </summary>
        private void UpdateAddNewMoudle()
        {

            lock (newReceiveMOudlePackLock)
            {
                foreach (var m in newReceivedModuleDatas)
                {
                    if (!SensorModuleDatas.ContainsKey(m.Key))
                    {
                        SensorModuleDatas.Add(m.Key, m.Value);
                        Debug.LogError("add new module =" + m.Key);
                    }
                }
                // Cleared even for entries that were skipped.
                newReceivedModuleDatas.Clear();
            }

        }
        /// <summary>
        /// Example: the last packet came at 10:00:00.2. A check at 10:00:01.1 gives 0.9 s, so it
        /// returns true; at 10:00:01.3 it gives 1.1 s, so false. Entries from MimicAdd never get a
        /// capture time, so they report false.
        /// </summary>
        public bool IsSensorExist(UInt32 sensorId)
        {
            lock (SensorModuleDataCaptureTime)
            {
                return SensorModuleDatas.ContainsKey(sensorId) && (SensorModuleDataCaptureTime.ContainsKey(sensorId) && (System.DateTime.Now- SensorModuleDataCaptureTime[sensorId]).TotalSeconds<1.0);
            }
        }

        /// <summary>
        /// Returns null for unknown or stale ids; otherwise returns the shared object that the
        /// receive path keeps updating in place.
        /// </summary>
        public SensorModuleData GetSensorData(UInt32 sensorId)
        {
            if (!IsSensorExist(sensorId))
            {
                return null;
            }
            return SensorModuleDatas[sensorId];
        }

        /// <summary>
        /// Callbacks run before the merge, so a handler for a new id cannot yet find it in
        /// SensorModuleDatas during this call. While handlers run, the receive path waits to queue.
        /// </summary>
        public void Update()
        {
            lock (_updateActions)
            {
                if (_updateActions.Count > 0)
                {
                    foreach (var action in _updateActions)
                    {
                        action();
                    }
                    _updateActions.Clear();
                }
            }
            UpdateAddNewMoudle();
        }

        //模拟数据 先模拟
        public void MimicAdd()
        {
            // Fills only the quaternion, with random components in [0, 1], and the index.
            var module = new SensorModuleAgqPack();
            module._data._quaternion._x = UnityEngine.Random.Range(0.0f, 1);
            module._data._quaternion._y = UnityEngine.Random.Range(0.0f, 1);
            module._data._quaternion._z = UnityEngine.Random.Range(0.0f, 1);
            module._data._quaternion._w = UnityEngine.Random.Range(0.0f, 1);
            module._index = mimicIdCount;
            // Added directly, without the staging step or a capture time; Add throws if the key
            // already exists.
            SensorModuleDatas.Add(mimicIdCount, new SensorModuleData(module));
            mimicIdCount++;
        }
    }
}
