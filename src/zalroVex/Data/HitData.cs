/*
 * Holds one captured frame of motion: a mass-center vector, one SkeletonData per SkeletonType from
 * 0 through Club, and the frame and interpolation indexes that locate it. Serialize writes only
 * the mass center and the skeletons under short keys. Deserialize picks its key set by vercode,
 * and clone copies the values into a freshly built instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security;
using Client.MiniJson.Extension;

/// <summary>
/// 一套数据
/// </summary>
namespace zalroVex.Data {
    public class HitData : Json_BasicInfo {
        public int frameIndex;  //每輪幀
        public int offsetIndex; //擷取每輪插幀數據

        public float time;
        public Vector3 massCenter;//身体ulna骨骼的YZ坐标
        public SkeletonData[] skeletonsData;

        public HitData() {
            this.frameIndex = 0;
            this.offsetIndex = 0;
            this.time = 0;
            this.massCenter = Vector3.zero;
            // One entry per SkeletonType value from 0 through Club, each starting with zero
            // vectors and its type set to its index.
            this.skeletonsData = new SkeletonData[(int)SkeletonType.Club + 1];
            for (int i = 0; i < this.skeletonsData.Length; i++) {
                SkeletonData data = new SkeletonData();
                data.accSpeed = Vector3.zero;
                data.angleSpeed = Vector3.zero;
                data.position = Vector3.zero;
                data.rotation = Vector3.zero;
                data.speed = Vector3.zero;
                data.type = (SkeletonType)i;
                this.skeletonsData[i] = data;
            }
        }
        public HitData(Dictionary<string, object> json, int vercode) {
            Deserialize(json, vercode);
        }
        /// <summary>
        /// A flat index over interpolated frames. With insertFrameCount 4, setting 10 gives
        /// frameIndex 2 and offsetIndex 2, and reading returns 2*4+2 = 10. An insertFrameCount of 0
        /// throws on set.
        /// </summary>
        public int totalIndex {
            set {
                frameIndex = value / Base.It.ConfigData.insertFrameCount;
                offsetIndex = value % Base.It.ConfigData.insertFrameCount;
            }
            get { return frameIndex * Base.It.ConfigData.insertFrameCount + offsetIndex; }
        }
        /// <summary>
        /// frameIndex, offsetIndex and time are not written, so an instance rebuilt from this
        /// dictionary has them at zero.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode) {
            var json = new Dictionary<string, object>();
            json.SetVector3String("m", massCenter);
            var sklst = skeletonsData.Select(f => f.Serialize(vercode)).ToList();
            json.Set("s", sklst);
            return json;
        }
        public override void Deserialize(Dictionary<string, object> json, int vercode) {
            List<object> skList;
            // Versions 1 and 2 read the short keys, with the vector stored as a string. Version 0
            // and any other value read the long field-name keys.
            switch (vercode) {
                case 1:
                case 2:
                    this.massCenter = json.GetVector3FromString("m");
                    skList = json.Get<List<object>>("s");
                    break;
                case 0:
                default:
                    this.massCenter = json.GetVector3("massCenter");
                    skList = json.Get<List<object>>("skeletonsData");
                    break;
            }
            this.skeletonsData = skList.Select(f => new SkeletonData(f as Dictionary<string, object>, vercode)).ToArray();
            if (this.skeletonsData != null) {
                // Skeleton types are not stored, so the order of the list decides each skeleton's
                // type.
                for (int i = 0; i < this.skeletonsData.Length; i++) {
                    this.skeletonsData[i].type = (SkeletonType)i;
                }
            }
        }
        /// <summary>
        /// copy.
        /// </summary>
        /// <returns></returns>
        public HitData clone() {
            // The new instance already holds a skeleton array with an entry for each type. Only
            // the five vectors are copied into those entries, and each type stays as the
            // constructor set it.
            HitData d = new HitData();
            d.frameIndex = this.frameIndex;
            d.massCenter = this.massCenter;
            d.offsetIndex = this.offsetIndex;
            d.time = this.time;

            for (int i = 0; i < this.skeletonsData.Length; i++) {
                d.skeletonsData[i].accSpeed = this.skeletonsData[i].accSpeed;
                d.skeletonsData[i].angleSpeed = this.skeletonsData[i].angleSpeed;
                d.skeletonsData[i].position = this.skeletonsData[i].position;
                d.skeletonsData[i].rotation = this.skeletonsData[i].rotation;
                d.skeletonsData[i].speed = this.skeletonsData[i].speed;
            }
            return d;
        }
    }
}
