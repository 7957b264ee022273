/*
 * Finds key frame indices in a recorded clip of per-frame skeleton data for batting swings,
 * baseball pitching and softball pitching, then turns them into HitState frame maps. Each
 * CalcKeyStatePoint variant first drives the shared StatePointCalcManager singleton in a fixed
 * order: Start, then one Calc per frame in stored order, then End, and only after that does it
 * read indices from it. The pitching and swing variants then add their own points by scanning
 * per-frame signal arrays built from bone heights, accelerations and joint angles. Each of those
 * scans is bounded by points found before it, and a scan that finds nothing falls back to a
 * midpoint. GetHitState reads the points back and can scale them by the configured inserted-frame
 * count, GetNeedKeyType and GetShowKeyType list the states each clip type uses, and DebugCalcData
 * dumps every signal to a text file.
 */
using UnityEngine;
using System.Collections.Generic;
using zalroVex.Data;
using zalroVex.UI.Pad;
using System.IO;
using System;
using Client.Utils;
using zalroVex.UI;

namespace zalroVex
{
    /// <summary>
    /// Has only static methods and no fields, so all state between calls lives in the
    /// StatePointCalcManager singleton and in the dictionaries passed between methods.
    /// </summary>
    public class StatePointCalcUtils
    {
        /// <summary>
        /// 原来的代码，以上杆作为参考点，相关的重心调整为以上杆参考点。
        /// </summary>
        /// <param name="dataType">pitcher/swing</param>
        /// <param name="swingClubData">data info.</param>
        /// <param name="_calcMode">calc mode.</param>
        public static Dictionary<StatePointEnum, int> CalcKeyStatePoint(OpenDataType dataType, SwingClubData swingClubData, CalcMode _calcMode)
        {
            // Dispatches on the clip type: baseball and softball swings share
            // CalcKeyStatePoint_Swing, and each pitching type has its own detector; any other type
            // yields null, so callers must check the result before using it.
            if (dataType == OpenDataType.Swing)
            {
                return CalcKeyStatePoint_Swing(swingClubData, _calcMode);
            }
            else if (dataType == OpenDataType.Pitcher)
            {
                return CalcKeyStatePoint_BasePitching(swingClubData, _calcMode);
            }
            else if (dataType == OpenDataType.Swing_Softball)
            {
                return CalcKeyStatePoint_Swing(swingClubData, _calcMode);
            }
            else if (dataType == OpenDataType.Pitching_Softball)
            {
                return CalcKeyStatePoint_SoftPitching(swingClubData, _calcMode);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the five manager points plus three scanned points (negative move, heel strike,
        /// contact); GetHitState_Swing reads all eight keys, so it expects a dictionary produced
        /// here.
        /// </summary>
        public static Dictionary<StatePointEnum, int> CalcKeyStatePoint_Swing(SwingClubData swingClubData, CalcMode _calcMode)
        {

            // Start must come before the per-frame Calc calls and End after them; the indices
            // below are only read once the whole clip has been fed through.
            Singleton<StatePointCalcManager>.Instance.Start(_calcMode, swingClubData.userInfo);
            // The indices the manager returns are later used as positions in hitData, so frames
            // are passed in their stored order, one Calc per frame.
            for (int i = 0; i < swingClubData.hitData.Count; i++)
            {
                Singleton<StatePointCalcManager>.Instance.Calc(swingClubData.hitData[i]);
            }

            Singleton<StatePointCalcManager>.Instance.End();
            // 起手，大白处的索引
            int Bat_Idle = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_Idle);
            int Bat_ClubHeightMax = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ClubHeightMax);
            int Bat_Impact = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_Impact);
            int Bat_ReleaseHand = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ReleaseHand);
            int Bat_ClubHeightEndMax = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ClubHeightEndMax);

            // Each key is added exactly once; Dictionary.Add throws ArgumentException on a
            // repeated key, so any new point must use a key not already present.
            Dictionary<StatePointEnum, int> re = new Dictionary<StatePointEnum, int>();
            re.Add(StatePointEnum.Bat_Idle, Bat_Idle);
            re.Add(StatePointEnum.Bat_ClubHeightMax, Bat_ClubHeightMax);
            re.Add(StatePointEnum.Bat_Impact, Bat_Impact);
            re.Add(StatePointEnum.Bat_ReleaseHand, Bat_ReleaseHand);
            re.Add(StatePointEnum.Bat_ClubHeightEndMax, Bat_ClubHeightEndMax);


            // Looks for the lowest COMThrust value from frame 0 up to, but not including, the
            // impact frame; if Bat_Impact is 0 or -1 the loop does not run and frame 0 is
            // returned.
            int negativeIndex = GetNegativeMoveIndex(swingClubData, 0, Bat_Impact);
            int heelIndex = GetHeelStrikeIndex(swingClubData);
            // When no heel strike is found, the fallback is halfway between the negative move and
            // the clip end: with 200 frames and negativeIndex 60, 60 + (200 - 60) / 2 = 130.
            if (heelIndex == -1)
            {
                heelIndex = negativeIndex + (swingClubData.hitData.Count - negativeIndex) / 2;
            }
            // Takes the frame with the largest club acceleration magnitude; GetHeelStrikeIndex
            // computes this same index internally to choose where its own scan starts.
            int clubContactIndex = GetClubContactIndex(swingClubData);
            if (clubContactIndex == -1)
            {
                clubContactIndex = heelIndex + (swingClubData.hitData.Count - heelIndex) / 2;
            }
            // These three are added after the manager points, so the returned dictionary holds
            // eight keys in all.
            re.Add(StatePointEnum.Bat_NegativeMove, negativeIndex);
            re.Add(StatePointEnum.Bat_HeelStrike, heelIndex);
            re.Add(StatePointEnum.Bat_Contact, clubContactIndex);

            return re;
        }


        /// <summary>
        /// Builds the baseball pitching points as a chain: knee up first, foot contact searched
        /// after it, external rotation between those two, release after foot contact, and internal
        /// rotation after release.
        /// </summary>
        public static Dictionary<StatePointEnum, int> CalcKeyStatePoint_BasePitching(SwingClubData swingClubData, CalcMode _calcMode)
        {
            // Follows the same Start, per-frame Calc, End sequence as the swing path; of the
            // manager's points, only Bat_Idle and Bat_ClubHeightEndMax go into the result.
            Singleton<StatePointCalcManager>.Instance.Start(_calcMode, swingClubData.userInfo);
            for (int i = 0; i < swingClubData.hitData.Count; i++)
            {
                Singleton<StatePointCalcManager>.Instance.Calc(swingClubData.hitData[i]);
            }

            Singleton<StatePointCalcManager>.Instance.End();

            // 起手，大白处的索引
            int Bat_Idle = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_Idle);
            int Bat_ClubHeightMax = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ClubHeightMax);
            int Bat_Impact = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_Impact);
            int Bat_ReleaseHand = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ReleaseHand);
            int Bat_ClubHeightEndMax = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ClubHeightEndMax);

            Dictionary<StatePointEnum, int> re = new Dictionary<StatePointEnum, int>();
            re.Add(StatePointEnum.Bat_Idle, Bat_Idle);
            re.Add(StatePointEnum.Bat_ClubHeightEndMax, Bat_ClubHeightEndMax);

            // for base ball pitching
            int kneeUpIndex = GetKneeUpIndex_BaseBallPitching(swingClubData);
            // A -1 knee-up index falls back to the middle frame, for example 100 in a 200-frame
            // clip.
            if (kneeUpIndex == -1)
            {
                kneeUpIndex = swingClubData.hitData.Count / 2;
            }
           

            // Foot contact is searched from the knee-up frame onward, so it can only land after
            // that frame.
            int footContactIndex = GetFootContactIndex_BaseBallPitching(swingClubData, kneeUpIndex);
            // Each fallback below places the missing point halfway between the previous point and
            // the last frame, which keeps the points in rising order; with 200 frames and knee up
            // at 100, a missing foot contact becomes 150.
            if (footContactIndex == -1)
            {
                footContactIndex = kneeUpIndex + (swingClubData.hitData.Count - kneeUpIndex) / 2;
            }

            // Searched only between knee up and foot contact; the end bound is exclusive, so the
            // foot contact frame itself is never a candidate.
            int maxExternalRotationIndex = GetMaxExternalRotationIndex_BaseBallPitching(swingClubData, kneeUpIndex, footContactIndex);
            if (maxExternalRotationIndex == -1)
            {
                maxExternalRotationIndex = footContactIndex + (swingClubData.hitData.Count - footContactIndex) / 2;
            }

            // Release is searched from foot contact to the clip end, independently of the external
            // rotation frame, so nothing forces it to come after that frame.
            int releaseIndex = GetReleaseIndex_BaseBallPitching(swingClubData, footContactIndex);
            if (releaseIndex == -1)
            {
                releaseIndex = maxExternalRotationIndex + (swingClubData.hitData.Count - maxExternalRotationIndex) / 2;
            }
            // 释放到死亡结束这段区间
            int maxInternalRotationIndex = GetMaxInternalRotationIndex_BaseBallPitching(swingClubData, releaseIndex, releaseIndex + (swingClubData.hitData.Count - releaseIndex) / 5 * 4);
            // The window passed above starts at release and covers four fifths of the remaining
            // frames, with the division done first: with 200 frames and release at 97, (200 - 97)
            // / 5 * 4 = 20 * 4 = 80, so frames 97 to 176 are scanned.
            if (maxInternalRotationIndex == -1)
            {
                // Internal rotation falls back halfway between release and the last frame.
                maxInternalRotationIndex = releaseIndex + (swingClubData.hitData.Count - releaseIndex) / 2;
            }
           
            // Only the two manager points and these five pitching points are returned, which are
            // exactly the keys GetHitState_BasePitching reads.
            re.Add(StatePointEnum.BasePitching_KneeUp, kneeUpIndex);
            re.Add(StatePointEnum.BasePitching_FootContact, footContactIndex);
            re.Add(StatePointEnum.BasePitching_MaxExternalRotation, maxExternalRotationIndex);
            re.Add(StatePointEnum.BasePitching_Release, releaseIndex);
            re.Add(StatePointEnum.BasePitching_MaxInternalRotation, maxInternalRotationIndex);

            return re;
        }

        /// <summary>
        /// Builds the softball pitching points around foot contact: launch and external rotation
        /// are searched before it, and release is searched between launch and foot contact.
        /// </summary>
        public static Dictionary<StatePointEnum, int> CalcKeyStatePoint_SoftPitching(SwingClubData swingClubData, CalcMode _calcMode)
        {
            Singleton<StatePointCalcManager>.Instance.Start(_calcMode, swingClubData.userInfo);
            for (int i = 0; i < swingClubData.hitData.Count; i++)
            {
                Singleton<StatePointCalcManager>.Instance.Calc(swingClubData.hitData[i]);
            }

            Singleton<StatePointCalcManager>.Instance.End();

            // 起手，大白处的索引
            int Bat_Idle = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_Idle);
            int Bat_ClubHeightEndMax = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ClubHeightEndMax);

            Dictionary<StatePointEnum, int> re = new Dictionary<StatePointEnum, int>();
            re.Add(StatePointEnum.Bat_Idle, Bat_Idle);
            re.Add(StatePointEnum.Bat_ClubHeightEndMax, Bat_ClubHeightEndMax);
            int footContactIndex = swingClubData.hitData.Count / 2; // 50%
            footContactIndex = GetFootContactIndex_SoftBallPitching(swingClubData);
            // A -1 foot contact falls back to the middle frame; every other softball point is
            // bounded by this index, so it is settled first.
            if (footContactIndex == -1)
            {
                footContactIndex = swingClubData.hitData.Count / 2;
            }

            // Launch is the smallest thigh-to-shin angle from frame 0 up to, but not including,
            // foot contact.
            int launchIndex = GetLaunchIndex_SoftBallPitching(swingClubData, footContactIndex);
            if (launchIndex == -1)
            {
                launchIndex = footContactIndex + (swingClubData.hitData.Count - footContactIndex) / 2;
            }

            // External rotation is searched over the same window before foot contact, from frame 0
            // to footContactIndex minus one.
            int maxExternalRotationIndex = GetMaxExternalRotationIndex_SoftBallPitching(swingClubData, 0, footContactIndex);
            if (maxExternalRotationIndex == -1)
            {
                maxExternalRotationIndex = footContactIndex + (swingClubData.hitData.Count - footContactIndex) / 2;
            }

            // Release is searched from launch up to foot contact; if launch is at or after foot
            // contact the window is empty, -1 comes back and the fallback applies.
            int releaseIndex = GetReleaseIndex_SoftBallPitching(swingClubData, launchIndex, footContactIndex);
            if (releaseIndex == -1)
            {
                // The fallback lies halfway from the external rotation frame to the end: with 120
                // frames and that frame at 40, 40 + 80 / 2 = 80.
                releaseIndex = maxExternalRotationIndex + (swingClubData.hitData.Count - maxExternalRotationIndex) / 2;
            }

            // The four softball points plus the two manager points are the six keys
            // GetHitState_SoftPitching reads.
            re.Add(StatePointEnum.SoftPitching_Launch, launchIndex);
            re.Add(StatePointEnum.SoftPitching_FootContact, footContactIndex);
            re.Add(StatePointEnum.SoftPitching_MaxExternalRotation, maxExternalRotationIndex);
            re.Add(StatePointEnum.SoftPitching_Release, releaseIndex);

            return re;
        }
        #region 重写部分



        /// <summary>
        /// Feeds the clip through the manager like the typed variants but returns only the five
        /// manager points and none of the scanned ones, so its result suits GetHitState_Old and not
        /// GetHitState_Swing.
        /// </summary>
        public static Dictionary<StatePointEnum, int> CalcKeyStatePoint(SwingClubData swingClubData, CalcMode _calcMode)
        {
            // Same Start, per-frame Calc, End order as the other variants; the indices read
            // afterwards are returned as the manager gives them.
            Singleton<StatePointCalcManager>.Instance.Start(_calcMode,swingClubData.userInfo);
			for(int i =0; i<swingClubData.hitData.Count; i++)
			{
                Singleton<StatePointCalcManager>.Instance.Calc(swingClubData.hitData[i]);
			}

            Singleton<StatePointCalcManager>.Instance.End();
			// 起手，大白处的索引
            int Bat_Idle = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_Idle);
            int Bat_ClubHeightMax = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ClubHeightMax);
            int Bat_Impact = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_Impact);
            int Bat_ReleaseHand = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ReleaseHand);
            int Bat_ClubHeightEndMax = Singleton<StatePointCalcManager>.Instance.GetStatePointIndex(StatePointEnum.Bat_ClubHeightEndMax);

            Dictionary<StatePointEnum, int> re = new Dictionary<StatePointEnum, int>();
            re.Add(StatePointEnum.Bat_Idle, Bat_Idle);
            re.Add(StatePointEnum.Bat_ClubHeightMax, Bat_ClubHeightMax);
            re.Add(StatePointEnum.Bat_Impact, Bat_Impact);
            re.Add(StatePointEnum.Bat_ReleaseHand, Bat_ReleaseHand);
            re.Add(StatePointEnum.Bat_ClubHeightEndMax, Bat_ClubHeightEndMax);
            return re;
        }


		/// <summary>
		/// Runs the five-point calculation and converts it in one step; with interpolation, every
		/// index except a missing hand release is scaled.
		/// </summary>
		public static Dictionary<HitState, int> GetHitState_Old(SwingClubData swingClubData, CalcMode _calcMode, bool interpolation = false)
        {
            Dictionary<StatePointEnum, int> statePoints = CalcKeyStatePoint(swingClubData, _calcMode);
            return GetHitState_Old(statePoints,interpolation);
        }

        /// <summary>
        /// 根据打点的不同模式获取帧点
        /// </summary>
        /// <returns>The hit state.</returns>
        public static Dictionary<HitState, int> GetHitState(OpenDataType type, Dictionary<StatePointEnum, int> statePoints, bool interpolation = false)
        {
            // Uses the same type split as CalcKeyStatePoint, so statePoints must come from the
            // matching calculation, or the dictionary indexers in the chosen method throw
            // KeyNotFoundException; unknown types return null.
            if (type == OpenDataType.Swing)
            {
                return GetHitState_Swing(statePoints,interpolation);
            }
            else if (type == OpenDataType.Swing_Softball)
            {
                return GetHitState_Swing(statePoints, interpolation);
            }
            else if (type == OpenDataType.Pitcher)
            {
                return GetHitState_BasePitching(statePoints, interpolation);
            }
            else if (type == OpenDataType.Pitching_Softball)
            {
                return GetHitState_SoftPitching(statePoints, interpolation);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// 奇葩的摸版在图3附件的双标文档中对应着
        /// </summary>
        /// <returns>The hit state.</returns>
        public static Dictionary<HitState, int> GetHitState_Swing(Dictionary<StatePointEnum, int> statePoints, bool interpolation = false)
        {

            // All eight keys must be present, as they are in the output of
            // CalcKeyStatePoint_Swing.
            int Bat_Idle = statePoints[StatePointEnum.Bat_Idle];
            int Bat_ClubHeightMax = statePoints[StatePointEnum.Bat_ClubHeightMax];
            int Bat_Impact = statePoints[StatePointEnum.Bat_Impact];
            int Bat_ClubHeightEndMax = statePoints[StatePointEnum.Bat_ClubHeightEndMax];
            int Bat_ReleaseHand = statePoints[StatePointEnum.Bat_ReleaseHand];
            int negativeIndex = statePoints[StatePointEnum.Bat_NegativeMove];
            int heelIndex = statePoints[StatePointEnum.Bat_HeelStrike];
            int clubContactIndex = statePoints[StatePointEnum.Bat_Contact];
            // 这段代码针对部分没有识别到点的数据
            if (Bat_Impact == -1)
            {
                Bat_Impact = 0;
            }
            // 这段代码针对部分没有识别到点的数据
            if (Bat_ClubHeightMax == -1)
            {
                Bat_ClubHeightMax = 0;
            }
            
            Dictionary<HitState, int> re = new Dictionary<HitState, int>();
            // Without interpolation the factor is 1 and indices pass through unchanged; with it,
            // each index is multiplied by the configured inserted-frame count, so frame 37 with a
            // count of 4 becomes 148.
            int interpolationNum = interpolation ? Base.It.ConfigData.insertFrameCount : 1;

            // Idle and ClubHeightEndMax are scaled as they come, without any -1 check.
            re.Add(HitState.Idle, (int)((Bat_Idle) * interpolationNum));
            re.Add(HitState.ClubHeightMax, (int)((Bat_ClubHeightMax) * interpolationNum));

            re.Add(HitState.Impact, (int)((Bat_Impact) * interpolationNum));
            re.Add(HitState.ClubHeightEndMax, (int)((Bat_ClubHeightEndMax) * interpolationNum));

            // A missing hand release stays -1 instead of being scaled, so consumers can still test
            // for -1 after interpolation.
            if (Bat_ReleaseHand != -1)
            {
                re.Add(HitState.TrailHandRelease, (int)((Bat_ReleaseHand) * interpolationNum));
            }
            else
            {
                re.Add(HitState.TrailHandRelease, -1);
            }

            // The three scanned swing points are scaled like the others; CalcKeyStatePoint_Swing
            // fills them with non-negative frames, since each of its searches and fallbacks starts
            // from frame 0 or later.
            re.Add(HitState.Bat_NegativeMove, (int)((negativeIndex) * interpolationNum));
            re.Add(HitState.Bat_HeelStrike, (int)((heelIndex) * interpolationNum));
            re.Add(HitState.Bat_Contact, (int)((clubContactIndex) * interpolationNum));

            return re;
        }

        /// <summary>
        /// 奇葩的摸版在图3附件的双标文档中对应着
        /// </summary>
        /// <returns>The hit state.</returns>
        public static Dictionary<HitState, int> GetHitState_BasePitching(Dictionary<StatePointEnum, int> statePoints, bool interpolation = false)
        {
            // Needs the seven keys produced by CalcKeyStatePoint_BasePitching, whose fallbacks
            // leave none of the five pitching points at -1.
            int Bat_Idle = statePoints[StatePointEnum.Bat_Idle];
            int Bat_ClubHeightEndMax = statePoints[StatePointEnum.Bat_ClubHeightEndMax];
            int BasePitching_KneeUp = statePoints[StatePointEnum.BasePitching_KneeUp];
            int BasePitching_FootContact = statePoints[StatePointEnum.BasePitching_FootContact];
            int BasePitching_MaxExternalRotation = statePoints[StatePointEnum.BasePitching_MaxExternalRotation];
            int BasePitching_Release = statePoints[StatePointEnum.BasePitching_Release];
            int BasePitching_MaxInternalRotation = statePoints[StatePointEnum.BasePitching_MaxInternalRotation];
           

            Dictionary<HitState, int> re = new Dictionary<HitState, int>();

            // Same scaling rule as the swing method, but with no -1 handling, so every value is
            // multiplied.
            int interpolationNum = interpolation ? Base.It.ConfigData.insertFrameCount : 1;

            re.Add(HitState.Idle, (int)(Bat_Idle * interpolationNum));
            re.Add(HitState.ClubHeightEndMax, (int)(Bat_ClubHeightEndMax * interpolationNum));
            re.Add(HitState.BasePitching_KneeUp, (int)(BasePitching_KneeUp * interpolationNum));
            re.Add(HitState.BasePitching_FootContact, (int)(BasePitching_FootContact * interpolationNum));
            re.Add(HitState.BasePitching_MaxExternalRotation, (int)(BasePitching_MaxExternalRotation * interpolationNum));
            re.Add(HitState.BasePitching_Release, (int)(BasePitching_Release * interpolationNum));
            re.Add(HitState.BasePitching_MaxInternalRotation, (int)(BasePitching_MaxInternalRotation * interpolationNum));

            return re;
        }

        /// <summary>
        /// 奇葩的摸版在图3附件的双标文档中对应着
        /// </summary>
        /// <returns>The hit state.</returns>
        public static Dictionary<HitState, int> GetHitState_SoftPitching(Dictionary<StatePointEnum, int> statePoints, bool interpolation = false)
        {
            // Reads the six keys that CalcKeyStatePoint_SoftPitching produces.
            int Bat_Idle = statePoints[StatePointEnum.Bat_Idle];
            int Bat_ClubHeightEndMax = statePoints[StatePointEnum.Bat_ClubHeightEndMax];
            int SoftPitching_Launch = statePoints[StatePointEnum.SoftPitching_Launch];
            int SoftPitching_FootContact = statePoints[StatePointEnum.SoftPitching_FootContact];
            int SoftPitching_MaxExternalRotation = statePoints[StatePointEnum.SoftPitching_MaxExternalRotation];
            int SoftPitching_Release = statePoints[StatePointEnum.SoftPitching_Release];

            Dictionary<HitState, int> re = new Dictionary<HitState, int>();

            // As in the baseball method, each of the six values is multiplied without a -1 check.
            int interpolationNum = interpolation ? Base.It.ConfigData.insertFrameCount : 1;

            re.Add(HitState.Idle, (int)(Bat_Idle * interpolationNum));
            re.Add(HitState.ClubHeightEndMax, (int)(Bat_ClubHeightEndMax * interpolationNum));
            re.Add(HitState.SoftPitching_Launch, (int)(SoftPitching_Launch * interpolationNum));
            re.Add(HitState.SoftPitching_FootContact, (int)(SoftPitching_FootContact * interpolationNum));
            re.Add(HitState.SoftPitching_MaxExternalRotation, (int)(SoftPitching_MaxExternalRotation * interpolationNum));
            re.Add(HitState.SoftPitching_Release, (int)(SoftPitching_Release * interpolationNum));

            return re;
        }

        /// <summary>
        /// 奇葩的摸版在图3附件的双标文档中对应着
        /// </summary>
        /// <returns>The hit state.</returns>
        static Dictionary<HitState, int> GetHitState_Old(Dictionary<StatePointEnum, int> statePoints, bool interpolation = false)
        {
            // Reads only the five manager points, as produced by the five-key CalcKeyStatePoint
            // overload.
            int Bat_Idle = statePoints[StatePointEnum.Bat_Idle];
            int Bat_ClubHeightMax = statePoints[StatePointEnum.Bat_ClubHeightMax];
            int Bat_Impact = statePoints[StatePointEnum.Bat_Impact];
            int Bat_ClubHeightEndMax = statePoints[StatePointEnum.Bat_ClubHeightEndMax];
            int Bat_ReleaseHand = statePoints[StatePointEnum.Bat_ReleaseHand];

            // 这段代码针对部分没有识别到点的数据
            if (Bat_Impact == -1)
            {
                Bat_Impact = 0;
            }
            // 这段代码针对部分没有识别到点的数据
            if (Bat_ClubHeightMax == -1)
            {
                Bat_ClubHeightMax = 0;
            }

            Dictionary<HitState, int> re = new Dictionary<HitState, int>();
            // The conversion matches GetHitState_Swing, except that the three scanned swing points
            // are left out of this map.
            int interpolationNum = interpolation ? Base.It.ConfigData.insertFrameCount : 1;

            re.Add(HitState.Idle, (int)((Bat_Idle) * interpolationNum));
            re.Add(HitState.ClubHeightMax, (int)((Bat_ClubHeightMax) * interpolationNum));

            re.Add(HitState.Impact, (int)((Bat_Impact) * interpolationNum));
            re.Add(HitState.ClubHeightEndMax, (int)((Bat_ClubHeightEndMax) * interpolationNum));

            if (Bat_ReleaseHand != -1)
            {
                re.Add(HitState.TrailHandRelease, (int)((Bat_ReleaseHand) * interpolationNum));
            }
            else
            {
                re.Add(HitState.TrailHandRelease, -1);
            }

            return re;
        }

        #endregion

        /// <summary>
        /// 从数据结构中取出现有的点 for test
        /// </summary>
        /// <returns>The key state point.</returns>
        /// <param name="mapinfo">Mapinfo.</param>
        public static Dictionary<StatePointEnum, int> GetKeyStatePoint(HitConfigData mapinfo)
        {
            // Rebuilds a point map from stored HitConfigData instead of recomputing it from
            // frames; an empty point list yields an empty map.
            Dictionary<StatePointEnum, int> info = new Dictionary<StatePointEnum, int>();
            List<StatePointObject> tPointInfo = mapinfo.statePoints.points;
            for (int i = 0; i < tPointInfo.Count; i++)
            {
                StatePointObject t = tPointInfo[i];
                // Maker entries are skipped, so they never become keys in the result.
                if (t.type == StatePointEnum.Maker)
                {
                    continue;
                }

                // When a type appears more than once, the first entry in list order wins and later
                // ones are ignored, which also keeps Add from throwing.
                if (!info.ContainsKey(t.type))
                {
                    info.Add(t.type, t.frameIndex);
                }
            }
            return info;
        }

        /// <summary>
        /// Gets the hit state.
        /// </summary>
        /// <returns>The hit state.</returns>
        /// <param name="currentDataType">Current data type.</param>
        public static HitState[] GetNeedKeyType(OpenDataType currentDataType)
        {
            // Lists the states per clip type in a fixed order; baseball and softball swings use
            // the same five, and unknown types get an empty array rather than null, so callers can
            // loop over the result directly.
            if (currentDataType == OpenDataType.Swing)
            {
                // The swing list leaves out ClubHeightMax, Impact and TrailHandRelease, even
                // though GetHitState_Swing computes them.
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.Bat_NegativeMove,
                    HitState.Bat_HeelStrike,
                    HitState.Bat_Contact,
                    HitState.ClubHeightEndMax
                };
            }
            else if (currentDataType == OpenDataType.Pitcher)
            {
                // Baseball pitching uses the seven states GetHitState_BasePitching fills, in the
                // same order that method adds them.
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.ClubHeightEndMax, 
                    HitState.BasePitching_KneeUp,
                    HitState.BasePitching_FootContact,
                    HitState.BasePitching_MaxExternalRotation,
                    HitState.BasePitching_Release,
                    HitState.BasePitching_MaxInternalRotation,
                };
            }
            else if (currentDataType == OpenDataType.Swing_Softball)
            {
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.Bat_NegativeMove,
                    HitState.Bat_HeelStrike,
                    HitState.Bat_Contact,
                    HitState.ClubHeightEndMax
                };
            }
            else if (currentDataType == OpenDataType.Pitching_Softball)
            {
                // Softball pitching uses the six states GetHitState_SoftPitching fills, again in
                // the order that method adds them.
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.ClubHeightEndMax, 
                    HitState.SoftPitching_Launch,
                    HitState.SoftPitching_FootContact,
                    HitState.SoftPitching_MaxExternalRotation,
                    HitState.SoftPitching_Release,
                };
            }
            else
            {
                return new HitState[] { };
            }
        }

        /// <summary>
        /// Gets the hit state.
        /// </summary>
        /// <returns>The hit state.</returns>
        /// <param name="currentDataType">Current data type.</param>
        public static HitState[] GetShowKeyType(OpenDataType currentDataType)
        {
            // Returns the same lists as GetNeedKeyType for every type; each call builds a new
            // array, so changing one result does not affect later calls.
            if (currentDataType == OpenDataType.Swing)
            {
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.Bat_NegativeMove,
                    HitState.Bat_HeelStrike,
                    HitState.Bat_Contact,
                    HitState.ClubHeightEndMax
                };
            }
            else if (currentDataType == OpenDataType.Pitcher)
            {
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.ClubHeightEndMax, 
                    HitState.BasePitching_KneeUp,
                    HitState.BasePitching_FootContact,
                    HitState.BasePitching_MaxExternalRotation,
                    HitState.BasePitching_Release,
                    HitState.BasePitching_MaxInternalRotation,
                };
            }
            else if (currentDataType == OpenDataType.Swing_Softball)
            {
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.Bat_NegativeMove,
                    HitState.Bat_HeelStrike,
                    HitState.Bat_Contact,
                    HitState.ClubHeightEndMax
                };
            }
            else if (currentDataType == OpenDataType.Pitching_Softball)
            {
                return new HitState[]{ 
                    HitState.Idle, 
                    HitState.ClubHeightEndMax, 
                    HitState.SoftPitching_Launch,
                    HitState.SoftPitching_FootContact,
                    HitState.SoftPitching_MaxExternalRotation,
                    HitState.SoftPitching_Release,
                };
            }
            else
            {
                return new HitState[] { };
            }
        }


        /// <summary>
        /// Runs every detector of all three kinds over the whole clip, whatever its type, and
        /// writes the found indices and the raw per-frame signals to a text file for checking.
        /// </summary>
        public static void DebugCalcData(SwingClubData swingClubData)
        {
            // Unbounded windows are used here: negative move over all frames, baseball release
            // from frame 0, and softball launch over the whole list, instead of the bounded
            // windows the real calculations use.
            int indexNegativeMove = GetNegativeMoveIndex(swingClubData, 0, swingClubData.hitData.Count);
            float[] valuessNegativeMove = GetNegativeMoveValues(swingClubData);
            int heelStrikeIndex = GetHeelStrikeIndex(swingClubData);
            float[] valuesHeelStrike = GetHeelStrikeValues(swingClubData);
            int clubContactIndex = GetClubContactIndex(swingClubData);
            float[] valuesClubContact = GetBoneAccSpeedValues(swingClubData, SkeletonType.Club);
            int kneeUpIndex = GetKneeUpIndex_BaseBallPitching(swingClubData);
            float[] valuesKneeUp = GetKneeUpValues_BaseBallllPitching(swingClubData);
            int footContactIndex = GetFootContactIndex_BaseBallPitching(swingClubData, kneeUpIndex);
            float[] valueFootContact = GetFootContactValues_BaseBallPitching(swingClubData);
            int maxExternalRotatinIndex = GetMaxExternalRotationIndex_BaseBallPitching(swingClubData, 0, swingClubData.hitData.Count);
            float[] valuesMaxExternalRotation = GetMaxExternalRotationValues_BaseBallPitching(swingClubData);
            int releaseIndex_BaseBallPitching = GetReleaseIndex_BaseBallPitching(swingClubData);
            float[] valuesRelease = GetReleaseValues_BaseBallPitching(swingClubData); 
            int maxInternalRotationIndex = GetMaxInternalRotationIndex_BaseBallPitching(swingClubData, 0, swingClubData.hitData.Count);
            float[] valuesMaxInternalRotation = GetMaxInternalRotationValues_BaseBallPitching(swingClubData); 
            int launchIndex = GetLaunchIndex_SoftBallPitching(swingClubData);
            float[] valuesLaunch = GetLaunchValues_SoftBallPitching(swingClubData);
            int footContactIndexSoftPitching = GetFootContactIndex_SoftBallPitching(swingClubData);
            float[] valuesFootContactSoftPitching = GetFootContactValues_SoftBallPitching(swingClubData);
            int maxExternalRotationSoftPitching = GetMaxExternalRotationIndex_SoftBallPitching(swingClubData, 0, swingClubData.hitData.Count);
            float[] valuesMaxExternalRotationSoftPitching = GetMaxExternalRotationValues_SoftBallPitching(swingClubData);
            int releaseIndexSoftPitching = GetReleaseIndex_SoftBallPitching(swingClubData, 0, swingClubData.hitData.Count);
            float[] valuesReleaseSoftPitching = GetReleaseValues_SoftBallPitching(swingClubData);

            // this code for check the values which calc by the index.
            string filePath = Client.Utils.FileHelper.FormatPath(string.Format("{0}/../{1}_{2}.txt",
                                                              Application.dataPath, "keydata", DateTime.Now.ToString("hh_mm_ss_tttt")));
            // The file goes in the parent folder of Application.dataPath, named keydata_ plus the
            // time of day to the second; FileMode.CreateNew throws IOException when that name
            // already exists, for example on a second call within the same second.
            string head = string.Empty;
            head += "=======Swing==========\n";
            head += string.Format("NegativeMove:{0}\n", indexNegativeMove);
            head += string.Format("HeelStrike:{0}\n", heelStrikeIndex);
            head += string.Format("ClubContact:{0}\n", clubContactIndex);
            head += "=======base ball pitching==========\n";
            head += string.Format("KneeUp:{0}\n", kneeUpIndex);
            head += string.Format("FootContact:{0}\n", footContactIndex);
            head += string.Format("MaxExternalRotation:{0}\n", maxExternalRotatinIndex);
            head += string.Format("Release:{0}\n", releaseIndex_BaseBallPitching);
            head += string.Format("MaxInternalRotation:{0}\n", maxInternalRotationIndex);
            head += "=======base ball pitching==========\n";
            head += string.Format("Launch:{0}\n", launchIndex);
            head += string.Format("FootContact:{0}\n", footContactIndexSoftPitching);
            head += string.Format("MaxExternalRotation:{0}\n", maxExternalRotationSoftPitching);
            head += string.Format("Release:{0}\n", releaseIndexSoftPitching);

            // The header row has twelve labels in three groups, matching the twelve columns of
            // each data row written below.
            string lab= string.Format("{0}\t{1}\t{2}\t|{3}\t{4}\t{5}\t{6}\t{7}\t|{8}\t{9}\t{10}\t{11}\t",
                                "NegativeMove", "HeelStrike", "ClubContact",
                                "KneeUp", "FootContact", "MaxExternalRotation", "Release", "MaxInternalRotation",
                                "Launch", "FootContact", "MaxExternalRotation", "Release");
            System.Text.StringBuilder content = new System.Text.StringBuilder();
            // Writes one tab-separated row per frame; every signal array must have at least
            // hitData.Count entries, or the indexing throws.
            for (int i = 0; i < swingClubData.hitData.Count; i++)
            {
                content.Append(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\n",
                                           valuessNegativeMove[i], valuesHeelStrike[i], valuesClubContact[i],
                                           valuesKneeUp[i], valueFootContact[i], valuesMaxExternalRotation[i], valuesRelease[i], valuesMaxInternalRotation[i],
                                           valuesLaunch[i], valuesFootContactSoftPitching[i], valuesMaxExternalRotationSoftPitching[i], valuesReleaseSoftPitching[i]));
            }
            // Creates the target folder if it is missing before opening the file; the using block
            // disposes the writer, which flushes and closes the file even if a write throws.
            string dir = System.IO.Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            using (StreamWriter sw = new StreamWriter((Stream)new FileStream(filePath, FileMode.CreateNew)))
            {
                sw.WriteLine(head);
                sw.WriteLine(lab);
                sw.Write(content.ToString());
            }
        }

        #region 关键点算法
        /// <summary>
        /// 这段代码针对Swing数据
        ///
        /// </summary>
        public static int GetNegativeMoveIndex(SwingClubData swingData, int start_index, int end_index)
        {
            // Returns the index of the lowest value in [start_index, end_index); only strictly
            // lower values update the result, so ties keep the earlier frame, and the method
            // returns 0 when no later frame beats list[start_index].
            int result = 0;
            float[] list = GetNegativeMoveValues(swingData);
            // The first value is read before the loop, so start_index must be a valid index; an
            // empty series throws IndexOutOfRangeException here.
            float minComThurst = list[start_index];
            for (int i = start_index; i < end_index; i++)
            {
                if (list[i] < minComThurst)
                {
                    minComThurst = list[i];
                    result = i;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the COMThrust series already held in the clip's data store; no computation happens
        /// here.
        /// </summary>
        public static float[] GetNegativeMoveValues(SwingClubData swingData)
        {
            return swingData.dataStore.GetCounterStore(HitDataCounterType.COMThrust);
        }

        /// <summary>
        /// 这段代码针对Swing数据
        /// </summary>
        public static int GetHeelStrikeIndex(SwingClubData data)
        {
            // The grasp style flag picks the side: true scans the left leg and foot, false the
            // right.
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            int kneeUpIndex = 0;
            if (left)
            {
                kneeUpIndex = GetKneeUpIndex_Swing(data, SkeletonType.LeftLeg);
            }
            else
            {
                kneeUpIndex = GetKneeUpIndex_Swing(data, SkeletonType.RightLeg);
            }
            int clubContactIndex = GetClubContactIndex(data);
            int start_index = 0;
            int result = -1;
            // The scan starts at the knee-up frame unless that frame is 0, in which case it starts
            // at club contact: knee up 0 with contact 120 starts at 120, while knee up 80 starts
            // at 80 whatever the contact frame.
            if (kneeUpIndex > clubContactIndex)
            {
                start_index = kneeUpIndex;
            }
            else if (kneeUpIndex == 0)
            {
                start_index = clubContactIndex;
            }
            else
            {
                start_index = kneeUpIndex;
            }

            float[] heelStrikeValues = GetHeelStrikeValues(data);
            // Returns the first frame where foot height sets a new running minimum below 10; a
            // value below 10 that does not beat the running minimum is skipped, and -1 means no
            // such frame. For heights 40, 25, 12, 9, the frame holding 9 is returned.
            float minAbledRange = 10;
            float minValue = heelStrikeValues[start_index];
            for (int i = start_index; i < heelStrikeValues.Length; i++)
            {
                if (heelStrikeValues[i] < minValue)
                {
                    minValue = heelStrikeValues[i];
                    if (minValue < minAbledRange)
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 这段代码针对Swing数据
        ///
        /// </summary>
        public static int GetKneeUpIndex_Swing(SwingClubData data, SkeletonType type)
        {
            // Returns the frame where the given bone's Y position is highest; ties keep the
            // earliest frame, and the result is 0 when frame 0 is highest. It is also used with
            // foot bones by the softball foot contact search.
            int result = 0;
            // The Y position series comes from HitDataCounterStore, and every call in this class
            // passes the same two trailing arguments.
            float[] values = HitDataCounterStore.getBonePositionValues(data, type, AxisType.Y, false, 1000);
            float maxValue = values[0];
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] > maxValue)
                {
                    maxValue = values[i];
                    result = i;
                }
            }

            return result;
        }

        /// <summary>
        /// 这段代码针对Swing数据
        ///
        /// </summary>
        public static float[] GetHeelStrikeValues(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // The foot chosen here matches the leg GetHeelStrikeIndex uses for the same flag.
            if (left)
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.LeftFoot, AxisType.Y, false, 1000);
            }
            else
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.RightFoot, AxisType.Y, false, 1000);
            }
        }


        /// <summary>
        /// 这段代码针对Swing数据
        /// 
        /// </summary>
        public static int GetClubContactIndex(SwingClubData swingData)
        {
            // Finds the maximum club acceleration magnitude over the whole clip; only strictly
            // greater values count, so the earliest peak wins and 0 is returned when frame 0 is
            // the peak.
            int result = 0;
            float[] list = GetBoneAccSpeedValues(swingData,SkeletonType.Club);
            float maxMove = list[0];
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] > maxMove)
                {
                    maxMove = list[i];
                    result = i;
                }
            }

            return result;
        }

        public static float[] GetBoneAccSpeedValues(SwingClubData data, SkeletonType bone)
        {
            // A null clip, a null frame list or zero frames give an empty array instead of
            // throwing.
            if (data == null || data.hitData == null || data.hitData.Count == 0)
            {
                return new float[0];
            }

            float[] re = new float[data.hitData.Count];
            for (int i = 0; i < re.Length; i++)
            {
                // The skeleton array is indexed by the enum's integer value, so SkeletonType
                // values must match the bone order in each frame's skeletonsData.
                re[i] = data.hitData[i].skeletonsData[(int)bone].accSpeed.magnitude;
            }
            return re;
        }

        /// <summary>
        /// Each entry is the distance the bone moved since the previous frame, with frame 0 set to
        /// 0; null or empty input gives an empty array.
        /// </summary>
        public static float[] GetBoneSpeedValues(SwingClubData data, SkeletonType bone)
        {
            if (data == null || data.hitData == null || data.hitData.Count == 0)
            {
                return new float[0];
            }

            float[] re = new float[data.hitData.Count];
            for (int i = 0; i < re.Length; i++)
            {
                if (i == 0)
                {
                    re[i] = 0;
                }
                else
                {
                    // Moving from (0,0,0) to (3,4,0) between two frames gives a value of 5.
                    re[i] = (data.hitData[i].skeletonsData[(int)bone].position - data.hitData[i - 1].skeletonsData[(int)bone].position).magnitude;
                }
            }
            return re;
        }


        /// <summary>
        /// 这段代码针对BasePitcher数据
        /// 
        /// </summary>
        public static int GetKneeUpIndex_BaseBallPitching(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // Knee up for baseball pitching uses the same highest-leg-Y search as in swings, with
            // the leg picked by the grasp style flag.
            int result = 0;
            if (left)
            {
                result = GetKneeUpIndex_Swing(data, SkeletonType.LeftLeg);
            }
            else
            {
                result = GetKneeUpIndex_Swing(data, SkeletonType.RightLeg);
            }
            return result;
        }
        /// <summary>
        /// 这段代码针对BasePitcher数据
        /// 
        /// </summary>
        public static float[] GetKneeUpValues_BaseBallllPitching(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // Gives the per-frame series that GetKneeUpIndex_BaseBallPitching maximises, for the
            // same side.
            if (left)
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.LeftLeg, AxisType.Y, false, 1000);
            }
            else
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.RightLeg, AxisType.Y, false, 1000);
            }
        }

        public static int GetFootContactIndex_BaseBallPitching(SwingClubData data, int start_index = -1)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // A start of -1 means scanning from frame 0; otherwise scanning begins at the given
            // frame, which the pitching path sets to the knee-up frame.
            int start_index_tmp = (start_index == -1) ? 0 : start_index;
            int result = -1;
            float[] list = GetFootContactValues_BaseBallPitching(data);
            // Same rule as heel strike: the first new running minimum of foot height below 10
            // wins, otherwise -1.
            float minAbledRange = 10;
            float minValue = list[start_index_tmp];
            for (int i = start_index_tmp; i < list.Length; i++)
            {
                if (list[i] < minValue)
                {
                    minValue = list[i];
                    if (minValue < minAbledRange)
                    {
                        result = i;
                        break;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Uses the same foot selection as GetHeelStrikeValues: a true grasp flag means the left
        /// foot.
        /// </summary>
        public static float[] GetFootContactValues_BaseBallPitching(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            if (left)
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.LeftFoot, AxisType.Y, false, 1000);
            }
            else
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.RightFoot, AxisType.Y, false, 1000);
            }
        }

        /// <summary>
        /// 这段代码针对BasePitcher数据
        /// 
        /// </summary>
        public static int GetMaxExternalRotationIndex_BaseBallPitching(SwingClubData swingData, int start_index, int end_index)
        {
            // The scan keeps the smallest value in [start, end) and takes only strictly lower
            // values, so -1 comes back when nothing after the start frame is lower.
            int start_index_tmp = (start_index == -1) ? 0 : start_index;
            int result = -1;
            float[] list = GetMaxExternalRotationValues_BaseBallPitching(swingData);
            float maxAngle = list[start_index_tmp];
            for (int i = start_index_tmp; i < end_index; i++)
            {
                if (list[i] < maxAngle)
                {
                    maxAngle = list[i];
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// For each frame, gives the X Euler angle of the second bone's rotation relative to the
        /// first, with the bone pair chosen by the grasp flag; null or empty input gives an empty
        /// array.
        /// </summary>
        public static float[] GetMaxExternalRotationValues_BaseBallPitching(SwingClubData data)
        {
            if (data == null || data.hitData == null || data.hitData.Count == 0)
            {
                return new float[0];
            }

            float[] re = new float[data.hitData.Count];
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // 左右手
            for (int i = 0; i < re.Length; i++)
            {
                Vector3 a = Vector3.zero;
                Vector3 b = Vector3.zero;
                if (!left)
                {
                    a = data.hitData[i].skeletonsData[11].rotation; // 左小臂
                    b = data.hitData[i].skeletonsData[12].rotation; // 左手
                }
                else
                {
                    a = data.hitData[i].skeletonsData[7].rotation; // 右小臂
                    b = data.hitData[i].skeletonsData[8].rotation; // 右手
                }

                // Inverse(A) * B gives B's rotation relative to A; its X angle is then mapped to a
                // signed value by InpectorEulers, so 300 becomes -60.
                Quaternion A_B = Quaternion.Inverse(Quaternion.Euler(a)) * Quaternion.Euler(b);
                Vector3 A_B_Angle = A_B.eulerAngles;
                re[i] = InpectorEulers(A_B_Angle).x;
            }
            return re;
        }

        /// <summary>
        /// 这段代码针对BasePitcher数据
        /// 
        /// </summary>
        public static int GetReleaseIndex_BaseBallPitching(SwingClubData swingData, int start_index = -1)
        {
            // Returns the frame with the largest wrist-angle change from the start onward; only
            // strictly greater values count, so -1 comes back when no later frame exceeds the
            // start frame's change.
            int start_index_tmp = (start_index == -1) ? 0 : start_index;
            int result = -1;
            float[] list = GetReleaseValues_BaseBallPitching(swingData);

            float maxAngle = list[start_index_tmp];

            for (int i = start_index_tmp; i < list.Length; i++)
            {
                if (list[i] > maxAngle)
                {
                    maxAngle = list[i];
                    result = i;
                }
            }
            return result;
        }

        public static float[] GetReleaseValues_BaseBallPitching(SwingClubData swingData)
        {
            // The hand is on the side opposite the flag: true reads the right hand, false the
            // left.
            bool left = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
            SkeletonType tmpSkelton = left ? SkeletonType.RightHand : SkeletonType.LeftHand;
            float[] list = HitDataCounterStore.WristAngle_FlexionAndExtension(swingData, tmpSkelton);

            float[] re = new float[list.Length];

            // Each entry is the absolute change from the previous frame, and frame 0 is 0; angles
            // of 30 then 42 give 12.
            for (int i = 0; i < list.Length; i++)
            {
                if (i == 0)
                {
                    re[i] = 0;
                }
                else
                {
                    re[i] = Math.Abs(list[i] - list[i - 1]);
                }
            }
            return re;
        }

        /// <summary>
        /// MaxInternalRotationIndex
        /// </summary>
        public static int GetMaxInternalRotationIndex_BaseBallPitching(SwingClubData swingData, int start_index, int end_index)
        {
            // Finds the largest relative X angle in [start, end), using the same series
            // computation as external rotation; -1 comes back when nothing beats the start frame.
            int start_index_tmp = (start_index == -1) ? 0 : start_index;
            int result = -1;
            float[] list = GetMaxInternalRotationValues_BaseBallPitching(swingData);
            float maxAngle = list[start_index_tmp];
            if (end_index < 0 && end_index >= list.Length)
            {
                end_index = list.Length - 1;
            }
            for (int i = start_index_tmp; i < end_index; i++)
            {
                if (list[i] > maxAngle)
                {
                    maxAngle = list[i];
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// Computed exactly like GetMaxExternalRotationValues_BaseBallPitching; the internal
        /// rotation search differs only in taking the maximum instead of the minimum.
        /// </summary>
        public static float[] GetMaxInternalRotationValues_BaseBallPitching(SwingClubData data)
        {
            if (data == null || data.hitData == null || data.hitData.Count == 0)
            {
                return new float[0];
            }

            float[] re = new float[data.hitData.Count];
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            for (int i = 0; i < re.Length; i++)
            {
                Vector3 a = Vector3.zero;
                Vector3 b = Vector3.zero;
                if (!left)
                {
                    a = data.hitData[i].skeletonsData[11].rotation; // 左小臂
                    b = data.hitData[i].skeletonsData[12].rotation; // 左手
                }
                else
                {
                    a = data.hitData[i].skeletonsData[7].rotation; // 右小臂
                    b = data.hitData[i].skeletonsData[8].rotation; // 右手
                }

                Quaternion A_B = Quaternion.Inverse(Quaternion.Euler(a)) * Quaternion.Euler(b);
                Vector3 A_B_Angle = A_B.eulerAngles;
                re[i] = InpectorEulers(A_B_Angle).x;
            }
            return re;
        }


        /// <summary>
        /// 这段代码针对SoftBallPitcher数据
        /// 
        /// </summary>
        public static int GetLaunchIndex_SoftBallPitching(SwingClubData swingData, int end_index = -1)
        {
            // An end of -1 means the whole list; otherwise frames 0 up to end_index minus one are
            // scanned for the smallest thigh-to-shin angle.
            int result = -1;
            float[] list = GetLaunchValues_SoftBallPitching(swingData);
            if (end_index == -1)
            {
                end_index = list.Length;
            }
            // Both the minimum and the loop start at frame 0, and only strictly lower values
            // count, so frame 0 itself is never returned; -1 means nothing beat it.
            float minAngle = list[0];

            for (int i = 0; i < end_index; i++)
            {
                if (list[i] < minAngle)
                {
                    minAngle = list[i];
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// For each frame, HitDataCounterStore compares the thigh direction (the bone's up axis)
        /// with the shin direction (the bone's down axis) on the leg opposite the grasp flag's
        /// side.
        /// </summary>
        public static float[] GetLaunchValues_SoftBallPitching(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;

            Vector3[] thigh = left ? HitDataCounterStore.getBoneDirections(data, SkeletonType.RightUpLeg, Vector3.up) : HitDataCounterStore.getBoneDirections(data, SkeletonType.LeftUpLeg, Vector3.up);
            Vector3[] shin = left ? HitDataCounterStore.getBoneDirections(data, SkeletonType.RightLeg, Vector3.down) : HitDataCounterStore.getBoneDirections(data, SkeletonType.LeftLeg, Vector3.down);

            float[] result = HitDataCounterStore.GetDirectionsAngleValues(thigh, shin);

            return result;
        }
       
        /// <summary>
        /// 这段代码针对SoftBallPitcher数据
        /// 
        /// </summary>
        public static int GetFootContactIndex_SoftBallPitching(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // The scan starts at the frame where the chosen foot is highest, found with the same
            // maximum search as knee up, so contact is only sought after the foot peaks.
            int kneeUpIndex = 0;
            if (left)
            {
                kneeUpIndex = GetKneeUpIndex_Swing(data, SkeletonType.LeftFoot);
            }
            else
            {
                kneeUpIndex = GetKneeUpIndex_Swing(data, SkeletonType.RightFoot);
            }
            int start_index = kneeUpIndex;
            int result = -1;
            float[] list = GetFootContactValues_SoftBallPitching(data);
            // From there, the first new running minimum of foot height below 10 is taken; -1 means
            // none occurs.
            float minAbledRange = 10;
            float minValue = list[start_index];
            for (int i = start_index; i < list.Length; i++)
            {
                if (list[i] < minValue)
                {
                    minValue = list[i];
                    if (minValue < minAbledRange)
                    {
                        result = i;
                        break;
                    }
                }

            }
            return result;
        }


        /// <summary>
        /// Gives the same foot height series as the baseball version, for the same side.
        /// </summary>
        public static float[] GetFootContactValues_SoftBallPitching(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            if (left)
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.LeftFoot, AxisType.Y, false, 1000);
            }
            else
            {
                return HitDataCounterStore.getBonePositionValues(data, SkeletonType.RightFoot, AxisType.Y, false, 1000);   // Y值
            }
        }

        /// <summary>
        /// 这段代码针对SoftBallPitcher数据
        /// 
        /// </summary>
        public static int GetMaxExternalRotationIndex_SoftBallPitching(SwingClubData swingData, int start_index, int end_index)
        {
            // Finds the smallest relative X angle in [start, end), where -1 for start or end means
            // frame 0 or the list end; -1 is returned when no frame beats the start frame.
            int start_index_tmp = (start_index == -1) ? 0 : start_index;
            int result = -1;
            float[] list = GetMaxExternalRotationValues_SoftBallPitching(swingData);
            float maxAngle = list[start_index_tmp];

            if (end_index == -1)
            {
                end_index = list.Length;
            }
            for (int i = start_index_tmp; i < end_index; i++)
            {
                if (list[i] < maxAngle)
                {
                    maxAngle = list[i];
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same per-frame computation as the baseball external rotation values.
        /// </summary>
        public static float[] GetMaxExternalRotationValues_SoftBallPitching(SwingClubData data)
        {
            if (data == null || data.hitData == null || data.hitData.Count == 0)
            {
                return new float[0];
            }

            float[] re = new float[data.hitData.Count];
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            for (int i = 0; i < re.Length; i++)
            {
                Vector3 a = Vector3.zero;
                Vector3 b = Vector3.zero;
                if (!left)
                {
                    a = data.hitData[i].skeletonsData[11].rotation; // 左小臂
                    b = data.hitData[i].skeletonsData[12].rotation; // 左手
                }
                else
                {
                    a = data.hitData[i].skeletonsData[7].rotation; // 右小臂
                    b = data.hitData[i].skeletonsData[8].rotation; // 右手
                }

                Quaternion A_B = Quaternion.Inverse(Quaternion.Euler(a)) * Quaternion.Euler(b);
                Vector3 A_B_Angle = A_B.eulerAngles;
                re[i] = InpectorEulers(A_B_Angle).x;
            }
            return re;
        }
        
        /// <summary>
        /// 这段代码针对SoftBallPitcher数据
        /// 
        /// </summary>
        public static int GetReleaseIndex_SoftBallPitching(SwingClubData swingData, int start_index, int end_index)
        {
            // Uses <= rather than <, so among equal smallest values the latest frame wins and the
            // start frame itself can be the result; -1 comes back only when the window is empty.
            int start_index_tmp = (start_index == -1) ? 0 : start_index;
            int result = -1;
            float[] list = GetReleaseValues_SoftBallPitching(swingData);
            float minAngle = list[start_index_tmp];

            for (int i = start_index_tmp; i < end_index; i++)
            {
                if (list[i] <= minAngle)
                {
                    minAngle = list[i];
                    result = i;
                }
            }
            return result;
        }

        public static float[] GetReleaseValues_SoftBallPitching(SwingClubData data)
        {
            // 左右手
            bool left = data.userInfo.userBaseInfo.grasp_ClubeStyle;

            // Arm and forearm directions are taken from the arm opposite the grasp flag's side,
            // each along a horizontal bone axis that flips between the two sides.
            Vector3[] arm = left ? HitDataCounterStore.getBoneDirections(data, SkeletonType.RightArm, Vector3.left) : HitDataCounterStore.getBoneDirections(data, SkeletonType.LeftArm, Vector3.right);
            Vector3[] forearm = left ? HitDataCounterStore.getBoneDirections(data, SkeletonType.RightForeArm, Vector3.right) : HitDataCounterStore.getBoneDirections(data, SkeletonType.LeftForeArm, Vector3.left);

            // HitDataCounterStore gives one angle value per frame between the two direction
            // arrays.
            float[] result_tmp = HitDataCounterStore.GetDirectionsAngleValues(arm, forearm);

            float[] result = new float[result_tmp.Length];
            // The copy keeps the raw angles except at frame 0, which is set to 0.
            for (int i = 0; i < result_tmp.Length; i++)
            {
                if (i == 0)
                {
                    result[i] = 0;
                }
                else
                {
                    result[i] = result_tmp[i];
                }
            }
            return result;
        }

        #endregion


        #region 工具函数
        /// <summary>
        /// Maps Unity's 0 to 360 degree Euler output to signed angles: X from 270 to 360 moves down
        /// by 360 (300 becomes -60), Y and Z above 180 move down by 360 (190 becomes -170), and
        /// other values are kept.
        /// </summary>
        static Vector3 InpectorEulers(Vector3 eulerAngles)
        {
            Vector3 tmpAngles = eulerAngles;
            float angleX = tmpAngles.x;
            float angleY = tmpAngles.y;
            float angleZ = tmpAngles.z;
            if (tmpAngles.x >= 270 && tmpAngles.x <= 360)
            {
                angleX = tmpAngles.x - 360;
            }

            if (tmpAngles.y > 180)
            {
                angleY = tmpAngles.y - 360;
            }

            if (tmpAngles.z > 180)
            {
                angleZ = tmpAngles.z - 360;
            }
            return new Vector3(angleX, angleY, angleZ);
        }


        #endregion

    }
}
