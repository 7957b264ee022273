/*
 * Builds, on first access of either property, a two-way mapping between HitState and
 * StatePointEnum, held in static dictionaries shared by every caller. Init fills the forward map
 * by hand and derives the reverse map by inverting it. Each StatePointEnum value may therefore
 * appear only once, otherwise the reverse Add throws. Callers get the live dictionaries, so any
 * change a caller makes is seen everywhere.
 */
using System.Collections.Generic;

namespace zalroVex
{
    public class KeyPointMap
    {
        private static Dictionary<HitState, StatePointEnum> pointmap_dic = new Dictionary<HitState, StatePointEnum>();
        private static Dictionary<StatePointEnum, HitState> pointmapindex_dic = new Dictionary<StatePointEnum, HitState>();
        /// <summary>
        /// Set only after both maps are complete, at the end of Init.
        /// </summary>
        private static bool _isInit = false;
        public static Dictionary<HitState, StatePointEnum> keyPointMap
        {
            get
            {
                if (!_isInit)
                {
                    Init();
                }
                return pointmap_dic;
            }
        }

        public static Dictionary<StatePointEnum, HitState> keyPointMapIndex
        {
            get
            {
                if (!_isInit)
                {
                    Init();
                }
                return pointmapindex_dic;
            }
        }
        /// <summary>
        /// Both maps are cleared first. If an earlier call threw partway, _isInit is still false
        /// and a retry starts from empty instead of failing on duplicate keys.
        /// </summary>
        private static void Init()
        {
            if (_isInit)
            {
                return;
            }
            pointmap_dic.Clear();
            pointmapindex_dic.Clear();
            // Most keys map to the same name with a Bat_ prefix; TrailHandRelease is the exception
            // and maps to Bat_ReleaseHand.
            pointmap_dic.Add(HitState.Idle, StatePointEnum.Bat_Idle);
            pointmap_dic.Add(HitState.ClubPlan, StatePointEnum.Bat_ClubPlan);
            pointmap_dic.Add(HitState.LForeArmPlan, StatePointEnum.Bat_LForeArmPlan);
            pointmap_dic.Add(HitState.ClubHeightMax, StatePointEnum.Bat_ClubHeightMax);
            pointmap_dic.Add(HitState.LForeArmPlanBack, StatePointEnum.Bat_LForeArmPlanBack);
            pointmap_dic.Add(HitState.ClubPlanBack, StatePointEnum.Bat_ClubPlanBack);
            pointmap_dic.Add(HitState.ClubVertical, StatePointEnum.Bat_ClubVertical);
            pointmap_dic.Add(HitState.ClubPlanOver, StatePointEnum.Bat_ClubPlanOver);
            pointmap_dic.Add(HitState.RForeArmPlan, StatePointEnum.Bat_RForeArmPlan);
            pointmap_dic.Add(HitState.ClubHeightEndMax, StatePointEnum.Bat_ClubHeightEndMax);
            pointmap_dic.Add(HitState.End, StatePointEnum.Bat_End);
            pointmap_dic.Add(HitState.Impact, StatePointEnum.Bat_Impact);
            pointmap_dic.Add(HitState.TrailHandRelease, StatePointEnum.Bat_ReleaseHand);

            // Keys that already carry a mode prefix map to the value of the same name.
            pointmap_dic.Add(HitState.Bat_NegativeMove, StatePointEnum.Bat_NegativeMove);
            pointmap_dic.Add(HitState.Bat_HeelStrike, StatePointEnum.Bat_HeelStrike);
            pointmap_dic.Add(HitState.Bat_Contact, StatePointEnum.Bat_Contact);

            pointmap_dic.Add(HitState.BasePitching_KneeUp, StatePointEnum.BasePitching_KneeUp);
            pointmap_dic.Add(HitState.BasePitching_FootContact, StatePointEnum.BasePitching_FootContact);
            pointmap_dic.Add(HitState.BasePitching_MaxExternalRotation, StatePointEnum.BasePitching_MaxExternalRotation);
            pointmap_dic.Add(HitState.BasePitching_Release, StatePointEnum.BasePitching_Release);
            pointmap_dic.Add(HitState.BasePitching_MaxInternalRotation, StatePointEnum.BasePitching_MaxInternalRotation);

            pointmap_dic.Add(HitState.SoftPitching_Launch, StatePointEnum.SoftPitching_Launch);
            pointmap_dic.Add(HitState.SoftPitching_FootContact, StatePointEnum.SoftPitching_FootContact);
            pointmap_dic.Add(HitState.SoftPitching_MaxExternalRotation, StatePointEnum.SoftPitching_MaxExternalRotation);
            pointmap_dic.Add(HitState.SoftPitching_Release, StatePointEnum.SoftPitching_Release);

            // Derived from the forward map so the two always agree; a repeated value would throw
            // here.
            foreach (KeyValuePair<HitState, StatePointEnum> map in pointmap_dic)
            {
                pointmapindex_dic.Add(map.Value, map.Key);
            }
            _isInit = true;
        }
    }
}
