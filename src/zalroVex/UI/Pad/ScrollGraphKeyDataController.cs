/*
 * Shows a grid of swing key metrics, each a ScrollGraphKeyItem, with a target range and the
 * measured value for one swing. Two static range tables are filled once by Init and shared by
 * every instance: one for the driver-type clubs and one for all other clubs. Both the public
 * properties and Awake trigger that fill. UpdateUI is the entry point. It checks that a swing data
 * view is open, then calls Clear to pick a table from the current club and push each range to its
 * item. When swing data is present, it then computes each metric through GraphKeyCalculate or
 * directly from the counter store and passes it to the item, which decides highlighting.
 */
using UnityEngine;
using System.Collections.Generic;
using zalroVex.Data;
using UnityEngine.UI;
using Client.Utils;
using zalroVex;

namespace zalroVex.UI.Pad
{
    public class ScrollGraphKeyDataController : MonoBehaviour
    {
        #region threshold
        public static Dictionary<string, Vector2> _ThresholdKey_Driver = new Dictionary<string, Vector2>();
        public static Dictionary<string, Vector2> _ThresholdKey_6Iron = new Dictionary<string, Vector2>();
        /// <summary>
        /// Set only at the end of Init, so both tables are filled together and every later Init
        /// call returns at once.
        /// </summary>
        private static bool isInit = false;
        /// <summary>
        /// Lazy accessor: fills both tables on first use, so static callers get populated data even
        /// before any controller's Awake has run.
        /// </summary>
        public static Dictionary<string, Vector2> ThresholdKey_Driver
        {
            get 
            {
                if (!isInit)
                {
                    Init();
                }
                return _ThresholdKey_Driver; 
            }
        }
        /// <summary>
        /// Same lazy fill as ThresholdKey_Driver; either property fills both tables.
        /// </summary>
        public static Dictionary<string, Vector2> ThresholdKey_6Iron
        {
            get
            {
                if (!isInit)
                {
                    Init();
                }
                return _ThresholdKey_6Iron;
            }
        }
        #endregion

        /// <summary>
        /// Swing last passed to UpdateUI, null included; it is not updated when UpdateUI returns
        /// early.
        /// </summary>
        public SwingClubData swingClubData;
        public Scrollbar scrollBar;

        /// <summary>
        /// One display item per metric and swing phase; Clear and UpdateUI dereference all 23
        /// without a null check, so each must be assigned in the inspector.
        /// </summary>
        public ScrollGraphKeyItem PelvisRotationItem_NegativeMove;
        public ScrollGraphKeyItem PelvisRotationItem_HeelStrike;
        public ScrollGraphKeyItem PelvisRotationItem_Contact;
        public ScrollGraphKeyItem RibcageRotationItem_NegativeMove;
        public ScrollGraphKeyItem RibcageRotationItem_HeelStrike;
        public ScrollGraphKeyItem RibcageRotationItem_Contact;
        public ScrollGraphKeyItem ForwardTiltItem_NegativeMove;
        public ScrollGraphKeyItem ForwardTiltItem_HeelStrike;
        public ScrollGraphKeyItem ForwardTiltItem_Contact;
        public ScrollGraphKeyItem SideTiltItem_NegativeMove;
        public ScrollGraphKeyItem SideTiltItem_HeelStrike;
        public ScrollGraphKeyItem SideTiltItem_Contact;
        public ScrollGraphKeyItem LeadWristAngle_HeelStrike;
        public ScrollGraphKeyItem LeadWristAngle_MaxSet;
        public ScrollGraphKeyItem LeadArmAdduction_HeelStrike;
        public ScrollGraphKeyItem LeadArmAdduction_Min;
        public ScrollGraphKeyItem LeadArmAdduction_TotalStreach;
        public ScrollGraphKeyItem PelvisSway_HeelStrike;
        public ScrollGraphKeyItem PelvisSway_Contact;
        public ScrollGraphKeyItem PelvisThrust_HeelStrike;
        public ScrollGraphKeyItem PelvisThrust_Contact;
        public ScrollGraphKeyItem PelvisLift_HeelStrike;
        public ScrollGraphKeyItem PelvisLift_Contact;


        /// <summary>
        /// Fills the shared tables when the component loads; does nothing once any instance or
        /// property has already done it.
        /// </summary>
        void Awake()
        {
            Init();
        }

        /// <summary>
        /// Builds both range tables. The Clear calls before the Adds matter because Dictionary.Add
        /// throws on a duplicate key. Both tables get the same 23 keys, which Clear reads with the
        /// indexer, so any key dropped here makes Clear throw KeyNotFoundException.
        /// </summary>
        private static void Init()
        {
            if (isInit)
            {
                return;
            }
            _ThresholdKey_6Iron.Clear();
            _ThresholdKey_6Iron.Add("Pelvis_A", new Vector2(-3, 5));
            _ThresholdKey_6Iron.Add("Pelvis_T", new Vector2(-46, -34));
            _ThresholdKey_6Iron.Add("Pelvis_I", new Vector2(20f, 40));
            _ThresholdKey_6Iron.Add("Ribcage_A", new Vector2(4, 8));
            _ThresholdKey_6Iron.Add("Ribcage_T", new Vector2(-95, -80));
            _ThresholdKey_6Iron.Add("Ribcage_I", new Vector2(18, 34));
            _ThresholdKey_6Iron.Add("ForwardTilt_A", new Vector2(23, 34));
            _ThresholdKey_6Iron.Add("ForwardTilt_T", new Vector2(19, 30));
            _ThresholdKey_6Iron.Add("ForwardTilt_I", new Vector2(17, 27));
            _ThresholdKey_6Iron.Add("SideTilt_A", new Vector2(-4f, 1));
            _ThresholdKey_6Iron.Add("SideTilt_T", new Vector2(-4, 0));
            _ThresholdKey_6Iron.Add("SideTilt_I", new Vector2(-20, -10));
            _ThresholdKey_6Iron.Add("LeadWristAngle_T", new Vector2(80, 92));
            _ThresholdKey_6Iron.Add("LeadWristAngle_M", new Vector2(70, 85));
            _ThresholdKey_6Iron.Add("LeadArmAdduction_T", new Vector2(23, 38));
            _ThresholdKey_6Iron.Add("LeadArmAdduction_M", new Vector2(19, 34));
            _ThresholdKey_6Iron.Add("LeadArmAdduction_TS", new Vector2(0, 4));
            _ThresholdKey_6Iron.Add("Pelvis_Sway_T", new Vector2(0.0f, 2));
            _ThresholdKey_6Iron.Add("Pelvis_Sway_I", new Vector2(3, 5));
            _ThresholdKey_6Iron.Add("Pelvis_Thrust_T", new Vector2(0, 2));
            _ThresholdKey_6Iron.Add("Pelvis_Thrust_I", new Vector2(0, 2));
            _ThresholdKey_6Iron.Add("Pelvis_Lift_T", new Vector2(-1.5f, 0));
            _ThresholdKey_6Iron.Add("Pelvis_Lift_I", new Vector2(0, 1.5f));


            // Driver-type table: same keys as the iron table with different ranges, e.g. Pelvis_I
            // is 28..48 here against 20..40 for the iron table.
            _ThresholdKey_Driver.Clear();
            _ThresholdKey_Driver.Add("Pelvis_A", new Vector2(-5, 7));
            _ThresholdKey_Driver.Add("Pelvis_T", new Vector2(-50, -37));
            _ThresholdKey_Driver.Add("Pelvis_I", new Vector2(28, 48));
            _ThresholdKey_Driver.Add("Ribcage_A", new Vector2(2, 10));
            _ThresholdKey_Driver.Add("Ribcage_T", new Vector2(-98, -80));
            _ThresholdKey_Driver.Add("Ribcage_I", new Vector2(16, 33));
            _ThresholdKey_Driver.Add("ForwardTilt_A", new Vector2(22, 31));
            _ThresholdKey_Driver.Add("ForwardTilt_T", new Vector2(18, 28));
            _ThresholdKey_Driver.Add("ForwardTilt_I", new Vector2(16, 26));
            _ThresholdKey_Driver.Add("SideTilt_A", new Vector2(-7, -2));
            _ThresholdKey_Driver.Add("SideTilt_T", new Vector2(-6, -2));
            _ThresholdKey_Driver.Add("SideTilt_I", new Vector2(-28, -14));
            _ThresholdKey_Driver.Add("LeadWristAngle_T", new Vector2(79, 90));
            _ThresholdKey_Driver.Add("LeadWristAngle_M", new Vector2(65, 85));
            _ThresholdKey_Driver.Add("LeadArmAdduction_T", new Vector2(25, 40));
            _ThresholdKey_Driver.Add("LeadArmAdduction_M", new Vector2(18, 33));
            _ThresholdKey_Driver.Add("LeadArmAdduction_TS", new Vector2(1, 7));
            _ThresholdKey_Driver.Add("Pelvis_Sway_T", new Vector2(-0.5f, 1.5f));
            _ThresholdKey_Driver.Add("Pelvis_Sway_I", new Vector2(3.5f, 5.5f));
            _ThresholdKey_Driver.Add("Pelvis_Thrust_T", new Vector2(0.0f, 2));
            _ThresholdKey_Driver.Add("Pelvis_Thrust_I", new Vector2(0.0f, 2));
            _ThresholdKey_Driver.Add("Pelvis_Lift_T", new Vector2(-1.5f, 0));
            _ThresholdKey_Driver.Add("Pelvis_Lift_I", new Vector2(0f, 2f));
            isInit = true;
        }
        

        /// <summary>
        /// Resets every item to its target range, choosing the table from the current club name in
        /// the bag info. Driver, 3 Wood or Hybrid use the driver table, and any other name uses the
        /// iron table. Null data falls back to the driver table. The name match is exact and
        /// case-sensitive. Each SetThresholdVec also overwrites the item's value text with the
        /// formatted zero, so this wipes any value shown before.
        /// </summary>
        public void Clear(SwingClubData _swingClubData)
        {
            Dictionary<string, Vector2> _dic = ThresholdKey_Driver;
            if (_swingClubData != null)
            {
                string clubName = _swingClubData.userInfo.bagInfo.GetCurrentClubName();
                if (clubName == "Driver" || clubName == "3 Wood" || clubName == "Hybrid")
                {
                    _dic = ThresholdKey_Driver;
                }
                else
                {
                    _dic = ThresholdKey_6Iron;
                }
            }

            Vector2 tempV;
            tempV = _dic["Pelvis_A"];
            PelvisRotationItem_NegativeMove.SetThresholdVec(tempV, GraphCommon.getKeyTurnString);
            PelvisRotationItem_HeelStrike.SetThresholdVec(_dic["Pelvis_T"], GraphCommon.getKeyTurnString);
            PelvisRotationItem_Contact.SetThresholdVec(_dic["Pelvis_I"], GraphCommon.getKeyTurnString);

            RibcageRotationItem_NegativeMove.SetThresholdVec(_dic["Ribcage_A"], GraphCommon.getKeyTurnString);
            RibcageRotationItem_HeelStrike.SetThresholdVec(_dic["Ribcage_T"], GraphCommon.getKeyTurnString);
            RibcageRotationItem_Contact.SetThresholdVec(_dic["Ribcage_I"], GraphCommon.getKeyTurnString);

            ForwardTiltItem_NegativeMove.SetThresholdVec(_dic["ForwardTilt_A"], GraphCommon.getKeyForwardTiltString);
            ForwardTiltItem_HeelStrike.SetThresholdVec(_dic["ForwardTilt_T"], GraphCommon.getKeyForwardTiltString);
            ForwardTiltItem_Contact.SetThresholdVec(_dic["ForwardTilt_I"], GraphCommon.getKeyForwardTiltString);

            SideTiltItem_NegativeMove.SetThresholdVec(_dic["SideTilt_A"], GraphCommon.getKeySideTiltdString);
            SideTiltItem_HeelStrike.SetThresholdVec(_dic["SideTilt_T"], GraphCommon.getKeySideTiltdString);
            SideTiltItem_Contact.SetThresholdVec(_dic["SideTilt_I"], GraphCommon.getKeySideTiltdString);

            LeadWristAngle_HeelStrike.SetThresholdVec(_dic["LeadWristAngle_T"], GraphCommon.getKeyDegreeString);
            LeadWristAngle_MaxSet.SetThresholdVec(_dic["LeadWristAngle_M"], GraphCommon.getKeyDegreeString);

            LeadArmAdduction_HeelStrike.SetThresholdVec(_dic["LeadArmAdduction_T"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_Min.SetThresholdVec(_dic["LeadArmAdduction_M"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_TotalStreach.SetThresholdVec(_dic["LeadArmAdduction_TS"], GraphCommon.getKeyDegreeString);

            PelvisSway_HeelStrike.SetThresholdVec(_dic["Pelvis_Sway_T"], GraphCommon.getKeyMoveStringSwayThreshold);
            PelvisSway_Contact.SetThresholdVec(_dic["Pelvis_Sway_I"], GraphCommon.getKeyMoveStringSwayThreshold);

            PelvisThrust_HeelStrike.SetThresholdVec(_dic["Pelvis_Thrust_T"], GraphCommon.getKeyMoveStringThrustThreshold);
            PelvisThrust_Contact.SetThresholdVec(_dic["Pelvis_Thrust_I"], GraphCommon.getKeyMoveStringThrustThreshold);

            PelvisLift_HeelStrike.SetThresholdVec(_dic["Pelvis_Lift_T"], GraphCommon.getKeyMoveStringLiftThreshold);
            PelvisLift_Contact.SetThresholdVec(_dic["Pelvis_Lift_I"], GraphCommon.getKeyMoveStringLiftThreshold);
        }

        /// <summary>
        /// Entry point for showing one swing. It returns without any change unless the main UI has
        /// Swing or Swing_Softball open. Otherwise it stores the data and sets the scrollbar value
        /// to 1.0. It then runs Clear, so ranges and placeholder values are in place before any
        /// measured value is set. With null data, only the ranges are shown.
        /// </summary>
        public void UpdateUI(SwingClubData _swingClubData)
        {
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
            {
                return;
            }

            // Makes sure the tables exist even if this runs before Awake; costs nothing after the
            // first call.
            Init();
            swingClubData = _swingClubData;
            scrollBar.value = 1.0f;
            Clear(_swingClubData);
            if (swingClubData != null)
            {
                // Pelvis rotation comes from the skeleton turn at three phase frames, while rib
                // cage rotation in the next block reads the stored Spine3TurnAngle counter
                // instead.
                PelvisRotationItem_NegativeMove.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_NegativeMove, _swingClubData,KeyCalcuTurn.Pelvis  ), GraphCommon.getKeyTurnString);
                PelvisRotationItem_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_HeelStrike, _swingClubData,KeyCalcuTurn.Pelvis ), GraphCommon.getKeyTurnString);
                PelvisRotationItem_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_Contact, _swingClubData,KeyCalcuTurn.Pelvis ), GraphCommon.getKeyTurnString);


                RibcageRotationItem_NegativeMove.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.Spine3TurnAngle, HitState.Bat_NegativeMove), GraphCommon.getKeyTurnString);
                RibcageRotationItem_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.Spine3TurnAngle, HitState.Bat_HeelStrike), GraphCommon.getKeyTurnString);
                RibcageRotationItem_Contact.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.Spine3TurnAngle, HitState.Bat_Contact), GraphCommon.getKeyTurnString);

                // Forward and side tilt share GetSkeletonsTilt and differ only in the KeyCalcuTilt
                // axis.
                ForwardTiltItem_NegativeMove.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);
                ForwardTiltItem_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);
                ForwardTiltItem_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_Contact, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);



                SideTiltItem_NegativeMove.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);
                SideTiltItem_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);
                SideTiltItem_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_Contact, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);

                LeadWristAngle_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.LeadWristSetAngle, HitState.Bat_HeelStrike), GraphCommon.getKeyDegreeString);
                // This Impact-frame value is replaced at the end of the block below by the loop's
                // result, so the item finally shows the minimum over the window.
                LeadWristAngle_MaxSet.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.LeadWristSetAngle, HitState.Impact), GraphCommon.getKeyDegreeString);
                {
                    // Scans the LeadWristSetAngle series from the Idle frame through the Impact
                    // frame, both inclusive, and keeps the smallest value. peakData maps each
                    // phase to a frame index into the counter array, so both indices must lie
                    // inside the array. If the Idle index is past the Impact index, the loop body
                    // never runs and float.MaxValue is passed on.
                    float curValue = float.MaxValue;
                    float[] st = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle);
                    for (int i = _swingClubData.peakData[HitState.Idle]; i <= _swingClubData.peakData[HitState.Impact]; i++)
                    {
                        if (st[i] < curValue)
                        {
                            curValue = st[i];
                        }
                    }
                    LeadWristAngle_MaxSet.SetCurrentValue(curValue, GraphCommon.getKeyDegreeString);
                }


                {
                    // Adduction at the ClubHeightMax frame, kept as the starting point for the
                    // total stretch below.
                    var f1 = GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.LeadArmAdduction, HitState.ClubHeightMax);

                    LeadArmAdduction_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.LeadArmAdduction, HitState.Bat_HeelStrike), GraphCommon.getKeyDegreeString);
                    // Min and TotalStreach first get the ClubHeightMax value; both are overwritten
                    // after the loop.
                    LeadArmAdduction_Min.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.LeadArmAdduction, HitState.ClubHeightMax), GraphCommon.getKeyDegreeString);
                    LeadArmAdduction_TotalStreach.SetCurrentValue(GraphKeyCalculate.GetCounterStoreValue(_swingClubData, HitDataCounterType.LeadArmAdduction, HitState.ClubHeightMax), GraphCommon.getKeyDegreeString);

                    // Same inclusive Idle-to-Impact minimum scan as above, here on the
                    // LeadArmAdduction series.
                    float[] st = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction);
                    float curValue = float.MaxValue;
                    for (int i = _swingClubData.peakData[HitState.Idle]; i <= _swingClubData.peakData[HitState.Impact]; i++)
                    {
                        if (curValue > st[i])
                        {
                            curValue = st[i];
                        }
                    }
                    LeadArmAdduction_Min.SetCurrentValue(curValue, GraphCommon.getKeyDegreeString);
                    // Total stretch is the rounded ClubHeightMax value minus the rounded minimum,
                    // each rounded before subtracting. For example, f1 = 35.6 and a minimum of
                    // 30.4 give 36 - 30 = 6, while subtracting first would give 5.2, shown as 5.
                    LeadArmAdduction_TotalStreach.SetCurrentValue(Mathf.RoundToInt(f1) - Mathf.RoundToInt(curValue), GraphCommon.getKeyDegreeString);
                }



                // Sway, thrust and lift are pelvis moves at heel strike and contact, taken from
                // GetSkeletonsMoveValue with the SkeleMoveType axis. Their values use the plain
                // move formatters, while Clear gave their ranges the Threshold variants.
                PelvisSway_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Sway), GraphCommon.getKeyMoveStringSway);
                PelvisSway_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Sway), GraphCommon.getKeyMoveStringSway);

                PelvisThrust_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Thrust), GraphCommon.getKeyMoveStringThrust);
                PelvisThrust_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Thrust), GraphCommon.getKeyMoveStringThrust);

                PelvisLift_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Lift), GraphCommon.getKeyMoveStringLift);
                PelvisLift_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Lift), GraphCommon.getKeyMoveStringLift);
            }
        }
    }
}
