/*
 * Holds the metadata of one recorded swing: when it was made and by whom, radar readings, sync and
 * report flags, peak-frame indexes, state points, and the version records of its swing, comment
 * and snapshot files. Serialize writes these into a string-keyed dictionary and passes the same
 * vercode to every nested object's Serialize. Deserialize reads the same keys back. The file-name
 * getters build paths under the directory that Utils returns for this object, name each file by
 * the id of one of the version records, and return null when that directory is null. The snapshot
 * list methods keep version entries matched by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Globalization;

using zalroVex.Utls;
using System.Linq;
using Client.MiniJson.Extension;
using Client.Utils;
using zalroVex.UI;
using zalroVex.UI.Pad;


/// <summary>
/// Hit config data.
/// 一次数据量
/// </summary>
namespace zalroVex.Data{
    /// <summary>
    /// Overrides the Serialize and Deserialize pair of Json_BasicInfo, whose vercode argument is
    /// passed down unchanged to every nested SyncVersion, SwingGrade, UserInfo and StatePointsInfo.
    /// </summary>
    public class HitConfigData : Json_BasicInfo{
        public DateTime time;

        //新增加radar数据
        public long swingDataCreateTime;        //揮桿數據創建時間戳
        public float RadarClubSpeed;            //計算模擬數據揮桿速度
        public int RadarClubSpeedRegion;        //計算模擬數據速度區域
        public int RadarTrajectory;             //模擬軌跡
        public UserInfo userInfo;               //使用者資訊

        public SyncVersion swingVersion;        //揮桿數據文件版本號
        public SyncVersion swingCommentVersion; //評價數據文件版本號
        public List<SyncVersion> commentVersionList;    //文件版本號先用list存些
        public SyncVersion snapShotVersion;             //Snapshot數據文件版本號
        public List<SyncVersion> snapShotVersionList;   //文件版本號先用list存些
        public SwingGrade swingGrade;           //揮桿評價

        public string swingDescTitle = String.Empty;
        public string swingDesc = String.Empty;
        public RadarType radarType;             //雷达数据类型
        public bool synComment = false;         //是否揮桿的评论同步
        public bool synHitData = false;         //是否揮桿數據同步
        public bool synRadarData = false;       //是否雷达数据同步

        public int synSnapCount = 0;  //同步snap数据的个数
        public bool isGenerateReport = false;     //是否已經generate Report了
        public bool syncReportFlag = false;     //是否有generate report at app
        /// <summary>
        /// The default of 8 only holds for objects built by the parameterless constructor, because
        /// Deserialize always assigns this from the "time_zone" key.
        /// </summary>
        public float time_zone = 8f;            //揮桿時區
        public OpenDataType currentSwingType;  //當前揮桿類型normal,vip

        /// <summary>
        /// Indexed by HitState value. The constructor and Serialize put -1 in every slot they
        /// create.
        /// </summary>
        public List<int> peakData = new List<int>();    //最高点为list
        public StatePointsInfo statePoints;     //人物各状态点
        /// <summary>
        /// Written with SetDictionary and replaced as a whole by Deserialize rather than merged.
        /// </summary>
        public Dictionary<string, string> PDFCommentList = new Dictionary<string, string>();
        /// <summary>
        /// Starts as ClientConfig.DataVersion for new objects, and Deserialize overwrites it with
        /// the stored string.
        /// </summary>
        public string version = ClientConfig.DataVersion;

        /// <summary>
        /// Gives every version record, version list, grade and state-point object a fresh instance.
        /// userInfo and downLoadSwingData are left unset.
        /// </summary>
        public HitConfigData() {
            swingVersion = new SyncVersion();
            swingCommentVersion = new SyncVersion();
            commentVersionList = new List<SyncVersion>();
            snapShotVersion = new SyncVersion();
            snapShotVersionList = new List<SyncVersion>();
            
            swingGrade = new SwingGrade();
            peakData = new List<int>();
            // Adds one slot per HitState value, each set to -1. For example, an enum with five
            // values gives a list of five -1 entries.
            for (int i = 0; i < System.Enum.GetValues(typeof(HitState)).Length; i++)
            {
                peakData.Add(-1);
            }
            statePoints = new StatePointsInfo();
        }
        /// <summary>
        /// Does not run the parameterless constructor, so the version records, version lists,
        /// swingGrade and userInfo stay null unless their keys are in json. Only the field
        /// initializers run first, such as peakData, PDFCommentList, version and the description
        /// strings.
        /// </summary>
        public HitConfigData(Dictionary<string, object> json, int vercode) {
            Deserialize(json, vercode);
        }
        public PritaTix.client.DownLoadSwingData downLoadSwingData { get; set; }

        /// <summary>
        /// For example, with directory P and swingVersion.id 42, this returns P, then
        /// CommonVariable.SwingDataDirectory, then 42.hd, joined by slashes.
        /// GetEncryptSwingDataFileName differs only in the .hs extension.
        /// </summary>
        public string GetSwingDataFileName() {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.hd", path, CommonVariable.SwingDataDirectory, swingVersion.id);
            return null;
        }
        public string GetEncryptSwingDataFileName() {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.hs", path, CommonVariable.SwingDataDirectory, swingVersion.id);
            return null;
        }
        /// <summary>
        /// Returns the Utils result unchanged, null included.
        /// </summary>
        public string GetHitConfigDataDir()
        {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return path;
            return null;
        }
        /// <summary>
        /// Same as GetHitConfigDataDir, but asks Utils.GetFreeDataDirName.
        /// </summary>
        public string GetHitConfigFreeDataDir()
        {
            string path = Utils.GetFreeDataDirName(this);
            if (path != null)
                return path;
            return null;
        }
        /// <summary>
        /// Named by snapShotVersion.id, the current snapshot record, not by any entry of
        /// snapShotVersionList. The plain form ends in .txt and the encrypted form in .ts.
        /// </summary>
        public string GetSnapshotFileName() {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.txt", path, CommonVariable.SnapShotDirectory, snapShotVersion.id);
            return null;
        }
        public string GetEncryptSnapshotFileName()
        {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.ts", path, CommonVariable.SnapShotDirectory, snapShotVersion.id);
            return null;
        }
        /// <summary>
        /// Comment files are named by swingCommentVersion.id, with .txt for the plain form and .ts
        /// for the encrypted one.
        /// </summary>
        public string GetCommentFileName() {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.txt", path, CommonVariable.CommentDirectory, swingCommentVersion.id);
            return null;
        }
        public string GetEncryptCommentFileName()
        {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.ts", path, CommonVariable.CommentDirectory, swingCommentVersion.id);
            return null;
        }
        /// <summary>
        /// Also named by swingCommentVersion.id. When path is null, it returns that null.
        /// </summary>
        public string GetFlightScopeFileName() {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.txt", path, CommonVariable.FlighScopeDataDirectory, swingCommentVersion.id);
            return path;
        }
        public string GetEncryptFlightScopeFileName()
        {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}.ts", path, CommonVariable.FlighScopeDataDirectory, swingCommentVersion.id);
            return path;
        }
        /// <summary>
        /// Uses the same directory and id as the flight scope file, with a _Raw suffix before the
        /// extension.
        /// </summary>
        public string GetRadarRawDataFileName() {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}_Raw.txt", path, CommonVariable.FlighScopeDataDirectory, swingCommentVersion.id);
            return null;
        }
        public string GetEncryptRadarRawDataFileName()
        {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}/{2}_Raw.ts", path, CommonVariable.FlighScopeDataDirectory, swingCommentVersion.id);
            return null;
        }
        /// <summary>
        /// The mapping file sits directly in the swing data directory, not in a subdirectory, and
        /// its name carries no id.
        /// </summary>
        public string getSwingMappingFileName()
        {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}.txt", path, CommonVariable.SwingMappingFileName);
            return null;
        }
        public string getEncryptSwingMappingFileName()
        {
            string path = Utils.GetSwingDataDirName(this);
            if (path != null)
                return string.Format("{0}/{1}.ts", path, CommonVariable.SwingMappingFileName);
            return null;
        }
        /// <summary>
        /// Writes every persisted field under a key equal to its field name. Enums are stored as
        /// ints, and nested objects and lists as their own Serialize output.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode)
        {
            var json = new Dictionary<string, object>();

            json.SetString("time", time.ToString());
            // userInfo is dereferenced without a check, so it must be assigned before serializing.
            var userinfojson = userInfo.Serialize(vercode);
            json.Set("userInfo", userinfojson);

            json.Set("swingVersion", swingVersion.Serialize(vercode));

            json.SetString("swingDescTitle", swingDescTitle);
            json.SetString("swingDesc", swingDesc);

            json.Set("swingCommentVersion", swingCommentVersion.Serialize(vercode));
            var jsoncomLst = commentVersionList.Select(f => f.Serialize(vercode)).ToList();
            json.Set("commentVersionList", jsoncomLst);

            json.Set("snapShotVersion", snapShotVersion.Serialize(vercode));
            var jsonsnapLst = snapShotVersionList.Select(f => f.Serialize(vercode)).ToList();
            json.Set("snapShotVersionList",jsonsnapLst);

            json.Set("swingGrade", swingGrade.Serialize(vercode));

            json.SetBoolean("synComment", synComment);
            json.SetBoolean("synHitData", synHitData);
            json.SetBoolean("synRadarData", synRadarData);

            json.SetInteger("synSnapCount", synSnapCount);

            json.SetInteger("radarType", (int)radarType);
            json.SetLong("swingDataCreateTime", swingDataCreateTime);
            json.SetFloat("RadarClubSpeed", RadarClubSpeed);
            json.SetInteger("RadarClubSpeedRegion", RadarClubSpeedRegion);
            json.SetInteger("RadarTrajectory", RadarTrajectory);
            json.SetInteger("currentSwingType", (int)currentSwingType);
            json.SetBoolean("isGenerateReport", isGenerateReport);
            json.SetBoolean("syncReportFlag", syncReportFlag);
            json.SetFloat("time_zone", time_zone);
            json.SetDictionary("PDFCommentList", PDFCommentList);
            // Repairs peakData on this object before writing it: a null or empty list becomes one
            // -1 per HitState value, so the stored list is never empty.
            if (peakData == null || peakData.Count == 0)
            {
                peakData = new List<int>();
                for (int i = 0; i < System.Enum.GetValues(typeof(HitState)).Length; i++)
                {
                    peakData.Add(-1);
                }
            }
            json.SetIntegerList("peakData",peakData);

            // A null statePoints is likewise replaced on this object itself, not only in the
            // output.
            if (statePoints == null)
            {
                statePoints = new StatePointsInfo();
            }
            json.Set("statePoints", statePoints.Serialize(vercode));

            json.SetString("version", version);

            return json;
        }


        /// <summary>
        /// Nested objects are rebuilt only when their key holds a dictionary or list, so an absent
        /// key keeps the field's current value. Scalar fields, peakData, statePoints and
        /// PDFCommentList are assigned unconditionally.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            var strTime = json.GetString("time");
            // Parses the text that Serialize wrote with DateTime.ToString in the current culture;
            // text written in another culture's format falls back to the invariant culture.
            if (!DateTime.TryParse(strTime, out time))
                time = DateTime.Parse(strTime, CultureInfo.InvariantCulture);
            var userinfojson = json.Get<Dictionary<string, object>>("userInfo");
            if (userinfojson != null)
            {
                userInfo = new UserInfo(userinfojson, vercode);
            }
            var swingversionjson = json.Get<Dictionary<string, object>>("swingVersion");
            if (swingversionjson != null)
            {
                swingVersion = new SyncVersion(swingversionjson, vercode);
            }

           
            swingDescTitle = json.GetString("swingDescTitle");
            swingDesc = json.GetString("swingDesc");

            // Enums come back from their stored ints by a plain cast, with no range check.
            radarType = (RadarType)json.GetInteger("radarType");
            currentSwingType = (OpenDataType)json.GetInteger("currentSwingType");
            synComment = json.GetBoolean("synComment");
            synHitData = json.GetBoolean("synHitData");
            synRadarData = json.GetBoolean("synRadarData");
            synSnapCount = json.GetInteger("synSnapCount");



            var commentversionjson = json.Get<Dictionary<string, object>>("swingCommentVersion");
            if (commentversionjson != null)
            {
                swingCommentVersion = new SyncVersion(commentversionjson, vercode);
            }
            var commentVersionListjson = json.Get<List<object>>("commentVersionList");
            if (commentVersionListjson != null)
            {
                // Each entry is cast with "as", so an entry that is not a dictionary reaches the
                // SyncVersion constructor as null.
                commentVersionList = commentVersionListjson.Select(f => new SyncVersion(f as Dictionary<string, object>, vercode)).ToList();
            }
            //快照的一些信息
            var snapVersionjson = json.Get<Dictionary<string, object>>("snapShotVersion");
            if (snapVersionjson != null)
            {
                snapShotVersion = new SyncVersion(snapVersionjson, vercode);
            }
            var snapVersionListjson = json.Get<List<object>>("snapShotVersionList");
            if (snapVersionListjson != null)
            {
                snapShotVersionList = snapVersionListjson.Select(f => new SyncVersion(f as Dictionary<string, object>,vercode)).ToList();
            }


            var swingGradejson = json.Get<Dictionary<string, object>>("swingGrade");
            if (swingGradejson != null)
            {
                swingGrade = new SwingGrade(swingGradejson, vercode);
            }
            swingDataCreateTime = json.GetLong("swingDataCreateTime");
            RadarClubSpeed = json.GetFloat("RadarClubSpeed");
            RadarClubSpeedRegion = json.GetInteger("RadarClubSpeedRegion");
            RadarTrajectory = json.GetInteger("RadarTrajectory");
            isGenerateReport = json.GetBoolean("isGenerateReport");
            syncReportFlag = json.GetBoolean("syncReportFlag");
            time_zone = json.GetFloat("time_zone");
            //经过运动的最高点
            var _peakData = json.GetIntegerList("peakData");
            // Taken as returned, with no refill here. Serialize refills it later if it is null or
            // empty.
            peakData = _peakData;
            //人物各状态点
            var stateJson = json.Get<Dictionary<string, object>>("statePoints");
            // Built even when the key is missing, in which case the constructor receives null.
            statePoints = new StatePointsInfo(stateJson, vercode);
            PDFCommentList = json.GetDictionary("PDFCommentList");

            version = json.GetString("version");
        }





        /// <summary>
        /// Removes the first entry whose id equals the given record's id. The match is found inside
        /// the loop but removed after it, because removing during foreach would invalidate the
        /// enumerator. When nothing matches, the list is unchanged.
        /// </summary>
        public void DelSnapShotVersion(SyncVersion _syncversion)
        {
            SyncVersion _tempsyv = null;
            foreach (var sy in snapShotVersionList)
            {
                if (sy.id.Equals(_syncversion.id))
                {
                    _tempsyv = sy;
                    break;
                }
            }
            if (_tempsyv != null)
            {
                snapShotVersionList.Remove(_tempsyv);
            }
        }

        /// <summary>
        /// Replaces the first entry that has the same id with the given object. An id not in the
        /// list is ignored rather than added, so new records go through AddShotVersion.
        /// </summary>
        public void UpdateShotVersion(SyncVersion _syncversion)
        {
            for (int i = 0; i < snapShotVersionList.Count; i++)
            {
                if (_syncversion.id.Equals(snapShotVersionList[i].id))
                {
                    snapShotVersionList[i] = _syncversion;
                    break;
                }
            }
        }

        /// <summary>
        /// Adds the record only if no entry has the same id, so additions made here never create a
        /// second record for an id.
        /// </summary>
        public void AddShotVersion(SyncVersion _syncversion)
        {
            if (isExitShotVersion(_syncversion) == false)
            {
                snapShotVersionList.Add(_syncversion);
            }
           
        }

        /// <summary>
        /// Scans the list in order, comparing ids with Equals, and returns true on the first match.
        /// </summary>
        public bool isExitShotVersion(SyncVersion _syncversion)
        {
            for (int i = 0; i < snapShotVersionList.Count; i++)
            {
                if (_syncversion.id.Equals(snapShotVersionList[i].id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the swing data naming (.hd plain, .hs encrypted, named by swingVersion.id), but
        /// under Utils.GetBlankDataDirName and CommonVariable.BlankDataDirectory.
        /// </summary>
        public string GetBlankDataFileName() {
            string path = Utils.GetBlankDataDirName(this);

            if (path != null)
                return string.Format("{0}/{1}/{2}.hd", path, CommonVariable.BlankDataDirectory, swingVersion.id);

            return null;
        }
        public string GetEncryptBlankDataFileName() {
            string path = Utils.GetBlankDataDirName(this);

            if (path != null)
                return string.Format("{0}/{1}/{2}.hs", path, CommonVariable.BlankDataDirectory, swingVersion.id);

            return null;
        }
        /// <summary>
        /// Only the encrypted .ts form exists here, placed directly in the blank data directory
        /// with no id in its name.
        /// </summary>
        public string getEncryptBlankMappingFileName()
        {
            string path = Utils.GetBlankDataDirName(this);

            if (path != null)
                return string.Format("{0}/{1}.ts", path, CommonVariable.BlankMappingFileName);

            return null;
        }
    }
}
