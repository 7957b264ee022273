/*
 * Holds the latest readings of one sensor module, copied from a SensorModuleAgqPack. It also
 * provides static quaternion conversions between sensor, library and Unity conventions. The
 * conversions combine a fixed 90-degree rotation about x, whose components are ±√½, with sign
 * flips of x and w. The nclib properties rescale readings for library use.
 */
using System;
using Com.Torvafen.WR.Device;
using UnityEngine;
using Client.Utils;

namespace PnMobile
{
    //sensor数据可以记录在这个里面
    public class SensorModuleData
    {
        public UInt32 index;
        public UInt32 id;
        public UInt32 timeStamp;

        public Vector3 accelerometer;//加速度
        public Vector3 gyroscope; //角速度
        public UnityEngine.Quaternion rotation;//四元数

        public SensorModuleData() { }
        //不能让netlib引用UnityEngine,这个转换放这provide给UI用
        public static Quaternion SensorRhandToUnityLHand(Quaternion q)
        {
            // Applies the sensor-to-library conversion first, then the library-to-Unity sign flip.
            return NCLibRhandToUnityLHand(SensorRhandToNclibQuaternion(q));
        }

        public static Quaternion NCLibRhandToUnityLHand(Quaternion q)
        {
            // Because q and -q describe the same rotation, negating x and w gives the same
            // rotation as negating y and z.
            return new Quaternion(-q.x, q.y, q.z, -q.w);
        }

        public static Quaternion SensorRhandToNclibQuaternion(Quaternion q)
        {
            // (-√½, 0, 0, -√½) is the negation of the 90-degree rotation about x, so it stands for
            // that same rotation. It is applied on the left after flipping handedness.
            var splitter = new Quaternion(-0.70710677f, 0, 0, -0.70710677f);
            var qq = splitter * Math.FlipLRHandedRotation(q);
            return new Quaternion(-qq.x, qq.y, qq.z, -qq.w);
        }

        public Quaternion nclibRotation { get{return SensorRhandToNclibQuaternion(rotation);} }
        //已经转过一次的方向传给Nclib
        public static Quaternion UnityLhandToNclibQuaternion(Quaternion lhandQ)
        {
            // Same steps as SensorRhandToNclibQuaternion but without the handedness flip, for
            // input that is already left-handed.
            var splitter = new Quaternion(-0.70710677f, 0, 0, -0.70710677f);
            var qq = splitter * lhandQ;
            return new Quaternion(-qq.x, qq.y, qq.z, -qq.w);
        }

        public static Quaternion UnityToSensorLhandQuaternion(Quaternion q)
        {
            // Premultiplies by the 90-degree rotation about x, with a positive sign, and returns
            // the product unchanged.
            var splitter = new Quaternion(0.70710677f, 0, 0, 0.70710677f);
            var qq = splitter * q;
            return new Quaternion(qq.x,qq.y,qq.z,qq.w);
        }

        public Vector3 nclibAcc
        {
            get
            {
                // Scales each component by 0.001, e.g. 1000 becomes 1.0.
                return new Vector3(accelerometer.x * 0.001f, accelerometer.y * 0.001f, accelerometer.z * 0.001f);
            }
        }

        public Vector3 nclibGyro { get {
                // Scales by about π/180, the degree-to-radian factor, e.g. 90 becomes 1.5708.
                return new Vector3(gyroscope.x * 0.01745329f, gyroscope.y * 0.01745329f, gyroscope.z * 0.01745329f);
            }
        }

        public SensorModuleData(SensorModuleAgqPack modulePack)
        {
            UpgradeByModulePack(modulePack);
        }

        /// <summary>
        /// Overwrites every field in place and casts the quaternion components to float.
        /// </summary>
        public void UpgradeByModulePack(SensorModuleAgqPack modulePack)
        {
            index = modulePack._index;
            id = modulePack._data._id;
            timeStamp = modulePack._timeStamp;
            accelerometer = new Vector3(modulePack._data._accelerometer._x, modulePack._data._accelerometer._y, modulePack._data._accelerometer._z);
            gyroscope = new Vector3(modulePack._data._gyroscope._x, modulePack._data._gyroscope._y, modulePack._data._gyroscope._z);
            rotation = new Quaternion((float)modulePack._data._quaternion._x, (float)modulePack._data._quaternion._y, (float)modulePack._data._quaternion._z, (float)modulePack._data._quaternion._w);
        }

        /// <summary>
        /// index is not copied, so the clone's index stays 0.
        /// </summary>
        public SensorModuleData DeepClone()
        {
            return new SensorModuleData()
            {
                id = this.id,
                timeStamp = this.timeStamp,
                accelerometer = this.accelerometer,
                gyroscope = this.gyroscope,
                rotation = this.rotation
            };
        }
    }
}
