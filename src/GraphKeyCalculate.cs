/*
 * Reads per-frame swing metrics at the key frame of a swing phase. Each method looks up the
 * phase's frame index in peakData and treats a missing phase or a frame of -1 as having no data.
 * It then indexes the matching series in the data store: rotation angles, hip sway, lift or thrust
 * converted for display, spine tilt angles, or any named series. The first three methods return 0
 * when there is no data; GetCounterStoreValue returns NaN and logs the reason.
 */
using System;
using zalroVex.Data;
using Client.Utils;

public class GraphKeyCalculate {
    /// <summary>
    /// 计算骨料转动的角度
    /// </summary>
    /// <param name="hitState">计算阶段范围</param>
    /// <param name="data">hitData（里面包含左撇子右撇子判断）</param>
    /// <param name="turnType">肩线，脊柱，骨盆转动的枚举值</param>
    /// <returns>转动角度值</returns>
    public static float GetSkeletonsTurn(HitState hitState, SwingClubData data, KeyCalcuTurn turnType)
    {
        float result = 0;
        // Null data, a phase absent from peakData or a frame of -1 all return 0, and so does any
        // turnType outside the three handled here.
        if (data != null && data.peakData.ContainsKey(hitState) && data.peakData[hitState] != -1)
        {
            bool isZuoChui = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // 如果原先是0就计算肩线
            if (turnType == KeyCalcuTurn.Shoulders)
            {
                int keyFrame = data.peakData[hitState];
                // A peak frame at or past hitData.Count is replaced by the last hitData index
                // before the counter store is read.
                if (keyFrame >= data.hitData.Count)
                {
                    keyFrame = data.hitData.Count-1;
                }
                // The result is the raw stored angle at the clamped frame; for example, a peak at
                // 120 with 100 frames reads index 99.
                result = data.dataStore.GetCounterStore(HitDataCounterType.ShoulderLineAngle)[keyFrame];
            }
            // 如果原先是1就计算脊柱
            else if (turnType == KeyCalcuTurn.Spine)
            {
                int keyFrame = data.peakData[hitState];
                if (keyFrame >= data.hitData.Count)
                    {
                        keyFrame = data.hitData.Count-1;
                    }
                // The Spine case reads the XFactor series.
                result = data.dataStore.GetCounterStore(HitDataCounterType.XFactor)[keyFrame];
            }
            // 如果原先是2就计算骨盆
            else if (turnType == KeyCalcuTurn.Pelvis)
            {
                int keyFrame = data.peakData[hitState];
                if (keyFrame >= data.hitData.Count)
                {
                    keyFrame = data.hitData.Count - 1;
                }
                result = data.dataStore.GetCounterStore(HitDataCounterType.HipTurnAngle)[keyFrame];
            }
        }
        return result;
    }

    /// <summary>
    /// 得到骨盆的移动数值
    /// </summary>
    /// <param name="hitState">计算阶段范围</param>
    /// <param name="data">hitData（里面包含左撇子右撇子判断）</param>
    /// <param name="turnType">肩线，脊柱，骨盆转动的枚举值</param>
    /// <returns>移动数值（平移，抬推）</returns>
    public static float GetSkeletonsMoveValue(HitState hitState, SwingClubData data, KeyCalcuTurn turnType, SkeleMoveType moveType)
    {
        float result = 0;
        if (data != null && data.peakData.ContainsKey(hitState) && data.peakData[hitState] != -1)
        {
            bool isZuoChui = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            float value = 0;
            // If hitData is empty or the peak frame is past its end, value stays 0 but still goes
            // through the unit conversion below.
            if (data.hitData.Count > 0)
            {
                int currentFrame = data.peakData[hitState];
                if (currentFrame < data.hitData.Count)
                {
                    // Only the Pelvis branches read data; Shoulders and Spine leave value at 0 for
                    // every move type.
                    if (moveType == SkeleMoveType.Keep)
                    {
                        if (turnType == KeyCalcuTurn.Shoulders)
                        { }
                        else if (turnType == KeyCalcuTurn.Spine)
                        {
                        }
                        else if (turnType == KeyCalcuTurn.Pelvis)
                        {
                            value = data.dataStore.GetCounterStore(HitDataCounterType.HipSway)[currentFrame];
                            // Sway is negated unless grasp_ClubeStyle is true, and its sign is
                            // flipped again after the conversion.
                            value = isZuoChui ? value : -value;
                        }
                        
                    }
                    else if (moveType == SkeleMoveType.Lift)
                    {
                        if (turnType == KeyCalcuTurn.Shoulders)
                        { }
                        else if (turnType == KeyCalcuTurn.Spine)
                        {
                        }
                        else if (turnType == KeyCalcuTurn.Pelvis)
                        {
                            value = data.dataStore.GetCounterStore(HitDataCounterType.HipLift)[currentFrame];
                        }
                    }
                    else if (moveType == SkeleMoveType.Thrust)
                    {
                        if (turnType == KeyCalcuTurn.Shoulders)
                        { }
                        else if (turnType == KeyCalcuTurn.Spine)
                        {
                        }
                        else if (turnType == KeyCalcuTurn.Pelvis)
                        {
                            value = data.dataStore.GetCounterStore(HitDataCounterType.HipThrust)[currentFrame];
                        }
                    }
                }
            }
            // The imperial setting divides by 25.4 and rounds to one decimal through a string
            // round trip, while metric divides by 10 without rounding. For example, a stored 127
            // becomes 5.0 imperial or 12.7 metric.
            if (!Base.It.ConfigData.isMetricUnit)
            {
                value /= 25.4f;
                string vStr = string.Format("{0:F1}", value);
                // The F1 format does the rounding: 30 / 25.4 = 1.1811 becomes "1.2" and parses
                // back to 1.2. Both the format and the parse use the current culture, so the round
                // trip matches.
                float.TryParse(vStr, out value);
            }
            else
            {
                value /= 10f;
            }
            if(moveType == SkeleMoveType.Keep)
            {
                // Together with the earlier flip, sway always comes out as the negated stored
                // value. When grasp_ClubeStyle is true the value goes raw, then -raw; when false
                // it goes -raw, then stays unchanged.
                value = isZuoChui ? -value : value;
            }
            result = value;
        }
        return result;
    }


    /// <summary>
    /// （99%）的脊柱倾斜方法
    /// </summary>
    /// <param name="hitState">计算阶段范围</param>
    /// <param name="data">hitData（里面包含左撇子右撇子判断）</param>
    /// <param name="turnType">脊柱前倾斜、侧倾斜的枚举值</param>
    /// <returns>返回脊柱倾斜的角度</returns>
    public static float GetSkeletonsTilt(HitState hitState, SwingClubData data, KeyCalcuTilt turnType)
    {
        float result = 0;
        if (data != null && data.peakData.ContainsKey(hitState) && data.peakData[hitState] != -1)
        {
            bool isZuoChui = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            // 计算脊柱前倾
            if (turnType == KeyCalcuTilt.SpineForward)
            {
                // The rotation methods clamp the frame to hitData.Count, but this one does not, so
                // the store must hold an entry at the peak frame.
                int keyFrame = data.peakData[hitState];
                result = data.dataStore.GetCounterStore(HitDataCounterType.SpineForwardTiltAngle)[keyFrame];
            }
            // 计算脊柱侧倾
            else if (turnType == KeyCalcuTilt.SpineSide)
            {
                int keyFrame = data.peakData[hitState];
                result = data.dataStore.GetCounterStore(HitDataCounterType.SpineSideTiltAngle)[keyFrame];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the named series' value at the phase's peak frame. It returns NaN with an error log
    /// when the data, the phase, the frame or the series entry is missing. For example, a peak at
    /// 50 with 40 stored values logs length 40 and index 50.
    /// </summary>
    public static float GetCounterStoreValue(SwingClubData _swingClubData, HitDataCounterType countertype, HitState hitState)
    {
        float result = float.NaN;
        if (_swingClubData == null)
        {
            UnityEngine.Debug.LogError("debugging GetCounterStoreValue _swingClubData == null");
            return result;
        }

        if (!_swingClubData.peakData.ContainsKey(hitState))
        {
            UnityEngine.Debug.LogError("debugging GetCounterStoreValue swingClubData.peakData is not ContainsKey(hitState)" + hitState);
            return result;

        }
        int keyFrame = _swingClubData.peakData[hitState];
        if (_swingClubData.peakData[hitState] == -1)
        {
            UnityEngine.Debug.LogError("debugging GetCounterStoreValue swingClubData.peakData =-1 :" + hitState);
            return result;
        }
        float[] values = _swingClubData.dataStore.GetCounterStore(countertype);
        // A null or too-short series goes to the error branch instead of throwing an exception.
        if (values != null && values.Length > 0 && keyFrame < values.Length)
        {
            result = values[keyFrame];
        }
        else
        {
            UnityEngine.Debug.LogErrorFormat("debugging GetCounterStoreValue Error values.Length:{0} peak_index:{1}", values == null ? 0 : values.Length, keyFrame);
        }
        return result;
    }
}
