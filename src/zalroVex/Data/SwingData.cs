/*
 * Holds the records of a test run and their JSON forms. TestConfigData describes one run and names
 * the files holding the rest through its SyncVersion id and step numbers. TestGaugeData groups
 * TestStepObject entries, each carrying TestGaugeObject reference curves that are looked up by
 * actionId and gauge type, while TestHitData keeps the HitData list for one step. Every class
 * serializes nested objects through their own Serialize and rebuilds them in Deserialize with the
 * same vercode, so the key names in each pair of methods must match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Client.MiniJson.Extension;
using Client.Utils;
using zalroVex.Utls;
using UnityEngine;

namespace zalroVex.Data
{    
    /// <summary>
    /// Test完成数据，主要包含了：
    /// 1. 每次操作的时间
    /// 2. 每次操作的参数
    /// 3. Test配置文件
    /// </summary>
    public class TestConfigData : Json_BasicInfo
    {
        /// <summary>
        /// 测试时间
        /// </summary>
        public DateTime time;

        /// <summary>
        /// 测试的账户小姓名
        /// </summary>
        public UserInfo userInfo;

        /// <summary>
        /// 测试项目名称，参照TestInfo.cs
        /// </summary>
        public int testID;

        /// <summary>
        /// 测试数据版本号
        /// </summary>
        public SyncVersion testDataVersion;

        /// <summary>
        /// 分段数据版本号
        /// </summary>
        public SyncVersion gaugeDataVersion;

        /// <summary>
        /// 是否Pass的flag
        /// </summary>
        public bool isPass;

        /// <summary>
        /// 用户的评价
        /// </summary>
        public string comment = string.Empty;

        /// <summary>
        /// Each new run gets fresh SyncVersion objects, and so new generated ids, one of which
        /// later names its gauge data file.
        /// </summary>
        public TestConfigData()
        {
            testDataVersion = new SyncVersion();
            gaugeDataVersion = new SyncVersion();
        }

        /// <summary>
        /// Only the JSON path runs here, so testDataVersion, gaugeDataVersion and userInfo stay
        /// null when their keys are missing.
        /// </summary>
        public TestConfigData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        /// <summary>
        /// 获取gaugeData的文件名
        /// </summary>
        /// <returns></returns>
        public string GetTestGaugeDataFileName()
        {
            // A null directory means no path can be formed, so callers receive null rather than a
            // partial path.
            string dirName = Utils.GetTestDataDirName(this);
            if(dirName != null){
                // With directory "D" and gauge id "abc", the result is
                // "D/<TestGaugeDataDirectory>/abc.txt", so the path follows gaugeDataVersion.id.
                return string.Format("{0}/{1}/{2}.txt", dirName, CommonVariable.TestGaugeDataDirectory, gaugeDataVersion.id);
            }

            return null;
        }

        /// <summary>
        /// 获取encrypt的gaugeData文件名
        /// </summary>
        /// <returns></returns>
        public string GetEncryptTestGaugeDataFileName()
        {
            string dirName = Utils.GetTestDataDirName(this);
            if(dirName != null){
                // The path matches GetTestGaugeDataFileName except for the ".ts" extension, so the
                // plain and encrypted forms share a folder.
                return string.Format("{0}/{1}/{2}.ts", dirName, CommonVariable.TestGaugeDataDirectory, gaugeDataVersion.id);
            }

            return null;
        }

        /// <summary>
        /// 获取stepData的文件名
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public string GetTestStepDataFileName(int step)
        {
            string dirName = Utils.GetTestDataDirName(this);
            // Step files sit in a fixed "HitData" subfolder, so step 3 with directory "D" gives
            // "D/HitData/step_3.hd". A null dirName is formatted as an empty string, which gives
            // "/HitData/step_3.hd".
            string fileName = string.Format("{0}/{1}/{2}.hd", dirName, 
                                    "HitData",
                                    "step_" + step);
 
            return fileName;
        }

        /// <summary>
        /// 获取encrypt的stepData文件名
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public string GetEncryptTestStepDataFileName(int step)
        {
            string dirName = Utils.GetTestDataDirName(this);
            // Mirrors GetTestStepDataFileName with the ".hs" extension, so step 3 gives
            // "D/HitData/step_3.hs".
            string fileName = string.Format("{0}/{1}/{2}.hs", dirName, 
                                    "HitData",
                                    "step_" + step);
 
            return fileName;
        }        

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            // The time is written with the current culture's default format and read back with
            // DateTime.Parse, falling back to the invariant culture for text written in another
            // culture's format.
            JsonHelper.SetString(obj, "time", time.ToString());
            // userInfo must be set before serializing, because its Serialize is called on it
            // directly.
            Dictionary<string, object> userInfoJson = userInfo.Serialize(vercode);
            JsonHelper.Set(obj, "userInfo", userInfoJson);
            JsonHelper.SetInteger(obj, "testID", testID);
            // Both versions are nested as dictionaries of their own, which Deserialize turns back
            // into SyncVersion objects.
            JsonHelper.Set(obj, "testDataVersion", testDataVersion.Serialize(vercode));
            JsonHelper.Set(obj, "gaugeDataVersion", gaugeDataVersion.Serialize(vercode));
            JsonHelper.SetBoolean(obj, "isPass", isPass);
            JsonHelper.SetString(obj, "comment", comment);

            return obj;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            string timeString = JsonHelper.GetString(json, "time");
            if (!DateTime.TryParse(timeString, out time))
                time = DateTime.Parse(timeString, CultureInfo.InvariantCulture);
            Dictionary<string, object> userInfoJson = JsonHelper.Get<Dictionary<string, object>>(json, "userInfo");
            // A missing userInfo entry leaves the field at its current value instead of clearing
            // it.
            if(userInfoJson != null){
                userInfo = new UserInfo(userInfoJson, vercode);
            }
            testID = JsonHelper.GetInteger(json, "testID");

            // Each version is replaced only when its entry is present, so a default-constructed
            // object keeps its generated ids.
            Dictionary<string, object> testDataVersionJson = JsonHelper.Get<Dictionary<string, object>>(json, "testDataVersion");
            if(testDataVersionJson != null){
                testDataVersion = new SyncVersion(testDataVersionJson, vercode);
            }

            Dictionary<string, object> gaugeDataVersionJson = JsonHelper.Get<Dictionary<string, object>>(json, "gaugeDataVersion");
            if(gaugeDataVersionJson != null){
                gaugeDataVersion = new SyncVersion(gaugeDataVersionJson, vercode);
            }

            isPass = JsonHelper.GetBoolean(json, "isPass");
            comment = JsonHelper.GetString(json, "comment");
        }
    }

    /// <summary>
    /// Test每一个步骤中的数据，参考曲线数据
    /// </summary>
    public class TestGaugeData : Json_BasicInfo
    {
        /// <summary>
        /// 程序版本
        /// </summary>
        public string version = ClientConfig.DataVersion;

        /// <summary>
        /// 分段数据的版本
        /// </summary>
        public SyncVersion syncVersion;

        /// <summary>
        /// 项目名称，参照TestInfo.cs
        /// </summary>
        public int testID;

        ///<summary>
        ///每个步骤的具体数据，
        ///一般来说，步骤如下：
        ///-1：校正零点步骤
        ///0-N：各种测试步骤
        ///</summary>
        public List<TestStepObject> stepList;

        /// <summary>
        /// syncVersion and stepList start non-null, so steps can be added and Serialize called
        /// straight away.
        /// </summary>
        public TestGaugeData()
        {
            syncVersion = new SyncVersion();
            stepList = new List<TestStepObject>();
        }

        public TestGaugeData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            JsonHelper.Set(obj, "version", version);
            JsonHelper.Set(obj, "syncVersion", this.syncVersion.Serialize(vercode));
            JsonHelper.SetInteger(obj, "testID", testID);

            // Steps keep their list order, and GetTestStepObject returns the earliest match when
            // actionIds repeat.
            List<Dictionary<string, object>> stepObjList = stepList.Select(c => c.Serialize(vercode)).ToList();
            JsonHelper.Set(obj, "stepList", stepObjList);

            return obj;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            JsonHelper.Set(json, "version", version);

            Dictionary<string, object> syncVersionJson = JsonHelper.Get<Dictionary<string, object>>(json, "syncVersion");
            if(syncVersionJson != null){
                syncVersion = new SyncVersion(syncVersionJson, vercode);
            }
            testID = JsonHelper.GetInteger(json, "testID");

            List<object> stepObjList = JsonHelper.Get<List<object>>(json, "stepList");
            stepList = stepObjList.Select(o => new TestStepObject(o as Dictionary<string, object>, vercode)).ToList();
        }

        /// <summary>
        /// A linear scan returns the first step whose actionId matches and skips null entries. It
        /// returns null when nothing matches, for example when asked for actionId 8 in a list
        /// holding only -1 and 0.
        /// </summary>
        public TestStepObject GetTestStepObject(int actionID)
        {
            for(int i = 0; i < stepList.Count; i++){
                TestStepObject stepObj = stepList[i];
                if(stepObj != null && stepObj.actionId == actionID){
                    return stepObj;
                }                
            }

            return null;
        }
    }

    /// <summary>
    /// Test每一个步骤的参考曲线数据
    /// </summary>
    public class TestStepObject : Json_BasicInfo
    {
        /// <summary>
        /// 步骤ID，暂时没有什么用
        /// </summary>
        public int step;

        /// <summary>
        /// 动作ID，用于区分不同的项目
        /// TestInfo.cs
        ///-1: StabilityTest_ValidPos 动态稳定性测试-有效挥杆位置
        ///0: StabilityTest_Step1 动态稳定性测试-动态稳定性
        ///1: SwingSpeedTest_Step1 挥杆速度测试-挥杆速度-502
        ///2: SwingSpeedTest_Step2 挥杆速度测试-挥杆速度-301
        ///3: ContactPositionTest_Point1 击球位置-第一个击球点
        ///4: ContactPositionTest_Point2 击球位置-第二个击球点
        ///5: ContactPositionTest_Point3 击球位置-第三个击球点
        ///6: ContactPositionTest_Point4 击球位置-第四个击球点
        ///7: ContactPositionTest_Point5 击球位置-第五个击球点       
        ///8: Balance_StepUp 动态稳定性-上斜板稳定性
        ///9: Balance_StepDown 动态稳定性-下斜板稳定性
        ///10: Balance_Level 动态稳定性-平面稳定性
        ///</summary>
        public int actionId;

        /// <summary>
        /// 图形列表，共有：
        /// 速度图：TestGaugeType.SWING_SPEED
        /// 力度图：TestGaugeType.FORCE
        /// 平滑度图：TestGaugeType.SMOOTH
        /// </summary>
        public List<TestGaugeObject> gaugeList;

        /// <summary>
        /// Only the gauge list is created here, so step and actionId start at 0.
        /// </summary>
        public TestStepObject()
        {
            gaugeList = new List<TestGaugeObject>();
        }

        public TestStepObject(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            JsonHelper.SetInteger(obj, "step", step);
            JsonHelper.SetInteger(obj, "actionId", actionId);
            // Each gauge becomes one dictionary, in list order.
            List<Dictionary<string, object>> gaugeObjList = gaugeList.Select(c => c.Serialize(vercode)).ToList();
            JsonHelper.Set(obj, "gaugeList", gaugeObjList);

            return obj;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            step = JsonHelper.GetInteger(json, "step");
            actionId = JsonHelper.GetInteger(json, "actionId");
            List<object> gaugeObjList = JsonHelper.Get<List<object>>(json, "gaugeList");
            // Non-dictionary entries reach the TestGaugeObject constructor as null through the as
            // cast.
            gaugeList = gaugeObjList.Select(o => new TestGaugeObject(o as Dictionary<string, object>, vercode)).ToList();
        }

        /// <summary>
        /// Follows the same first-match rule as GetTestStepObject, keyed by gaugeType. With two
        /// FORCE gauges only the earlier one is returned, and null comes back when no gauge has
        /// that type.
        /// </summary>
        public TestGaugeObject GetTestGaugeObject(TestGaugeType type)
        {
            for (int i = 0; i < gaugeList.Count; i++)
            {
                TestGaugeObject obj = gaugeList[i];
                if(obj != null && obj.gaugeType == type){
                    return obj;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// 参考曲线
    /// </summary>
    public class TestGaugeObject : Json_BasicInfo
    {
        /// <summary>
        /// 参考曲线的类型：
        /// 速度图：TestGaugeType.SWING_SPEED
        /// 力度图：TestGaugeType.FORCE
        /// 平滑度图：TestGaugeType.SMOOTH
        /// </summary>
        public TestGaugeType gaugeType;

        public int gaugeID;

        /// <summary>
        /// 最小值
        /// </summary>
        public float minValue;

        /// <summary>
        /// 最大值
        /// </summary>
        public float maxValue;

        /// <summary>
        /// 开始值
        /// 曲线开始的时候原始值，比如速度图开始时候是0，力度图，平滑度图开始时是目标值
        /// </summary>
        public float startValue;

        /// <summary>
        /// 当前值
        /// </summary>
        public float curValue;

        public float leftValue;
        public float rightValue;
        /// <summary>
        /// tempCalValue is neither written by Serialize nor read by Deserialize, so it lives only
        /// in memory and is 0 on an object rebuilt from JSON.
        /// </summary>
        public float tempCalValue;

        /// <summary>
        /// All numeric fields start at 0 and gaugeType at the enum's zero value.
        /// </summary>
        public TestGaugeObject()
        {
        }

        public TestGaugeObject(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            JsonHelper.SetInteger(obj, "gaugeID", gaugeID);
            // The enum is written as its integer and cast back in Deserialize, so renumbering
            // TestGaugeType members changes how saved gauges load.
            JsonHelper.SetInteger(obj, "gaugeType", (int)gaugeType);
            JsonHelper.SetFloat(obj, "minValue", minValue);
            JsonHelper.SetFloat(obj, "maxValue", maxValue);
            JsonHelper.SetFloat(obj, "startValue", startValue);
            JsonHelper.SetFloat(obj, "curValue", curValue);
            JsonHelper.SetFloat(obj, "leftValue", leftValue);
            JsonHelper.SetFloat(obj, "rightValue", rightValue);

            return obj;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            gaugeID = JsonHelper.GetInteger(json, "gaugeID");
            // An integer with no matching member still casts without error and yields an unnamed
            // TestGaugeType value.
            gaugeType = (TestGaugeType)JsonHelper.GetInteger(json, "gaugeType");
            minValue = JsonHelper.GetFloat(json, "minValue");
            maxValue = JsonHelper.GetFloat(json, "maxValue");
            startValue = JsonHelper.GetFloat(json, "startValue");
            curValue = JsonHelper.GetFloat(json, "curValue");
            leftValue = JsonHelper.GetFloat(json, "leftValue");
            rightValue = JsonHelper.GetFloat(json, "rightValue");
        }
    }

    /// <summary>
    /// 击球数据集合
    /// </summary>
    public class TestHitData : Json_BasicInfo
    {
        /// <summary>
        /// 程序版本
        /// </summary>
        public string version = ClientConfig.DataVersion;

        /// <summary>
        /// 分段数据的版本
        /// </summary>
        public SyncVersion syncVersion;

        /// <summary>
        /// 挥杆数据的数据，参照TestInfo.cs
        /// </summary>
        public int testID;

        /// <summary>
        /// 挥杆数据的步骤，参照TestStepObject.cs里的actionID
        /// </summary>
        public int step;

        /// <summary>
        /// 挥杆列表
        /// </summary>
        public List<HitData> hitDataList;

        /// <summary>
        /// Starts with a newly generated SyncVersion id and an empty hit list.
        /// </summary>
        public TestHitData()
        {
            syncVersion = new SyncVersion();
            hitDataList = new List<HitData>();
        }

        public TestHitData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            JsonHelper.Set(obj, "version", version);
            // The caller's vercode is stored under "DataVersionCode" next to the version string.
            // Deserialize does not read it back and uses the vercode it is given instead.
            JsonHelper.SetInteger(obj, "DataVersionCode", vercode);
            JsonHelper.Set(obj, "syncVersion", this.syncVersion.Serialize(vercode));
            JsonHelper.SetInteger(obj, "testID", testID);
            JsonHelper.SetInteger(obj, "step", step);

            // Hit records are serialized in list order with the same vercode.
            List<Dictionary<string, object>> hitObjList = hitDataList.Select(c => c.Serialize(vercode)).ToList();
            JsonHelper.Set(obj, "hitDataList", hitObjList);

            return obj;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {   
            JsonHelper.GetString(json, "version");

            Dictionary<string, object> syncVersionJson = JsonHelper.Get<Dictionary<string, object>>(json, "syncVersion");
            if(syncVersionJson != null)
            {
                syncVersion = new SyncVersion(syncVersionJson, vercode);
            }

            testID = JsonHelper.GetInteger(json, "testID");
            step = JsonHelper.GetInteger(json, "step");
            List<object> hitObjList = JsonHelper.Get<List<object>>(json, "hitDataList");
            // Each entry is rebuilt as a HitData with the caller's vercode, and non-dictionary
            // entries are passed as null.
            hitDataList = hitObjList.Select(o => new HitData(o as Dictionary<string, object>, vercode)).ToList();
        }
    }
}
