/*
 * Holds one recorded swing as a time-ordered list of HitData frames together with user,
 * sync-version and model data, and converts it to and from string-keyed dictionaries through
 * Serialize and Deserialize. peakData maps each HitState to a frame index in hitData, with -1
 * meaning unset. Each Fun method, AdjustImpactHandDataByGyro and CalculatePeakData stops early
 * while peakData[HitState.ClubVertical] is -1, so that index must be set before they are called
 * (Fun3 stops only after BackToZero has run). AdjustImpactHandData runs Fun6 or Fun2, which
 * rewrite club rotations after the impact frame, and then CalculatePeakData, which finds the Idle
 * frame, may drop every frame before it and shifts all peakData indices to match. Fun3 and Fun5
 * also pass fitted club points to SwingHitDataQueue.adjustIKSwingDataByClubPosition, so body
 * frames change as well as the club.
 */
namespace zalroVex.Data {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Com.Torvafen.Utils;
    using Client.MiniJson.Extension;
    using Client.Utils;

    /// <summary>
    /// Serializable through the Json_BasicInfo overrides below; all adjustment methods mutate
    /// hitData and peakData in place instead of returning new data.
    /// </summary>
    public class SwingClubData : Json_BasicInfo {
        /// <summary>
        /// Equals 180 / 3.14159265, about 57.29578, the factor that turns a radian value into
        /// degrees.
        /// </summary>
        public const float rationOfAngle = 180f / 3.14159265f;

        /// <summary>
        /// Both defaults come from ClientConfig at construction and are overwritten by Deserialize
        /// with the values stored in the dictionary.
        /// </summary>
        public string version = ClientConfig.DataVersion;
        public EnumModelType modelType = ClientConfig.modelType;

        public SyncVersion syncVersion;
        public UserInfo userInfo;
        /// <summary>
        /// Frames in recording order; every index held in peakData points into this list, so
        /// removing frames requires shifting those indices, as CalculatePeakData does for a leading
        /// trim.
        /// </summary>
        public List<HitData> hitData;
        /// <summary>
        /// Keys are HitState values; -1 marks a phase with no frame yet, and CalculatePeakData adds
        /// the HitState.End key, which the constructors do not create.
        /// </summary>
        public Dictionary<HitState, int> peakData;
        /// <summary>
        /// The store is built with a reference back to this object, so it must be created after the
        /// object exists but needs nothing else from it here.
        /// </summary>
        public HitDataCounterStore dataStore;

        /// <summary>
        /// Leaves userInfo and hitData null, so they must be assigned before Serialize or any
        /// adjustment method dereferences them.
        /// </summary>
        public SwingClubData() {
            syncVersion = new SyncVersion();
            dataStore = new HitDataCounterStore (this);

            // Adds one entry per HitState value from 0 up to but not including End, each set to
            // -1; this assumes the enum values are consecutive integers starting at 0.
            peakData = new Dictionary<HitState, int> ();
            for (int i = 0; i < (int)HitState.End; ++i)
                peakData.Add ((HitState)i, -1);
            // Clear runs last so the store starts empty after all other fields are set up.
            dataStore.Clear ();
        }

        /// <summary>
        /// peakData and dataStore are built before Deserialize; if json is null, Deserialize
        /// returns at once and syncVersion, userInfo and hitData stay null.
        /// </summary>
        public SwingClubData(Dictionary<string, object> json, int vercode) {
            peakData = new Dictionary<HitState, int> ();
            for (int i = 0; i < (int)HitState.End; ++i)
                peakData.Add ((HitState)i, -1);
            dataStore = new HitDataCounterStore (this);

            // vercode is passed through to every nested constructor so they all read the same data
            // layout.
            Deserialize (json, vercode);
            dataStore.Clear ();
        }

        /// <summary>
        /// Writes the version code argument, the version string, nested sync and user dictionaries,
        /// one dictionary per frame, and the model type as an integer; Deserialize does not read
        /// "DataVersionCode" back and relies on the vercode its caller passes.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode) {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.SetInteger("DataVersionCode", vercode);
            json.Set("version", version);
            json.Set("syncVersion", syncVersion.Serialize(vercode));
            // userInfo is dereferenced directly, so calling this on an object made by the
            // parameterless constructor needs userInfo assigned first.
            Dictionary<string, object> dictionary = userInfo.Serialize(vercode);
            json.Set("userInfo", dictionary);
            // Frames keep their list order, so frame indices match after a round trip through
            // Deserialize.
            var hitDataList = hitData.Select(f => f.Serialize(vercode))
                                     .ToList();
            json.Set("hitData", hitDataList);
            json.SetInteger("modelType",(int)modelType);
            return json;
        }

        public override void Deserialize(Dictionary<string,object> json, int vercode) {
            // A null dictionary leaves every field as it was instead of clearing it.
            if (json == null) {
                return;
            }
            version = json.GetString("version");
            syncVersion = new SyncVersion(json.Get<Dictionary<string, object>>("syncVersion"), vercode);
            var dictionary = json.Get<Dictionary<string, object>>("userInfo");
            userInfo = new UserInfo(dictionary, vercode);
            var list = json.Get<List<object>>("hitData");
            // Elements that are not string-keyed dictionaries become null through the "as" cast
            // and are handed to the HitData constructor as null.
            hitData = list.Select(f => new HitData(f as Dictionary<string, object>, vercode))
                          .ToList();
            // The stored integer is cast straight to the enum, so any integer value is accepted
            // without a range check.
            modelType = (EnumModelType)json.GetInteger("modelType");
        }

        #region Adjust Hand Data
        /// <summary>
        /// Fun6 can remove trailing frames through DeleteHitData, and CalculatePeakData then sets
        /// the ClubHeightEndMax and End indices from the new frame count, so the peak calculation
        /// must come after the adjustment.
        /// </summary>
        public void AdjustImpactHandData () {
            if (Base.It.ConfigData.useNewAdjustScheme)
                Fun6 ();
            else
                Fun2 ();

            CalculatePeakData ();
        }
        /// <summary>
        /// Smooths the hand's angular speed around the impact frame, integrates it forward to
        /// rebuild the hand rotation for every later frame, and then sets the club rotation of
        /// every frame from the hand rotation.
        /// </summary>
        public void AdjustImpactHandDataByGyro() {
            int impactIndex = peakData [HitState.ClubVertical];
            if (impactIndex == -1) {
                return;
            }
            // The window reaches adjustImpactHandDataCount frames each side of impact, clamped to
            // the list; for example impact 10 and count 4 give begin 6 and end 14, or end 11 when
            // the list has 12 frames.
            int begin = impactIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (begin < 0)
                begin = 0;
            int end = impactIndex + Base.It.ConfigData.adjustImpactHandDataCount;
            if (end >= hitData.Count - 1)
                end = hitData.Count - 1;


            // grasp_ClubeStyle set to true switches the bone used throughout this method from
            // RightHand to LeftHand.
            SkeletonType skt = SkeletonType.RightHand;
            if(userInfo.userBaseInfo.grasp_ClubeStyle)
                skt = SkeletonType.LeftHand;
            Vector3 oldSpeed = hitData[begin].skeletonsData[(int)skt].angleSpeed;
            Vector3 newSpeed = hitData[end].skeletonsData[(int)skt].angleSpeed;
            Vector3 deltaSpeed = (newSpeed - oldSpeed) / (end - begin);
            // Frames begin through end-1 get a straight-line blend from the begin speed toward the
            // end speed, and frame end keeps its own value; with begin 6, end 10, x speeds 0 and
            // 8, the step is 2 and frames 6 to 9 get 0, 2, 4, 6. When count is 0, begin equals end
            // and this loop does nothing.
            for (int i = begin; i < end; ++i) {
                hitData [i].skeletonsData[(int)skt].angleSpeed = oldSpeed + deltaSpeed * (i - begin);
            }
            // Runs from begin+1 to the last frame, not only to end, and each step reads the
            // rotation written by the previous step, so the loop must stay in ascending order.
            for (int i = begin + 1; i < hitData.Count; ++i) {
               
                Vector3 av = hitData[i - 1].skeletonsData[(int)skt].angleSpeed;
                // The speed axes are reordered to (x, -z, y) and each scaled by 1/960 before use.
                float tvx = av.x;
                float tvy = -av.z;
                float tvz = av.y;
                float tvxr = tvx / 960f;
                float tvyr = tvy / 960f;
                float tvzr = tvz / 960f;
                Quaternion sr = Quaternion.Euler(hitData[i - 1].skeletonsData[(int)skt].rotation);
                float qx = -sr.x;
                float qy = sr.z;
                float qz = -sr.y;
                float qw = -sr.w;
                // These four lines form the quaternion product of q with (1, tvxr, tvyr, tvzr),
                // giving the previous rotation advanced by the scaled angular speed.
                float le = qw - qx * tvxr - qy * tvyr - qz * tvzr;
                float qx1 = qw * tvxr + qx + qy * tvzr - qz * tvyr;
                float qy1 = qw * tvyr - qx * tvzr + qy + qz * tvxr;
                float qz1 = qw * tvzr + qx * tvyr - qy * tvxr + qz;
                Quaternion newSrrr = new Quaternion(-qx1, -qz1, qy1, -le);//再次转换数据到标准笛卡尔空间
                hitData[i].skeletonsData[(int)skt].rotation = QuaternionHelper.Quaternion2Euler(newSrrr);
            }
            Quaternion TwoHandDirectionClub = Quaternion.Euler(hitData[impactIndex].skeletonsData[(int)skt].rotation);
            Quaternion TwoHandDirectionClubHand = Quaternion.Euler(hitData[impactIndex].skeletonsData[(int)SkeletonType.Club].rotation);
            Quaternion tttt = Quaternion.Inverse(TwoHandDirectionClub) * TwoHandDirectionClubHand;
            // The value tttt holds from here on is the fixed rotation that turns Vector3.down onto
            // Vector3.left, and that is what the loop below uses.
            tttt = Quaternion.FromToRotation(Vector3.down, Vector3.left);
            // Covers every frame, including those before begin, so afterwards the club rotation of
            // each frame equals its hand rotation followed by tttt.
            for (int i = 0; i < hitData.Count; i++) {
                hitData [i].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler(Quaternion.Euler(hitData[i].skeletonsData[(int)skt].rotation) * tttt);
            }
        }
        /// <summary>
        /// 延长轨迹
        /// </summary>
        public void Fun1() {
            // Fits a quadratic per axis to the club's down direction between begin and impact,
            // extends it past impact (x mirrored, y and z continued), and turns each club frame
            // after impact toward the extended curve; the window after impact here is three times
            // adjustImpactHandDataCount.
            int impactIndex = peakData [HitState.ClubVertical];
            if (impactIndex == -1) {
                return;
            }
            // Curve samples are taken every half frame, so the frames after impact follow the
            // fitted curve at half the frame rate.
            float gap = 0.5f;
            int begin = impactIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (begin < 0)
                begin = 0;
            int end = impactIndex + 3 * Base.It.ConfigData.adjustImpactHandDataCount;
            if (end >= hitData.Count - 1)
                end = hitData.Count - 1;

    
            int xMinIndex = begin;
            int yMinIndex = begin;
            int zMinIndex = begin;
            // p1 and p2 are the club's down vectors at begin and at impact, the two fixed ends of
            // each per-axis fit.
            Vector3 p1 = Quaternion.Euler(hitData[begin].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down;
            Vector3 p2 = Quaternion.Euler(hitData[impactIndex].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down;
            // Each LinearEquation is built from two (frame, value) pairs, one per axis, and is
            // used only to measure how far other frames lie from it.
            LinearEquation linearEquationX = new LinearEquation(begin, p1.x, impactIndex, p2.x);
            LinearEquation linearEquationY = new LinearEquation(begin, p1.y, impactIndex, p2.y);
            LinearEquation linearEquationZ = new LinearEquation(begin, p1.z, impactIndex, p2.z);

            // For each axis, keeps the inner frame whose value has the largest sqrDistance from
            // the line, taking the later frame only when it is strictly larger; with no inner
            // frame the index stays at begin.
            for (int i = begin + 1; i < impactIndex; ++i) {
                if (linearEquationX.sqrDistance(xMinIndex, (Quaternion.Euler(hitData[xMinIndex].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down).x) <
                   linearEquationX.sqrDistance(i, (Quaternion.Euler(hitData[i].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down).x)) {
                    xMinIndex = i;
                }
                if (linearEquationY.sqrDistance(yMinIndex, ( Quaternion.Euler(hitData[yMinIndex].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down ).y) <
                   linearEquationY.sqrDistance(i, ( Quaternion.Euler(hitData[i].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down ).y)) {
                    yMinIndex = i;
                }
                if (linearEquationZ.sqrDistance(zMinIndex, ( Quaternion.Euler(hitData[zMinIndex].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down ).z) <
                   linearEquationZ.sqrDistance(i, ( Quaternion.Euler(hitData[i].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down ).z)) {
                    zMinIndex = i;
                }
            }
            // Each QuadraticEquation is built from three (frame, value) pairs: begin, impact and
            // the frame that deviated most on that axis.
            QuadraticEquation quadraticEquationX = new QuadraticEquation(begin, p1.x, impactIndex, p2.x, xMinIndex, ( Quaternion.Euler(hitData[xMinIndex].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down ).x);
            QuadraticEquation quadraticEquationY = new QuadraticEquation(begin, p1.y, impactIndex, p2.y, yMinIndex, ( Quaternion.Euler(hitData[yMinIndex].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down ).y);
            QuadraticEquation quadraticEquationZ = new QuadraticEquation(begin, p1.z, impactIndex, p2.z, zMinIndex, ( Quaternion.Euler(hitData[zMinIndex].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down ).z);

            List<Vector3> pList = new List<Vector3>();
            // With impact 20 and end 24, t takes 20.5, 21, ..., 23.5, giving seven samples.
            float t = impactIndex + gap;
            while (t < end) {
                Vector3 result = new Vector3();
                // x is point-mirrored about the impact frame: the value at t is twice the value at
                // impact minus the value at the frame as far before impact as t is after it.
                result.x = 2 * quadraticEquationX.GetYValue(impactIndex) - quadraticEquationX.GetYValue(2 * impactIndex - t);
                result.y = quadraticEquationY.GetYValue(t);
                result.z = quadraticEquationZ.GetYValue(t);

                pList.Add(result.normalized);

                t += gap;
            }
            Vector3 dir0, dir1;
            Quaternion offset = Quaternion.identity;
            int j = 0;
            // Frame k uses pList[k - impact - 1], the sample at t = impact + (k - impact) / 2;
            // there are end - impact - 1 frames and 2 * (end - impact) - 1 samples, so the index
            // stays in range.
            for (int k = impactIndex + 1; k < end ; ++k) {
                dir0 = Quaternion.Euler(hitData[k].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down;
                dir1 = pList[j];
                offset = Quaternion.FromToRotation(dir0.normalized, dir1.normalized);
                hitData [k].skeletonsData[(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [k].skeletonsData[(int)SkeletonType.Club].rotation));

                j++;
            }
            // Frames from end onward reuse the last rotation offset, which is identity when the
            // loop above made no step.
            for (int k = end; k < hitData.Count ; ++k) {
                hitData [k].skeletonsData[(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [k].skeletonsData[(int)SkeletonType.Club].rotation));
            }
        }
        /// <summary>
        /// 延长轨迹
        /// </summary>
        public void Fun2() {
            // Same fit and extension as Fun1, but on club head positions from ClubHeadPosition
            // rather than directions, with the window after impact set to twice
            // adjustImpactHandDataCount.
            int impactIndex = peakData [HitState.ClubVertical];
            if (impactIndex == -1) {
                return;
            }
            float gap = 0.5f;
            int begin = impactIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (begin < 0)
                begin = 0;
            int end = impactIndex + 2 * Base.It.ConfigData.adjustImpactHandDataCount;
            if (end >= hitData.Count - 1)
                end = hitData.Count - 1;
            //求单程轨迹最低点 
            ClubInfo clubInfo = userInfo.bagInfo.GetCurrentClub ();
            int xMinIndex = begin;
            int yMinIndex = begin;
            int zMinIndex = begin;
            // The fit ends are the club head positions at begin and impact, using the current club
            // from the user's bag.
            Vector3 p1 = ClubHeadPosition (begin, clubInfo);
            Vector3 p2 = ClubHeadPosition (impactIndex, clubInfo);
            LinearEquation linearEquationX = new LinearEquation(begin, p1.x, impactIndex, p2.x);
            LinearEquation linearEquationY = new LinearEquation(begin, p1.y, impactIndex, p2.y);
            LinearEquation linearEquationZ = new LinearEquation(begin, p1.z, impactIndex, p2.z);

            // Picks, per axis, the inner frame whose head position lies farthest from the line
            // between begin and impact, as in Fun1.
            for (int i = begin + 1; i < impactIndex; ++i) {
                if (linearEquationX.sqrDistance(xMinIndex, ClubHeadPosition (xMinIndex, clubInfo).x) <
                   linearEquationX.sqrDistance (i, ClubHeadPosition (i, clubInfo).x)) {
                    xMinIndex = i;
                }
                if (linearEquationY.sqrDistance (yMinIndex, ClubHeadPosition (yMinIndex, clubInfo).y) <
                   linearEquationY.sqrDistance (i, ClubHeadPosition (i, clubInfo).y)) {
                    yMinIndex = i;
                }
                if (linearEquationZ.sqrDistance (zMinIndex, ClubHeadPosition (zMinIndex, clubInfo).z) <
                   linearEquationZ.sqrDistance (i, ClubHeadPosition (i, clubInfo).z)) {
                    zMinIndex = i;
                }
            }
            QuadraticEquation quadraticEquationX = new QuadraticEquation (begin, p1.x, impactIndex, p2.x, xMinIndex, ClubHeadPosition (xMinIndex, clubInfo).x);
            QuadraticEquation quadraticEquationY = new QuadraticEquation (begin, p1.y, impactIndex, p2.y, yMinIndex, ClubHeadPosition (yMinIndex, clubInfo).y);
            QuadraticEquation quadraticEquationZ = new QuadraticEquation (begin, p1.z, impactIndex, p2.z, zMinIndex, ClubHeadPosition (zMinIndex, clubInfo).z);

            List<Vector3> pList = new List<Vector3>();
            float t = impactIndex + gap;
            while (t < end) {
                Vector3 result = new Vector3();
                result.x = 2 * quadraticEquationX.GetYValue (impactIndex) - quadraticEquationX.GetYValue (2 * impactIndex - t);
                result.y = quadraticEquationY.GetYValue (t);
                result.z = quadraticEquationZ.GetYValue (t);

                // Samples are kept as positions, not normalized, because the target direction is
                // derived from them below.
                pList.Add (result);

                t += gap;
            }
            Vector3 dir0, dir1;
            Quaternion offset = Quaternion.identity;
            int j = 0;
            for (int k = impactIndex + 1; k < end ; ++k) {
                dir0 = Quaternion.Euler (hitData [k].skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down;
                // The target direction points from the club joint's current position to the fitted
                // head position, and the rotation turns the club's down vector onto it.
                dir1 = (pList [j] - hitData [k].skeletonsData[(int)SkeletonType.Club].position).normalized;
                offset = Quaternion.FromToRotation (dir0, dir1);
                hitData [k].skeletonsData[(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [k].skeletonsData[(int)SkeletonType.Club].rotation));

                j++;
            }
            // Frames from end onward get the last frame's rotation offset, or identity when no
            // frame was adjusted.
            for (int k = end; k < hitData.Count ; ++k) {
                dir0 = Quaternion.Euler ( hitData [k].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
          
                hitData [k].skeletonsData[(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [k].skeletonsData[(int)SkeletonType.Club].rotation));
           
            }
        }
        /// <summary>
        /// 延长轨迹 调整挥杆数据以满足俱轨迹
        /// </summary>
        public void Fun3() {
            // BackToZero runs before the impact check, so the whole recording is rotated even when
            // this method then returns early.
            BackToZero ();
            ClubInfo c = userInfo.bagInfo.GetCurrentClub ();
            int impactIndex = peakData [HitState.ClubVertical];
            if (impactIndex == -1) {
                return;
            }
            // The window after impact is twice adjustImpactHandDataCount, clamped to the last
            // frame.
            int begin = impactIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (begin < 0)
                begin = 0;
            int end = impactIndex + 2 * Base.It.ConfigData.adjustImpactHandDataCount;
            if (end >= hitData.Count - 1)
                end = hitData.Count - 1;
            // 求单程轨迹最低点 
            Vector3 direction, direction0, directionMinusOne, clubPosition;
            int mid = impactIndex, yMinIndex = begin, zMinIndex = begin;
            float yMinData = float.MaxValue, zMinData = float.MinValue;
            // Over begin to impact inclusive, finds the frame with the lowest down-vector y and
            // the frame with the highest z; ties keep the earlier frame.
            for (int i = begin; i <= impactIndex; i++) {
                direction = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                if (direction.y < yMinData) {
                    yMinData = direction.y;
                    yMinIndex = i;
                }
                if (direction.z > zMinData) {
                    zMinData = direction.z;
                    zMinIndex = i;
                }
            }

            int min = mid;
            min = Math.Min (min, yMinIndex);
            min = Math.Min (min, zMinIndex);

            // Both arrays cover frames 0 to end-1, and entries after mid, yMinIndex or zMinIndex
            // are rebuilt by mirroring earlier frames.
            Vector3[] orignalImpactDirections = new Vector3[end]; //矫正前所有方向向量数组
            Vector3[] orignalImpactPositions = new Vector3[end]; //矫正前所有杆头位置向量数组
            for (int i = 0; i < end; i++) {
                orignalImpactDirections [i] = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                orignalImpactPositions [i] = ClubHeadPosition (i, c);
                if (i > mid) {
                    // x is point-mirrored about mid: with mid 30 and i 33 the value is 2 * x[30] -
                    // x[27]; each read index 2 * mid - i must be 0 or more.
                    orignalImpactDirections [i].x = 2 * orignalImpactDirections [mid].x - orignalImpactDirections [mid * 2 - i].x;
                    orignalImpactPositions [i].x = 2 * ClubHeadPosition (mid, c).x - ClubHeadPosition (mid * 2 - i, c).x;
                }
                if (i > yMinIndex) {
                    // y and z are mirrored as an even reflection: with yMinIndex 25, frame 33
                    // copies the y of frame 17.
                    orignalImpactDirections [i].y = orignalImpactDirections [yMinIndex * 2 - i].y;
                    orignalImpactPositions [i].y = ClubHeadPosition (yMinIndex * 2 - i, c).y;
                }
                if (i > zMinIndex) {
                    orignalImpactDirections [i].z = orignalImpactDirections [zMinIndex * 2 - i].z;
                    orignalImpactPositions [i].z = ClubHeadPosition (zMinIndex * 2 - i, c).z;
                }

                // Entries are normalized as they are written, and the mirror reads above always
                // look at lower, already normalized entries.
                orignalImpactDirections [i].Normalize ();
            }
            List<Vector3> adjustImpactDirections = new List<Vector3> ();//矫正后插入中间轨迹方向矩阵
            List<Vector3> adjustImpactPosition = new List<Vector3> (); //矫正后插入中间轨迹点矩阵
            // Each frame after impact adds two entries, the midpoint with the previous frame and
            // the frame itself, so the list holds twice as many entries as frames.
            for (int i = impactIndex + 1; i < end; ++i) {
                Vector3 p = orignalImpactDirections[i];
                Vector3 pMinusOne = orignalImpactDirections[i - 1];
                Vector3 midDir = (pMinusOne + p) / 2;
                adjustImpactDirections.Add (midDir.normalized);
                adjustImpactDirections.Add (p.normalized);
                Vector3 cp = orignalImpactPositions[i];
                Vector3 cpMinusOne = orignalImpactPositions[i - 1];
                Vector3 midClubPosition = (cpMinusOne + cp) / 2;
                adjustImpactPosition.Add (midClubPosition);
                adjustImpactPosition.Add (cp);
            }

            Quaternion impactOffset = Quaternion.identity;

            Vector3 positionOffset = Vector3.zero;

            int adjustImpactData_Imdex = 0;
            // Frames consume the list one entry each, so frame impact+1 gets the midpoint of
            // impact and impact+1, frame impact+2 the entry of impact+1, and so on at half speed.
            for (int x = impactIndex + 1; x < end ; ++x) {
                direction0 = Quaternion.Euler (hitData [x].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                directionMinusOne = adjustImpactDirections [adjustImpactData_Imdex];
                impactOffset = Quaternion.FromToRotation (direction0.normalized, directionMinusOne.normalized);
                hitData [x].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (impactOffset * Quaternion.Euler (hitData [x].skeletonsData [(int)SkeletonType.Club].rotation));
                clubPosition = hitData [x].skeletonsData [21].position;

                // The target point is the mirrored head position moved back along the target
                // direction by clubLength scaled by 0.0254.
                Vector3 adjustPosition = adjustImpactPosition [adjustImpactData_Imdex] - adjustImpactDirections [adjustImpactData_Imdex] * (c.clubLength * .0254f);

                // Only the last frame's offset survives the loop and is reused for the frames that
                // follow.
                positionOffset = adjustPosition - clubPosition;

                // The frame, the user info and the target point are handed to SwingHitDataQueue,
                // after the club rotation of the same frame has already been turned.
                SwingHitDataQueue.adjustIKSwingDataByClubPosition (hitData [x], userInfo, adjustPosition);
                adjustImpactData_Imdex++;
            }
            // Frames from end onward get the last rotation offset and a target equal to their own
            // club position moved by the last position offset.
            for (int k = end; k < hitData.Count ; ++k) {
                direction0 = Quaternion.Euler (hitData [k].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                hitData [k].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (impactOffset * Quaternion.Euler (hitData [k].skeletonsData [(int)SkeletonType.Club].rotation));
                SwingHitDataQueue.adjustIKSwingDataByClubPosition (hitData [k], userInfo, hitData [k].skeletonsData [(int)SkeletonType.Club].position + positionOffset);
            }

       
        }
        public void Fun4() {
            // Does the direction part of Fun3 only: no BackToZero, no position fit and no
            // SwingHitDataQueue call, so only club rotations change.
            int impactIndex = peakData [HitState.ClubVertical];
            if (impactIndex == -1) {
                return;
            }
            int begin = impactIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (begin < 0)
                begin = 0;
            int end = impactIndex + 2 * Base.It.ConfigData.adjustImpactHandDataCount;
            if (end >= hitData.Count - 1)
                end = hitData.Count - 1;

            // 求单程轨迹最低点
            Vector3 direction, directionMinusOne;
            // The lowest-y and highest-z searches match Fun3, over begin to impact inclusive.
            int mid = impactIndex, yMinIndex = begin, zMinIndex = begin;
            float yMinData = float.MaxValue, zMinData = float.MinValue;
            for (int i = begin; i <= impactIndex; i++) {
                direction = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                if (direction.y < yMinData) {
                    yMinData = direction.y;
                    yMinIndex = i;
                }
                if (direction.z > zMinData) {
                    zMinData = direction.z;
                    zMinIndex = i;
                }
            }

            int min = mid;
            min = Math.Min (min, yMinIndex);
            min = Math.Min (min, zMinIndex);

            // Mirroring rules and the index requirement are the same as in Fun3; entries are
            // normalized as they are written.
            Vector3[] orignalImpactDirections = new Vector3[end]; //矫正前所有方向向量数组
            for (int i = 0; i < end; i++) {
                orignalImpactDirections [i] = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                if (i > mid) {
                    orignalImpactDirections [i].x = 2 * orignalImpactDirections [mid].x - orignalImpactDirections [mid * 2 - i].x;
                }
                if (i > yMinIndex) {
                    orignalImpactDirections [i].y = orignalImpactDirections [yMinIndex * 2 - i].y;
                }
                if (i > zMinIndex) {
                    orignalImpactDirections [i].z = orignalImpactDirections [zMinIndex * 2 - i].z;
                }

                orignalImpactDirections [i].Normalize ();
            }
            List<Vector3> adjustImpactDirections = new List<Vector3> ();//矫正后插入中间轨迹方向矩阵
            // Two entries per frame after impact, midpoint first, so frames below advance through
            // them at half speed.
            for (int i = impactIndex + 1; i < end; ++i) {
                Vector3 p = orignalImpactDirections [i];
                Vector3 pMinusOne = orignalImpactDirections [i - 1];
                Vector3 midDir = (pMinusOne + p) / 2;

                adjustImpactDirections.Add (midDir.normalized);
                adjustImpactDirections.Add (p.normalized);
            }

            Quaternion offset = Quaternion.identity;
      
            int adjustImpactData_Imdex = 0;
            for (int x = impactIndex + 1; x < end ; ++x) {
                direction = Quaternion.Euler (hitData [x].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                directionMinusOne = adjustImpactDirections [adjustImpactData_Imdex];
                offset = Quaternion.FromToRotation (direction.normalized, directionMinusOne.normalized);
                hitData [x].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [x].skeletonsData [(int)SkeletonType.Club].rotation));

                adjustImpactData_Imdex++;
            }
            // Frames from end onward reuse the last rotation offset, or identity when no frame in
            // the window was adjusted.
            for (int k = end; k < hitData.Count ; ++k) {
                direction = Quaternion.Euler (hitData [k].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                hitData [k].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [k].skeletonsData [(int)SkeletonType.Club].rotation));
            }
        }
        /// <summary>
        /// 延长轨迹
        /// </summary>
        public void Fun5() {
            // Combines the direction fit of Fun1 with the head-position fit of Fun2, then moves
            // each frame after impact toward a point on the fitted path and turns its club toward
            // the fitted direction.
            int impactIndex = peakData [HitState.ClubVertical];
            if (impactIndex == -1) {
                return;
            }
            float gap = 0.5f;
            int begin = impactIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (begin < 0)
                begin = 0;
            int end = impactIndex + 2 * Base.It.ConfigData.adjustImpactHandDataCount;
            if (end >= hitData.Count - 1)
                end = hitData.Count - 1;
            int xMinIndex = begin;
            int yMinIndex = begin;
            int zMinIndex = begin;
            // The direction fit mirrors and extends the club's down vectors exactly as in Fun1,
            // with samples normalized.
            Vector3 p1 = Quaternion.Euler (hitData [begin].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
            Vector3 p2 = Quaternion.Euler (hitData [impactIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
            LinearEquation linearEquationX = new LinearEquation(begin, p1.x, impactIndex, p2.x);
            LinearEquation linearEquationY = new LinearEquation(begin, p1.y, impactIndex, p2.y);
            LinearEquation linearEquationZ = new LinearEquation(begin, p1.z, impactIndex, p2.z);

            for (int i = begin + 1; i < impactIndex; ++i) {
                if (linearEquationX.sqrDistance (xMinIndex, (Quaternion.Euler (hitData [xMinIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down).x) <
                   linearEquationX.sqrDistance (i, ( Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).x)) {
                    xMinIndex = i;
                }
                if (linearEquationY.sqrDistance (yMinIndex, ( Quaternion.Euler (hitData [yMinIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).y) <
                   linearEquationY.sqrDistance (i, ( Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).y)) {
                    yMinIndex = i;
                }
                if (linearEquationZ.sqrDistance (zMinIndex, ( Quaternion.Euler (hitData [zMinIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).z) <
                   linearEquationZ.sqrDistance (i, ( Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).z)) {
                    zMinIndex = i;
                }
            }
            QuadraticEquation quadraticEquationX = new QuadraticEquation(begin, p1.x, impactIndex, p2.x, xMinIndex, ( Quaternion.Euler (hitData [xMinIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).x);
            QuadraticEquation quadraticEquationY = new QuadraticEquation(begin, p1.y, impactIndex, p2.y, yMinIndex, ( Quaternion.Euler (hitData [yMinIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).y);
            QuadraticEquation quadraticEquationZ = new QuadraticEquation(begin, p1.z, impactIndex, p2.z, zMinIndex, ( Quaternion.Euler (hitData [zMinIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down ).z);

            List<Vector3> pList = new List<Vector3>();
            float t = impactIndex + gap;
            while (t < end) {
                Vector3 result = new Vector3();
                result.x = 2 * quadraticEquationX.GetYValue (impactIndex) - quadraticEquationX.GetYValue (2 * impactIndex - t);
                result.y = quadraticEquationY.GetYValue (t);
                result.z = quadraticEquationZ.GetYValue (t);

                pList.Add (result.normalized);

                t += gap;
            }

            // The position fit uses ClubHeadPosition with the current club, as in Fun2.
            ClubInfo clubInfo = userInfo.bagInfo.GetCurrentClub ();
            int xMinIndexClub = begin;
            int yMinIndexClub = begin;
            int zMinIndexClub = begin;
            Vector3 p1Club = ClubHeadPosition (begin, clubInfo);
            Vector3 p2Club = ClubHeadPosition (impactIndex, clubInfo);
            LinearEquation linearEquationXClub = new LinearEquation (begin, p1Club.x, impactIndex, p2Club.x);
            LinearEquation linearEquationYClub = new LinearEquation (begin, p1Club.y, impactIndex, p2Club.y);
            LinearEquation linearEquationZClub = new LinearEquation (begin, p1Club.z, impactIndex, p2Club.z);

            for (int tt = begin + 1; tt < impactIndex; ++tt) {
                if (linearEquationXClub.sqrDistance (xMinIndexClub, ClubHeadPosition (xMinIndexClub, clubInfo).x) <
                   linearEquationXClub.sqrDistance (tt, ClubHeadPosition (tt, clubInfo).x)) {
                    xMinIndexClub = tt;
                }
                if (linearEquationYClub.sqrDistance (yMinIndexClub, ClubHeadPosition (yMinIndexClub, clubInfo).y) <
                   linearEquationYClub.sqrDistance (tt, ClubHeadPosition (tt, clubInfo).y)) {
                    yMinIndexClub = tt;
                }
                if (linearEquationZClub.sqrDistance (zMinIndexClub, ClubHeadPosition (zMinIndexClub, clubInfo).z) <
                   linearEquationZClub.sqrDistance (tt, ClubHeadPosition (tt, clubInfo).z)) {
                    zMinIndexClub = tt;
                }
            }
            QuadraticEquation quadraticEquationXClub = new QuadraticEquation (begin, p1Club.x, impactIndex, p2Club.x, xMinIndexClub, ClubHeadPosition (xMinIndexClub, clubInfo).x);
            QuadraticEquation quadraticEquationYClub = new QuadraticEquation (begin, p1Club.y, impactIndex, p2Club.y, yMinIndexClub, ClubHeadPosition (yMinIndexClub, clubInfo).y);
            QuadraticEquation quadraticEquationZClub = new QuadraticEquation (begin, p1Club.z, impactIndex, p2Club.z, zMinIndexClub, ClubHeadPosition (zMinIndexClub, clubInfo).z);


            // Uses the same start, step and limit as the direction samples, so pListClub and pList
            // have the same count and share indices.
            List<Vector3> pListClub = new List<Vector3>();
            float ii = impactIndex + gap;
            while (ii < end) {
                Vector3 result = new Vector3();
                result.x = 2 * quadraticEquationXClub.GetYValue (impactIndex) - quadraticEquationXClub.GetYValue (2 * impactIndex - ii);
                result.y = quadraticEquationYClub.GetYValue (ii);
                result.z = quadraticEquationZClub.GetYValue (ii);

                pListClub.Add (result);

                ii += gap;
            }

            List<Vector3> pListClub1 = new List<Vector3>();

            for (int iii = 0; iii < pListClub.Count; iii++) {
                // Each target point is the fitted head position moved back along the fitted
                // direction by swingLength scaled by 0.0254.
                Vector3 result = pListClub [iii] - clubInfo.swingLength * .0254f * pList [iii].normalized;
                pListClub1.Add (result);
            }
            Vector3 dir0, dir1;
            Vector3 positionOffset = new Vector3 ();
            Quaternion offset = Quaternion.identity;


            int j = 0;
            // Frame k uses sample index k - impact - 1, the same half-speed pairing as Fun1.
            for (int k = impactIndex + 1; k < end ; ++k) {
                SwingHitDataQueue.adjustIKSwingDataByClubPosition (hitData [k], userInfo, pListClub1 [j]);
                // The offset is measured after the SwingHitDataQueue call, so it compares the
                // target with whatever position joint 21 holds after that call.
                positionOffset = pListClub1 [j] - hitData [k].skeletonsData [21].position;
                dir0 = Quaternion.Euler (hitData [k].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                dir1 = pList [j];
                offset = Quaternion.FromToRotation (dir0.normalized, dir1.normalized);
                hitData [k].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [k].skeletonsData [(int)SkeletonType.Club].rotation));
                j++;
            }
            // Frames from end onward are moved by the last position offset and turned by the last
            // rotation offset.
            for (int k = end; k < hitData.Count ; ++k) {
              
                SwingHitDataQueue.adjustIKSwingDataByClubPosition (hitData [k], userInfo, hitData [k].skeletonsData [21].position + positionOffset);
                hitData [k].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [k].skeletonsData [(int)SkeletonType.Club].rotation));
            }
        }

        /// <summary>
        /// Corrects the club's swing plane after impact: for each frame it measures how far the
        /// smoothed club direction tilts out of the averaged downswing plane, builds a rotation for
        /// that tilt, carries the last angle on past the window through a DampingEquation curve,
        /// undoes each rotation on the club, and finally trims trailing frames with DeleteHitData.
        /// </summary>
        public void Fun6() {
            //得到回旋点
            int impactIndex = peakData [HitState.ClubVertical];
            if (impactIndex == -1) {
                //判断完成
                return;
            }
            // The window after impact is twice adjustImpactHandDataCount, clamped to the last
            // frame.
            int begin = impactIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (begin < 0)
                begin = 0;
            int end = impactIndex + 2 * Base.It.ConfigData.adjustImpactHandDataCount;
            if (end >= hitData.Count - 1)
                end = hitData.Count - 1;

            // The reference axis is the averaged normal of consecutive club directions between
            // begin and impact.
            Vector3 aixs = GetAverageNormalDirection (begin, impactIndex);

            //逐桢矫正角度
            Vector3 p1 = Vector3.down;
            Vector3 p2 = Vector3.down;
            Vector3 originalDirection = Vector3.down;
            Quaternion perOffset = Quaternion.identity; //用于求offset

            Vector3 originalDirection1 = Vector3.down;

            // Every frame's club down vector is appended in order, so smoothed values below are
            // looked up by frame index.
            Vector3SmoothArray vector3SmoothArray = new Vector3SmoothArray ();
            for (int kk = 0; kk < hitData.Count; kk++) {
                p1 = Quaternion.Euler (hitData [kk].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                vector3SmoothArray.append (p1);
            }

            float angle = 0.0f;
            List<Quaternion> rotations = new List<Quaternion> ();
            Vector3 left_hand_dir = Vector3.down;
            // Runs from impact+1 through end inclusive, adding exactly one rotation per frame.
            for (int i = impactIndex + 1; i <= end; ++i) {
                p1 = vector3SmoothArray.Medium (i); 
                // p2 is the first smoothed direction at least 5 degrees away going backward, and
                // left_hand_dir the first going forward; near either end of the list the last
                // direction scanned is used.
                p2 = GetAimAngleDirection (5, false, i, vector3SmoothArray);
                left_hand_dir = GetAimAngleDirection (5, true, i, vector3SmoothArray);
                // 步骤：1.忽略原速度z轴，2.求击球面法向量
                Vector3 axes_length_x = Vector3.Cross (left_hand_dir, p2).normalized;
                Vector3 axes_length_y = Vector3.Cross (p1, axes_length_x).normalized;
                Vector3 axes_height_y = Vector3.Cross (aixs, axes_length_y).normalized; 
                // Vector3.Angle is unsigned, so the sign is set from which side of the reference
                // axis p1 lies: more than 90 degrees from it makes the angle negative.
                angle = Vector3.Angle (p1, axes_height_y);

                angle = Vector3.Angle (p1, aixs) > 90 ? -angle : angle;
                perOffset = Quaternion.AngleAxis (angle, axes_length_y.normalized);


                rotations.Add (perOffset);
            }
            // The damping curve spans up to the last frame index, with curvature from
            // adjustAngleCurvature.
            DampingEquation d = new DampingEquation(hitData.Count - 1, Base.It.ConfigData.adjustAngleCurvature);
            // Scaling by the curve value at end makes the curve equal the last window angle at
            // end, so the tail continues from it.
            float init = angle / d.GetValue (end);
            for (int i = end + 1; i < hitData.Count; ++i) {
                angle = d.GetValue (i) * init;
                p1 = vector3SmoothArray.Medium (i);
                p2 = GetAimAngleDirection (5, false, i, vector3SmoothArray);
                left_hand_dir = GetAimAngleDirection (5, true, i, vector3SmoothArray);

                Vector3 axes_length_x = Vector3.Cross (left_hand_dir, p2).normalized;
                // The axis is built the same way as axes_length_y in the window loop, from p1 and
                // the local plane normal.
                Vector3 axes_height_y = Vector3.Cross (p1.normalized, axes_length_x.normalized);

                perOffset = Quaternion.AngleAxis (angle, axes_height_y.normalized);
                rotations.Add (perOffset);

            }

            // The rotations list holds end - impact window entries plus Count - 1 - end tail
            // entries, which is Count - impact - 1, one per frame from impact+1, so rotations[i -
            // impact - 1] is that frame's entry.
            for (int i = impactIndex + 1; i < hitData.Count; i++) {
                originalDirection = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation)
                                    * Vector3.down;
                // The inverse is applied before the existing rotation, turning the club back by
                // the measured tilt.
                hitData [i].skeletonsData [(int)SkeletonType.Club].rotation = QuaternionHelper.Quaternion2Euler (
                    (Quaternion.Inverse (rotations [i - impactIndex - 1]) 
                    * Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation)));
                originalDirection1 = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation)
                                     * Vector3.down;
            }
            //也需要清理垃圾数据
            DeleteHitData (end);
        }

        /// <summary>
        /// Returns the normalized average of cross products of consecutive club down vectors from
        /// startIndex+1 to endIndex-1; with fewer than two frames between the indices the list is
        /// empty.
        /// </summary>
        public Vector3 GetAverageNormalDirection(int startIndex, int endIndex) {
            Vector3 dir = Vector3.forward;
            Vector3 p1 = Vector3.zero;
            Vector3 p2 = Vector3.zero;
            List<Vector3> list = new List<Vector3> ();
            for (int i = startIndex + 1; i < endIndex; ++i) {
                p1 = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                p2 = Quaternion.Euler (hitData [i - 1].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                // The cross product takes the later frame first, so swapping the operands flips
                // the axis and the sign test in Fun6.
                dir = Vector3.Cross (p1, p2).normalized;
                list.Add (dir);
            }
            // An empty list makes AverageDirection divide zero by zero, giving NaN components.
            Vector3 averageDir = AverageDirection (list);
            averageDir = averageDir.normalized;
            return averageDir;
        }

    
        /// <summary>
        /// Scans from the last frame down to endPos+1, removing frames whose points lie close to
        /// the reference point of joint 15, and stops at the first frame found not close enough.
        /// </summary>
        private void DeleteHitData(int endPos) {
            for (int i = hitData.Count - 1; i > endPos; --i) {
                Vector3 headPosition = hitData [i].skeletonsData [15].position;
                Vector3 headDirection = Quaternion.Euler (hitData [i].skeletonsData [15].rotation) * Vector3.up; //公用的head方向
                // The plane passes through joint 15's position with joint 15's rotated up vector
                // as its normal; both points are projected onto it for the second test.
                PlaneEquation planeEquation = new PlaneEquation(headPosition.x, headPosition.y, headPosition.z, headDirection);
                Vector3 RightHand = hitData [i].skeletonsData [21].position;
                Vector3 clubHandle = this.ClubHeadPosition (i, userInfo.bagInfo.GetCurrentClub ());
                Vector3 clubDir = Quaternion.Euler (hitData [i].skeletonsData [21].rotation) * Vector3.down;
                float handToHead = Vector3.Distance (headPosition, RightHand);
                float clubToHead = Vector3.Distance (headPosition, clubHandle);
                Vector3 left = RightHand - headPosition;
                Vector3 right = clubHandle - headPosition;
                float angleInternal = Vector3.Angle (left.normalized, right.normalized);
                float angleHandDir = Vector3.Angle (left.normalized, -clubDir.normalized);
                float angleClubDir = Vector3.Angle (right.normalized, clubDir.normalized);
                // Both thresholds come from bodyInfo.head scaled by 0.01, the second being 0.8
                // times the first.
                float headRangeConst = userInfo.bodyInfo.head * .01f;
                float ratio = 0.8f;
                float clubLength = userInfo.bagInfo.GetCurrentClub ().clubLength * .0254f;
                // When both angle checks are 90 degrees or less, the measure is the cross-product
                // magnitude of the two offsets divided by clubLength, which equals the distance
                // from the reference point to the line through the two points when those points
                // are clubLength apart.
                if (angleHandDir <= 90 && angleClubDir <= 90) {
                    if ((handToHead * clubToHead * Mathf.Sin (Mathf.Deg2Rad * angleInternal) / clubLength) < headRangeConst) {
                        RightHand = planeEquation.Projection (RightHand);
                        clubHandle = planeEquation.Projection (clubHandle);
                        handToHead = Vector3.Distance (headPosition, RightHand);
                        clubToHead = Vector3.Distance (headPosition, clubHandle);
                        // A frame that passes the first test but fails this one is kept, and the
                        // scan still goes on to the next lower frame.
                        if ((handToHead * clubToHead * Mathf.Sin (Mathf.Deg2Rad * angleInternal) / clubLength) < (headRangeConst * ratio)) {
                            hitData.Remove (hitData [i]);
                        }
                    } else {
                        // The first frame from the end whose unprojected measure reaches the
                        // threshold ends the scan, so frames below it are not examined.
                        break;
                    }
                } else if (angleHandDir > 90 || angleClubDir > 90) {
                    if ((handToHead < headRangeConst) || (clubToHead < headRangeConst)) {
                        RightHand = planeEquation.Projection (RightHand);
                        clubHandle = planeEquation.Projection (clubHandle);
                        handToHead = Vector3.Distance (headPosition, RightHand);
                        clubToHead = Vector3.Distance (headPosition, clubHandle);
                        // Removed when either projected point lies within 0.8 times the threshold
                        // of the reference point.
                        if ((handToHead < (headRangeConst * ratio)) || (clubToHead < (headRangeConst * ratio))) {
                            hitData.Remove (hitData [i]);
                        }
                    } else {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sums each component and divides by the count, without normalizing; callers normalize the
        /// result.
        /// </summary>
        private Vector3 AverageDirection(List<Vector3> DirectionList) {
            float sumx = 0, sumy = 0, sumz = 0;
            for (int i = 0; i < DirectionList.Count; ++i) {
                sumx += DirectionList [i].x;
                sumy += DirectionList [i].y;
                sumz += DirectionList [i].z;
            }
            return new Vector3 (sumx / (int)DirectionList.Count, sumy / DirectionList.Count, sumz / DirectionList.Count);
        }

        /// <summary>
        /// Returns the first club down vector, scanning forward or backward from startIndex, that
        /// is more than aimAngle degrees from the start frame's; for aim 5 and angles 0, 2, 4, 6 it
        /// returns the 6-degree one.
        /// </summary>
        public Vector3 GetAimAngleDirection(float aimAngle, bool isForward, int startIndex) {
            Vector3 originalDirection = Quaternion.Euler (hitData [startIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
            Vector3 p1 = Vector3.zero;
            float angle = 0.0f;
            if (isForward) {
                for (int i = startIndex; i < hitData.Count; i++) {
                    p1 = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                    angle = Vector3.Angle (originalDirection, p1);
                    if (angle > aimAngle) {
                        break;
                    }
                }
                // When no frame passes the limit, the direction of the last frame scanned, the
                // final or the first frame, is returned.
                return p1.normalized;
            } else {
                for (int i = startIndex; i >= 0; i--) {
                    p1 = Quaternion.Euler (hitData [i].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;

                    angle = Vector3.Angle (originalDirection, p1);
                    if (angle > aimAngle) {
                        break;
                    }
                }
                return p1.normalized;
            }
        }

        /// <summary>
        /// Same search as the overload above, but on the values vector3SmoothArray.Medium returns
        /// for each frame instead of raw club rotations.
        /// </summary>
        public Vector3 GetAimAngleDirection(float aimAngle, bool isForward, int startIndex, Vector3SmoothArray smoothArray) {
            // The smoothed array must hold one entry per frame of hitData, because the scan runs
            // over hitData's indices.
            Vector3 originalDirection = smoothArray.Medium (startIndex);
            Vector3 p1 = Vector3.zero;
            float angle = 0.0f;
            if (isForward) {
                for (int i = startIndex; i < hitData.Count; i++) {
                    p1 = smoothArray.Medium (i); 
                    angle = Vector3.Angle (originalDirection, p1);
                    if (angle > aimAngle) {
                        break;
                    }
                }
                return p1.normalized;
            } else {
                for (int i = startIndex; i >= 0; i--) {
                    p1 = smoothArray.Medium (i); 

                    angle = Vector3.Angle (originalDirection, p1);
                    if (angle > aimAngle) {
                        break;
                    }
                }
                return p1.normalized;
            }
        }

        /// <summary>
        /// Turns the whole recording about the vertical axis so that, in frame 0, the direction
        /// from Right_Palm to RightHand points along +x.
        /// </summary>
        public void BackToZero() {
            Vector3 front = hitData [0].skeletonsData [(int)SkeletonType.RightHand].position - hitData [0].skeletonsData [(int)SkeletonType.Right_Palm].position;
            // Dropping y keeps the rotation to a turn about the vertical axis; a front along +z
            // gives a 90-degree turn about y.
            front = new Vector3 (front.x, 0, front.z).normalized;
            Quaternion offset = Quaternion.FromToRotation (front, Vector3.right);

            // Every joint of every frame is turned by the same rotation, including speeds,
            // accelerations, angular speeds and the mass centre, so the data stays consistent; the
            // turn is about the origin, not a joint.
            for (int i = 0; i < hitData.Count; ++i) {

                for (int j = 0; j < hitData[i].skeletonsData.Length; ++j) 
                {
                    hitData [i].skeletonsData [j].position = offset * hitData [i].skeletonsData [j].position;
                    hitData [i].skeletonsData [j].rotation = QuaternionHelper.Quaternion2Euler (offset * Quaternion.Euler (hitData [i].skeletonsData [j].rotation));
                    hitData [i].skeletonsData [j].speed = offset * hitData [i].skeletonsData [j].speed;
                    hitData [i].skeletonsData [j].accSpeed = offset * hitData [i].skeletonsData [j].accSpeed;
                    hitData [i].skeletonsData [j].angleSpeed = offset * hitData [i].skeletonsData [j].angleSpeed;
                }

                hitData [i].massCenter = offset * hitData [i].massCenter;
            }
        }

        /// <summary>
        /// The head point is the club joint's position plus its rotated down vector scaled by
        /// swingLength times 0.0254.
        /// </summary>
        private Vector3 ClubHeadPosition(int index, ClubInfo clubInfo) {
            return hitData [index].skeletonsData [(int)SkeletonType.Club].position + 
                Quaternion.Euler (hitData [index].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down * (clubInfo.swingLength * 0.0254f);
        }

        /// <summary>
        /// Finds the Idle frame before impact using one of three configured methods, sets the last
        /// two peak indices from the frame count, and can drop every frame before Idle.
        /// </summary>
        public void CalculatePeakData() {
            bool leftHand = userInfo.userBaseInfo.grasp_ClubeStyle;

            int impactIndex = peakData [HitState.ClubVertical];
            // With impact unset, the end indices below are not refreshed either.
            if (impactIndex == -1) {
                return;
            }
            HitData data = new HitData();
            Vector3 tDirection = Vector3.zero;
            SkeletonType bone = SkeletonType.Club;
            Vector3 basicDir = Vector3.zero;
            float baseAngle = 180;
            float startAngle = 0;
            Vector3 angleSpeed = Vector3.zero;
            int cleanUpBackSwing_Type = 0;

            // These two are set from the current count, so any frame removal must happen before
            // this call.
            peakData [HitState.ClubHeightEndMax] = hitData.Count - 2;
            peakData [HitState.End] = hitData.Count - 1;

            // Type 1 walks back from impact and takes the first frame whose club angular speed
            // falls below startAngleSpeedThreshold times 0.017453292; if none does, Idle keeps its
            // previous value.
            if (Base.It.ConfigData.SwingHitDataQueue_CleanData_Type == 1) {
                //simple method, just for hitmaker
                for (int i = impactIndex; i >= 0; i--) {
                    data = hitData [i];
                    if (leftHand) {
                        if (data.skeletonsData [(int)bone].angleSpeed.magnitude < Base.It.ConfigData.startAngleSpeedThreshold * 0.017453292f) {
                            peakData [HitState.Idle] = i;
                            break;
                        }
                    } else {
                        if (data.skeletonsData [(int)bone].angleSpeed.magnitude < Base.It.ConfigData.startAngleSpeedThreshold * 0.017453292f) {
                            peakData [HitState.Idle] = i;
                            break;
                        }
                    }
                }
            } else if (Base.It.ConfigData.SwingHitDataQueue_CleanData_Type == 2) {
                //new method, in new set parameter in demo
                HitData peakAngleSpeed_tempHitData = hitData [impactIndex];
                // Type 2 tracks a running minimum walking back from impact, so Idle ends at the
                // frame with the lowest club angular speed; on equal values the frame nearest
                // impact wins, and Idle is unchanged if no frame is lower than impact's.
                for (int i = impactIndex; i >= 0; i--) {
                    data = hitData [i];
                    if (data.skeletonsData [(int)bone].angleSpeed.magnitude < peakAngleSpeed_tempHitData.skeletonsData [(int)bone].angleSpeed.magnitude) {
                        peakData [HitState.Idle] = i;
                        peakAngleSpeed_tempHitData = data;
                    }
                }
            } else {
                // The default method first finds the frame farthest in angle from the impact
                // direction, then walks forward from it to where the swing clearly starts.
                HitData peakAngleSpeed_tempHitData = hitData [impactIndex];
                data = hitData [impactIndex];
                Vector3 originalDirection = Quaternion.Euler (hitData [impactIndex].skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down;
                float angle = 0, angleMaxDiff = 0;
                // Example with AngleGate 10 and impact 50: angles 5, 30, 80, 75, 65 at frames 49
                // to 45 put Idle at 47 with maximum 80, and frame 45 is 15 below it, ending the
                // scan.
                for (int i = impactIndex - 1; i >= 0; i--) {
                    data = hitData [i];
                    angle = Vector3.Angle (originalDirection, Quaternion.Euler (data.skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down);
                    if (angle > angleMaxDiff) {
                        peakData [HitState.Idle] = i;
                        angleMaxDiff = angle;

                    } else if (angleMaxDiff - angle >= Base.It.ConfigData.SwingHitDataQueue_CleanData_AngleGate) {
                        break;
                    }
                }
                int maxDiffIndex = peakData [HitState.Idle];
                // From the maximum frame toward impact, takes the first frame that is ReturnAngle
                // back from the maximum or whose angular speed reaches the start threshold.
                for (; maxDiffIndex < impactIndex; maxDiffIndex++) {
                    data = hitData [maxDiffIndex];
                    angle = Vector3.Angle (originalDirection, Quaternion.Euler (data.skeletonsData [(int)SkeletonType.Club].rotation) * Vector3.down);
                    if (angleMaxDiff - angle >= Base.It.ConfigData.SwingHitDataQueue_CleanData_ReturnAngle ||
                       data.skeletonsData [(int)bone].angleSpeed.magnitude >= Base.It.ConfigData.startAngleSpeedThreshold * 0.017453292f) {
                        peakData [HitState.Idle] = maxDiffIndex;
                        break;
                    }
                }
                // When no frame met either test, Idle falls on the impact frame itself.
                if (maxDiffIndex == impactIndex) {
                    //没有找到，各种特殊情况
                    peakData [HitState.Idle] = maxDiffIndex;
                }
            }
            //delete past-swing-dataHitState.Idle
            if (Base.It.ConfigData.SwingClubData_EnableCleanPreposition && peakData [HitState.Idle] > 0) {
                // Only runs when cleaning is enabled and Idle is above 0, so nothing is removed
                // when Idle is the first frame.
                int shift = peakData [HitState.Idle];
                // Removes frames 0 to shift-1, so the Idle frame becomes frame 0.
                this.hitData.RemoveRange (0, shift);
                // Every entry through End, including entries still at -1, is reduced by shift, so
                // unset entries end below -1.
                for (int i = 0; i <= (int)HitState.End; ++i) {
                    peakData [(HitState)i] = peakData [(HitState)i] - shift;
                }
            }
        }
        #endregion
    }
}
