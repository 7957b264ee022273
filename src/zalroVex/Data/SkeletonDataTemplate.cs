/*
 * Holds swing-related records and moves them between JSON-style dictionaries, radar XML and
 * display items. Each Json_BasicInfo subclass writes itself into a Dictionary<string, object>
 * through the MiniJson extension setters, nests its children's dictionaries, and is rebuilt from
 * the same keys. Radar readings arrive as strings, in FlightScopeResultData, whose fields carry
 * XmlSerializer element names, or in TrackManData, which reads them by XPath from an XmlDocument.
 * Their refresh methods derive FaceToPath and, for TrackManData, a Trajectory label.
 * RadarRealData.getData then parses the strings into twelve FlightScopeDataItem fields, and
 * FlightScopeResultData.getData turns a RadarRealData back into strings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Client.MiniJson;
using Client.MiniJson.Extension;
using System.Linq;
using System.IO;
using System.Globalization;

namespace zalroVex.Data
{
    [System.Serializable]
    public abstract class Json_BasicInfo
    {
        /// <summary>
        /// versionCode is handed on to nested objects' Serialize calls, and none of the
        /// implementations here branch on it.
        /// </summary>
        public abstract Dictionary<string, object> Serialize(int versionCode);

        /// <summary>
        /// Overwrites the receiver's fields from json. The json constructors of the subclasses call
        /// this rather than setting fields themselves.
        /// </summary>
        public abstract void Deserialize(Dictionary<string, object> json, int versionCode);
    }

    /// <summary>
    /// 用户保存的骨骼（手部）数据
    /// </summary>
    public class PlayerHandData : Json_BasicInfo
    {
        /// <summary>
        /// Order survives a JSON round trip, because Serialize and Deserialize both map the list
        /// element by element.
        /// </summary>
        public List<HandJointData> jointDataList;

        public PlayerHandData()
        {
            jointDataList = new List<HandJointData>();
        }

        /// <summary>
        /// The list is not created here; Deserialize assigns a new one built from the stored
        /// entries.
        /// </summary>
        public PlayerHandData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            // Each joint becomes its own nested dictionary, and the dictionaries are stored as one
            // list under jointDataList.
            List<Dictionary<string, object>> tmpList = jointDataList.Select(c => { return c.Serialize(vercode); }).ToList();
            json.Set("jointDataList", tmpList);
            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            List<object> tmpList = json.Get<List<object>>("jointDataList");
            // The stored list comes back as plain objects, so each one is cast to a dictionary
            // before it becomes a HandJointData. Any earlier list is replaced, not added to.
            jointDataList = tmpList.Select(o => { return new HandJointData(o as Dictionary<string, object>, vercode); }).ToList();
        }
    }

    public class HandJointData : Json_BasicInfo
    {
        public string jointName = string.Empty;

        //旋转角度数值
        public Vector3 localEuler = Vector3.zero;

        public HandJointData(string _name, Vector3 _localEuler)
        {
            jointName = _name;
            localEuler = _localEuler;
        }

        public HandJointData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.SetString("jointName", this.jointName);
            // Only the name and the Euler angles are stored. The Vector3 is written with
            // SetVector3 and read back with GetVector3 under the same key.
            json.SetVector3("localEuler", this.localEuler);
            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            this.jointName = json.GetString("jointName");
            this.localEuler = json.GetVector3("localEuler");
        }
    }

    //雷达界面数据，用于存储已经录制过的数据记录
    public class RadarRealData : Json_BasicInfo
    {
        //雷达数据的保存时间
        public string time = string.Empty;

        /// <summary>
        /// Twelve readings, each a FlightScopeDataItem. Every constructor creates all twelve, so
        /// the getData overloads can write into them without null checks, and getChildList returns
        /// them in a fixed display order.
        /// </summary>
        public FlightScopeDataItem ClubSpeed;

        public FlightScopeDataItem Carry;
        public FlightScopeDataItem Smash;

        public FlightScopeDataItem Path;
        public FlightScopeDataItem FaceToPath;
        public FlightScopeDataItem Trajectory;
        public FlightScopeDataItem BallSpeed;

        public FlightScopeDataItem VerticalLaunch;

        public FlightScopeDataItem HorizontalLaunch;
        public FlightScopeDataItem AttackAngle;
        public FlightScopeDataItem VerticalSwingPanel;
        public FlightScopeDataItem HoizontalSwingPanel;

        /// <summary>
        /// Neither this flag nor time is written by Serialize or read by Deserialize, so a record
        /// rebuilt from JSON has an empty time and this flag false.
        /// </summary>
        public bool isRealGetData;

        /// <summary>
        /// Stored in JSON as its integer value, so reordering the RadarType members would change
        /// what saved records load as.
        /// </summary>
        public RadarType radarType;

        /// <summary>
        /// Builds zero-valued items with titles and units, all typed Speed. The two data-source
        /// getData overloads later assign each reading its own type.
        /// </summary>
        public RadarRealData()
        {
            this.time = System.DateTime.Now.ToString();
            this.ClubSpeed = new FlightScopeDataItem("Club Head Speed", 0, "mph", RadarDataValueType.Speed);
            this.Carry = new FlightScopeDataItem("Carry", 0, "m", RadarDataValueType.Speed);
            this.Smash = new FlightScopeDataItem("Smash", 0, "", RadarDataValueType.Speed);
            this.Path = new FlightScopeDataItem("Club Path", 0, "deg", RadarDataValueType.Speed);
            this.FaceToPath = new FlightScopeDataItem("Face to Path", 0, "deg", RadarDataValueType.Speed);
            this.Trajectory = new FlightScopeDataItem("Trajectory", 0, "", RadarDataValueType.Speed);
            this.BallSpeed = new FlightScopeDataItem("Ball Speed", 0, "mph", RadarDataValueType.Speed);
            this.AttackAngle = new FlightScopeDataItem("AoA", 0, "deg", RadarDataValueType.Speed);
            this.VerticalLaunch = new FlightScopeDataItem("Vertical Launch", 0, "deg", RadarDataValueType.Speed);
            this.HorizontalLaunch = new FlightScopeDataItem("Horizontal Launch", 0, "deg", RadarDataValueType.Speed);
            this.VerticalSwingPanel = new FlightScopeDataItem("VSP", 0, "deg", RadarDataValueType.Speed);
            this.HoizontalSwingPanel = new FlightScopeDataItem("HSP", 0, "deg", RadarDataValueType.Speed);
        }

        /// <summary>
        /// Items start with an empty title and unit and a value of 0. getData fills the titles,
        /// values and types, and every unit except Trajectory's stays empty.
        /// </summary>
        public RadarRealData(FlightScopeResultData info)
        {
            this.time = System.DateTime.Now.ToString();
            this.ClubSpeed = new FlightScopeDataItem();
            this.Carry = new FlightScopeDataItem();
            this.Smash = new FlightScopeDataItem();
            this.Path = new FlightScopeDataItem();
            this.FaceToPath = new FlightScopeDataItem();
            this.Trajectory = new FlightScopeDataItem();
            this.BallSpeed = new FlightScopeDataItem();
            this.VerticalLaunch = new FlightScopeDataItem();
            this.HorizontalLaunch = new FlightScopeDataItem();
            this.AttackAngle = new FlightScopeDataItem();
            this.VerticalSwingPanel = new FlightScopeDataItem();
            this.HoizontalSwingPanel = new FlightScopeDataItem();
        }

        /// <summary>
        /// time is not set on this path, so it keeps its empty initializer.
        /// </summary>
        public RadarRealData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            // These keys must match the ones Serialize writes, including the HoizontalSwingPanel
            // spelling. Each item is rebuilt from its own nested dictionary.
            this.radarType = (RadarType)json.GetInteger("radarType");

            this.ClubSpeed = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("ClubSpeed"), vercode);
            this.Carry = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("Carry"), vercode);
            this.Smash = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("Smash"), vercode);
            this.Path = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("Path"), vercode);
            this.FaceToPath = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("FaceToPath"), vercode);
            this.AttackAngle = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("AttackAngle"), vercode);
            this.BallSpeed = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("BallSpeed"), vercode);
            this.VerticalLaunch = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("VerticalLaunch"), vercode);
            this.HorizontalLaunch = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("HorizontalLaunch"), vercode);
            this.Trajectory = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("Trajectory"), vercode);
            this.VerticalSwingPanel = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("VerticalSwingPanel"), vercode);
            this.HoizontalSwingPanel = new FlightScopeDataItem(json.Get<Dictionary<string, object>>("HoizontalSwingPanel"), vercode);
        }

        /// <summary>
        /// Each item is nested under its field name. All twelve must be non-null, because each
        /// one's Serialize is called directly.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.SetInteger("radarType", (int)radarType);
            json.Set("ClubSpeed", ClubSpeed.Serialize(vercode));
            json.Set("Carry", Carry.Serialize(vercode));
            json.Set("Smash", Smash.Serialize(vercode));
            json.Set("Path", Path.Serialize(vercode));
            json.Set("FaceToPath", FaceToPath.Serialize(vercode));
            json.Set("AttackAngle", AttackAngle.Serialize(vercode));
            json.Set("BallSpeed", BallSpeed.Serialize(vercode));
            json.Set("VerticalLaunch", VerticalLaunch.Serialize(vercode));
            json.Set("HorizontalLaunch", HorizontalLaunch.Serialize(vercode));
            json.Set("Trajectory", Trajectory.Serialize(vercode));
            json.Set("VerticalSwingPanel", VerticalSwingPanel.Serialize(vercode));
            json.Set("HoizontalSwingPanel", HoizontalSwingPanel.Serialize(vercode));
            return json;
        }

        /// <summary>
        /// float.Parse reads the radar's dot decimals whatever the culture, and throws on empty or
        /// non-numeric text, so every source string must hold a number. Trajectory is text and
        /// goes into unitStr, not value.
        /// </summary>
        public void getData(FlightScopeResultData info)
        {
            // Titles are rewritten on every call and differ from the default constructor's, for
            // example Clubhead Speed instead of Club Head Speed.
            this.ClubSpeed.title = "Clubhead Speed";
            this.Carry.title = "Carry";
            this.Smash.title = "Smash";
            this.Path.title = "Club Path";
            this.FaceToPath.title = "Face to Path";
            this.Trajectory.title = "Trajectory";
            this.BallSpeed.title = "Ball Speed";
            this.AttackAngle.title = "AOA";
            this.VerticalLaunch.title = "Vertical Launch";
            this.HorizontalLaunch.title = "Horizontal Launch";
            this.VerticalSwingPanel.title = "VSP";
            this.HoizontalSwingPanel.title = "HSP";
            if (info.flightScopeDataStateType == FlightScopeDataStateType.Calculate)
            {
            }
            // With the source's constructor defaults of 0.0, each of these parses to 0.
            this.ClubSpeed.value = float.Parse(info.ClubHeadSpeed, CultureInfo.InvariantCulture);
            this.Carry.value = float.Parse(info.Cary, CultureInfo.InvariantCulture);
            this.Smash.value = float.Parse(info.Smash, CultureInfo.InvariantCulture);
            this.Path.value = float.Parse(info.ClubPath, CultureInfo.InvariantCulture);
            // The source FaceToPath is derived. It holds the constructor's 0.0, a Reset string, or
            // the FaceAngle minus ClubPath difference that refresh writes, so refresh has to run
            // first for the difference to be read here.
            this.FaceToPath.value = float.Parse(info.FaceToPath, CultureInfo.InvariantCulture);
            // Trajectory.value is left as it was.
            this.Trajectory.unitStr = info.Trajectory;
            this.BallSpeed.value = float.Parse(info.BallSpeed, CultureInfo.InvariantCulture);
            this.VerticalLaunch.value = float.Parse(info.VerticalLaunch, CultureInfo.InvariantCulture);
            this.HorizontalLaunch.value = float.Parse(info.HorizontalLaunch, CultureInfo.InvariantCulture);
            this.AttackAngle.value = float.Parse(info.AoA, CultureInfo.InvariantCulture);
            this.VerticalSwingPanel.value = float.Parse(info.VerticalSwingPanel, CultureInfo.InvariantCulture);
            this.HoizontalSwingPanel.value = float.Parse(info.HorizontalSwingPanel, CultureInfo.InvariantCulture);


            // These assignments replace the Speed type that the default constructor gives every
            // item, so a record's types reflect its most recent data-source getData call.
            this.ClubSpeed.radarDataValueType = RadarDataValueType.Speed;
            this.Carry.radarDataValueType = RadarDataValueType.Length;
            this.Smash.radarDataValueType = RadarDataValueType.Ratio;
            this.Path.radarDataValueType = RadarDataValueType.Angle;
            this.FaceToPath.radarDataValueType = RadarDataValueType.Angle;
            this.Trajectory.radarDataValueType = RadarDataValueType.Text;
            this.BallSpeed.radarDataValueType = RadarDataValueType.Speed;
            this.VerticalLaunch.radarDataValueType = RadarDataValueType.Angle;
            this.HorizontalLaunch.radarDataValueType = RadarDataValueType.Angle;
            this.AttackAngle.radarDataValueType = RadarDataValueType.Angle;
            this.VerticalSwingPanel.radarDataValueType = RadarDataValueType.Angle;
            this.HoizontalSwingPanel.radarDataValueType = RadarDataValueType.Angle;
    }

    /// <summary>
    /// Uses the same mapping as the FlightScopeResultData overload, with different titles.
    /// TrackManData turns missing or empty XML nodes into 0.0, so parsing fails only on node text
    /// that is not a number. Trajectory holds Unknown unless refresh has classified the shot.
    /// </summary>
    public void getData(TrackManData info)
        {
            this.ClubSpeed.title = "Club Speed";
            this.Carry.title = "Carry";
            this.Smash.title = "Smash";
            this.Path.title = "Club Path";
            this.FaceToPath.title = "Face to Path";
            this.Trajectory.title = "Trajectory";
            this.BallSpeed.title = "Ball Speed";
            this.AttackAngle.title = "AOA";
            this.VerticalLaunch.title = "Launch Angle";
            this.HorizontalLaunch.title = "Launch Direction";
            this.VerticalSwingPanel.title = "Swing Plane";
            this.HoizontalSwingPanel.title = "Swing Direction";

            this.ClubSpeed.value = float.Parse(info.ClubHeadSpeed, CultureInfo.InvariantCulture);
            this.Carry.value = float.Parse(info.Carry, CultureInfo.InvariantCulture);
            this.Smash.value = float.Parse(info.Smash, CultureInfo.InvariantCulture);
            this.Path.value = float.Parse(info.ClubPath, CultureInfo.InvariantCulture);
            // FaceToPath is 0.0 from the TrackManData initializer until that object's refresh
            // computes FaceAngle minus ClubPath.
            this.FaceToPath.value = float.Parse(info.FaceToPath, CultureInfo.InvariantCulture);
            this.Trajectory.unitStr = info.Trajectory;
            this.BallSpeed.value = float.Parse(info.BallSpeed, CultureInfo.InvariantCulture);
            this.VerticalLaunch.value = float.Parse(info.VerticalLaunch, CultureInfo.InvariantCulture);
            this.HorizontalLaunch.value = float.Parse(info.HorizontalLaunch, CultureInfo.InvariantCulture);
            this.AttackAngle.value = float.Parse(info.AoA, CultureInfo.InvariantCulture);
            this.VerticalSwingPanel.value = float.Parse(info.VerticalSwingPanel, CultureInfo.InvariantCulture);
            this.HoizontalSwingPanel.value = float.Parse(info.HorizontalSwingPanel, CultureInfo.InvariantCulture);

            this.ClubSpeed.radarDataValueType = RadarDataValueType.Speed;
            this.Carry.radarDataValueType = RadarDataValueType.Length;
            this.Smash.radarDataValueType = RadarDataValueType.Ratio;
            this.Path.radarDataValueType = RadarDataValueType.Angle;
            this.FaceToPath.radarDataValueType = RadarDataValueType.Angle;
            this.Trajectory.radarDataValueType = RadarDataValueType.Text;
            this.BallSpeed.radarDataValueType = RadarDataValueType.Speed;
            this.VerticalLaunch.radarDataValueType = RadarDataValueType.Angle;
            this.HorizontalLaunch.radarDataValueType = RadarDataValueType.Angle;
            this.AttackAngle.radarDataValueType = RadarDataValueType.Angle;
            this.VerticalSwingPanel.radarDataValueType = RadarDataValueType.Angle;
            this.HoizontalSwingPanel.radarDataValueType = RadarDataValueType.Angle;
        }

        /// <summary>
        /// Array order is the display order and differs from field order: AttackAngle sits at index
        /// 7, ahead of VerticalLaunch and HorizontalLaunch. The array holds the record's own item
        /// objects, so changes made through it change this record.
        /// </summary>
        public FlightScopeDataItem[] getChildList()
        {
            FlightScopeDataItem[] items = new FlightScopeDataItem[12];
            items[0] = ClubSpeed;
            items[1] = Carry;
            items[2] = Smash;
            items[3] = Path;
            items[4] = FaceToPath;
            items[5] = Trajectory;
            items[6] = BallSpeed;
            items[7] = AttackAngle;
            items[8] = VerticalLaunch;
            items[9] = HorizontalLaunch;
            items[10] = VerticalSwingPanel;
            items[11] = HoizontalSwingPanel;
            return items;
        }

        //重置数据值
        public void getData(float value)
        {
            // Only values change; titles, units, types and the Trajectory text in unitStr stay as
            // they were. Trajectory.value is set as well, although that item's text lives in
            // unitStr.
            this.ClubSpeed.value = value;
            this.Carry.value = value;
            this.Smash.value = value;
            this.Path.value = value;
            this.FaceToPath.value = value;
            this.AttackAngle.value = value;
            this.BallSpeed.value = value;
            this.VerticalLaunch.value = value;
            this.HorizontalLaunch.value = value;
            this.Trajectory.value = value;
            this.VerticalSwingPanel.value = value;
            this.HoizontalSwingPanel.value = value;
        }
    }

    //雷达摄入数据存储的单位
    public class FlightScopeDataItem : Json_BasicInfo
    {
        // 指数名字
        public string title = string.Empty;
        // 指数数值
        public float value = 0;
        // 单位显示
        public string unitStr = string.Empty;
        // 数据类型
        public RadarDataValueType radarDataValueType;

        /// <summary>
        /// Leaves title and unitStr empty, value at 0 and the type at the enum's default.
        /// </summary>
        public FlightScopeDataItem()
        {
        }

        public FlightScopeDataItem(string title, float value, string unitStr, RadarDataValueType type)
        {
            this.title = title;
            this.value = value;
            this.unitStr = unitStr;
            this.radarDataValueType = type;
        }

        public FlightScopeDataItem(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        /// <summary>
        /// The type is stored as an integer, so the order of the RadarDataValueType members is part
        /// of the saved format.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.SetString("title", title);
            json.SetFloat("value", value);
            json.SetString("unitStr", unitStr);
            json.SetInteger("radarDataValueType", (int)radarDataValueType);
            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            this.title = json.GetString("title");
            this.value = json.GetFloat("value");
            this.unitStr = json.GetString("unitStr");
            this.radarDataValueType = (RadarDataValueType)json.GetInteger("radarDataValueType");
        }
    }

    //键始数据类型
    [System.Serializable]
    [XmlRoot("FlightScopeResult")]
    public class FlightScopeResultData
    {
        /// <summary>
        /// Has no XmlElement name, so XmlSerializer maps it by its field name. Reset sets it to
        /// Reset, and the constructor leaves it at the enum's default.
        /// </summary>
        public FlightScopeDataStateType flightScopeDataStateType;
        //击球前的球杆头速度
        [XmlElement("ClubheadSpeed")]
        public string ClubHeadSpeed = "0.0";
        //球的navyd距离
        [XmlElement("CarryDist")]
        public string Cary = "0.0";
        //weiquwanquan
        [XmlElement("Smash")]
        public string Smash = "0.0";
        //球杆击打偏移量
        [XmlElement("ClubStrikeDir")]
        public string ClubPath = "0.0";
        //面向角度
        [XmlElement("ClubFaceAngle")]
        public string FaceAngle = "0.0";
        //面相路径
        public string FaceToPath = string.Empty;
        //弧线
        [XmlElement("RightHandedClassification")]
        public string Trajectory = "0.0";
        //球击打后的球速
        [XmlElement("LaunchSpeed")]
        public string BallSpeed = "0.0";
        //攻击角度
        [XmlElement("ClubStrikeDirVert")]

        public string AoA = "0.0";
        //垂直发射角度
        [XmlElement("LaunchElev")]
        public string VerticalLaunch = "0.0";
        //水平发射角度
        [XmlElement("LaunchAzim")]
        public string HorizontalLaunch = "0.0";
        //垂直摆动面
        [XmlElement("SwingPlaneTilt")]
        public string VerticalSwingPanel = "0.0";
        //水平摆动面
        [XmlElement("SwingPlaneRotation")]
        public string HorizontalSwingPanel = "0.0";

        /// <summary>
        /// Repeats the initializer values, except that Trajectory becomes empty and FaceToPath
        /// becomes 0.0. FaceAngle keeps its initializer of 0.0.
        /// </summary>
        public FlightScopeResultData()
        {
            ClubHeadSpeed = "0.0";
            Cary = "0.0";
            Smash = "0.0";
            ClubPath = "0.0";
            FaceToPath = "0.0";
            Trajectory = "";
            BallSpeed = "0.0";
            VerticalLaunch = "0.0";
            HorizontalLaunch = "0.0";
            AoA = "0.0";
            VerticalSwingPanel = "0.0";
            HorizontalSwingPanel = "0.0";
        }

        /// <summary>
        /// Derives FaceToPath from FaceAngle and ClubPath. Call it after those two are set and
        /// before RadarRealData.getData reads FaceToPath.
        /// </summary>
        public void refresh()
        {
            try
            {
                // Example: FaceAngle 2.5 and ClubPath -1.0 give 3.5. The result is written with
                // the invariant culture, so it parses again later.
                FaceToPath = (float.Parse(FaceAngle, CultureInfo.InvariantCulture) - float.Parse(ClubPath, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
            }
            catch (System.Exception e)
            {
                // Any parse failure, including a null or empty string, gives 0.0 rather than
                // keeping an earlier difference.
                FaceToPath = "0.0";
            }
        }

        /// <summary>
        /// Sets every numeric string to str. RadarRealData.getData parses them later, so a str that
        /// is not a number makes that call throw. FaceAngle is not touched, so a later refresh
        /// pairs the old FaceAngle with the new ClubPath.
        /// </summary>
        public void Reset(string str)
        {
            this.flightScopeDataStateType = FlightScopeDataStateType.Reset;
            ClubHeadSpeed = str;
            Cary = str;
            Smash = str;
            ClubPath = str;
            FaceToPath = str;
            // Trajectory is text, so it is cleared instead of being given str.
            Trajectory = "";
            BallSpeed = str;
            AoA = str;
            VerticalLaunch = str;
            HorizontalLaunch = str;
            VerticalSwingPanel = str;
            HorizontalSwingPanel = str;
        }

        /// <summary>
        /// Numbers are turned back into strings with the invariant culture, the same format that
        /// getData's float.Parse expects.
        /// </summary>
        public void getData(RadarRealData f)
        {
            // FaceAngle is not written back, only FaceToPath, so a later refresh would replace
            // FaceToPath using the FaceAngle already held.
            ClubHeadSpeed = f.ClubSpeed.value.ToString(CultureInfo.InvariantCulture);
            Cary = f.Carry.value.ToString(CultureInfo.InvariantCulture);
            Smash = f.Smash.value.ToString(CultureInfo.InvariantCulture);
            ClubPath = f.Path.value.ToString(CultureInfo.InvariantCulture);
            FaceToPath = f.FaceToPath.value.ToString(CultureInfo.InvariantCulture);
            AoA = f.AttackAngle.value.ToString(CultureInfo.InvariantCulture);
            // The Trajectory text comes from unitStr, where both data-source getData overloads
            // store it.
            Trajectory = f.Trajectory.unitStr;
            BallSpeed = f.BallSpeed.value.ToString(CultureInfo.InvariantCulture);
            VerticalLaunch = f.VerticalLaunch.value.ToString(CultureInfo.InvariantCulture);
            HorizontalLaunch = f.HorizontalLaunch.value.ToString(CultureInfo.InvariantCulture);
            VerticalSwingPanel = f.VerticalSwingPanel.value.ToString(CultureInfo.InvariantCulture);
            HorizontalSwingPanel = f.HoizontalSwingPanel.value.ToString(CultureInfo.InvariantCulture);
        }
    }

	[System.Serializable]
	[XmlRoot("StrokeData")]
	public class TrackManData 
	{
        /// <summary>
        /// The XmlDocument constructor fills this by XPath lookups rather than through the XmlRoot
        /// mapping, and nothing in this class sets the state type.
        /// </summary>
        public FlightScopeDataStateType flightScopeDataStateType;
		public string ClubHeadSpeed = "0.0";//击球前的球杆头速度
		public string Carry = "0.0";//球的navyd距离
		public string Smash = "0.0";//威力完全
		public string ClubPath = "0.0";//球杆击打偏移量
		public string FaceAngle = "0.0";//面向角度
		public string Trajectory = "0.0";//弧线
		public string BallSpeed = "0.0";//球击打后的球速
		public string AoA = "0.0";//攻击角度
		public string VerticalLaunch = "0.0";//垂直发射角度
		public string HorizontalLaunch = "0.0";//水平发射角度
		public string VerticalSwingPanel = "0.0";//垂直摆动面
		public string HorizontalSwingPanel = "0.0";//水平摆动面
		public string FaceToPath = "0.0";//面相路径
		/// <summary>
		/// Side and SpinAxisVerticcal are read only by refresh, in the block that builds the
		/// Trajectory label.
		/// </summary>
		public string Side = "0.0";
		public string SpinAxisVerticcal = "0.0";

		/// <summary>
		/// Leaves every string at its 0.0 initializer.
		/// </summary>
		public TrackManData()
		{

		}

		public TrackManData(XmlDocument doc)
		{
			// Each lookup is a path under the document element, here LaunchData/ClubSpeed. A
			// missing node reads as 0.0.
			ClubHeadSpeed = getData(doc, "LaunchData","ClubSpeed");
			Carry = getData(doc, "LandingDataFlatImpact", "Carry");
			Smash = getData(doc, "LaunchData","SmashFactor");
			ClubPath = getData(doc, "LaunchData", "ClubPath");
			FaceAngle = getData(doc, "LaunchData","FaceAngle");
			// A placeholder label that refresh replaces when the spin axis and the launch
			// direction parse.
			Trajectory = "Unknown";
			BallSpeed = getData(doc, "LaunchData", "BallSpeed");
			AoA = getData(doc, "LaunchData", "AttackAngle");
			VerticalLaunch = getData(doc, "LaunchData","BallVerticalAngle");
			HorizontalLaunch = getData(doc, "LaunchData","BallHorizontalAngle");
			VerticalSwingPanel = getData(doc, "LaunchData", "SwingPlaneVertical");
			HorizontalSwingPanel = getData(doc, "LaunchData", "SwingPlaneHorizontal");
			Side = getData(doc, "LandingDataFlatImpact", "Side");
			SpinAxisVerticcal = getData(doc, "LaunchData", "SpinAxisVerticcal");
        }

		/// <summary>
		/// Computes FaceToPath and the Trajectory label, which both keep their constructor values
		/// until this runs. The two try blocks fail independently of each other.
		/// </summary>
		public void refresh()
		{
			try
			{
				// The same FaceAngle minus ClubPath difference as in
				// FlightScopeResultData.refresh, with 0.0 on any parse failure.
				FaceToPath = (float.Parse (FaceAngle, CultureInfo.InvariantCulture) - float.Parse (ClubPath, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
			}
			catch (System.Exception e)
			{
				FaceToPath = "0.0";
			}

			// Every value in this block must parse. A failure anywhere skips the rest and leaves
			// Trajectory as it was, for instance Unknown from the XML constructor.
			try
			{
				float CarryDist = float.Parse(Carry, CultureInfo.InvariantCulture);
				float LaunchAzim = float.Parse(HorizontalLaunch, CultureInfo.InvariantCulture);
				// this.Side is needed because the local of the same name hides the field.
				float Side = float.Parse(this.Side, CultureInfo.InvariantCulture);

				float spinAxisVerticcal = float.Parse (SpinAxisVerticcal, CultureInfo.InvariantCulture);
				// Uses the overload that takes the spin axis and the launch direction, and turns
				// the enum member name into the label.
				Trajectory = ClassifyShot(spinAxisVerticcal, float.Parse(HorizontalLaunch, CultureInfo.InvariantCulture)).ToString();
				// Underscores in member names become spaces, so Push_Fade shows as Push Fade.
				Trajectory = Trajectory.Replace("_"," ");
			}
			catch (System.Exception e)
			{

			}
		}

		/// <summary>
		/// Joins the parts into a relative XPath and reads that node's text. It returns 0.0 when
		/// there are no parts, when the node is missing, or when its text is empty.
		/// </summary>
		private string getData(XmlDocument doc, params string[] ar)
		{
			if (ar.Length == 0)
			{
				return "0.0";
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder ();
			try
			{
				for(int i = 0; i < ar.Length; i++)
				{
					sb.Append (ar [i].Trim() + "/");
				}
				// Drops the trailing slash, so the trimmed parts LaunchData and ClubSpeed give
				// LaunchData/ClubSpeed.
				sb.Remove (sb.Length - 1, 1);
				string path = sb.ToString();
				// For a missing node SelectSingleNode returns null, and reading InnerText then
				// throws, which the catch turns into 0.0.
				string txt = doc.DocumentElement.SelectSingleNode(sb.ToString ()).InnerText;
				if(txt == string.Empty || txt == null)
				{
					return "0.0";
				}
				// The text is returned as found, so content that is not a number reaches the
				// callers' float.Parse.
				return txt;
			}
			catch (System.Exception e)
			{
				return "0.0";
			}
		}


		/// <summary>
		/// Classifies a shot from where it lands. The sideways offset from the target line, scaled
		/// into a bend factor, picks hook through slice, and the launch direction picks pull,
		/// center or push. A carry of 0 or less gives Unknown.
		/// </summary>
		public ShotClassification ClassifyShot(bool isRightHand, float CarryDis, float LaunchAzim, float Side)
		{
			if(CarryDis <=0)
			{
				return ShotClassification.Unknown;
			}
			var CalDis = CarryDis;
			var CalSide = Side;
			var CalDirection = LaunchAzim;
			// Rotates the landing point by the launch direction to get its offset from the target
			// line. Example: direction 0 and side 10 give 10; direction 90, carry 200 and side 0
			// give -200.
			float CalOffline = -Mathf.Sin (CalDirection * Mathf.Deg2Rad) * CalDis + Mathf.Cos (CalDirection * Mathf.Deg2Rad) * CalSide;
			float bendFactor = 0 ;
			if(!isRightHand)
			{
				CalDirection = -CalDirection;
				// Left-handed shots mirror both direction and offset, so the same bands serve
				// either hand.
				CalOffline = -CalOffline;//special operation for left-handed shots
			}
			// The bend factor is offset/carry above 100, 100·offset/carry² above 50 up to 100, and
			// 2·offset/carry at 50 or less. The pieces agree at 100 and at 50, so the factor does
			// not jump there. Example: carry 80 and offset 4 give 1.25 × 0.05 = 0.0625.
			if(CarryDis > 100)
			{
				bendFactor = CalOffline / CarryDis;
			}
			else if( CarryDis > 50 && CarryDis <= 100)
			{
				bendFactor = 100 / CarryDis * (CalOffline / CarryDis);
			}
			else
			{
				bendFactor = 2 * CalOffline / CarryDis;
			}

			// A direction below -3.5 is the Pull group, from -3.5 up to but not including 3.5 is
			// the center group, and 3.5 or more is the Push group.
			if(CalDirection < -3.5f)
			{
				// The bend bands are the same in every group: below -0.1 hook, -0.1 to -0.015
				// draw, -0.015 to 0.015 straight, 0.015 to 0.1 fade, and 0.1 or more slice.
				// Example: carry 200, direction 0 and side 10 give a bend of 0.05, so Fade.
				if(bendFactor < -100f / 1000f )
				{
					return ShotClassification.Pull_Hook;
				}
				else if( -100f/1000f <= bendFactor && bendFactor < -15f/1000f)
				{
					return ShotClassification.Pull_Draw;
				}
				else if(-15f/1000f <= bendFactor && bendFactor < 15f/1000f )
				{
					return ShotClassification.Pull;
				}
				else if(15f/1000f <= bendFactor && bendFactor < 100f/1000f)
				{
					return ShotClassification.Pull_Fade;
				}
				else{
					return ShotClassification.Pull_Slice;
				}
			}
			else if(CalDirection < 3.5f)
			{
				if(bendFactor < -100f / 1000f )
				{
					return ShotClassification.Hook;
				}
				else if( -100f/1000f <= bendFactor && bendFactor < -15f/1000f)
				{
					return ShotClassification.Draw;
				}
				else if(-15f/1000f <= bendFactor && bendFactor < 15f/1000f )
				{
					return ShotClassification.Straight;
				}
				else if(15f/1000f <= bendFactor && bendFactor < 100f/1000f)
				{
					return ShotClassification.Fade;
				}
				else{
					return ShotClassification.Slice;
				}
			}
			else
			{
				if(bendFactor < (-100f / 1000f))
				{
					return ShotClassification.Push_Hook;
				}
				else if( -100f/1000f <= bendFactor && bendFactor < -15f/1000f)
				{
					return ShotClassification.Push_Draw;
				}
				else if(-15f/1000f <= bendFactor && bendFactor < 15f/1000f )
				{
					return ShotClassification.Push;
				}
				else if(15f/1000f <= bendFactor && bendFactor < 100f/1000f)
				{
					return ShotClassification.Push_Fade;
				}
				else{
					return ShotClassification.Push_Slice;
				}
			}
		}


		/// <summary>
		/// Classifies a shot from the launch angle and the spin axis tilt. The angle picks pull,
		/// center or push, and the tilt picks how the ball curves.
		/// </summary>
		public ShotClassification ClassifyShot(float SpinAxisVerticcal, float BallHorizontalAngle)
		{
			var spinAxisVerticcal = SpinAxisVerticcal;
			var ballHorizontalAngle = BallHorizontalAngle;

			// An angle below -1 is the Pull group, above 1 the Push group, and from -1 to 1
			// inclusive the center group.
			if(ballHorizontalAngle < -1)
			{
				// A tilt from -3 to 3 is no curve, between 3 and 10 fade, between -10 and -3 draw,
				// 10 or more slice, and -10 or less hook. Example: angle 2 and tilt 5 give
				// Push_Fade.
				if(spinAxisVerticcal >= -3 && spinAxisVerticcal <= 3)
				{
					return ShotClassification.Pull;
				}
				else if(spinAxisVerticcal > 3 && spinAxisVerticcal < 10)
				{
					return ShotClassification.Pull_Fade;
				}
				else if(spinAxisVerticcal > -10 && spinAxisVerticcal < -3)
				{
					return ShotClassification.Pull_Draw;
				}
				else if(spinAxisVerticcal >= 10)
				{
					return ShotClassification.Pull_Slice;
				}
				else if(spinAxisVerticcal <= -10)
				{
					return ShotClassification.Pull_Hook;
				}
			}
			else if(ballHorizontalAngle > 1)
			{
				if(spinAxisVerticcal >= -3 && spinAxisVerticcal <= 3)
				{
					return ShotClassification.Push;
				}
				else if(spinAxisVerticcal > 3 && spinAxisVerticcal < 10)
				{
					return ShotClassification.Push_Fade;
				}
				else if(spinAxisVerticcal > -10 && spinAxisVerticcal < 3)
				{
					return ShotClassification.Push_Draw;
				}
				else if(spinAxisVerticcal >= 10)
				{
					return ShotClassification.Push_Slice;
				}
				else if(spinAxisVerticcal <= -10)
				{
					return ShotClassification.Push_Hook;
				}
			}
			else if(ballHorizontalAngle >= -1 && ballHorizontalAngle <= 1)
			{
				if(spinAxisVerticcal >= -3 && spinAxisVerticcal <= 3)
				{
					return ShotClassification.Straight;
				}
				else if(spinAxisVerticcal > 3 && spinAxisVerticcal < 10)
				{
					return ShotClassification.Fade;
				}
				else if(spinAxisVerticcal > -10 && spinAxisVerticcal < -3)
				{
					return ShotClassification.Draw;
				}
				else if(spinAxisVerticcal >= 10)
				{
					return ShotClassification.Slice;
				}
				else if(spinAxisVerticcal <= -10)
				{
					return ShotClassification.Hook;
				}
			}
			// Reached only when a NaN angle or tilt fails every comparison, since the bands
			// otherwise cover all values.
			return ShotClassification.Unknown;
			}
		}

        //传感器数据类型
        public class SenserStatusInfo
        {
            public SkeletonType skeletonType;
            public string sensorName;
            public int sensorId;
            public float dataRatio;
            public float powerLevel;

            /// <summary>
            /// Stores the five arguments as given, with no checks or conversion.
            /// </summary>
            public SenserStatusInfo(SkeletonType type, string name, int sensorid, float ratio, float power)
            {
                this.skeletonType = type;
                this.sensorName = name;
                this.sensorId = sensorid;
                this.dataRatio = ratio;
                this.powerLevel = power;
            }
        }
}
