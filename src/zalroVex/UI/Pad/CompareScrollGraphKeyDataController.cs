/*
 * Shows measured body-movement values for two SwingClubData records, each beside a target range
 * picked by club type. Awake builds two range tables keyed by strings. Clear and Clear2 pick one
 * table from the record's current club name and push each range to its item. UpdatePeople1UI and
 * UpdatePeople2UI call those first, store the record, and then push measured values. Those values
 * come from GraphKeyCalculate helpers, from counter arrays read at the index peakData gives for a
 * HitState, or from a scan between the Idle and Impact indices. Awake must run before any update,
 * because the range lookups index the dictionaries directly.
 */
using zalroVex.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Holds two parallel sets of ScrollGraphKeyItem references: the unsuffixed set for the first
    /// record and the set ending in _1 for the second. Each item receives a threshold through
    /// SetThresholdVec and a value through SetCurrentValue, and both calls pass a GraphCommon
    /// formatter.
    /// </summary>
    public class CompareScrollGraphKeyDataController : MonoBehaviour
    {
        /// <summary>
        /// Ranges used for Driver, 3 Wood and Hybrid, and also when no record is given; every pair
        /// here puts the smaller number in x. The same keys exist in both tables, so Clear can look
        /// up either one without checks.
        /// </summary>
        public Dictionary<string, Vector2> ThresholdKey_Driver = new Dictionary<string, Vector2>();
        /// <summary>
        /// Ranges used for every club name other than the three listed in Clear. It has the same
        /// key set as ThresholdKey_Driver, but the numbers differ.
        /// </summary>
        public Dictionary<string, Vector2> ThresholdKey_6Iron = new Dictionary<string, Vector2>();
        /// <summary>
        /// Set by UpdatePeople1UI after Clear has run, and set even when the argument is null. The
        /// class itself never reads it.
        /// </summary>
        public SwingClubData swingClubData1;
        /// <summary>
        /// Set by UpdatePeople2UI in the same way as swingClubData1, null included.
        /// </summary>
        public SwingClubData swingClubData2;
        /// <summary>
        /// The first record's items. In Clear, keys ending in _A feed the NegativeMove items, _T
        /// the HeelStrike items and _I the Contact items.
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
        /// <summary>
        /// Wrist and arm items take ranges from the keys ending in _T, _M and _TS, as wired in
        /// Clear.
        /// </summary>
        public ScrollGraphKeyItem LeadWristAngle_HeelStrike;
        public ScrollGraphKeyItem LeadWristAngle_MaxSet;
        public ScrollGraphKeyItem LeadArmAdduction_HeelStrike;
        public ScrollGraphKeyItem LeadArmAdduction_Min;
        public ScrollGraphKeyItem LeadArmAdduction_TotalStreach;

        /// <summary>
        /// Pelvis translation items take their ranges from the Pelvis_Sway, Pelvis_Thrust and
        /// Pelvis_Lift keys.
        /// </summary>
        public ScrollGraphKeyItem PelvisSway_HeelStrike;
        public ScrollGraphKeyItem PelvisSway_Contact;
        public ScrollGraphKeyItem PelvisThrust_HeelStrike;
        public ScrollGraphKeyItem PelvisThrust_Contact;
        public ScrollGraphKeyItem PelvisLift_HeelStrike;
        public ScrollGraphKeyItem PelvisLift_Contact;

        /// <summary>
        /// The second record's items, one for each item above and wired the same way by Clear2 and
        /// UpdatePeople2UI.
        /// </summary>
        public ScrollGraphKeyItem PelvisRotationItem_NegativeMove_1;
        public ScrollGraphKeyItem PelvisRotationItem_HeelStrike_1;
        public ScrollGraphKeyItem PelvisRotationItem_Contact_1;
        public ScrollGraphKeyItem RibcageRotationItem_NegativeMove_1;
        public ScrollGraphKeyItem RibcageRotationItem_HeelStrike_1;
        public ScrollGraphKeyItem RibcageRotationItem_Contact_1;
        public ScrollGraphKeyItem ForwardTiltItem_NegativeMove_1;
        public ScrollGraphKeyItem ForwardTiltItem_HeelStrike_1;
        public ScrollGraphKeyItem ForwardTiltItem_Contact_1;
        public ScrollGraphKeyItem SideTiltItem_NegativeMove_1;
        public ScrollGraphKeyItem SideTiltItem_HeelStrike_1;
        public ScrollGraphKeyItem SideTiltItem_Contact_1;
        public ScrollGraphKeyItem LeadWristAngle_HeelStrike_1;
        public ScrollGraphKeyItem LeadWristAngle_MaxSet_1;
        public ScrollGraphKeyItem LeadArmAdduction_HeelStrike_1;
        public ScrollGraphKeyItem LeadArmAdduction_Min_1;
        public ScrollGraphKeyItem LeadArmAdduction_TotalStreach_1;

        public ScrollGraphKeyItem PelvisSway_HeelStrike_1;
        public ScrollGraphKeyItem PelvisSway_Contact_1;
        public ScrollGraphKeyItem PelvisThrust_HeelStrike_1;
        public ScrollGraphKeyItem PelvisThrust_Contact_1;
        public ScrollGraphKeyItem PelvisLift_HeelStrike_1;
        public ScrollGraphKeyItem PelvisLift_Contact_1;

        /// <summary>
        /// Fills both range tables. Each table is emptied first, so a second run does not hit
        /// Dictionary.Add's duplicate-key exception. Before Awake runs, both dictionaries exist but
        /// are empty, so calling Clear or Clear2 that early would throw KeyNotFoundException.
        /// </summary>
        private void Awake()
        {
            ThresholdKey_6Iron.Clear();
            ThresholdKey_6Iron.Add("Pelvis_A", new Vector2(-3, 5));
            ThresholdKey_6Iron.Add("Pelvis_T", new Vector2(-46, -34));
            ThresholdKey_6Iron.Add("Pelvis_I", new Vector2(20, 40));
            ThresholdKey_6Iron.Add("Ribcage_A", new Vector2(4, 8));
            ThresholdKey_6Iron.Add("Ribcage_T", new Vector2(-95, -80));
            ThresholdKey_6Iron.Add("Ribcage_I", new Vector2(18, 34));
            ThresholdKey_6Iron.Add("ForwardTilt_A", new Vector2(23, 34));
            ThresholdKey_6Iron.Add("ForwardTilt_T", new Vector2(19, 30));
            ThresholdKey_6Iron.Add("ForwardTilt_I", new Vector2(17, 27));
            ThresholdKey_6Iron.Add("SideTilt_A", new Vector2(-4, 1));
            ThresholdKey_6Iron.Add("SideTilt_T", new Vector2(-4, 0));
            ThresholdKey_6Iron.Add("SideTilt_I", new Vector2(-20, -10));

            // These five ranges feed the lead wrist and lead arm items. The _TS range applies to
            // the rounded difference computed in UpdatePeople1UI.
            ThresholdKey_6Iron.Add("LeadWristAngle_T", new Vector2(80, 92));
            ThresholdKey_6Iron.Add("LeadWristAngle_M", new Vector2(70, 85));
            ThresholdKey_6Iron.Add("LeadArmAdduction_T", new Vector2(23, 38));
            ThresholdKey_6Iron.Add("LeadArmAdduction_M", new Vector2(19, 34));
            ThresholdKey_6Iron.Add("LeadArmAdduction_TS", new Vector2(0, 4));

            // These translation ranges are small and some are fractional; Clear formats them with
            // the threshold variants of the GraphCommon move formatters.
            ThresholdKey_6Iron.Add("Pelvis_Sway_T", new Vector2(0, 2));
            ThresholdKey_6Iron.Add("Pelvis_Sway_I", new Vector2(3, 5));
            ThresholdKey_6Iron.Add("Pelvis_Thrust_T", new Vector2(0, 2));
            ThresholdKey_6Iron.Add("Pelvis_Thrust_I", new Vector2(0, 2));
            ThresholdKey_6Iron.Add("Pelvis_Lift_T", new Vector2(-1.5f, 0));
            ThresholdKey_6Iron.Add("Pelvis_Lift_I", new Vector2(0, 1.5f));

            // The driver table uses the same 23 keys as the iron table; adding a key to one table
            // without the other makes Clear throw for that club group.
            ThresholdKey_Driver.Clear();
            ThresholdKey_Driver.Add("Pelvis_A", new Vector2(-5, 7));
            ThresholdKey_Driver.Add("Pelvis_T", new Vector2(-50, -37));
            ThresholdKey_Driver.Add("Pelvis_I", new Vector2(28, 48));
            ThresholdKey_Driver.Add("Ribcage_A", new Vector2(2, 10));
            ThresholdKey_Driver.Add("Ribcage_T", new Vector2(-98, -80));
            ThresholdKey_Driver.Add("Ribcage_I", new Vector2(16, 33));
            ThresholdKey_Driver.Add("ForwardTilt_A", new Vector2(22, 31));
            ThresholdKey_Driver.Add("ForwardTilt_T", new Vector2(18, 28));
            ThresholdKey_Driver.Add("ForwardTilt_I", new Vector2(16, 26));
            ThresholdKey_Driver.Add("SideTilt_A", new Vector2(-7, -2));
            ThresholdKey_Driver.Add("SideTilt_T", new Vector2(-6, -2));
            ThresholdKey_Driver.Add("SideTilt_I", new Vector2(-28, -14));

            ThresholdKey_Driver.Add("LeadWristAngle_T", new Vector2(79, 90));
            ThresholdKey_Driver.Add("LeadWristAngle_M", new Vector2(65, 85));
            ThresholdKey_Driver.Add("LeadArmAdduction_T", new Vector2(25, 40));
            ThresholdKey_Driver.Add("LeadArmAdduction_M", new Vector2(18, 33));
            ThresholdKey_Driver.Add("LeadArmAdduction_TS", new Vector2(1, 7));

            // Fractional ranges such as -0.5 to 1.5 appear only in the translation keys.
            ThresholdKey_Driver.Add("Pelvis_Sway_T", new Vector2(-0.5f, 1.5f));
            ThresholdKey_Driver.Add("Pelvis_Sway_I", new Vector2(3.5f, 5.5f));
            ThresholdKey_Driver.Add("Pelvis_Thrust_T", new Vector2(0, 2));
            ThresholdKey_Driver.Add("Pelvis_Thrust_I", new Vector2(0, 2));
            ThresholdKey_Driver.Add("Pelvis_Lift_T", new Vector2(-1.5f, 0));
            ThresholdKey_Driver.Add("Pelvis_Lift_I", new Vector2(0, 2));
        }

        /// <summary>
        /// Refreshes the first record's items. Thresholds are set before the record is stored, then
        /// each item gets its value. With null input the items get driver ranges and no new values.
        /// </summary>
        public void UpdatePeople1UI(SwingClubData _swingClubData)
        {
            // Runs first so every item has the range for this record's club before its value
            // arrives.
            Clear(_swingClubData);
            swingClubData1 = _swingClubData;
            if (_swingClubData != null)
            {
                // Pelvis rotation and both tilts come from GraphKeyCalculate for a HitState.
                // Ribcage rotation is read directly from the Spine3TurnAngle counter array.
                PelvisRotationItem_NegativeMove.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTurn.Pelvis), GraphCommon.getKeyTurnString);
                PelvisRotationItem_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis), GraphCommon.getKeyTurnString);
                PelvisRotationItem_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis), GraphCommon.getKeyTurnString);

                // peakData maps a HitState to an index into the array GetCounterStore returns. An
                // index outside that array throws IndexOutOfRangeException.
                RibcageRotationItem_NegativeMove.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[_swingClubData.peakData[HitState.Bat_NegativeMove]], GraphCommon.getKeyTurnString);
                RibcageRotationItem_HeelStrike.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[_swingClubData.peakData[HitState.Bat_HeelStrike]], GraphCommon.getKeyTurnString);
                RibcageRotationItem_Contact.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[_swingClubData.peakData[HitState.Bat_Contact]], GraphCommon.getKeyTurnString);

                ForwardTiltItem_NegativeMove.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);
                ForwardTiltItem_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);
                ForwardTiltItem_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_Contact, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);

                SideTiltItem_NegativeMove.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);
                SideTiltItem_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);
                SideTiltItem_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_Contact, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);

                // Wrist value at the Bat_HeelStrike index of the LeadWristSetAngle array.
                LeadWristAngle_HeelStrike.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle)[_swingClubData.peakData[HitState.Bat_HeelStrike]], GraphCommon.getKeyDegreeString);
                // Sets the item from the Bat_Contact index; the block below then calls
                // SetCurrentValue on this same item again with the range minimum.
                LeadWristAngle_MaxSet.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle)[_swingClubData.peakData[HitState.Bat_Contact]], GraphCommon.getKeyDegreeString);
                {
                    // Starting from float.MaxValue lets the first element always replace it. If
                    // the Idle index is greater than the Impact index, the loop does not run and
                    // float.MaxValue is passed on.
                    var resultValue = float.MaxValue;
                    float[] LeadWristSetAngle = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle);
                    // The range is inclusive at both ends. For example, values 70, 65 and 68
                    // across the range leave 65.
                    for (var x = _swingClubData.peakData[HitState.Idle]; x <= _swingClubData.peakData[HitState.Impact]; x++)
                    {
                        if (LeadWristSetAngle[x] < resultValue)
                            resultValue = LeadWristSetAngle[x];
                    }
                    LeadWristAngle_MaxSet.SetCurrentValue(resultValue, GraphCommon.getKeyDegreeString);
                }
                // Adduction at the ClubHeightMax index; it is kept for the difference computed
                // after the minimum below.
                var tempValue = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction)[_swingClubData.peakData[HitState.ClubHeightMax]];
                LeadArmAdduction_HeelStrike.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction)[_swingClubData.peakData[HitState.Bat_HeelStrike]], GraphCommon.getKeyDegreeString);
                {
                    // Same inclusive minimum scan as the wrist block, this time over the
                    // LeadArmAdduction array.
                    float[] LeadArmAddDuction = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction);
                    var resultValue = float.MaxValue;
                    for (var x = _swingClubData.peakData[HitState.Idle]; x <= _swingClubData.peakData[HitState.Impact]; x++)
                    {
                        if (resultValue > LeadArmAddDuction[x])
                            resultValue = LeadArmAddDuction[x];
                    }
                    LeadArmAdduction_Min.SetCurrentValue(resultValue, GraphCommon.getKeyDegreeString);
                    // Both numbers are rounded before subtracting, so the result is a whole
                    // number. For example, 35.6 rounds to 36 and 18.4 rounds to 18, giving 18.
                    LeadArmAdduction_TotalStreach.SetCurrentValue(Mathf.RoundToInt(tempValue) - Mathf.RoundToInt(resultValue), GraphCommon.getKeyDegreeString);
                }

                // Pelvis translation values use the same HeelStrike and Contact states as above,
                // chosen by SkeleMoveType. The value formatters here differ from the threshold
                // formatters used in Clear.
                PelvisSway_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Sway), GraphCommon.getKeyMoveStringSway);
                PelvisSway_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Sway), GraphCommon.getKeyMoveStringSway);
                PelvisThrust_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Thrust), GraphCommon.getKeyMoveStringThrust);
                PelvisThrust_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Thrust), GraphCommon.getKeyMoveStringThrust);
                PelvisLift_HeelStrike.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Lift), GraphCommon.getKeyMoveStringLift);
                PelvisLift_Contact.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Lift), GraphCommon.getKeyMoveStringLift);
            }
        }

        /// <summary>
        /// Pushes one range to each of the first record's items. The table is chosen from the
        /// record's club name, and null input falls back to the driver table. It does not touch
        /// current values.
        /// </summary>
        public void Clear(SwingClubData _swingClubData)
        {
            // The default holds when the argument is null, since the club lookup is skipped.
            Dictionary<string, Vector2> vectorks = ThresholdKey_Driver;
            if (_swingClubData != null)
            {
                // The club name is read from the record's userInfo.bagInfo, so that chain must be
                // non-null.
                string ClubName = _swingClubData.userInfo.bagInfo.GetCurrentClubName();
                // An exact, case-sensitive match: "Driver", "3 Wood" or "Hybrid" select the driver
                // table. Any other string, including a differently spelled one, selects the iron
                // table.
                if (ClubName == "Driver" || ClubName == "3 Wood" || ClubName == "Hybrid")
                {
                    vectorks = ThresholdKey_Driver;
                    // The log prefix shows which branch ran: 1 for the driver table, 2 for the
                    // iron table.
                    Debug.Log("1----" + ClubName);
                }
                else
                {
                    vectorks = ThresholdKey_6Iron;
                    Debug.Log("2----" + ClubName);
                }
            }
            // Each lookup uses the indexer, so a key missing from the chosen table throws and
            // leaves the remaining items unchanged.
            PelvisRotationItem_NegativeMove.SetThresholdVec(vectorks["Pelvis_A"], GraphCommon.getKeyTurnString);
            PelvisRotationItem_HeelStrike.SetThresholdVec(vectorks["Pelvis_T"], GraphCommon.getKeyTurnString);
            PelvisRotationItem_Contact.SetThresholdVec(vectorks["Pelvis_I"], GraphCommon.getKeyTurnString);

            RibcageRotationItem_NegativeMove.SetThresholdVec(vectorks["Ribcage_A"], GraphCommon.getKeyTurnString);
            RibcageRotationItem_HeelStrike.SetThresholdVec(vectorks["Ribcage_T"], GraphCommon.getKeyTurnString);
            RibcageRotationItem_Contact.SetThresholdVec(vectorks["Ribcage_I"], GraphCommon.getKeyTurnString);

            ForwardTiltItem_NegativeMove.SetThresholdVec(vectorks["ForwardTilt_A"], GraphCommon.getKeyForwardTiltString);
            ForwardTiltItem_HeelStrike.SetThresholdVec(vectorks["ForwardTilt_T"], GraphCommon.getKeyForwardTiltString);
            ForwardTiltItem_Contact.SetThresholdVec(vectorks["ForwardTilt_I"], GraphCommon.getKeyForwardTiltString);

            SideTiltItem_NegativeMove.SetThresholdVec(vectorks["SideTilt_A"], GraphCommon.getKeySideTiltdString);
            SideTiltItem_HeelStrike.SetThresholdVec(vectorks["SideTilt_T"], GraphCommon.getKeySideTiltdString);
            SideTiltItem_Contact.SetThresholdVec(vectorks["SideTilt_I"], GraphCommon.getKeySideTiltdString);

            // _T feeds the HeelStrike items, _M feeds MaxSet and Min, and _TS feeds TotalStreach.
            LeadWristAngle_HeelStrike.SetThresholdVec(vectorks["LeadWristAngle_T"], GraphCommon.getKeyDegreeString);
            LeadWristAngle_MaxSet.SetThresholdVec(vectorks["LeadWristAngle_M"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_HeelStrike.SetThresholdVec(vectorks["LeadArmAdduction_T"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_Min.SetThresholdVec(vectorks["LeadArmAdduction_M"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_TotalStreach.SetThresholdVec(vectorks["LeadArmAdduction_TS"], GraphCommon.getKeyDegreeString);


            // Translation items use the threshold formatters rather than the value formatters used
            // in UpdatePeople1UI.
            PelvisSway_HeelStrike.SetThresholdVec(vectorks["Pelvis_Sway_T"], GraphCommon.getKeyMoveStringSwayThreshold);
            PelvisSway_Contact.SetThresholdVec(vectorks["Pelvis_Sway_I"], GraphCommon.getKeyMoveStringSwayThreshold);
            PelvisThrust_HeelStrike.SetThresholdVec(vectorks["Pelvis_Thrust_T"], GraphCommon.getKeyMoveStringThrustThreshold);
            PelvisThrust_Contact.SetThresholdVec(vectorks["Pelvis_Thrust_I"], GraphCommon.getKeyMoveStringThrustThreshold);
            PelvisLift_HeelStrike.SetThresholdVec(vectorks["Pelvis_Lift_T"], GraphCommon.getKeyMoveStringLiftThreshold);
            PelvisLift_Contact.SetThresholdVec(vectorks["Pelvis_Lift_I"], GraphCommon.getKeyMoveStringLiftThreshold);
        }

        /// <summary>
        /// Second-record counterpart of UpdatePeople1UI, writing to the _1 items and
        /// swingClubData2. Clear2 runs first so ranges match this record's club.
        /// </summary>
        public void UpdatePeople2UI(SwingClubData _swingClubData)
        {
            // Uses Clear2, which chooses its table independently, so the two records can be shown
            // against different club ranges.
            Clear2(_swingClubData);
            swingClubData2 = _swingClubData;
            if (_swingClubData != null)
            {
                PelvisRotationItem_NegativeMove_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTurn.Pelvis), GraphCommon.getKeyTurnString);
                PelvisRotationItem_HeelStrike_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis), GraphCommon.getKeyTurnString);
                PelvisRotationItem_Contact_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTurn(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis), GraphCommon.getKeyTurnString);

                RibcageRotationItem_NegativeMove_1.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[_swingClubData.peakData[HitState.Bat_NegativeMove]], GraphCommon.getKeyTurnString);
                RibcageRotationItem_HeelStrike_1.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[_swingClubData.peakData[HitState.Bat_HeelStrike]], GraphCommon.getKeyTurnString);
                RibcageRotationItem_Contact_1.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[_swingClubData.peakData[HitState.Bat_Contact]], GraphCommon.getKeyTurnString);

                ForwardTiltItem_NegativeMove_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);
                ForwardTiltItem_HeelStrike_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);
                ForwardTiltItem_Contact_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_Contact, _swingClubData, KeyCalcuTilt.SpineForward), GraphCommon.getKeyForwardTiltString);

                SideTiltItem_NegativeMove_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_NegativeMove, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);
                SideTiltItem_HeelStrike_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);
                SideTiltItem_Contact_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsTilt(HitState.Bat_Contact, _swingClubData, KeyCalcuTilt.SpineSide), GraphCommon.getKeySideTiltdString);

                // LeadWristAngle_MaxSet_1 gets a value only from the minimum scan below.
                LeadWristAngle_HeelStrike_1.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle)[_swingClubData.peakData[HitState.Bat_HeelStrike]], GraphCommon.getKeyDegreeString);
                {
                    // Keeps the smallest LeadWristSetAngle from the Idle index through the Impact
                    // index. An empty range leaves float.MaxValue.
                    var resultValue = float.MaxValue;
                    float[] LeadWristSetAngle = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle);
                    for (var x = _swingClubData.peakData[HitState.Idle]; x <= _swingClubData.peakData[HitState.Impact]; x++)
                    {
                        if (LeadWristSetAngle[x] < resultValue)
                            resultValue = LeadWristSetAngle[x];
                    }
                    LeadWristAngle_MaxSet_1.SetCurrentValue(resultValue, GraphCommon.getKeyDegreeString);
                }
                // Read at the ClubHeightMax index and later used as the first operand of the
                // rounded difference.
                var tempValue1 = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction)[_swingClubData.peakData[HitState.ClubHeightMax]];
                LeadArmAdduction_HeelStrike_1.SetCurrentValue(_swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction)[_swingClubData.peakData[HitState.Bat_HeelStrike]], GraphCommon.getKeyDegreeString);
                {
                    float[] LeadArmAddDuction = _swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction);
                    var resultValue = float.MaxValue;
                    // Inclusive scan for the smallest LeadArmAdduction value, as in
                    // UpdatePeople1UI.
                    for (var x = _swingClubData.peakData[HitState.Idle]; x <= _swingClubData.peakData[HitState.Impact]; x++)
                    {
                        if (resultValue > LeadArmAddDuction[x])
                            resultValue = LeadArmAddDuction[x];
                    }
                    LeadArmAdduction_Min_1.SetCurrentValue(resultValue, GraphCommon.getKeyDegreeString);
                    // Rounded maximum-height adduction minus the rounded minimum. For example,
                    // 30.2 and 21.7 round to 30 and 22, giving 8.
                    LeadArmAdduction_TotalStreach_1.SetCurrentValue(Mathf.RoundToInt(tempValue1) - Mathf.RoundToInt(resultValue), GraphCommon.getKeyDegreeString);
                }

                PelvisSway_HeelStrike_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Sway), GraphCommon.getKeyMoveStringSway);
                PelvisSway_Contact_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Sway), GraphCommon.getKeyMoveStringSway);
                PelvisThrust_HeelStrike_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Thrust), GraphCommon.getKeyMoveStringThrust);
                PelvisThrust_Contact_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Thrust), GraphCommon.getKeyMoveStringThrust);
                PelvisLift_HeelStrike_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_HeelStrike, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Lift), GraphCommon.getKeyMoveStringLift);
                PelvisLift_Contact_1.SetCurrentValue(GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Bat_Contact, _swingClubData, KeyCalcuTurn.Pelvis, SkeleMoveType.Lift), GraphCommon.getKeyMoveStringLift);
            }
        }

        /// <summary>
        /// Same table choice and key wiring as Clear, applied to the _1 items.
        /// </summary>
        public void Clear2(SwingClubData _swingClubData)
        {
            // Null input keeps the driver table here as well.
            Dictionary<string, Vector2> vectorks = ThresholdKey_Driver;
            if (_swingClubData != null)
            {
                string ClubName = _swingClubData.userInfo.bagInfo.GetCurrentClubName();
                // Same exact club-name match as in Clear; a name outside the three listed selects
                // ThresholdKey_6Iron.
                if (ClubName == "Driver" || ClubName == "3 Wood" || ClubName == "Hybrid")
                {
                    vectorks = ThresholdKey_Driver;
                    Debug.Log("1----" + ClubName);
                }
                else
                {
                    vectorks = ThresholdKey_6Iron;
                    Debug.Log("2----" + ClubName);
                }
            }
            // Every key read here must exist in whichever table was chosen, or the indexer throws
            // partway through.
            PelvisRotationItem_NegativeMove_1.SetThresholdVec(vectorks["Pelvis_A"], GraphCommon.getKeyTurnString);
            PelvisRotationItem_HeelStrike_1.SetThresholdVec(vectorks["Pelvis_T"], GraphCommon.getKeyTurnString);
            PelvisRotationItem_Contact_1.SetThresholdVec(vectorks["Pelvis_I"], GraphCommon.getKeyTurnString);

            RibcageRotationItem_NegativeMove_1.SetThresholdVec(vectorks["Ribcage_A"], GraphCommon.getKeyTurnString);
            RibcageRotationItem_HeelStrike_1.SetThresholdVec(vectorks["Ribcage_T"], GraphCommon.getKeyTurnString);
            RibcageRotationItem_Contact_1.SetThresholdVec(vectorks["Ribcage_I"], GraphCommon.getKeyTurnString);

            ForwardTiltItem_NegativeMove_1.SetThresholdVec(vectorks["ForwardTilt_A"], GraphCommon.getKeyForwardTiltString);
            ForwardTiltItem_HeelStrike_1.SetThresholdVec(vectorks["ForwardTilt_T"], GraphCommon.getKeyForwardTiltString);
            ForwardTiltItem_Contact_1.SetThresholdVec(vectorks["ForwardTilt_I"], GraphCommon.getKeyForwardTiltString);

            SideTiltItem_NegativeMove_1.SetThresholdVec(vectorks["SideTilt_A"], GraphCommon.getKeySideTiltdString);
            SideTiltItem_HeelStrike_1.SetThresholdVec(vectorks["SideTilt_T"], GraphCommon.getKeySideTiltdString);
            SideTiltItem_Contact_1.SetThresholdVec(vectorks["SideTilt_I"], GraphCommon.getKeySideTiltdString);

            LeadWristAngle_HeelStrike_1.SetThresholdVec(vectorks["LeadWristAngle_T"], GraphCommon.getKeyDegreeString);
            LeadWristAngle_MaxSet_1.SetThresholdVec(vectorks["LeadWristAngle_M"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_HeelStrike_1.SetThresholdVec(vectorks["LeadArmAdduction_T"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_Min_1.SetThresholdVec(vectorks["LeadArmAdduction_M"], GraphCommon.getKeyDegreeString);
            LeadArmAdduction_TotalStreach_1.SetThresholdVec(vectorks["LeadArmAdduction_TS"], GraphCommon.getKeyDegreeString);


            // Translation thresholds for the second record use the same threshold formatters as in
            // Clear.
            PelvisSway_HeelStrike_1.SetThresholdVec(vectorks["Pelvis_Sway_T"], GraphCommon.getKeyMoveStringSwayThreshold);
            PelvisSway_Contact_1.SetThresholdVec(vectorks["Pelvis_Sway_I"], GraphCommon.getKeyMoveStringSwayThreshold);
            PelvisThrust_HeelStrike_1.SetThresholdVec(vectorks["Pelvis_Thrust_T"], GraphCommon.getKeyMoveStringThrustThreshold);
            PelvisThrust_Contact_1.SetThresholdVec(vectorks["Pelvis_Thrust_I"], GraphCommon.getKeyMoveStringThrustThreshold);
            PelvisLift_HeelStrike_1.SetThresholdVec(vectorks["Pelvis_Lift_T"], GraphCommon.getKeyMoveStringLiftThreshold);
            PelvisLift_Contact_1.SetThresholdVec(vectorks["Pelvis_Lift_I"], GraphCommon.getKeyMoveStringLiftThreshold);
        }
    }
}
