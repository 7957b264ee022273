/*
 * Stores the chart ordering for graph settings as a tree of string-keyed dictionaries.
 * GraphSettingData carries a data version, a sync version and a graph type, plus a list of
 * ChartSortObject entries that each pair a table type with a sort number. Serialize builds nested
 * dictionaries and lists and writes enums as integers. Deserialize reads the same keys back,
 * rebuilds each child from its own dictionary, and passes vercode down to every nested call.
 */
using Client.Utils;
using Client.MiniJson;
using System.Collections.Generic;
using System.Linq;
using Client.MiniJson.Extension;
using UnityEngine;

namespace zalroVex.Data
{
    /// <summary>
    /// 视频表格设置
    /// </summary>
    public class GraphSettingData : Json_BasicInfo
    {
        /// <summary>
        /// Starts as ClientConfig.DataVersion, but Deserialize replaces it with the stored string,
        /// so a loaded object reports the version it was saved with.
        /// </summary>
        public string version = ClientConfig.DataVersion;
        public SyncVersion syncVersion;
        public GraphType graphType;
        public List<ChartSortObject> chartSortList;

        /// <summary>
        /// Creates an empty sync version and list so Serialize can run on a new instance without
        /// further setup.
        /// </summary>
        public GraphSettingData()
        {
            syncVersion = new SyncVersion();
            chartSortList = new List<ChartSortObject>();
        }

        public GraphSettingData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            var dict = new Dictionary<string, object>();
            dict.Set("version", version);
            dict.Set("syncVersion", syncVersion.Serialize(vercode));
            dict.SetInteger("graphType", (int)graphType);
            var chartSortLst = chartSortList.Select(f => f.Serialize(vercode)).ToList();
            dict.Set("chartSortList", chartSortLst);
            return dict;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            version = json.GetString("version");
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            // This is a plain enum cast, so any stored integer is accepted, even one with no
            // matching GraphType member.
            graphType = (GraphType)json.GetInteger("graphType");
            var list = json.Get<List<object>>("chartSortList");
            chartSortList = list.Select(f => new ChartSortObject(f as Dictionary<string, object>, vercode)).ToList();
        }
    }

    public class ChartSortObject : Json_BasicInfo
    {
        public SyncVersion syncVersion;
        public TableType tableType;
        /// <summary>
        /// Stored and read back as given; nothing here sorts chartSortList by it.
        /// </summary>
        public int sortNumber;

        public ChartSortObject()
        {
            syncVersion = new SyncVersion();
        }

        public ChartSortObject(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            var dict = new Dictionary<string, object>();
            dict.Set("syncVersion", syncVersion.Serialize(vercode));
            dict.SetInteger("tableType", (int)tableType);
            dict.SetInteger("sortNumber", sortNumber);
            return dict;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            tableType = (TableType)json.GetInteger("tableType");
            sortNumber = json.GetInteger("sortNumber");
        }
    }
}
