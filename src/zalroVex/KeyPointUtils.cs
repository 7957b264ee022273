/*
 * Static per-HitState lookups used for key-point display: a placement and dependency record, a
 * short label and a full label. Each is a switch whose default gives null or an empty string.
 * States not listed, such as ClubPlan or TrailHandRelease, therefore get no record and empty
 * labels, and callers must handle both. The three switches cover the same sixteen states, so a new
 * key point has to be added to each of them.
 */
using System;

namespace zalroVex
{
    /// <summary>
    /// 关键点枚举
    /// 前-中-后 表示UI层显示与红线碰撞时的位置
    /// </summary>
    public class KeyPointDepend
    {
        /// <summary>
        /// GetKeyPointDepend only ever assigns First, Middle or Last.
        /// </summary>
        public Place place;
        public HitState currentType;
        /// <summary>
        /// With latterType, the neighbouring key points this one is bounded by; both are None when
        /// the point has no bounds.
        /// </summary>
        public HitState preType;
        public HitState latterType;
        public KeyPointDepend(Place place, HitState currentType, HitState preType, HitState latterType)
        {
            this.place = place;
            this.currentType = currentType;
            this.preType = preType;
            this.latterType = latterType;
        }

        public enum Place
        {
            None, First, Middle, Last
        }

    }
    /// <summary>
    /// 关键点帮助类
    /// </summary>
    public class KeyPointUtils
    {
        /// <summary>
        /// 得到关键点依赖关系
        /// </summary>
        public static KeyPointDepend GetKeyPointDepend(HitState state)
        {
            // Stays null for any state without a case.
            KeyPointDepend keyPointDepend = null;
            switch (state)
            {
                // Idle and ClubHeightEndMax are the fixed ends and have no neighbours.
                // StatePointCalcManager.End always records Bat_Idle at frame 0 and
                // Bat_ClubHeightEndMax at the last buffered frame, and KeyPointMap links these to
                // Idle and ClubHeightEndMax.
                case HitState.Idle:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.First, state, HitState.None, HitState.None);
                    break;
                case HitState.ClubHeightEndMax:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Last, state, HitState.None, HitState.None);
                    break;
                // ClubHeightMax and Impact sit in the middle but name no bounding neighbours.
                case HitState.ClubHeightMax:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.None, HitState.None);
                    break;
                case HitState.Impact:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.None, HitState.None);
                    break;
                // All remaining points, for batting and for both pitching kinds, are bounded by
                // Idle and ClubHeightEndMax. Pitching points therefore use the same bat-named end
                // states.
                case HitState.Bat_NegativeMove:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.Bat_Contact:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.Bat_HeelStrike:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.BasePitching_KneeUp:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.BasePitching_FootContact:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.BasePitching_MaxExternalRotation:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.BasePitching_Release:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.BasePitching_MaxInternalRotation:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;



                case HitState.SoftPitching_Launch:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.SoftPitching_FootContact:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.SoftPitching_MaxExternalRotation:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;
                case HitState.SoftPitching_Release:
                    keyPointDepend = new KeyPointDepend(KeyPointDepend.Place.Middle, state, HitState.Idle, HitState.ClubHeightEndMax);
                    break;

                // Reached by every state without a case, so the caller receives null.
                default:
                    break;
            }
            return keyPointDepend;
        }

        /// <summary>
        /// 返回关键点简写
        /// </summary>
        public static string GetKeyPointShortHand(HitState state)
        {
            // Empty for any state without a case, so a caller cannot tell an unknown state from a
            // blank label.
            string shortHand = String.Empty;
            switch (state)
            {
                case HitState.Idle:
                    shortHand = "Sta";
                    break;
                case HitState.ClubHeightMax:
                    shortHand = "Att";
                    break;
                case HitState.Impact:
                    shortHand = "Imp";
                    break;
                case HitState.ClubHeightEndMax:
                    shortHand = "Fin";
                    break;
                case HitState.Bat_NegativeMove:
                    shortHand = "NM";
                    break;
                case HitState.Bat_HeelStrike:
                    shortHand = "HS";
                    break;
                case HitState.Bat_Contact:
                    shortHand = "Con";
                    break;
                // The base and soft pitching cases share the labels FC, MER and Re, so a short
                // label alone does not identify the pitching kind.
                case HitState.BasePitching_KneeUp:
                    shortHand = "KU";
                    break;
                case HitState.BasePitching_FootContact:
                    shortHand = "FC";
                    break;
                case HitState.BasePitching_MaxExternalRotation:
                    shortHand = "MER";
                    break;
                case HitState.BasePitching_Release:
                    shortHand = "Re";
                    break;
                case HitState.BasePitching_MaxInternalRotation:
                    shortHand = "MIR";
                    break;

                case HitState.SoftPitching_Launch:
                    shortHand = "Lau";
                    break;
                case HitState.SoftPitching_FootContact:
                    shortHand = "FC";
                    break;
                case HitState.SoftPitching_MaxExternalRotation:
                    shortHand = "MER";
                    break;
                case HitState.SoftPitching_Release:
                    shortHand = "Re";
                    break;

                default:
                    break;
            }
            return shortHand;
        }

        /// <summary>
        /// Same state coverage as GetKeyPointShortHand. ClubHeightMax and Impact return the same
        /// text here as their short forms, while the other states get longer words. Unknown states
        /// give an empty string.
        /// </summary>
        public static string GetKeyPointFullName(HitState state)
        {
            string fullname = String.Empty;
            switch (state)
            {
                case HitState.Idle:
                    fullname = "Start";
                    break;
                case HitState.ClubHeightMax:
                    fullname = "Att";
                    break;
                case HitState.Impact:
                    fullname = "Imp";
                    break;
                case HitState.ClubHeightEndMax:
                    fullname = "Finish";
                    break;
                case HitState.Bat_NegativeMove:
                    fullname = "Negative move";
                    break;
                case HitState.Bat_HeelStrike:
                    fullname = "Heel strike";
                    break;
                case HitState.Bat_Contact:
                    fullname = "Contact";
                    break;
                case HitState.BasePitching_KneeUp:
                    fullname = "Knee up";
                    break;
                case HitState.BasePitching_FootContact:
                    fullname = "Foot contact";
                    break;
                case HitState.BasePitching_MaxExternalRotation:
                    fullname = "Max external rotation";
                    break;
                case HitState.BasePitching_Release:
                    fullname = "Release";
                    break;
                case HitState.BasePitching_MaxInternalRotation:
                    fullname = "Max internal rotation";
                    break;

                case HitState.SoftPitching_Launch:
                    fullname = "Launch";
                    break;
                case HitState.SoftPitching_FootContact:
                    fullname = "Foot contact";
                    break;
                case HitState.SoftPitching_MaxExternalRotation:
                    fullname = "Max external rotation";
                    break;
                case HitState.SoftPitching_Release:
                    fullname = "Release";
                    break;
                default:
                    break;
            }
            return fullname;
        }

    }
}
