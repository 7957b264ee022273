/*
 * Wraps a native motion-capture library behind static state for one avatar: init creates and
 * configures that avatar, PNPushData feeds it raw bytes, and the calibration, club-prop and
 * hit-data methods all send their calls to the avatar id that init stored. Calibration progress
 * comes back through a registered callback, is turned into an integer percentage and is raised as
 * OnCalibrationProgress. SetCurrentPlayer must run before SetCurrentClubInfo, because the club
 * mounting offsets are taken from the stored player's palm length and the club call is ignored
 * while no player is stored. The remaining helpers remap library axes into Unity vectors and
 * quaternions and report per-sensor receiving rates against a fixed threshold.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Com.Torvafen.PNLib;
using PNLibCSharpImporter;
using Client.Utils;
using zalroVex.Data;
using PnMobile;
using Math = System.Math;

namespace Com.Torvafen.PNLibrary
{
    public class PNLibManager
    {
        /// <summary>
        /// Carries a calibration type with an integer percentage from 0 to 100, built by
        /// OnCalibrationProgressReceived.
        /// </summary>
        public delegate void PNLibCalibrationProgressHandler(KeyValuePair<CalibrationTypes, int> progress);

        public delegate void PNLibSensorsRateHandler(List<KeyValuePair<int, PNLibSensorInfo>> rate);

        /// <summary>
        /// Signature of OnDataRateReceived subscribers, which get a list of sensor status entries.
        /// </summary>
        public delegate void PNEventDataRateBoardcastHandler(List<SenserStatusInfo> list);

        /// <summary>
        /// Set to true by StartCalibration and back to false by initForCalibration and
        /// StopCalibration; read through IsCalibrating.
        /// </summary>
        private static bool isCalibrating = false;
        public static event PNEventDataRateBoardcastHandler OnDataRateReceived;
        /// <summary>
        /// The value -1 means init has not created an avatar yet, and init uses it as its guard;
        /// nearly every library call passes this id.
        /// </summary>
        public static int currentAvatarId = -1;
        // data calibration
        private static CalibrationData currentCalibrationData = new CalibrationData();

        /// <summary>
        /// Fraction of the palm length used as the club's joint offset; with a palm of 8,
        /// SetCurrentClubInfo sets x to 8 * 0.3 / 100 = 0.024.
        /// </summary>
        public const float GRASP_CLUB_HAND_RATIO = 0.3f; // 30%
        /// <summary>
        /// Added to the sensor point's z in SetCurrentClubInfo, in the same units as the lengths
        /// there after they are divided by 100.
        /// </summary>
        public const float GRASP_SENSOR_OFFSET = 0.01f;

        /// <summary>
        /// Each of these values is a bone's position in the BVH ordering, and the values are not
        /// sequential by body part: the right shoulder is 13 and the left shoulder is 36.
        /// </summary>
        public const int Bvh_Bone_Order_Hips = 0;
        public const int Bvh_Bone_Order_RightUpLeg = 1;
        public const int Bvh_Bone_Order_RightLeg = 2;
        public const int Bvh_Bone_Order_RightFoot = 3;
        public const int Bvh_Bone_Order_LeftUpLeg = 4;
        public const int Bvh_Bone_Order_LeftLeg = 5;
        public const int Bvh_Bone_Order_LeftFoot = 6;
        public const int Bvh_Bone_Order_RightShoulder = 13;
        public const int Bvh_Bone_Order_RightArm = 14;
        public const int Bvh_Bone_Order_RightForeArm = 15;
        public const int Bvh_Bone_Order_RightHand = 16;
        public const int Bvh_Bone_Order_LeftShoulder = 36;
        public const int Bvh_Bone_Order_LeftArm = 37;
        public const int Bvh_Bone_Order_LeftForeArm = 38;
        public const int Bvh_Bone_Order_LeftHand = 39;
        public const int Bvh_Bone_Order_Head = 12;
        public const int Bvh_Bone_Order_Neck = 11;
        public const int Bvh_Bone_Order_Spine3 = 10;
        public const int Bvh_Bone_Order_Spine2 = 9;
        public const int Bvh_Bone_Order_Spine1 = 8;
        public const int Bvh_Bone_Order_Spine = 7;
        /// <summary>
        /// Listed in BoneId order, so index i holds the BVH position of the bone whose BoneId_
        /// constant is i; for example, index 7 (BoneId_RightShoulder) holds 13.
        /// </summary>
        public static int[] Bvh_Bone_Order_Array = {
            Bvh_Bone_Order_Hips,                //  0
            Bvh_Bone_Order_RightUpLeg,          //  1
            Bvh_Bone_Order_RightLeg,            //  2
            Bvh_Bone_Order_RightFoot,           //  3
            Bvh_Bone_Order_LeftUpLeg,           //  4
            Bvh_Bone_Order_LeftLeg,             //  5
            Bvh_Bone_Order_LeftFoot,            //  6
            Bvh_Bone_Order_RightShoulder,       //  7
            Bvh_Bone_Order_RightArm,            //  8
            Bvh_Bone_Order_RightForeArm,        //  9
            Bvh_Bone_Order_RightHand,           // 10
            Bvh_Bone_Order_LeftShoulder,        // 11
            Bvh_Bone_Order_LeftArm,             // 12
            Bvh_Bone_Order_LeftForeArm,         // 13
            Bvh_Bone_Order_LeftHand,            // 14
            Bvh_Bone_Order_Head,                // 15
            Bvh_Bone_Order_Neck,                // 16
            Bvh_Bone_Order_Spine3,              // 17
            Bvh_Bone_Order_Spine2,              // 18
            Bvh_Bone_Order_Spine1,              // 19
            Bvh_Bone_Order_Spine                // 20
        };

        public const int PNLIB_BONE_COUNT = 59;
        /// <summary>
        /// Sizes currentBoneDataList and matches the 22 entries of ALL_BONE_ID: the 21 body bones
        /// plus the club.
        /// </summary>
        public const int SWING_BONE_COUNT = 22;

        private const int CACULATION_DATA_HEADER_LENGTH = 64;
        private const int BVH_DATA_HEADER_LENGTH = 64;
        private const int BVH_DATA_FRAME_INDEX_OFFSET = 58; // frame index's offset in plvr5 data header
        private const int BONE_DATA_MISSING_STATUS_MISSED = 0; // sensor data is missing

        /// <summary>
        /// isDataRateGood fails a sensor whose rate is below this value; rates are capped at 1.0 by
        /// CheckSensorsRate, so the usable range is 0.75 to 1.0.
        /// </summary>
        public const float SENSOR_DATA_RATE_THRESHOLD = 0.75f;

        /// <summary>
        /// Length of the status array that CheckSensorsRate passes to PNGetSensorReceivingStatus,
        /// and of currentBoneDataMissingStatus.
        /// </summary>
        public const int FULL_BODY_BONE_COUNT = 167;

        /// <summary>
        /// Body bone ids run from 0 to 20 without gaps, in the same order as Bvh_Bone_Order_Array;
        /// the club sits apart at 160.
        /// </summary>
        public const int BoneId_Hips = 0;
        public const int BoneId_RightUpLeg = 1;
        public const int BoneId_RightLeg = 2;
        public const int BoneId_RightFoot = 3;
        public const int BoneId_LeftUpLeg = 4;
        public const int BoneId_LeftLeg = 5;
        public const int BoneId_LeftFoot = 6;
        public const int BoneId_RightShoulder = 7;
        public const int BoneId_RightArm = 8;
        public const int BoneId_RightForeArm = 9;
        public const int BoneId_RightHand = 10;
        public const int BoneId_LeftShoulder = 11;
        public const int BoneId_LeftArm = 12;
        public const int BoneId_LeftForeArm = 13;
        public const int BoneId_LeftHand = 14;
        public const int BoneId_Head = 15;
        public const int BoneId_Neck = 16;
        public const int BoneId_Spine3 = 17;
        public const int BoneId_Spine2 = 18;
        public const int BoneId_Spine1 = 19;
        public const int BoneId_Spine = 20;
        public const int BoneId_Club = 160;

        public static int[] ALL_BONE_ID = new int[]
        {
            BoneId_Hips,
            BoneId_RightUpLeg,
            BoneId_RightLeg,
            BoneId_RightFoot,
            BoneId_LeftUpLeg,
            BoneId_LeftLeg,
            BoneId_LeftFoot,
            BoneId_RightShoulder,
            BoneId_RightArm,
            BoneId_RightForeArm,
            BoneId_RightHand,
            BoneId_LeftShoulder,
            BoneId_LeftArm,
            BoneId_LeftForeArm,
            BoneId_LeftHand,
            BoneId_Head,
            BoneId_Neck,
            BoneId_Spine3,
            BoneId_Spine2,
            BoneId_Spine1,
            BoneId_Spine,
            BoneId_Club
        };

        /// <summary>
        /// Holds 18 entries, leaving out Neck, Spine3, Spine1 and Spine; it is parallel by index to
        /// BIND_SENSOR_ID and BIND_BONE_TYPE.
        /// </summary>
        public static int[] BIND_BONE_ID = new int[]
        {
            BoneId_Hips,
            BoneId_RightUpLeg,
            BoneId_RightLeg,
            BoneId_RightFoot,
            BoneId_LeftUpLeg,
            BoneId_LeftLeg,
            BoneId_LeftFoot,
            BoneId_RightShoulder,
            BoneId_RightArm,
            BoneId_RightForeArm,
            BoneId_RightHand,
            BoneId_LeftShoulder,
            BoneId_LeftArm,
            BoneId_LeftForeArm,
            BoneId_LeftHand,
            BoneId_Head,
            BoneId_Spine2,
            BoneId_Club
        };

        /// <summary>
        /// Sensor ids run from 1 to 18, so each sensor id is its index in BIND_SENSOR_ID plus one.
        /// </summary>
        public const int SensorId_Hips = 1;
        public const int SensorId_RightUpLeg = 2;
        public const int SensorId_RightLeg = 3;
        public const int SensorId_RightFoot = 4;
        public const int SensorId_LeftUpLeg = 5;
        public const int SensorId_LeftLeg = 6;
        public const int SensorId_LeftFoot = 7;
        public const int SensorId_RightShoulder = 8;
        public const int SensorId_RightArm = 9;
        public const int SensorId_RightForeArm = 10;
        public const int SensorId_RightHand = 11;
        public const int SensorId_LeftShoulder = 12;
        public const int SensorId_LeftArm = 13;
        public const int SensorId_LeftForeArm = 14;
        public const int SensorId_LeftHand = 15;
        public const int SensorId_Head = 16;
        public const int SensorId_Spine2 = 17;
        public const int SensorId_Club = 18;

        /// <summary>
        /// GetSensorsRateBySensorId turns a sensor id into its index here; for example,
        /// SensorId_Head (16) becomes index 15.
        /// </summary>
        public static int[] BIND_SENSOR_ID = new int[]
        {
            SensorId_Hips,
            SensorId_RightUpLeg,
            SensorId_RightLeg,
            SensorId_RightFoot,
            SensorId_LeftUpLeg,
            SensorId_LeftLeg,
            SensorId_LeftFoot,
            SensorId_RightShoulder,
            SensorId_RightArm,
            SensorId_RightForeArm,
            SensorId_RightHand,
            SensorId_LeftShoulder,
            SensorId_LeftArm,
            SensorId_LeftForeArm,
            SensorId_LeftHand,
            SensorId_Head,
            SensorId_Spine2,
            SensorId_Club
        };

        /// <summary>
        /// Parallel by index to BIND_BONE_ID and BIND_SENSOR_ID, so all three arrays must keep the
        /// same order and length.
        /// </summary>
        public static SkeletonType[] BIND_BONE_TYPE = new SkeletonType[]
        {
            SkeletonType.Hips,
            SkeletonType.RightUpLeg,
            SkeletonType.RightLeg,
            SkeletonType.RightFoot,
            SkeletonType.LeftUpLeg,
            SkeletonType.LeftLeg,
            SkeletonType.LeftFoot,
            SkeletonType.RightShoulder,
            SkeletonType.RightArm,
            SkeletonType.RightForeArm,
            SkeletonType.RightHand,
            SkeletonType.LeftShoulder,
            SkeletonType.LeftArm,
            SkeletonType.LeftForeArm,
            SkeletonType.LeftHand,
            SkeletonType.Head,
            SkeletonType.Spine2,
            SkeletonType.Club
        };

        private static PNLibCSharpImporter.PNCalibrationCallback jm = null;
        private static byte[] caculationDataByteBuffer = new byte[4096];
        private static float[] caculationDataFloatBuffer = new float[944];
        private static byte[] bvhDataByteBuffer = new byte[4096];
        private static float[] bvhDataFloatBuffer = new float[354];
        private static bool isClubCollecting = false;
        private static ClubInfo currentClubData = null;
        private static UserInfo currentUserInfo = null;
        private static PNHitData currentHitData = null;
        /// <summary>
        /// PostHandleHitData reads entry i for each skeleton i, so a hit may carry at most 22
        /// skeletons.
        /// </summary>
        private static PNBoneData[] currentBoneDataList = new PNBoneData[SWING_BONE_COUNT];
        private static int[] currentBoneDataMissingStatus = new int[FULL_BODY_BONE_COUNT];

        /// <summary>
        /// Set by PNZeroOut; the next PostHandleHitData call clears it, recomputes rotationZeroout
        /// and discards that hit instead of copying bone data into it.
        /// </summary>
        private static bool flagZeroout = false;

        /// <summary>
        /// Stays at identity until the first zero-out; after that it holds the inverse of the
        /// rotation from forward to the calibrated body direction.
        /// </summary>
        private static Quaternion rotationZeroout = Quaternion.identity;

        /// <summary>
        /// Keyed by an int index; the two lookup methods lock it while reading, and
        /// CheckSensorsRate only updates entries that already exist.
        /// </summary>
        private static Dictionary<int, PNLibSensorInfo> currentSensorsRate = new Dictionary<int, PNLibSensorInfo>();

        /// <summary>
        /// Runs only while currentAvatarId is -1, so later calls do nothing once the avatar exists.
        /// </summary>
        public static void init()
        {
            if (currentAvatarId == -1)
            {
                // The library must be initialised before an avatar is created, and the avatar id
                // must exist before the setup calls below use it.
                PNLib.PNLibInit();

                currentAvatarId = PNLib.PNCreateAvatar();
                // Sets the acquisition frequency to 96 before the sensor, calibration and hit-data
                // setup runs.
                PNLib.PNSetDataAcquisitionFrequency(96);
                PNLib.PNSetSensorSuitType(SensorSuitTypes.SS_NeuronNodes);
                PNLib.PNSetRunningMode(RunningMode.RM_Realtime);
                initForSensors();
                initForCalibration();
                initForHitData();
            }
        }

        public static void destroy()
        {
            PNLib.PNLibRelease();
        }

        /// <summary>
        /// Forwards the first len bytes of data to the library, which handles parsing.
        /// </summary>
        public static void PNPushData(byte[] data, int len)
        {
            PNLib.PNPushData(data, len);
		}

        /// <summary>
        /// Starts the library's raw-data export; StopHitDataFileSaving ends it.
        /// </summary>
        public static void StartHitDataFileSaving()
        {
            PNLib.PNExportRawData();
        }

        public static void StopHitDataFileSaving()
        {
            PNLib.PNStopExportRawData();
        }

        ///
        /// Calibration
        ///

        public static event PNLibCalibrationProgressHandler OnCalibrationProgress;

        public static bool IsCalibrating
        {
            get { return isCalibrating; }
        }

        /// <summary>
        /// Clears the calibrating flag and registers OnCalibrationProgressReceived with a zero
        /// custom-object pointer, which that callback ignores.
        /// </summary>
        public static void initForCalibration()
        {
            isCalibrating = false;
            PNLib.PNRegisterCalibrationProgressHandle(IntPtr.Zero, OnCalibrationProgressReceived);
        }

        /// <summary>
        /// Converts the library's fractional progress into a whole percentage: values above 0.99
        /// snap to 100, and any other value is truncated, so 0.5 gives 50, 0.987 gives 98 and 0.995
        /// gives 100.
        /// </summary>
        public static void OnCalibrationProgressReceived(System.IntPtr customObject, CalibrationTypes type, int avatarIndex, float percent)
        {
            int count = PNLib.PNGetAvatarCount();
            int n = 0;
            if (percent > 0.99f)
            {
                n = 100;
            }
            else
            {
                n = (int)(100 * percent);
            }

            // With no subscribers the progress value is simply dropped.
            if (OnCalibrationProgress != null)
            {
                OnCalibrationProgress(new KeyValuePair<CalibrationTypes, int>(type, n));
            }
        }

        /// <summary>
        /// Copies the library's calibration for the current avatar into currentCalibrationData;
        /// when the save-data switch is on, it also writes that data as JSON to
        /// calibrationdata.txt, creating the directory first if needed.
        /// </summary>
        public static void GetCalibrationData()
        {
            PNLib.PNGetCalibrationData(currentAvatarId, ref currentCalibrationData);
            if (ApplicationExtensionArgus.SaveSerialPortData)
            {
                if (!Directory.Exists(ApplicationExtensionArgus.EXTENSION_DIRECTORY))
                {
                    Directory.CreateDirectory(ApplicationExtensionArgus.EXTENSION_DIRECTORY);
                }
                string fileName = Path.Combine(ApplicationExtensionArgus.EXTENSION_DIRECTORY, "calibrationdata.txt");
                FileManager.Instance.WriteString(fileName, MiniJSON.Json.Serialize(CalibrationData.CalibrationDataToJson(currentCalibrationData)));
            }
        }

        public static void StartCalibration(CalibrationTypes type, bool firstCalibration)
        {
            // Only the first calibration pass resets earlier steps, so later passes for other
            // calibration types add to the same session.
            if (firstCalibration)
            {
                // 重置校准数据（一般T-Pose后，再Calibration时需要重置校准数据）
                PNLib.PNResetCalibrationSteps(currentAvatarId);
            }

            // The flag is raised before the calibrate call, so progress callbacks that arrive
            // during that call already see IsCalibrating as true.
            isCalibrating = true;
            PNLib.PNCalibrateAvatar(currentAvatarId, type);
        }

        public static void UseCalibrationMode(bool isUseNew)
        {
            PNLib.PNIsUseNewCalibrationPose(isUseNew);
        }

        /// <summary>
        /// Passing true also clears the library's buffered calibration data for all avatars. The
        /// progress handler is always unregistered here and StartCalibration does not register it
        /// again, so initForCalibration must run before progress is reported for a new calibration.
        /// </summary>
        public static void StopCalibration(bool clearCalibrationData)
        {
            if (clearCalibrationData)
            {
                PNLib.PNResetCalibrationSteps(currentAvatarId);
                PNLib.PNClearAllAvatarCalibrationBufferedData();
            }
            PNLib.PNRegisterCalibrationProgressHandle(IntPtr.Zero, null);
            isCalibrating = false;
        }

        public static Quaternion RotationZeroout
        {
            get { return rotationZeroout; }
        }

        public static void initForHitData()
        {
           
        }

        /// <summary>
        /// Consumes currentHitData once and then sets it to null, so later calls do nothing until
        /// new hit data is stored. A pending zero-out takes priority: the body rotation is
        /// recomputed and the hit is dropped.
        /// </summary>
        private static void PostHandleHitData()
        {
            if (currentHitData != null)
            {
                if (flagZeroout)
                {
                    rotationZeroout = GetBodyRotationQuaternion();
                    flagZeroout = false;
                    currentHitData = null;
                   
                    return;
                }

                // Copies rotation, position, accelerations, speeds and type from the matching slot
                // of currentBoneDataList into each skeleton, pairing them by index.
                for (int i = 0; i < currentHitData.hitData.skeletonsData.Length; i++)
                {
                    SkeletonData s = currentHitData.hitData.skeletonsData[i];
                    PNBoneData b = currentBoneDataList[i];

                    s.rotation = b.boneRotation;
                    s.position = b.bonePosition;
                    s.accSpeed = b.sensorAccSpeed;
                    s.angleSpeed = b.sensorAngSpeed;
                    s.speed = b.boneEndSpeed;
                    s.type = b.boneType;
                }

                SkeletonData sClub = currentHitData.hitData.skeletonsData[0];

                currentHitData = null;
            }
        }

        /// <summary>
        /// Does nothing while no player is stored, and in that case currentClubData keeps its old
        /// value. A null club disables prop 0 and stops club collecting; any other club enables the
        /// prop and re-mounts it.
        /// </summary>
        public static void SetCurrentClubInfo(ClubInfo club)
        {
            if (currentUserInfo == null)
            {
                return;
            }

            currentClubData = club;
            if (currentClubData == null)
            {
                PNLib.PNPropEnable(currentAvatarId, PropIdentity.PI_Prop0, false);
                isClubCollecting = false;
            }
            else
            {
                PNLib.PNPropEnable(currentAvatarId, PropIdentity.PI_Prop0, true);
                isClubCollecting = true;
                int parentJointId;
                Vector3_t parentJointPosition = new Vector3_t();
                // Joint ids 14 and 10 equal BoneId_LeftHand and BoneId_RightHand, and the sign of
                // the palm offset along x flips with the hand.
                if (currentUserInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    parentJointId = 14;
                    parentJointPosition.x = currentUserInfo.bodyInfo.palm * GRASP_CLUB_HAND_RATIO / 100;
                    parentJointPosition.y = 0;
                    parentJointPosition.z = 0;
                }
                else
                {
                    parentJointId = 10;
                    parentJointPosition.x = -currentUserInfo.bodyInfo.palm * GRASP_CLUB_HAND_RATIO / 100;
                    parentJointPosition.y = 0;
                    parentJointPosition.z = 0;
                }

                PNLib.PNPropSetParent(currentAvatarId, PropIdentity.PI_Prop0, parentJointId);

                // Lengths are divided by 100 along z. For example, graspLength 10, swingLength 100
                // and gripLength 25 give a start of -0.1, an end of 1.0 and a sensor point of 0.25
                // - 0.1 + 0.01 = 0.16.
                PropInstallationPosition ip = new PropInstallationPosition();
                ip.Joint = parentJointPosition;
                Vector3_t startPoint = new Vector3_t();
                startPoint.x = 0;
                startPoint.y = 0;
                startPoint.z = -club.graspLength / 100;
                ip.StartPoint = startPoint;
                Vector3_t endPoint = new Vector3_t();
                endPoint.x = 0;
                endPoint.y = 0;
                endPoint.z = club.swingLength / 100;
                ip.EndPoint = endPoint;
                Vector3_t sensorPoint = new Vector3_t();
                sensorPoint.x = 0;
                sensorPoint.y = 0;
                sensorPoint.z = (club.gripLength / 100) + startPoint.z + GRASP_SENSOR_OFFSET;
                ip.SensorPoint = sensorPoint;

                PNLib.PNPropSetInstallationPosition(currentAvatarId, PropIdentity.PI_Prop0, ip);
            }
        }

        /// <summary>
        /// user must not be null, because its grasp style is read before anything else. Sensor
        /// setup reruns for the first player or when the grasp style changes. A club that was set
        /// earlier keeps the previous player's palm offset until SetCurrentClubInfo is called
        /// again.
        /// </summary>
        public static void SetCurrentPlayer(UserInfo user)
        {
            if (currentUserInfo == null || currentUserInfo.userBaseInfo.grasp_ClubeStyle != user.userBaseInfo.grasp_ClubeStyle)
            {
                initForSensors();
            }
            

            currentUserInfo = user;
            BodyInfo userBodyInfo = user.bodyInfo;
            BoneDimension_t bd = new BoneDimension_t();
            // Each measurement is divided by 100, so a body value of 50 becomes 0.5.
            bd.Body = userBodyInfo.body / 100.0f;
            bd.FootLength = userBodyInfo.footLength / 100.0f;
            bd.Forearm = userBodyInfo.foreArm / 100.0f;
            bd.Head = userBodyInfo.head / 100.0f;
            bd.HeelHeight = userBodyInfo.heelHeight / 100.0f;
            bd.HipWidth = userBodyInfo.hipWidth / 100.0f;
            bd.LowerLeg = userBodyInfo.lowerLeg / 100.0f;
            bd.Neck = userBodyInfo.neck / 100.0f;
            bd.Palm = userBodyInfo.palm / 100.0f;
            bd.ShoulderWidth = userBodyInfo.shoulderWidth / 100.0f;
            bd.UpperArm = userBodyInfo.upperArm / 100.0f;
            bd.UpperLeg = userBodyInfo.upperLeg / 100.0f;
            // The order of the 12 lengths is fixed: head, neck, body, shoulder width, upper arm,
            // forearm, palm, hip width, upper leg, lower leg, heel height, foot length.
            float[] limbsLength = new float[12]{bd.Head, bd.Neck, bd.Body, bd.ShoulderWidth, bd.UpperArm, bd.Forearm, bd.Palm, bd.HipWidth, bd.UpperLeg, bd.LowerLeg, bd.HeelHeight, bd.FootLength};
            // Sends the sizes to the default avatar of the separate NC avatar manager, not to
            // currentAvatarId.
            NclibAdapter.NCSetHumanSize(NcAvatarManager.Instance.DefaultNcAvatar.GetAvatarId(), limbsLength);
        }

        /// <summary>
        /// Zero-out runs first, so the body rotation is reset before buffers are cleared and the
        /// calculation, BVH and center-of-mass broadcasts are turned on.
        /// </summary>
        public static void StartHitDataCollecting()
        {
            PNZeroOut();
            
            PNLib.PNClearBufferAndTriggerData(currentAvatarId);
            PNLib.PNEnableCalculationDataBoardcast(true);
            PNLib.PNEnableBvhDataBoardcast(true);
            PNLib.PNEnableBodyCenterMassDataBoardcast(true);
            
           
        }

        /// <summary>
        /// Clears the buffer and trigger data again before the three broadcasts are turned off,
        /// mirroring the start sequence.
        /// </summary>
        public static void StopHitDataCollecting()
        {
            PNLib.PNClearBufferAndTriggerData(currentAvatarId);
            PNLib.PNEnableCalculationDataBoardcast(false);
            PNLib.PNEnableBvhDataBoardcast(false);
            PNLib.PNEnableBodyCenterMassDataBoardcast(false);
            
        }

        /// <summary>
        /// The rotation is computed at once, and the raised flag makes the next PostHandleHitData
        /// call compute it again and drop that hit.
        /// </summary>
        public static void PNZeroOut()
        {
            flagZeroout = true;
            PNLib.PNZeroOutPosition(currentAvatarId);
            rotationZeroout = GetBodyRotationQuaternion();
        }

        //
        // Axis position
        // (0,1,0) -> (-x,-z,y)
        //
        public static void parsePositionFromPNAxis(ref Vector3 vect, float[] data, int offset)
        {
            vect.x = -data[offset];
            vect.y = -data[offset + 2];
            vect.z = data[offset + 1];
        }

        public static void parsePositionFromPNAxis(ref Vector3 vect, Vector3_t position)
        {
            vect.x = -position.x;
            vect.y = -position.z;
            vect.z = position.y;
        }
        //
        // Axis rotation
        // (0,1,0) -> (x,z,-y)
        //
        public static void parseRotationFromPNAxis(ref Vector3 vect, float[] data, int offset)
        {
            // Maps (1, 2, 3) to (1, 3, -2); only the new z is negated, which differs from the
            // position mapping above.
            vect.x = data[offset];
            vect.y = data[offset + 2];
            vect.z = -data[offset + 1];
        }

        public static void parseRotationFromPNAxis(ref Vector3 vect, Vector3_t rotation)
        {
            vect.x = rotation.x;
            vect.y = rotation.z;
            vect.z = -rotation.y;
        }

        //
        // Axis quaternion
        // (0,1,0) -> (-x,-z,y)
        //
        public static void parseQuaternionFromPNAxis(ref Quaternion quat, float[] data, int offset)
        {
            // Expects w at offset followed by x, y and z; w and the new x and y are negated, and y
            // and z swap places.
            quat.x = -data[offset + 1];
            quat.y = -data[offset + 3];
            quat.z = data[offset + 2];
            quat.w = -data[offset];
        }

        public static void parseQuaternionFromPNAxis(ref Quaternion quat, Quaternion4_t quat_t)
        {
            quat.x = -quat_t.x;
            quat.y = -quat_t.z;
            quat.z = quat_t.y;
            quat.w = -quat_t.s;
        }

        /// <summary>
        /// Performs exactly the same remapping as parseQuaternionFromPNAxis, for club sensor data.
        /// </summary>
        public static void parseQuaternionFromClubSensorAxis(ref Quaternion quat, float[] data, int offset)
        {
            quat.x = -data[offset + 1];
            quat.y = -data[offset + 3];
            quat.z = data[offset + 2];
            quat.w = -data[offset];
        }

        public static void parseQuaternionFromClubSensorAxis(ref Quaternion quat, Quaternion4_t quat_t)
        {
            quat.x = -quat_t.x;
            quat.y = -quat_t.z;
            quat.z = quat_t.y;
            quat.w = -quat_t.s;
        }

        //
        // Axis position
        // (0,1,0) -> (-x,y,z)
        //
        public static void parsePositionFromBVH(ref Vector3 vect, float[] data, int offset)
        {
            // Converts to Unity units by dividing by 100 and mirrors x; for example, (150, 90,
            // -20) becomes (-1.5, 0.9, -0.2).
            vect.x = -data[offset] / 100.0f;
            vect.y = data[offset + 1] / 100.0f;
            vect.z = data[offset + 2] / 100.0f;
        }

        public static void parsePositionFromBVH(ref Vector3 vect, Vector3_t position)
        {
            vect.x = -position.x / 100.0f;
            vect.y = position.y / 100.0f;
            vect.z = position.z / 100.0f;
        }

        //
        // Axis rotation
        // (0,1,0) -> (y,-x,-z)
        //
        public static void parseRotationFromBVH(ref Vector3 vect, float[] data, int offset)
        {
            // Maps (1, 2, 3) to (2, -1, -3).
            vect.x = data[offset + 1];
            vect.y = -data[offset];
            vect.z = -data[offset + 2];
        }

        public static void parseRotationFromBVH(ref Vector3 vect, Vector3_t rotation)
        {
            vect.x = rotation.y;
            vect.y = -rotation.x;
            vect.z = -rotation.z;
        }

        /// <summary>
        /// Applies a -90 degree turn about x on the right of quat, that is, in the club's local
        /// frame, before the helper converts the result to Euler angles.
        /// </summary>
        public static void parseClubRotationFromQuaternion(ref Vector3 rotation, Quaternion quat)
        {
            Quaternion q1 = Quaternion.Euler(-90, 0, 0);
            Vector3 r = Com.Torvafen.Utils.QuaternionHelper.Quaternion2Euler(quat*q1);

            rotation.x = r.x;
            rotation.y = r.y;
            rotation.z = r.z;
        }

        /// <summary>
        /// Produces angles in radians, with s as the scalar part. When |test| exceeds 0.9999 the
        /// pitch is near ±90 degrees, so z is set to -π/2 times test, y is fixed at 0, and x
        /// carries the rest. For the identity quaternion, test is 0 and all three angles come out
        /// 0.
        /// </summary>
        public static void parseRotationFromPNAxisQuaternion(ref Vector3 rotation, Quaternion4_t quat_t)
        {
            float test = 2f * (quat_t.s * quat_t.y - quat_t.z * quat_t.x);
            if (Math.Abs(test) > 0.9999f)
            {
                rotation.z = -1.5707963f * test;
                rotation.x = (float)Math.Atan2(-quat_t.x * quat_t.z + quat_t.s * quat_t.y, 0.5f - quat_t.y * quat_t.y - quat_t.z * quat_t.z);
                rotation.y = 0f;
            }
            else
            {
                rotation.z = -(float)Math.Asin(test);
                rotation.x = (float)Math.Atan2(quat_t.x * quat_t.z + quat_t.s * quat_t.y, 0.5f - quat_t.x * quat_t.x - quat_t.y * quat_t.y);
                rotation.y = (float)Math.Atan2(quat_t.x * quat_t.y + quat_t.s * quat_t.z, 0.5f - quat_t.x * quat_t.x - quat_t.z * quat_t.z);
            }
        }

        /// <summary>
        /// Maps (1, 2, 3) to (2, -1, -3), the same remapping as parseRotationFromBVH.
        /// </summary>
        public static void parseAngleSpeedFromBufferedClubAxis(ref Vector3 vect, Vector3_t vect_t)
        {
            vect.x = vect_t.y;
            vect.y = -vect_t.x;
            vect.z = -vect_t.z;
        }

        /// <summary>
        /// Negates every component and rotates the axes, so (1, 2, 3) becomes (-2, -3, -1).
        /// </summary>
        public static void parseRotationFromBufferedClubAxis(ref Vector3 vect, Vector3_t vect_t)
        {
            vect.z = -vect_t.x;
            vect.x = -vect_t.y;
            vect.y = -vect_t.z;
        }

        /// <summary>
        /// Maps the calibrated body direction through the position remapping, builds the rotation
        /// from forward to that direction, and returns its inverse, which turns the body direction
        /// back to forward.
        /// </summary>
        public static Quaternion GetBodyRotationQuaternion()
        {
            Vector3_t bDirection = PNLib.PNGetCalibratedBodyDirection(currentAvatarId);
            Vector3 bodyDirection = new Vector3();
            parsePositionFromPNAxis(ref bodyDirection, bDirection);

            Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, bodyDirection);
            return Quaternion.Inverse(rotation);
        }

        public static event PNLibSensorsRateHandler EventSensorsRate;


        // parameter


        // joint/bone control parameter
        public static float ParamJointStiffness = 0.65f;

        public static float ParamStepStiffness = 0.65f;

        public static float ParamStepConstraint = 0.45f;

        public static IPNSensorFilter sensorFilter = new FullbodyModelSensorFilter();

        public static void initForSensors()
        {
        }

        /// <summary>
        /// Allocates a fresh status array on each call and lets the library fill it. Values above
        /// 1.0 are capped, so 1.2 becomes 1.0 and 0.8 stays as it is. Only entries already stored
        /// under the same index are updated, and null entries are skipped.
        /// </summary>
        public static void CheckSensorsRate()
        {
            float[] all_information_count = new float[FULL_BODY_BONE_COUNT];
            PNLib.PNGetSensorReceivingStatus(currentAvatarId, all_information_count);
            for (int i = 0; i < all_information_count.Length; i++)
            {
                int sensorId = i;
                float sensorRate = all_information_count[i] > 1.0 ? 1.0f : all_information_count[i];
                if (currentSensorsRate.ContainsKey(sensorId))
                {
                    PNLibSensorInfo info = currentSensorsRate[sensorId];
                    if (info != null)
                    {
                        info.dataRate = sensorRate;
                    }
                }
                
            }
        }

        /// <summary>
        /// Refreshes the rates, then copies the values into a new list under the lock. The list is
        /// separate from the dictionary, but its elements are the same objects, so later refreshes
        /// show through them.
        /// </summary>
        public static List<PNLibSensorInfo> GetSensorsRate()
        {
            CheckSensorsRate();
            lock (currentSensorsRate)
            {
                List<PNLibSensorInfo> list = new List<PNLibSensorInfo>();
                list.AddRange(currentSensorsRate.Values);
                return list;
            }
        }

        /// <summary>
        /// Looks up the sensor id's index in BIND_SENSOR_ID and uses that index as the dictionary
        /// key; for example, SensorId_Club (18) becomes key 17. It returns null when the id is not
        /// in the table or no entry is stored under that key.
        /// </summary>
        public static PNLibSensorInfo GetSensorsRateBySensorId(int sensorId)
        {
            lock (currentSensorsRate)
            {
                PNLibSensorInfo info = null;
                int key = -1;
                for (int i = 0; i < BIND_SENSOR_ID.Length; i++)
                {
                    if (BIND_SENSOR_ID[i] == sensorId)
                    {
                        key = i;
                        break;
                    }
                }
                if (key != -1 && currentSensorsRate.ContainsKey(key))
                {
                    info = currentSensorsRate[key];
                }

                return info;
            }
        }

        /// <summary>
        /// Refreshes the rates and scans the entries in dictionary order, stopping at the first one
        /// below the threshold. The result is false unless that entry is the club and hasClub is
        /// false; an empty set of entries gives true.
        /// </summary>
        public static bool isDataRateGood(bool hasClub)
        {
            List<PNLibSensorInfo> infos = GetSensorsRate();
            bool goodBones = true;
            foreach (PNLibSensorInfo info in infos)
            {
                if (info.dataRate < SENSOR_DATA_RATE_THRESHOLD)
                {
                    if ((hasClub || (!hasClub && info.skeletonType != SkeletonType.Club)))
                    {
                        goodBones = false;
                    }
                    break;
                }
            }

            return goodBones;
        }
    }
}
