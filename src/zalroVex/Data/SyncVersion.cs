/*
 * Tracks the identity and sync status of a stored record: an id string, a SyncDataProcesState and
 * a long version counter. These are serialized as "id", "state" (the enum's integer) and
 * "versionNumber". A new instance gets a generated id and the ADD state, while the JSON
 * constructor reads all three from the record.
 */
using System;
using System.Collections.Generic;
using Client.MiniJson.Extension;
using zalroVex;
using zalroVex.Utls;
using UnityEngine;

namespace zalroVex.Data
{
    /// <summary>
    /// 同步后台数据相关的编号
    /// </summary>
    [Serializable]
    public class SyncVersion : Json_BasicInfo
    {
        public string id = string.Empty;
        public SyncDataProcesState state;
        public long versionNumber;

        public SyncVersion()
        {
            // Only the parameterless constructor generates an id, so new records start in state
            // ADD with versionNumber 0.
            id = Utils.GenerateId();
            state = SyncDataProcesState.ADD;
        }

        /// <summary>
        /// versionNumber starts at 0 here and is not taken from the caller.
        /// </summary>
        public SyncVersion(string id, SyncDataProcesState state)
        {
            this.id = id;
            this.state = state;
        }

        public SyncVersion(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            JsonHelper.SetString(obj, "id", id);
            JsonHelper.SetInteger(obj, "state", (int)state);
            JsonHelper.SetLong(obj, "versionNumber", versionNumber);

            return obj;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            // With null json the object keeps its field defaults: an empty id, the enum's zero
            // state and versionNumber 0.
            if(json == null)
                return;

            id = JsonHelper.GetString(json, "id");
            state = (SyncDataProcesState)JsonHelper.GetInteger(json, "state");
            versionNumber = JsonHelper.GetLong(json, "versionNumber");
        }

        public void IncreaseVersionNumber()
        {
            // Changes only the counter and leaves id and state as they are, so callers set the
            // state separately.
            versionNumber++;
        }
    }
}
