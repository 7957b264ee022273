/*
 * Payload types for swing sync, each turned into and out of a string-keyed dictionary by Serialize
 * and Deserialize with a version code. For upload, UploadSwingDataList wraps one UploadSwingData
 * per local HitConfigData, each filled from the record's user, club, radar, grade and stored
 * snapshot data. For download, DownSwingDataList parses the server's list of DownLoadSwingData
 * entries. Its getHitDataConfigData matches them to local records by swing id and sets each
 * record's sync flags from the entry's flags. It returns the matches where any entry flag is true,
 * and writes the swing mapping directly for the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Client.MiniJson;
using Client.MiniJson.Extension;
namespace PritaTix.client
{
    public class NetSyncData
    {

    }
    public class UploadSwingDataList : zalroVex.Data.Json_BasicInfo
    {
        /// <summary>
        /// Records to upload; Serialize writes them as a list of dictionaries under "uploadList".
        /// </summary>
        public List<UploadSwingData> uploadList;
        public UploadSwingDataList()
        {
            uploadList = new List<UploadSwingData>();
        }
        /// <summary>
        /// uploadList is set only when the json holds an "uploadList" list.
        /// </summary>
        public UploadSwingDataList(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }
        /// <summary>
        /// Builds one UploadSwingData per record, in the same order.
        /// </summary>
        public UploadSwingDataList(List<zalroVex.Data.HitConfigData> list)
        {
            if (uploadList == null)
            {
                uploadList = new List<UploadSwingData>();
            }
            foreach (var item in list)
            {
                var _D = new UploadSwingData(item);
                uploadList.Add(_D);
            }
        }
        public override Dictionary<string, object> Serialize(int vercode)
        {
            var _Dic = new Dictionary<string, object>();
            var _List = uploadList.Select(f => f.Serialize(vercode)).ToList();
            _Dic.Set("uploadList", _List);
            return _Dic;
        }
        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            var _L = json.Get<List<object>>("uploadList");
            if (_L != null)
            {
                // Each entry is cast to a dictionary and parsed with the same version code.
                uploadList = _L.Select(f => new UploadSwingData(f as Dictionary<string, object>,vercode)).ToList();
            }
        }
    }

    public class UploadSwingData : zalroVex.Data.Json_BasicInfo
    {
        public string swing_id = string.Empty;
        public string comment_title = string.Empty;
        public string comment_content = string.Empty;
        /// <summary>
        /// When built from a record, this equals the number of ids in snapshot_list.
        /// </summary>
        public int snapshot_num=0;
        public bool radar_flg = false;
        public string feature_value = string.Empty;
        public string player_id= string.Empty;
        public int clubtype = 1;
        public int handtype = 1;
        public int gender = 0;
        /// <summary>
        /// HDCP
        /// </summary>
        public int hdcp = 0;
        public int age_region = 0;
        public int height_region = 0;
        public int weight_region = 0;
        public string first_name = string.Empty;
        public string last_name = string.Empty;
        public List<string> snapshot_list;
        public string swingdata_createtime = string.Empty;
        public string club_id= string.Empty;
        public UploadSwingData()
        {
            snapshot_list = new List<string>();
        }
        /// <summary>
        /// This constructor does not run the parameterless one, so snapshot_list starts null and is
        /// created below.
        /// </summary>
        public UploadSwingData(zalroVex.Data.HitConfigData hd)
        {
            swing_id=hd.swingVersion.id;
            comment_title=hd.swingDescTitle;
            comment_content=hd.swingDesc;
            age_region=hd.userInfo.userBaseInfo.userAgeEnum;
            height_region = hd.userInfo.userBaseInfo.userHeightEnum;
            weight_region = hd.userInfo.userBaseInfo.userWeightEnum;
            hdcp = hd.userInfo.userBaseInfo.userHDCPEnum;
            first_name = hd.userInfo.userBaseInfo.firstName;
            last_name = hd.userInfo.userBaseInfo.lastName;
            gender = (int)hd.userInfo.userBaseInfo.gender;
            clubtype = hd.userInfo.bagInfo.GetCurrentClubNum();
            // grasp_ClubeStyle true gives 1, and false gives 0.
            handtype = hd.userInfo.userBaseInfo.grasp_ClubeStyle ? 1 : 0;
			// swingGrade is serialized at the client's data version and then turned into one JSON
			// string, so it travels as a single text field.
			feature_value = MiniJSON.Json.Serialize (hd.swingGrade.Serialize (Client.Utils.ClientConfig.DataVersionCode));
            player_id= hd.userInfo.userBaseInfo.email;
            club_id = hd.userInfo.bagInfo.currentClubId;
            // The time is converted to UTC first and sent as text.
            swingdata_createtime = DateTimeToUnixTimestamp(hd.time.ToUniversalTime())+string.Empty;
            // Only the FilghtScope and TrackMan radar types set the flag.
            if (hd.radarType == zalroVex.RadarType.FilghtScope || hd.radarType==zalroVex.RadarType.TrackMan)
            {
                radar_flg = true;
            }
            else
            {
                radar_flg = false;
            }
            // Ids come from the stored snapshot data, and each one added also increments
            // snapshot_num.
            var _ShotV = zalroVex.Data.DataManager.Instance.ReadSnapShotData(hd);
            if (snapshot_list == null)
            {
                snapshot_list = new List<string>();
            }
            foreach (var item in _ShotV.snapShotList)
            {
                snapshot_list.Add(item.syncVersion.id);
                snapshot_num++;
            }
        }
        public UploadSwingData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }
        /// <summary>
        /// Returns milliseconds since 1970-01-01, not seconds: one second after the epoch gives
        /// 1000. The epoch takes the input's Kind, so a UTC input is measured against UTC midnight.
        /// </summary>
        public  long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            var start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            return Convert.ToInt64((dateTime - start).TotalSeconds * 1000);
        }
        public override Dictionary<string, object> Serialize(int vercode)
        {
            var _Dic = new Dictionary<string, object>();
            _Dic.SetString("swing_id", swing_id);
            _Dic.SetString("comment_title", comment_title);
            _Dic.SetString("comment_content", comment_content);
            _Dic.SetBoolean("radar_flg", radar_flg);
            _Dic.SetString("feature_value", feature_value);
            _Dic.SetString("player_id", player_id);
            _Dic.SetString("club_id", club_id);
            _Dic.SetInteger("snapshot_num", snapshot_num);
            _Dic.SetInteger("clubtype", clubtype);
            _Dic.SetInteger("handtype", handtype);
            _Dic.SetInteger("gender", gender);
            _Dic.SetInteger("hdcp", hdcp);
            _Dic.SetInteger("age_region", age_region);
            _Dic.SetInteger("height_region", height_region);
            // Written and read back under Weight_region, the key the upload record uses.
            _Dic.SetInteger("Weight_region", weight_region);
            _Dic.SetString("first_name", first_name);
            _Dic.SetString("last_name", last_name);
            _Dic.Set("snapshot_list", snapshot_list);
            _Dic.SetString("swingdata_createtime",swingdata_createtime);
            return _Dic;
        }
        public override void Deserialize(Dictionary<string, object> json, int versionCode)
        {
            swing_id=json.GetString("swing_id");
            comment_title = json.GetString("comment_title");
            comment_content = json.GetString("comment_content");
            radar_flg = json.GetBoolean("radar_flg");
            feature_value = json.GetString("feature_value");
            player_id = json.GetString("player_id");
            club_id = json.GetString("club_id");
            snapshot_num=json.GetInteger("snapshot_num");
            clubtype = json.GetInteger("clubtype");
            handtype = json.GetInteger("handtype");
            gender = json.GetInteger("gender");
            first_name = json.GetString("first_name");
            last_name = json.GetString("last_name");
            hdcp = json.GetInteger("hdcp");
            age_region = json.GetInteger("age_region");
            height_region = json.GetInteger("height_region");
            weight_region = json.GetInteger("Weight_region");
            // snapshot_list and snapshot_num are read separately, so their agreement depends on
            // the json.
            snapshot_list = json.GetStringList("snapshot_list");
            swingdata_createtime = json.GetString("swingdata_createtime");
        }
    }
    public class DownSwingDataList : zalroVex.Data.Json_BasicInfo
    {
        public List<DownLoadSwingData> downloadList;
        public DownSwingDataList()
        {
            downloadList = new List<DownLoadSwingData>();
        }
        public DownSwingDataList(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }
        public override Dictionary<string, object> Serialize(int vercode)
        {
            var _Dic = new Dictionary<string, object>();
            var _List = downloadList.Select(f => f.Serialize(vercode)).ToList();
            _Dic.Set("downloadList", _List);
            return _Dic;
        }
        /// <summary>
        /// downloadList is made empty first, so it is not null even when the key is missing;
        /// getHitDataConfigData reads its Count.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            if (downloadList == null)
                downloadList = new List<DownLoadSwingData>();
            var _L = json.Get<List<object>>("downloadList");
            if (_L != null)
            {
                downloadList = _L.Select(f => new DownLoadSwingData(f as Dictionary<string, object>, vercode)).ToList();
            }
        }
        /// <summary>
        /// Returns an empty list when either list is empty. A local record matched by two entries
        /// is processed, and can be added, once per entry.
        /// </summary>
        public List<zalroVex.Data.HitConfigData> getHitDataConfigData(List<zalroVex.Data.HitConfigData> warehousList)
        {
            List<zalroVex.Data.HitConfigData> NoDown = new List<zalroVex.Data.HitConfigData>();
            if (warehousList.Count == 0) return NoDown;
            if (downloadList.Count == 0) return NoDown;

            foreach (var item_down in downloadList)
            {
                foreach (var item_hd in warehousList)
                {
                    if (item_down.swing_id == item_hd.swingVersion.id)
                    {
                        item_hd.downLoadSwingData = item_down;
                        // Each sync flag is the inverse of the entry's flag. For example,
                        // swing_flg true, radar_flg false and snapshot_flg false give synHitData
                        // false, synRadarData true and synSnapCount 15. Since one flag is true,
                        // that record is returned.
                        item_hd.synHitData = !item_down.swing_flg;
                        item_hd.synRadarData = !item_down.radar_flg;
                        if (item_down.snapshot_flg == false)
                        {
                            item_hd.synSnapCount = 15;
                        }
                        item_hd.synComment = true;

                        // When all three flags are false, the record is not returned; its mapping
                        // is written with the flags set above, and the loop moves on.
                        if(item_down.snapshot_flg == false
                            && item_down.swing_flg == false
                            && item_down.radar_flg == false)
                        {

                            item_hd.synHitData = !item_down.swing_flg;
                            item_hd.synRadarData = !item_down.radar_flg;
                            if (item_down.snapshot_flg == false)
                            {
                                item_hd.synSnapCount = 15;
                            }
                            zalroVex.Data.DataManager.Instance.WriteSwingMapping(item_hd);
                            continue;
                        }
                        // Reached only when at least one of the entry's flags is true.
                        NoDown.Add(item_hd);
                    }
                }
            }
            return NoDown;
        }
    }
    public class DownLoadSwingData : zalroVex.Data.Json_BasicInfo
    {
        public string swing_id = string.Empty;
        public bool swing_flg = false;
        public bool radar_flg = false;
        public bool snapshot_flg = false;
        /// <summary>
        /// Filled by Deserialize but not written by Serialize.
        /// </summary>
        public List<string> snapshot_list;
        public string msg = string.Empty;
        public DownLoadSwingData()
        {
            snapshot_list = new List<string>();
        }
        public DownLoadSwingData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }
        /// <summary>
        /// Writes only the id and the three flags.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode)
        {
            var _Dic = new Dictionary<string, object>();
            _Dic.SetString("swing_id", swing_id);
            _Dic.SetBoolean("swing_flg", swing_flg);
            _Dic.SetBoolean("radar_flg", radar_flg);
            _Dic.SetBoolean("snapshot_flg", snapshot_flg);
            return _Dic;
        }
        public override void Deserialize(Dictionary<string, object> json, int versionCode)
        {
            swing_id = json.GetString("swing_id");
            radar_flg = json.GetBoolean("radar_flg");
            swing_flg = json.GetBoolean("swing_flg");
            snapshot_flg = json.GetBoolean("snapshot_flg");
            snapshot_list = json.GetStringList("snapshot_list");
        }
    }
}
