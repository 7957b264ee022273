/*
 * Models the snapshot images taken of a swing and the key-frame markers placed on it, each
 * convertible to and from MiniJson dictionaries. SnapShotData owns a list of SnapShotObject
 * entries that are looked up and replaced by the id inside each entry's SyncVersion. Every add,
 * update or delete made through its methods bumps the container's own SyncVersion. StatePointsInfo
 * keeps a list of StatePointObject markers, where Maker markers are told apart by id and every
 * other kind by its type. Each Deserialize replaces fields from the dictionary, and nested objects
 * are rebuilt through their own dictionary constructors.
 */
using System.Collections.Generic;
using System.Linq;
using Client.MiniJson;
using Client.MiniJson.Extension;
using Client.Utils;
using zalroVex.Utls;
using UnityEngine;

namespace zalroVex.Data
{
    /// <summary>
    /// 截图数据
    /// </summary>
    public class SnapShotData : Json_BasicInfo
    {
        public string version = ClientConfig.DataVersion; // 版本号
        public SyncVersion syncVersion; //记录版本信息
        public List<SnapShotObject> snapShotList; // 截图列表

        public SnapShotData() : base()
        {
            syncVersion = new SyncVersion();
            snapShotList = new List<SnapShotObject>();
        }

        public SnapShotData(Dictionary<string, object> json, int vercode) { this.Deserialize(json, vercode); }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.Set("version", version);
            json.Set("syncVersion", syncVersion.Serialize(vercode));
            List<Dictionary<string, object>> markerList = snapShotList.Select(o => o.Serialize(vercode)).ToList();
            json.Set("snapShotList", markerList);

            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            this.version = json.GetString("version");
            // The mutators below dereference syncVersion and snapShotList, and for the dictionary
            // constructor these two assignments are what set them.
            this.syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);

            List<object> markerList = json.Get<List<object>>("snapShotList");
            // Each element arrives as a plain object and is cast to a dictionary; every
            // SnapShotObject is read with the same vercode as its container.
            this.snapShotList = markerList.Select(f => new SnapShotObject(f as Dictionary<string, object>, vercode)).ToList();
        }

        //得到编号SnapShotObject
        public SnapShotObject GetSnapShotObjectByID(string id)
        {
            // A linear scan that returns the first entry whose syncVersion id equals id, or null
            // when none does.
            for (var i = 0; i < snapShotList.Count; i++)
            {
                var s = snapShotList[i];
                if (s.syncVersion.id.Equals(id))
                {
                    return s;
                }
            }
            return null;
        }

        //删除SnapShotObject
        public void DelSnapShotObject(string id)
        {
            // Like the overload taking an object, removal by id bumps syncVersion.
            SnapShotObject obj = null;
            for (int i = 0; i < snapShotList.Count; i++)
            {
                if (snapShotList[i].syncVersion.id.Equals(id))
                {
                    obj = snapShotList[i];
                    break;
                }
            }
            // When no entry has the id, the list and syncVersion are both left untouched.
            if (obj != null)
            {
                snapShotList.Remove(obj);
                syncVersion.IncreaseVersionNumber();
            }
        }

        //删除snapShotObject
        public void DelSnapShotObject(SnapShotObject _snapShotObject)
        {
            // Removal here uses List.Remove's equality check on the object itself rather than the
            // id, and syncVersion is bumped whether or not anything was removed.
            snapShotList.Remove(_snapShotObject);
            syncVersion.IncreaseVersionNumber();
        }

        //更新某一个SnapShotObject
        public void UpdateSnapShotObject(SnapShotObject _snapShotObject)
        {
            for (int i = 0; i < snapShotList.Count; i++)
            {
                // The replacement takes the slot of the first entry with the same id, keeping list
                // order; if no id matches, nothing is stored and the version stays the same.
                if (snapShotList[i].syncVersion.id.Equals(_snapShotObject.syncVersion.id))
                {
                    snapShotList[i] = _snapShotObject;
                    syncVersion.IncreaseVersionNumber();
                    break;
                }
            }
        }
        //添加某一个SnapShotObject
        public void AddSnapShotObject(SnapShotObject _snapShotObject)
        {
            // No duplicate check is made, so after adding an entry whose id is already present,
            // GetSnapShotObjectByID and UpdateSnapShotObject only see the first of the two.
            snapShotList.Add(_snapShotObject);
            syncVersion.IncreaseVersionNumber();           
        }

        public string getImageNameAtKeyPos(HitState h, ViewType viewType)
        {
            // Returns the image name of the first entry matching both the view and the hit state,
            // or an empty string when none matches.
            foreach (SnapShotObject s in snapShotList)
            {
                if (s.viewType == viewType && s.imageState == h)
                {
                    return s.imageName;
                }
            }
            return string.Empty;
        }
    }

    public class SnapShotObject : Json_BasicInfo
    {
        public SyncVersion syncVersion; //记录版本信息
        public string imageName = string.Empty; //存储截图路径及图片名字
        public TableType tableType;
        public string content = string.Empty; //标注文字
        public HitState imageState;
        public ViewType viewType = ViewType.FrontView;

        public SnapShotObject()
        {
            syncVersion = new SyncVersion();
            // The id of the new SyncVersion serves as the default image name until imageName is
            // set.
            imageName = syncVersion.id;
        }

        public SnapShotObject(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            var json = new Dictionary<string, object>();
            json.Set("syncVersion", syncVersion.Serialize(vercode));
            json.SetString("imageName", imageName);
            json.SetString("content", content);
            json.SetInteger("imageState", (int) imageState);
            json.SetInteger("viewType", (int) viewType);
            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            imageName = json.GetString("imageName");
            content = json.GetString("content");
            imageState = (HitState) json.GetInteger("imageState");
            viewType = (ViewType) json.GetInteger("viewType");
        }
    }

    //一个挥杆状态标记
    public class StatePointsInfo : Json_BasicInfo
    {
        public List<StatePointObject> points;

        public StatePointsInfo () {
            this.points = new List<StatePointObject> () ;
        }

        public StatePointsInfo (Dictionary<string, object> json, int vercode) {
            this.Deserialize (json, vercode);
        }

        public override Dictionary<string, object> Serialize (int vercode) {
            var json = new Dictionary<string, object> ();
            // A StatePointsInfo built from a dictionary without a points list keeps points null;
            // this guard lets such an object still serialize, as an empty list.
            if (points == null) {
                this.points = new List<StatePointObject> () ;
            }
            var v_json = points.Select (c => c.Serialize (vercode)).ToList ();
            json.Set ("points", v_json);
            return json;
        }

        public override void Deserialize (Dictionary<string, object> json, int vercode) {
            if (json == null) {
                return;
            }
            var list = json.Get<List<object>> ("points");
            if (list != null) {
                // When points is missing from the dictionary the field is left as it was, which is
                // null for an object created through this constructor.
                points = list.Select (o => new StatePointObject (o as Dictionary<string, object>, vercode)).ToList ();
            }
        }

        //得到state
        public StatePointObject GetStatePoint (StatePointEnum type) {
            // Returns the first point of the requested type, or null when points is null or holds
            // no such type; Maker points can appear several times, and only the first is found.
            if (points != null) {
                for (int i = 0; i < points.Count; i++) {
                    if (points[i].type == type) {
                        return points[i];
                    }
                }
            }
            return null;
        }

        //对比
        private bool EqualsStatePoint (StatePointObject _object, StatePointObject _object2) {
            // Maker points match by id and any other kind by type alone; for example a non-Maker
            // point with the same type but another id and frame counts as equal, so
            // UpdateStatePoint keeps one point per non-Maker type. Only the first argument's type
            // is checked.
            if ((_object.type == StatePointEnum.Maker && _object.id.Equals (_object2.id)) || (_object.type != StatePointEnum.Maker && _object.type == _object2.type)) {
                return true;
            }
            return false;
        }

        //是否存在
        public bool isExitsStatePoint (StatePointObject _object) {
            // Unlike GetStatePoint, this and the methods below need points to be non-null.
            for (int i = 0; i < points.Count; i++) {
                if (EqualsStatePoint (_object, points[i])) {
                    return true;
                }
            }
            return false;
        }

        //删除state
        public bool DeleteStatePoint (StatePointObject _object) {
            StatePointObject obj = null;
            for (int i = 0; i < points.Count; i++) {
                if (EqualsStatePoint (_object, points[i])) {
                    obj = points[i];
                    break;
                }
            }
            if (obj != null) {
                // Removes the stored match, which may be a different instance from _object, and
                // reports whether removal succeeded.
                return points.Remove (obj);
            }
            return false;
        }

        //update state
        public void UpdateStatePoint (StatePointObject _object) {
            // Works as an upsert: a point with no match is appended, otherwise it replaces the
            // first match in place, keeping its position in the list.
            if (!isExitsStatePoint (_object)) {
                points.Add (_object);
            } else {
                for (int i = 0; i < points.Count; i++) {
                    if (EqualsStatePoint (_object, points[i])) {
                        points[i] = _object;
                        break;
                    }
                }
            }
        }
    }

    //一个挥杆状态的标注状态
    public class StatePointObject : Json_BasicInfo
    {
        public string id = string.Empty; //标注id
        public StatePointEnum type; //标注类型
        public int frameIndex = -1;

        public StatePointObject(StatePointEnum _type, int _frameIndex)
        {
            // Each new marker gets its own id from Utils.GenerateId, and that id is what tells
            // Maker markers apart.
            id = Utils.GenerateId();
            type = _type;
            frameIndex = _frameIndex;
        }

        public StatePointObject(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int versionCode)
        {
            var json = new Dictionary<string, object>();
            json.SetString("id", id);
            json.SetInteger("type", (int)type);
            json.SetInteger("frameIndex", frameIndex);
            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int versionCode)
        {
            id = json.GetString("id");
            type = (StatePointEnum)json.GetInteger("type");
            frameIndex = json.GetInteger("frameIndex");
        }
    }
}
