/*
 * Turns a recorded swing, a SwingClubData whose hitData list holds one pose per frame, into
 * per-frame float series: offsets from the first frame, speeds, angles between bones and
 * accumulated turn angles. The static helpers work in layers. getBoneDirections and the
 * line-direction methods map each frame's bones to world-space unit vectors, and
 * getProjectAngleValues, getRotationAngleValues or GetDirectionsAngleValues reduce those vectors
 * to one float per frame. GetCounterStore maps a HitDataCounterType to one of these pipelines,
 * using grasp_ClubeStyle to pick left or right bones and signs, then smooths the series and caches
 * it in dataStore. The realtime overloads compute the same accumulated turn one frame at a time
 * from an angle and sign that the caller holds.
 */
using Client.Utils;
using zalroVex.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Com.Torvafen.Utils;

/// <summary>
/// An instance wraps one swing and caches computed series for it, while every static method works
/// on whatever SwingClubData or vectors it is given and keeps no state between calls. Every helper
/// that reads bones indexes skeletonsData with the SkeletonType value cast to int, so each frame's
/// skeletonsData must have an entry at that index.
/// </summary>
public class HitDataCounterStore
{
    /// <summary>
    /// Cache keyed by counter type, holding the smoothed series that GetCounterStore returned the
    /// first time for that type. GetCounterStore hands back the stored array instance itself, so a
    /// caller that writes into a returned array changes what later calls for that type receive,
    /// until Clear empties the cache.
    /// </summary>
    private Dictionary<HitDataCounterType, float[]> dataStore;
    /// <summary>
    /// The swing every GetCounterStore case reads. Cases that branch on grasp_ClubeStyle
    /// dereference userInfo.userBaseInfo, and several cases size arrays from hitData.Count
    /// directly, so those parts must be set before the first call.
    /// </summary>
    private SwingClubData swingData;

    /// <summary>
    /// The cache starts empty, and nothing is computed here; each series is built on the first
    /// GetCounterStore request for its type.
    /// </summary>
    public HitDataCounterStore(SwingClubData data)
    {
        this.swingData = data;
        this.dataStore = new Dictionary<HitDataCounterType, float[]>();
    }

    /// <summary>
    /// Returns, per frame, how far one bone has moved along one world axis since frame 0, so the
    /// first entry is always 0. For example, with frame 0 at x = 0.10, frame i at x = 0.13, ratio
    /// 1000 and reverse true, entry i is 0.03 × 1000 × −1 = −30.
    /// </summary>
    public static float[] getBonePositionValues(SwingClubData data, SkeletonType bone, AxisType axis, bool reverse, float ratio)
    {
        // Null data, null hitData or zero frames give an empty array rather than null, so callers
        // can read Length without a null check. The other data-driven helpers below repeat this
        // same guard.
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        float[] results = new float[data.hitData.Count];
        for(int i = 0; i < results.Length; i++)
        {
            switch(axis)
            {
                // Frame 0 is the fixed reference for every entry, so the series shows displacement
                // from the starting pose, not motion between consecutive frames.
                case AxisType.X: results[i] = data.hitData[i].skeletonsData[(int)bone].position.x - data.hitData[0].skeletonsData[(int)bone].position.x; break;
                case AxisType.Y: results[i] = data.hitData[i].skeletonsData[(int)bone].position.y - data.hitData[0].skeletonsData[(int)bone].position.y; break;
                case AxisType.Z:
                // The Z case shares its body with default, so any AxisType value other than X or Y
                // is measured along Z.
                default: results[i] = data.hitData[i].skeletonsData[(int)bone].position.z - data.hitData[0].skeletonsData[(int)bone].position.z; break;
            }
            // Scaling and sign flipping are applied after the difference, so ratio and reverse
            // never change which frame serves as the reference.
            results[i] = results[i] * ratio * (reverse ? -1 : 1);
        }
        return results;
    }

    /// <summary>
    /// Same per-frame offset-from-frame-0 scheme as getBonePositionValues, but it reads each
    /// frame's massCenter vector instead of a bone position.
    /// </summary>
    public static float[] getCOMPositionValues(SwingClubData data, AxisType axis, bool reverse, float ratio)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        float[] results = new float[data.hitData.Count];
        for (int i = 0; i < results.Length; i++)
        {
            switch (axis)
            {
                case AxisType.X: results[i] = data.hitData[i].massCenter.x - data.hitData[0].massCenter.x; break;
                case AxisType.Y: results[i] = data.hitData[i].massCenter.y - data.hitData[0].massCenter.y; break;
                case AxisType.Z:
                default: results[i] = data.hitData[i].massCenter.z - data.hitData[0].massCenter.z; break;
            }
            results[i] = results[i] * ratio * (reverse ? -1 : 1);
        }
        return results;
    }

    /// <summary>
    /// Reports each frame's speed vector length for one bone. There is no reference frame, no
    /// scaling and no sign, so values are never negative.
    /// </summary>
    public static float[] getBoneSpeedValues(SwingClubData data, SkeletonType bone)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        float[] results = new float[data.hitData.Count];
        for (int i = 0; i < results.Length; i++)
        {
            results[i] = data.hitData[i].skeletonsData[(int)bone].speed.magnitude;
        }
        return results;
    }

    /// <summary>
    /// Gives, per frame, the unit vector pointing from bone1 to bone2 in world space. If the two
    /// bones share a position, Unity's normalized returns the zero vector for that frame, and the
    /// angle helpers downstream then see a zero direction.
    /// </summary>
    public static Vector3[] getBonePositionLineDirections(SwingClubData data, SkeletonType bone1, SkeletonType bone2)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new Vector3[0];
        }
        Vector3[] results = new Vector3[data.hitData.Count];
        for (int i = 0; i < results.Length; i++)
        {
            results[i] = (data.hitData[i].skeletonsData[(int)bone2].position - data.hitData[i].skeletonsData[(int)bone1].position).normalized;
        }
        return results;
    }

    /// <summary>
    /// Rotates a local reference vector by each frame's bone rotation to get that bone's
    /// world-facing direction. The rotation field is fed to Quaternion.Euler, so it must hold Euler
    /// angles in degrees. For example, Vector3.right under a 90° Y rotation becomes roughly (0, 0,
    /// −1).
    /// </summary>
    public static Vector3[] getBoneDirections(SwingClubData data, SkeletonType bone, Vector3 initDirection)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new Vector3[0];
        }
        Vector3[] results = new Vector3[data.hitData.Count];
        for(int i = 0; i < results.Length; i++)
        {
            results[i] = (Quaternion.Euler(data.hitData[i].skeletonsData[(int)bone].rotation) * initDirection).normalized;
        }
        return results;
    }

    /// <summary>
    /// The expression equals (s2 + e2) − (s1 + e1), which is twice the vector from the midpoint of
    /// segment 1 to the midpoint of segment 2. Normalizing removes the factor of 2, so the result
    /// is the unit direction between the two segment midpoints.
    /// </summary>
    public static Vector3[] getBoneMiddleLineDirections(SwingClubData data, SkeletonType startbone1, SkeletonType endbone1, SkeletonType startbone2, SkeletonType endbone2)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new Vector3[0];
        }
        Vector3[] results = new Vector3[data.hitData.Count];
        for(int i = 0; i < results.Length; i++)
        {
            results[i] = (data.hitData[i].skeletonsData[(int)startbone2].position + data.hitData[i].skeletonsData[(int)endbone2].position -
                data.hitData[i].skeletonsData[(int)startbone1].position - data.hitData[i].skeletonsData[(int)endbone1].position).normalized;
        }
        return results;
    }

    /// <summary>
    /// Builds, per frame, a unit axis perpendicular to two bone directions by taking their cross
    /// product. When the two directions are almost parallel or almost opposite, the cross product
    /// is too short to give a direction, so that frame uses zeroDirection rotated by bone1 instead.
    /// </summary>
    public static Vector3[] getBoneAxisDirections(SwingClubData data, SkeletonType bone1, Vector3 bone1InitDirection, SkeletonType bone2, Vector3 bone2InitDirection, Vector3 zeroDirection)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new Vector3[0];
        }
        Vector3[] bone1Direction = getBoneDirections(data, bone1, bone1InitDirection);
        Vector3[] bone2Direction = getBoneDirections(data, bone2, bone2InitDirection);
        Vector3[] zeroDirections = getBoneDirections(data, bone1, zeroDirection);
        float axisAngle = 0;
        Vector3[] results = new Vector3[data.hitData.Count];
        for (int i = 0; i < results.Length; i++)
        {
            axisAngle = Vector3.Angle(bone1Direction[i], bone2Direction[i]);
            // The 0.0001° and 179.9999° bounds mark the near-parallel cases where the cross
            // product would be close to zero length.
            if(axisAngle > 179.9999 || axisAngle < 0.0001)
            {
                results[i] = zeroDirections[i];
                continue;
            }
            results[i] = Vector3.Cross(bone1Direction[i], bone2Direction[i]);
            results[i] = results[i].normalized;
        }
        return results;
    }

    /// <summary>
    /// For each direction, finds the angle between the vector and its projection onto the plane
    /// perpendicular to the axis. That angle is the vector's elevation out of that plane, from 0 to
    /// 90°, and it takes the sign of the vector's component along the axis. Example with axis Y:
    /// (0, 0.5, 0.866) projects to (0, 0, 0.866), giving 30°, and since y &gt; 0 the result is +30.
    /// </summary>
    public static float[] getProjectAngleValues(Vector3[] directions, AxisType axis, bool reverse)
    {
        if (directions == null || directions.Length == 0)
        {
            return new float[0];
        }
        int num = directions.Length;
        float[] results = new float[num];
        Vector3 old, pdir;
        for (int i = 0; i < num; i++)
        {
            old = directions[i];
            pdir = old;
            switch (axis)
            {
                // X shares its body with default, so any AxisType value other than Y or Z is
                // treated as X, both here and in the sign switch below.
                case AxisType.X:
                default: pdir.x = 0.0f; break;
                case AxisType.Y: pdir.y = 0.0f; break;
                case AxisType.Z: pdir.z = 0.0f; break;
            }
            results[i] = Vector3.Angle(pdir, old);
            switch (axis)
            {
                case AxisType.X:
                // reverse flips which side of the plane counts as positive. A component of exactly
                // 0 takes the negative branch, but its angle is 0 anyway.
                default: results[i] = (old.x > 0.0f && !reverse) || (old.x < 0.0f && reverse) ? results[i] : -results[i]; break;
                case AxisType.Y: results[i] = (old.y > 0.0f && !reverse) || (old.y < 0.0f && reverse) ? results[i] : -results[i]; break;
                case AxisType.Z: results[i] = (old.z > 0.0f && !reverse) || (old.z < 0.0f && reverse) ? results[i] : -results[i]; break;
            }
        }
        return results;
    }

    /// <summary>
    /// Accumulates a signed turn angle about the axis. Each direction is flattened onto the plane
    /// perpendicular to the axis and compared with the previous flattened direction, and the very
    /// first one is compared with the flattened zeroDirection. The per-step angles are summed, so
    /// turns beyond 180° keep counting instead of wrapping. Example with axis Y, zeroDirection
    /// right and a first direction of forward: the angle is 90° and cross(right, forward) = (0, −1,
    /// 0), so the first value is −90 when reverse is false.
    /// </summary>
    public static float[] getRotationAngleValues(Vector3[] directions, AxisType axis, Vector3 zeroDirection, bool reverse)
    {
        if(directions == null || directions.Length == 0)
        {
            return new float[0];
        }
        int num = directions.Length;
        float[] results = new float[num];
        // The reference direction is flattened in the same way as the samples below, so the first
        // step measures only the part of the turn that happens within the plane.
        Vector3 measure = zeroDirection;
        switch (axis)
        {
            case AxisType.X:
            default: measure.x = 0; break;
            case AxisType.Y: measure.y = 0; break;
            case AxisType.Z: measure.z = 0; break;
        }
        measure.Normalize();
        Vector3 direction, cross;
        float accumAngle = 0;
        float angle = 0;
        int flag = 1;
        int iLastIdx = 0;
        // No more than about 1000 frames are measured directly, and the frames in between are
        // filled by linear interpolation. For example, with 2500 frames, iStep is 2, so indexes 0,
        // 2, …, 2498 are measured, and 2499 is added by the clamp below.
        int iStep = num / 1000;
        iStep = iStep <= 0 ? 1 : iStep;
        for (int i = 0; i < num;)
        {
            direction = directions[i];
            switch (axis)
            {
                case AxisType.X:
                default: direction.x = 0; break;
                case AxisType.Y: direction.y = 0; break;
                case AxisType.Z: direction.z = 0; break;
            }
            measure = measure.normalized;
            direction = direction.normalized;
            angle = Vector3.Angle(measure.normalized, direction.normalized);
            cross = Vector3.Cross(measure, direction);
            cross = cross.normalized;
            // Below 0.01° the cross product is too short to trust its sign, so the sign from the
            // previous measured step is kept. flag starts at 1 before any step is measured.
            if (angle > 0.01f)
            {
                switch (axis)
                {
                    case AxisType.X:
                    default: flag = (cross.x > 0.0f && !reverse) || (cross.x < 0.0f && reverse) ? 1 : -1; break;
                    case AxisType.Y: flag = (cross.y > 0.0f && !reverse) || (cross.y < 0.0f && reverse) ? 1 : -1; break;
                    case AxisType.Z: flag = (cross.z > 0.0f && !reverse) || (cross.z < 0.0f && reverse) ? 1 : -1; break;
                }
            }
            angle = flag * angle;
            accumAngle += angle;
            results[i] = accumAngle;
            // The next step is measured from this frame's flattened direction, which makes each
            // result the running sum of frame-to-frame turns and not a fresh angle from
            // zeroDirection.
            measure = direction;
            // Fills the frames skipped since the last measured index with equal increments, so
            // frame j gets the value at iLastIdx plus (j − iLastIdx) times the average step. When
            // iStep is 1, interval is 1 and this loop does nothing.
            if (i > 0)
            {
                int interval = i - iLastIdx;
                for(int j = iLastIdx + 1; j < i; j++){
                    results[j] = results[j-1] + (results[i] - results[iLastIdx])/interval;
                }
            }
            // This exit is checked after the interpolation so that the last span, up to the final
            // frame, is filled before leaving.
            if (i == num - 1)
            {
                break;
            }
            iLastIdx = i;
            i += iStep;
            if (i >= num)
            {
                // The stride is clamped to the last frame so that the final frame is always
                // measured, even when the frame count is not a multiple of iStep.
                i = num - 1;
            }
        }
        return results;
    }


    /// <summary>
    /// Accumulated rotation about world Z of the line from startbone to endbone, measured from
    /// world up.
    /// </summary>
    public static float[] getBoneLineSideTiltAngleValues(SwingClubData data, SkeletonType startbone, SkeletonType endbone, bool reverse)
    {
        Vector3[] directions = getBonePositionLineDirections(data, startbone, endbone);
        return getRotationAngleValues(directions, AxisType.Z, Vector3.up, reverse);
    }

    /// <summary>
    /// Accumulated rotation about world X of the line from startbone to endbone, measured from
    /// world up.
    /// </summary>
    public static float[] getBoneLineForwardTiltAngleValues(SwingClubData data, SkeletonType startbone, SkeletonType endbone, bool reverse)
    {
        Vector3[] directions = getBonePositionLineDirections(data, startbone, endbone);
        return getRotationAngleValues(directions, AxisType.X, Vector3.up, reverse);
    }

    /// <summary>
    /// Unlike the two methods above, this one does not accumulate. It returns, per frame, the
    /// signed elevation of the line out of the horizontal XZ plane, positive when the line points
    /// upward unless reverse is set.
    /// </summary>
    public static float[] getBoneLineTiltAngleValues(SwingClubData data, SkeletonType startbone, SkeletonType endbone, bool reverse)
    {
        Vector3[] directions = getBonePositionLineDirections(data, startbone, endbone);
        return getProjectAngleValues(directions, AxisType.Y, reverse);
    }

    /// <summary>
    /// Signed elevation, out of the world XY plane, of the bone's rotated local vector, with the
    /// sign taken from that vector's z component.
    /// </summary>
    public static float[] getBoneSideBendAngleValues(SwingClubData data, SkeletonType bone, Vector3 initdirection, bool reverse)
    {
        Vector3[] directions = getBoneDirections(data, bone, initdirection);
        return getProjectAngleValues(directions, AxisType.Z, reverse);
    }

    /// <summary>
    /// Signed elevation, out of the world YZ plane, of the bone's rotated local vector, with the
    /// sign taken from x.
    /// </summary>
    public static float[] getBoneForwardBendAngleValues(SwingClubData data, SkeletonType bone, Vector3 initdirection, bool reverse)
    {
        Vector3[] directions = getBoneDirections(data, bone, initdirection);
        return getProjectAngleValues(directions, AxisType.X, reverse);
    }

    /// <summary>
    /// Signed elevation, out of the horizontal XZ plane, of the bone's rotated local vector, with
    /// the sign taken from y.
    /// </summary>
    public static float[] getBoneBendAngleValues(SwingClubData data, SkeletonType bone, Vector3 initdirection, bool reverse)
    {
        Vector3[] directions = getBoneDirections(data, bone, initdirection);
        return getProjectAngleValues(directions, AxisType.Y, reverse);
    }

    //获取两个向量直接的夹角
    public static float[] GetDirectionsAngleValues( Vector3[] direction1, Vector3[] direction2)
    {
        if (direction1 == null || direction1.Length == 0 || direction2 == null || direction2.Length == 0)
        {
            return new float[0];
        }
        // When the arrays differ in length, only the shorter length is compared and the extra
        // entries are dropped. Each result is Unity's unsigned angle, from 0 to 180°.
        int num = Math.Min(direction1.Length, direction2.Length);
        float[] results = new float[num];

        for (int i = 0; i < num; i++)
        {
            results[i] = Vector3.Angle(direction1[i], direction2[i]);
        }

        return results;
    }

    /// <summary>
    /// 获取指定骨骼方向的转动角度值
    /// </summary>
    /// <param name="data">动作数据</param>
    /// <param name="type">骨骼类型</param>
    /// <param name="initDirection">骨骼本地的初始朝向</param>
    /// <param name="axis">旋转轴</param>
    /// <param name="zeroDirection">角度计算的初始方向</param>
    /// <param name="reverse">角度的正负反转</param>
    /// <returns></returns>
    public static float[] getBoneDirectionRotationAngleValues(SwingClubData data, SkeletonType type, Vector3 initDirection, AxisType axis, Vector3 zeroDirection ,bool reverse)
    {
        if(data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        Vector3[] directions = getBoneDirections(data, type, initDirection);
        float[] results = getRotationAngleValues(directions, axis, zeroDirection, reverse);
        return results;
    }

    /// <summary>
    /// Single-frame version of the bone turn accumulation. The caller keeps the running angle and
    /// sign between frames and passes the returned value and currentFlag back on the next call. If
    /// either frame is null it returns 0, not accumulateAngle, and passes lastFlag through
    /// unchanged.
    /// </summary>
    public static float getRealtimeBoneRotationAngleAccumulatedValues(
        float accumulateAngle, int lastFlag, out int currentFlag,
        SkeletonType type, AxisType axis, Vector3 initDirection, Vector3 zeroDirection, HitData lastHitData, HitData currentHitData, bool reverse)
    {
        if(lastHitData == null || currentHitData == null)
        {
            currentFlag = lastFlag;
            return 0;
        }
        Vector3 lastDirection = (lastHitData == null) ? zeroDirection : (Quaternion.Euler(lastHitData.skeletonsData[(int)type].rotation) * initDirection);
        Vector3 currentDirection = Quaternion.Euler(currentHitData.skeletonsData[(int)type].rotation) * initDirection;
        int cflag = 1;
        float value = getRealtimeBoneRotationAngleAccumulatedValues(accumulateAngle, lastFlag, out cflag, axis, lastDirection, currentDirection, reverse);
        currentFlag = cflag;
        return value;
    }

    /// <summary>
    /// Same per-frame step as the bone overload above, but the direction is the unit line from
    /// startbone to endbone in each frame, not a rotated local vector.
    /// </summary>
    public static float getRealtimeBoneLineRotationAngleAccumulatedValues(
        float accumulateAngle, int lastFlag, out int currentFlag,
        SkeletonType startbone, SkeletonType endbone, AxisType axis, Vector3 zeroDirection, HitData lastHitData, HitData currentHitData, bool reverse)
    {
        if(lastHitData == null || currentHitData == null)
        {
            currentFlag = lastFlag;
            return 0;
        }
        Vector3 lastDirection = (lastHitData == null) ? zeroDirection : (lastHitData.skeletonsData[(int)endbone].position - lastHitData.skeletonsData[(int)startbone].position).normalized;
        Vector3 currentDirection = (currentHitData.skeletonsData[(int)endbone].position - currentHitData.skeletonsData[(int)startbone].position).normalized;
        int cflag = 1;
        float value = getRealtimeBoneRotationAngleAccumulatedValues(accumulateAngle, lastFlag, out cflag, axis, lastDirection, currentDirection, reverse);
        currentFlag = cflag;
        return value;
    }

    /// <summary>
    /// Core per-frame step: both directions are flattened onto the plane perpendicular to the axis,
    /// Unity's angle between them (0 to 180°) becomes the step size, and the sign of the cross
    /// product's component along the axis, flipped by reverse, becomes the step's sign. Axis values
    /// other than Y and Z act as X.
    /// </summary>
    public static float getRealtimeBoneRotationAngleAccumulatedValues(
        float accumulateAngle, int lastFlag, out int currentFlag, 
        AxisType axis, Vector3 lastDirection, Vector3 currentDirection,bool reverse)
    {
        switch (axis)
        {
            case AxisType.X:
            default: lastDirection.x = 0; break;
            case AxisType.Y: lastDirection.y = 0; break;
            case AxisType.Z: lastDirection.z = 0; break;
        }
        lastDirection.Normalize();

        Vector3 cross;
        float angle = 0;

        switch (axis)
        {
            case AxisType.X:
            default: currentDirection.x = 0; break;
            case AxisType.Y: currentDirection.y = 0; break;
            case AxisType.Z: currentDirection.z = 0; break;
        }
        lastDirection = lastDirection.normalized;
        currentDirection = currentDirection.normalized;
        angle = Vector3.Angle(lastDirection, currentDirection);
        cross = Vector3.Cross(lastDirection, currentDirection);
        cross = cross.normalized;
        if (angle > 0.01f || angle < 179.99f)
        {
            switch (axis)
            {
                case AxisType.X:
                default: currentFlag = (cross.x > 0.0f && !reverse) || (cross.x < 0.0f && reverse) ? 1 : -1; break;
                case AxisType.Y: currentFlag = (cross.y > 0.0f && !reverse) || (cross.y < 0.0f && reverse) ? 1 : -1; break;
                case AxisType.Z: currentFlag = (cross.z > 0.0f && !reverse) || (cross.z < 0.0f && reverse) ? 1 : -1; break;
            }
        }
        else
        {
            currentFlag = lastFlag;
        }
        // The step is added to the running angle the caller passed in. The new total and
        // currentFlag become the caller's inputs for the next frame.
        return accumulateAngle + currentFlag * angle;
    }

    /// <summary>
    /// Routes four counter types to the per-frame accumulators. Head, hip and Spine2 rotate the
    /// local right vector about Y, while KneeLineAngle uses the fixed RightLeg-to-LeftLeg line
    /// without regard to grasp side. Any other type returns 0 and sets currentFlag to 1.
    /// </summary>
    public static float getTestAngleAccumulatedValues(
        float accumulateAngle, int lastFlag, out int currentFlag,
        HitDataCounterType counterType, Vector3 zeroDirection, HitData lastHitData, HitData currentHitData, bool reverse)
    {
        float value = 0;
        int cflag = 1;
        switch(counterType)
        {
            case HitDataCounterType.HeadTurnAngle: value = getRealtimeBoneRotationAngleAccumulatedValues(accumulateAngle, lastFlag, out cflag, SkeletonType.Head, AxisType.Y, Vector3.right, zeroDirection, lastHitData, currentHitData, reverse); break;
            case HitDataCounterType.HipTurnAngle: value = getRealtimeBoneRotationAngleAccumulatedValues(accumulateAngle, lastFlag, out cflag, SkeletonType.Hips, AxisType.Y, Vector3.right, zeroDirection, lastHitData, currentHitData, reverse); break;
            case HitDataCounterType.Spine3TurnAngle: value = getRealtimeBoneRotationAngleAccumulatedValues(accumulateAngle, lastFlag, out cflag, SkeletonType.Spine2, AxisType.Y, Vector3.right, zeroDirection, lastHitData, currentHitData, reverse); break;
            case HitDataCounterType.KneeLineAngle: value = getRealtimeBoneLineRotationAngleAccumulatedValues(accumulateAngle, lastFlag, out cflag, SkeletonType.RightLeg, SkeletonType.LeftLeg, AxisType.Y, zeroDirection, lastHitData, currentHitData, reverse); break;
        }
        currentFlag = cflag;
        return value;
    }

    /// <summary>
    /// 获取指定骨骼以某方向为轴的自转角度值
    /// </summary>
    /// <param name="data">动作数据</param>
    /// <param name="type">骨骼类型</param>
    /// <param name="initDirection">骨骼本地的初始朝向</param>
    /// <param name="axisDirection">骨骼本地的自转方向</param>
    /// <param name="zeroDirection">角度计算的初始方向</param>
    /// <param name="reverse">角度的正负反转</param>
    /// <returns></returns>
    public static float[] getBoneDirectionTurnAngleValues(SwingClubData data, SkeletonType type, Vector3 initDirection, Vector3 axisDirection, Vector3 zeroDirection, bool reverse)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        float[] results = new float[data.hitData.Count];
        Vector3[] directions = getBoneDirections(data, type, initDirection);
        Vector3[] axises = getBoneDirections(data, type, axisDirection);
        Vector3 axis, zero, project, cross, direction;
        Quaternion axisOffset;
        for(int i = 0; i < results.Length; i++)
        {
            axis = axises[i];
            axisOffset = Quaternion.FromToRotation(axisDirection, axis);
            zero = axisOffset * zeroDirection;
            // Subtracting the projection onto the axis leaves only the part perpendicular to it,
            // so the angle below measures rotation about the axis and ignores tilt of the axis
            // itself.
            zero = (zero - Vector3.Project(zero, axis)).normalized;
            direction = directions[i]; 
            direction = (direction - Vector3.Project(direction, axis)).normalized;
            results[i] = Vector3.Angle(direction, zero);
            cross = Vector3.Cross(zero, direction).normalized;
            // cross(zero, direction) points along the axis for a counter-clockwise twist, giving
            // an angle under 90° to the axis, and against it for a clockwise twist. The default
            // treats the along-axis case as positive, and reverse swaps the two.
            if((Vector3.Angle(cross, axis) > 90.0f && !reverse) || (Vector3.Angle(cross, axis) < 90.0f && reverse))
            {
                results[i] = -results[i];
            }
        }
        return results;
    }

    //骨骼线的旋转角度
    public static float[] getBonePositionLineRotationAngleValues(SwingClubData data, SkeletonType bone1, SkeletonType bone2, AxisType axis, Vector3 zeroDirection, bool reverse)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        Vector3[] directions = getBonePositionLineDirections(data, bone1, bone2);
        float[] results = getRotationAngleValues(directions, axis, zeroDirection, reverse);
        return results;
    }

    /// <summary>
    /// Accumulated turn about the axis of the direction from the midpoint of one bone segment to
    /// the midpoint of the other, measured from zeroDirection.
    /// </summary>
    public static float[] getBoneMiddleLineRotationAngleValues(SwingClubData data, SkeletonType startbone1, SkeletonType endbone1, SkeletonType startbone2, SkeletonType endbone2, AxisType axis, Vector3 zeroDirection, bool reverse)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        Vector3[] directions = getBoneMiddleLineDirections(data, startbone1, endbone1, startbone2, endbone2);
        float[] results = getRotationAngleValues(directions, axis, zeroDirection, reverse);
        return results;
    }

    /// <summary>
    /// Finds alternating peaks with a hysteresis of threshold: a maximum is recorded only once
    /// values fall more than threshold below it, and a minimum only once they rise more than
    /// threshold above it. Results are appended to both lists, which are not cleared first, and a
    /// trend still open at the end is not recorded. Example with [0, 3, 10, 8, 4, 6, 12] and
    /// threshold 5: index 4 (value 4 &lt; 10 − 5) records Max at 2, and index 6 (12 &gt; 4 + 5)
    /// records Min at 4.
    /// </summary>
    public static void getPeakValuePoints(float[] values, float threshold, List<int> peakPositions, List<PeakValueType> peakTypes)
    {
        if (values == null)
        {
            return;
        }
        if (values.Length == 1)
        {
            return;
        }
        // The search starts in maxMode, so the first peak reported is always a maximum. The
        // running max keeps updating while in min mode, but it is reset to the current value
        // whenever a minimum is confirmed.
        bool maxMode = true;
        float currentmin = float.MaxValue, currentmax = float.MinValue;
        int currentminindex = -1, currentmaxindex = -1;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > currentmax)
            {
                currentmax = values[i];
                currentmaxindex = i;
            }
            if (values[i] < currentmin)
            {
                currentmin = values[i];
                currentminindex = i;
            }
            if (maxMode)
            {
                if (values[i] < currentmax - threshold)
                {
                    // When a maximum is confirmed, the minimum search restarts from the current
                    // value. Without this reset, an older and lower minimum seen earlier could be
                    // reported as the next PeakMin.
                    currentmin = values[i];
                    currentminindex = i;
                    maxMode = false;
                    peakPositions.Add(currentmaxindex);
                    peakTypes.Add(PeakValueType.PeakMax);
                }
            }
            else
            {
                if (values[i] > currentmin + threshold)
                {
                    currentmax = values[i];
                    currentmaxindex = i;
                    maxMode = true;
                    peakPositions.Add(currentminindex);
                    peakTypes.Add(PeakValueType.PeakMin);
                }
            }
        }
    }

    /// <summary>
    /// Searches the window around index for the entry closest to zeroValue, with both ends excluded
    /// and the window narrowed by the neighbouring bounds. If nothing in range qualifies, index is
    /// returned unchanged. Ties keep the earliest entry, because only a strictly smaller distance
    /// replaces the current best.
    /// </summary>
    public static int getNearestValuePoint(float[] data, int index, int window, int minindex, int maxindex, float zeroValue)
    {
        int result = index;
        float minabs = float.MaxValue;
        // Example: index 50, window 20, minindex 40 and maxindex 100 give min = 41 and max = 70,
        // so indexes 41 to 69 are scanned. With minindex set to int.MinValue, the lower bound
        // becomes index − window + 1.
        int min = Math.Max(index - window, minindex) + 1, max = Math.Min(index + window, maxindex);
        for(int i = min; i < max; i ++)
        {
            if(i >= 0 && i < data.Length && Math.Abs(data[i] - zeroValue) < minabs)
            {
                result = i;
                minabs = Math.Abs(data[i] - zeroValue);
            }
        }
        return result;
    }

    /// <summary>
    /// Produces a signed angular speed per frame. The magnitude comes from each bone's angleSpeed,
    /// and the sign comes from the turning phases of the accumulated rotation angle, whose peaks
    /// are first moved to the nearest frames where the speed is close to zero. threshold is the
    /// hysteresis passed to the peak finder, and window is the search half-width, in frames, used
    /// when moving the peaks.
    /// </summary>
    public static float[] GetBoneDirectionRotationSpeedValues(SwingClubData data, SkeletonType type, Vector3 initdirection, AxisType axis, Vector3 zerodirection, float threshold, int window)
    {
        if(data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        float[] results = new float[data.hitData.Count];
        // reverse is the negation of grasp_ClubeStyle, so the angle curve, and with it the order
        // of maximum and minimum peaks, is mirrored between the two grasp sides.
        bool reverse = !data.userInfo.userBaseInfo.grasp_ClubeStyle;
        float[] directionAnglesValue = getBoneDirectionRotationAngleValues(data, type, initdirection, axis, zerodirection, reverse);
        List<int> peakPositions = new List<int>();
        List<PeakValueType> peakTypes = new List<PeakValueType>();
        getPeakValuePoints(directionAnglesValue, threshold, peakPositions, peakTypes);

        Vector3 direction, rotation;
        SkeletonData skeleton;
        for (int i = 0; i < data.hitData.Count; i++)
        {
            skeleton = data.hitData[i].skeletonsData[(int)type];
            direction = (Quaternion.Euler(skeleton.rotation) * initdirection);
            // Removing the component along the bone's own direction keeps only the angular
            // velocity that swings the bone, not the spin about its axis. Multiplying by 180/π is
            // the radian-to-degree factor.
            rotation = Vector3.ProjectOnPlane(skeleton.angleSpeed, direction);
            results[i] = rotation.magnitude * 180.0f / (float)Math.PI;
        }
        int lastpoint, nextpoint, index;
        PeakValueType lasttype, curtype;
        if (peakPositions.Count > 0)
        {
            // Each peak is moved in place to the frame nearest zero speed, bounded by the
            // neighbouring peaks. Because the list is updated as it goes, the lower bound for peak
            // i is the already-moved position of peak i − 1.
            for (int i = 0; i < peakPositions.Count; i++)
            {
                if (i == 0)
                {
                    lastpoint = int.MinValue;
                }
                else
                {
                    lastpoint = peakPositions[i - 1];
                }
                if (i == peakPositions.Count - 1)
                {
                    nextpoint = int.MaxValue;
                }
                else
                {
                    nextpoint = peakPositions[i + 1];
                }
                index = peakPositions[i];
                peakPositions[i] = getNearestValuePoint(results, index, window, lastpoint, nextpoint, 0.0f);
            }
        }
        // Walks the frames while consuming peaks in order, and negates a frame when the last peak
        // passed was a minimum or the next one ahead is a maximum. Example with peaks [30 Max, 80
        // Min]: frames 0 to 29 are negative, 30 to 79 stay positive and 80 onward are negative.
        // When no peaks are found, every value stays unsigned.
        if (peakPositions.Count > 0)
        {
            lastpoint = int.MinValue;
            lasttype = PeakValueType.PeakNull;
            nextpoint = peakPositions[0];
            curtype = peakTypes[0];
            peakPositions.RemoveAt(0);
            peakTypes.RemoveAt(0);

            for (int i = 0; i < results.Length; i++)
            {
                // A peak frame belongs to the segment that begins at it, because the switch
                // happens when i reaches nextpoint and before the sign test. Once the list runs
                // out, nextpoint becomes int.MaxValue, so no further switch occurs.
                if(i >= nextpoint)
                {
                    lastpoint = nextpoint;
                    lasttype = curtype;
                    if(peakPositions.Count > 0)
                    {
                        nextpoint = peakPositions[0];
                        curtype = peakTypes[0];
                        peakPositions.RemoveAt(0);
                        peakTypes.RemoveAt(0);
                    }
                    else
                    {
                        nextpoint = int.MaxValue;
                        curtype = PeakValueType.PeakNull;
                    }
                }
                if (lasttype == PeakValueType.PeakMin || curtype == PeakValueType.PeakMax)
                {
                    results[i] = -results[i];
                }
            }
        }
        
        return results;
    }

    /// <summary>
    /// Unsigned angle between the club's down vector and the lead forearm. With grasp_ClubeStyle
    /// true, the left forearm's right vector is used; with it false, the right forearm's left
    /// vector.
    /// </summary>
    public static float[] LeadWristSetAngle(SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] clubDirection = getBoneDirections(data, SkeletonType.Club, Vector3.down);
        Vector3[] foreArmDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftForeArm, Vector3.right) : getBoneDirections(data, SkeletonType.RightForeArm, Vector3.left);
        return GetDirectionsAngleValues(clubDirection, foreArmDirection);
    }

    /// <summary>
    /// Angle between the lead upper arm and Spine2, each using a local sideways vector mirrored by
    /// grasp side. Left-side bones are read when grasp_ClubeStyle is true.
    /// </summary>
    public static float[] LeadArmAdduction(SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] armDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftArm, Vector3.left) : getBoneDirections(data, SkeletonType.RightArm, Vector3.right);
        Vector3[] spineDirection = isLeftHand ? getBoneDirections(data, SkeletonType.Spine2, Vector3.right) : getBoneDirections(data, SkeletonType.Spine2, Vector3.left);
        return GetDirectionsAngleValues(armDirection, spineDirection);
    }

    /// <summary>
    /// The elbow methods compare upper arm and forearm on one side using opposite local sideways
    /// vectors. The lead side is left when grasp_ClubeStyle is true, and TrailElbowAngle below
    /// reads the other side.
    /// </summary>
    public static float[] LeadElbowAngle(SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] armDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftArm, Vector3.right) : getBoneDirections(data, SkeletonType.RightArm, Vector3.left);
        Vector3[] foreArmDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftForeArm, Vector3.left) : getBoneDirections(data, SkeletonType.RightForeArm, Vector3.right);
        return GetDirectionsAngleValues(armDirection, foreArmDirection);
    }

    public static float[] TrailElbowAngle(SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] armDirection = isLeftHand ? getBoneDirections(data, SkeletonType.RightArm, Vector3.left) : getBoneDirections(data, SkeletonType.LeftArm, Vector3.right);
        Vector3[] foreArmDirection = isLeftHand ? getBoneDirections(data, SkeletonType.RightForeArm, Vector3.right) : getBoneDirections(data, SkeletonType.LeftForeArm, Vector3.left);
        return GetDirectionsAngleValues(armDirection, foreArmDirection);
    }

    /// <summary>
    /// Angle between the upper leg's up vector and the lower leg's down vector on the lead side,
    /// with left chosen when grasp_ClubeStyle is true. TrailKneeAngle mirrors it.
    /// </summary>
    public static float[] LeadKneeAngle( SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] upLegDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftUpLeg, Vector3.up) : getBoneDirections(data, SkeletonType.RightUpLeg, Vector3.up);
        Vector3[] legDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftLeg, Vector3.down) : getBoneDirections(data, SkeletonType.RightLeg, Vector3.down);
        return GetDirectionsAngleValues(upLegDirection, legDirection);
    }

    public static float[] TrailKneeAngle( SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] upLegDirection = isLeftHand ? getBoneDirections(data, SkeletonType.RightUpLeg, Vector3.up) : getBoneDirections(data, SkeletonType.LeftUpLeg, Vector3.up);
        Vector3[] legDirection = isLeftHand ? getBoneDirections(data, SkeletonType.RightLeg, Vector3.down) : getBoneDirections(data, SkeletonType.LeftLeg, Vector3.down);
        return GetDirectionsAngleValues(upLegDirection, legDirection);
    }

    /// <summary>
    /// Angle between the lower leg's up vector and the foot's forward vector, on the lead or trail
    /// side. LeadAnkleFlexAndExt and TrailAnkleFlexAndExt subtract 90 from it.
    /// </summary>
    public static float[] LeadAnkleAngle(SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] legDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftLeg, Vector3.up) : getBoneDirections(data, SkeletonType.RightLeg, Vector3.up);
        Vector3[] footDirection = isLeftHand ? getBoneDirections(data, SkeletonType.LeftFoot, Vector3.forward) : getBoneDirections(data, SkeletonType.RightFoot, Vector3.forward);
        return GetDirectionsAngleValues(legDirection, footDirection);
    }

    public static float[] TrailAnkleAngle(SwingClubData data)
    {
        bool isLeftHand = data.userInfo.userBaseInfo.grasp_ClubeStyle;
        Vector3[] legDirection = isLeftHand ? getBoneDirections(data, SkeletonType.RightLeg, Vector3.up) : getBoneDirections(data, SkeletonType.LeftLeg, Vector3.up);
        Vector3[] footDirection = isLeftHand ? getBoneDirections(data, SkeletonType.RightFoot, Vector3.forward) : getBoneDirections(data, SkeletonType.LeftFoot, Vector3.forward);
        return GetDirectionsAngleValues(legDirection, footDirection);
    }

    /// <summary>
    /// Finds the rotation that turns the reference bone's direction into the aim bone's direction,
    /// applies it to initDirection, flattens the result about the axis and measures the angle back
    /// to initDirection. The sign then depends on the axis and on whether aimBone is the left or
    /// right hand; any other aimBone leaves the angle unsigned.
    /// </summary>
    public static float[] HandRotation(SwingClubData data, SkeletonType aimBone, SkeletonType referBone, Vector3 initDirection, AxisType axis)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }
        float[] results = new float[data.hitData.Count];
        bool reverse = !data.userInfo.userBaseInfo.grasp_ClubeStyle;

        Vector3[] handDirection = getBoneDirections(data, aimBone, initDirection);
        Vector3[] forArmDirection = getBoneDirections(data, referBone, initDirection);

        Quaternion quaternion = new Quaternion();
        Vector3[] handRotationDirection = new Vector3[handDirection.Length];
        for (int i = 0; i < handDirection.Length; i++)
        {
            // FromToRotation gives the shortest rotation between the two directions, so any twist
            // of the hand about that shared direction does not appear in the result.
            quaternion = Quaternion.FromToRotation(forArmDirection[i], handDirection[i]);

            handRotationDirection[i] = quaternion * initDirection;
            switch (axis)
            {
                case AxisType.X: handRotationDirection[i].x = 0; break;
                case AxisType.Y: handRotationDirection[i].y = 0; break;
                case AxisType.Z: handRotationDirection[i].z = 0; break;
            }

            results[i] = Vector3.Angle(handRotationDirection[i], initDirection);
            // Each axis and hand uses a fixed component of the flattened vector as its sign test:
            // y for X and Z, and z for Y. For Y the left and right hands take opposite signs, so
            // mirrored motions of the two hands report the same sign.
            switch (axis)
            {
                case AxisType.X:
                    if (aimBone == SkeletonType.LeftHand)
                    {
                        results[i] = (handRotationDirection[i].y > 0.0f) ? results[i] : -results[i];
                    }
                    else if (aimBone == SkeletonType.RightHand)
                    {
                        results[i] = (handRotationDirection[i].y > 0.0f) ? results[i] : -results[i];
                    }
                    break;
                case AxisType.Y:
                    if (aimBone == SkeletonType.LeftHand)
                    {
                        results[i] = (handRotationDirection[i].z < 0.0f) ? results[i] : -results[i];
                    }
                    else if (aimBone == SkeletonType.RightHand)
                    {
                        results[i] = (handRotationDirection[i].z < 0.0f) ? -results[i] : results[i];
                    }
                    break;
                case AxisType.Z:
                    if (aimBone == SkeletonType.LeftHand)
                    {
                        results[i] = (handRotationDirection[i].y > 0.0f) ? -results[i] : results[i];
                    }
                    else if (aimBone == SkeletonType.RightHand)
                    {
                        results[i] = (handRotationDirection[i].y > 0.0f) ? -results[i] : results[i];
                    }
                    break;
            }
        }
        return results;
    }

    //手腕前臂旋前与旋后角 Pronation and Supination
    public static float[] WristAngle_PronationAndSupination(SwingClubData data, SkeletonType handType)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }

        float[] results = new float[data.hitData.Count];

        // Hips is only a fallback: a handType other than LeftHand or RightHand leaves these bones
        // on Hips and the local vectors at zero, so the angle is computed from those values.
        SkeletonType armType = SkeletonType.Hips, foreType = SkeletonType.Hips, notHandArm = SkeletonType.Hips, notHandFore = SkeletonType.Hips;
        Vector3 armInitDirection = new Vector3(), foreInitDirection = new Vector3();
        if (handType == SkeletonType.LeftHand)
        {
            armType = SkeletonType.LeftArm;
            foreType = SkeletonType.LeftForeArm;
            notHandArm = SkeletonType.RightArm;
            notHandFore = SkeletonType.RightForeArm;
            armInitDirection = Vector3.left;
            foreInitDirection = Vector3.right;
        }
        else if (handType == SkeletonType.RightHand)
        {
            armType = SkeletonType.RightArm;
            foreType = SkeletonType.RightForeArm;
            notHandArm = SkeletonType.LeftArm;
            notHandFore = SkeletonType.LeftForeArm;
            armInitDirection = Vector3.left;
            foreInitDirection = Vector3.right;
        }

        Vector3[] armDirection = getBoneDirections(data, armType, armInitDirection);
        Vector3[] foreDirection = getBoneDirections(data, foreType, foreInitDirection);
        Vector3[] foreUpDirection = getBoneDirections(data, foreType, Vector3.up);
        for (int i = 0; i < results.Length; i++)
        {
            // Multiplying by the inverse of the upper arm rotation expresses the vector in that
            // bone's local frame, so whole-arm motion cancels and only the forearm's rotation
            // relative to the arm is left.
            foreUpDirection[i] = Quaternion.Inverse(Quaternion.Euler(data.hitData[i].skeletonsData[(int)armType].rotation)) * foreUpDirection[i].normalized;

            foreDirection[i] = Quaternion.Inverse(Quaternion.Euler(data.hitData[i].skeletonsData[(int)armType].rotation)) * foreDirection[i].normalized;
            results[i] = Vector3.Angle(foreUpDirection[i], Vector3.up);
            // A non-negative result means the forearm does not point toward cross(up, foreUp),
            // meaning the angle is 90° or more, and the positive value is kept. Otherwise it is
            // negated.
            results[i] = (Vector3.Angle(foreDirection[i], Vector3.Cross(Vector3.up, foreUpDirection[i]))) >= 90 ? results[i] : -results[i];
        }
        return results;
    }

    //手 桡骨和尺骨 Radial And Ulna
    public static float[] WristAngle_RadialAndUlnar(SwingClubData data, SkeletonType handType)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }

        float[] results = new float[data.hitData.Count];
        SkeletonType foreArmType = SkeletonType.Hips;
        Vector3 handInitDirection = new Vector3(), foreArmInitDirection = new Vector3();

        if (handType == SkeletonType.LeftHand)
        {
            foreArmType = SkeletonType.LeftForeArm;
            handInitDirection = Vector3.left;
            foreArmInitDirection = Vector3.left;
        }
        else if (handType == SkeletonType.RightHand)
        {
            foreArmType = SkeletonType.RightForeArm;
            handInitDirection = Vector3.right;
            foreArmInitDirection = Vector3.right;
        }

        Vector3[] handDirection = getBoneDirections(data, handType, handInitDirection);
        Vector3[] foreArmDirection = getBoneDirections(data, foreArmType, foreArmInitDirection);

        for (int i = 0; i < results.Length; i++)
        {
            handDirection[i] = (Quaternion.Inverse(Quaternion.Euler(data.hitData[i].skeletonsData[(int)foreArmType].rotation)) * handDirection[i]).normalized;
            foreArmDirection[i] = (Quaternion.Inverse(Quaternion.Euler(data.hitData[i].skeletonsData[(int)foreArmType].rotation)) * foreArmDirection[i]).normalized;

            // Zeroing y before measuring means that up-and-down bending, which the flexion method
            // below measures, does not add to this angle.
            handDirection[i].y = 0;
            results[i] = Vector3.Angle(handDirection[i].normalized, foreArmDirection[i].normalized);
            results[i] = (handDirection[i].normalized.z > 0) ? -results[i] : results[i];
        }
        return results;
    }

    //手屈曲Flexion和伸展Extension
    public static float[] WristAngle_FlexionAndExtension(SwingClubData data, SkeletonType handType)
    {
        if (data == null || data.hitData == null || data.hitData.Count == 0)
        {
            return new float[0];
        }

        float[] results = new float[data.hitData.Count];
        SkeletonType foreArmType = SkeletonType.Hips;
        Vector3 handInitDirection = new Vector3(), foreArmInitDirection = new Vector3();

        if (handType == SkeletonType.LeftHand)
        {
            foreArmType = SkeletonType.LeftForeArm;
            handInitDirection = Vector3.left;
            foreArmInitDirection = Vector3.left;
        }
        else if (handType == SkeletonType.RightHand)
        {
            foreArmType = SkeletonType.RightForeArm;
            handInitDirection = Vector3.right;
            foreArmInitDirection = Vector3.right;
        }

        Vector3[] handDirection = getBoneDirections(data, handType, handInitDirection);
        Vector3[] foreArmDirection = getBoneDirections(data, foreArmType, foreArmInitDirection);

        for (int i = 0; i < results.Length; i++)
        {
            handDirection[i] = (Quaternion.Inverse(Quaternion.Euler(data.hitData[i].skeletonsData[(int)foreArmType].rotation)) * handDirection[i]).normalized;
            foreArmDirection[i] = (Quaternion.Inverse(Quaternion.Euler(data.hitData[i].skeletonsData[(int)foreArmType].rotation)) * foreArmDirection[i]).normalized;

            handDirection[i].z = 0;
            results[i] = Vector3.Angle(handDirection[i].normalized, foreArmDirection[i].normalized);
            results[i] = (handDirection[i].normalized.y > 0) ? -results[i] : results[i];
        }
        return results;
    }


    /// <summary>
    /// Returns the series for one counter type, building it on the first request and serving later
    /// requests from the cache. A case that reads another counter through GetCounterStore must
    /// never reach its own type, directly or through a chain, because its cache entry is only added
    /// after the switch finishes.
    /// </summary>
    public float[] GetCounterStore(HitDataCounterType type)
    {
        // Cached arrays are kept until Clear is called, so a change to swingData after the first
        // request is not seen by types that are already stored.
        if(dataStore.ContainsKey(type))
        {
            return dataStore[type];
        }

        bool reverse;

        float[] results;
        switch (type)
        {
            // The sway, thrust and lift cases read the X, Z and Y offsets from the first frame for
            // head, hips, Spine2 or centre of mass, scaled by 1000. Only the X cases pass
            // grasp_ClubeStyle as reverse, so the sideways offset is negated when it is true,
            // while thrust and lift keep their sign on either side.
            case HitDataCounterType.HeadSway:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBonePositionValues(swingData, SkeletonType.Head, AxisType.X, reverse, 1000.0f);
                break;
            case HitDataCounterType.HeadThrust:
                results = getBonePositionValues(swingData, SkeletonType.Head, AxisType.Z, false, 1000.0f);
                break;
            case HitDataCounterType.HeadLift:
                results = getBonePositionValues(swingData, SkeletonType.Head, AxisType.Y, false, 1000.0f);
                break;
            case HitDataCounterType.HipSway:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBonePositionValues(swingData, SkeletonType.Hips, AxisType.X, reverse, 1000.0f);
                break;
            case HitDataCounterType.HipThrust:
                results = getBonePositionValues(swingData, SkeletonType.Hips, AxisType.Z, false, 1000.0f);
                break;
            case HitDataCounterType.HipLift:
                results = getBonePositionValues(swingData, SkeletonType.Hips, AxisType.Y, false, 1000.0f);
                break;
            case HitDataCounterType.Spine3Sway:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBonePositionValues(swingData, SkeletonType.Spine2, AxisType.X, reverse, 1000.0f);
                break;
            case HitDataCounterType.Spine3Thrust:
                results = getBonePositionValues(swingData, SkeletonType.Spine2, AxisType.Z, false, 1000.0f);
                break;
            case HitDataCounterType.Spine3Lift:
                results = getBonePositionValues(swingData, SkeletonType.Spine2, AxisType.Y, false, 1000.0f);
                break;
            case HitDataCounterType.COMSway:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getCOMPositionValues(swingData, AxisType.X, reverse, 1000.0f);
                break;
            case HitDataCounterType.COMThrust:
                results = getCOMPositionValues(swingData, AxisType.Z, false, 1000.0f);
                break;
            case HitDataCounterType.COMLift:
                results = getCOMPositionValues(swingData, AxisType.Y, false, 1000.0f);
                break;
            // The turn angles accumulate rotation about world Y of a bone's local right vector,
            // measured from world right, with reverse set from grasp_ClubeStyle. ClubShaftAngle
            // instead follows the club's down vector about Z, measured from world down.
            case HitDataCounterType.Spine3TurnAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneDirectionRotationAngleValues(swingData, SkeletonType.Spine2, Vector3.right, AxisType.Y, Vector3.right, reverse);
                break;
            case HitDataCounterType.HipTurnAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneDirectionRotationAngleValues(swingData, SkeletonType.Hips, Vector3.right, AxisType.Y, Vector3.right, reverse);
                break;
            case HitDataCounterType.HeadTurnAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneDirectionRotationAngleValues(swingData, SkeletonType.Head, Vector3.right, AxisType.Y, Vector3.right, reverse);
                break;
            case HitDataCounterType.ClubShaftAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneDirectionRotationAngleValues(swingData, SkeletonType.Club, Vector3.down, AxisType.Z, Vector3.down, reverse);
                break;

            // These six hand-rotation types, like HandTwistAngleSpeed further down, return a zero
            // for every frame. They still pass through smoothing and the cache like the computed
            // series.
            case HitDataCounterType.LeftHandRotationX:
                results = new float[swingData.hitData.Count];
                break;
            case HitDataCounterType.LeftHandRotationY:
                results = new float[swingData.hitData.Count];
                break;
            case HitDataCounterType.LeftHandRotationZ:
                results = new float[swingData.hitData.Count];
                break;
            case HitDataCounterType.RightHandRotationX:
                results = new float[swingData.hitData.Count];
                break;
            case HitDataCounterType.RightHandRotationY:
                results = new float[swingData.hitData.Count];
                break;
            case HitDataCounterType.RightHandRotationZ:
                results = new float[swingData.hitData.Count];
                break; 
            // Here reverse just holds grasp_ClubeStyle and picks LeftHand as the lead hand when
            // true. The X, Y and Z lead cases call the pronation/supination, radial/ulnar and
            // flexion/extension methods in that order.
            case HitDataCounterType.LeadHandRotationX:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType leadHandType1 = reverse ? SkeletonType.LeftHand : SkeletonType.RightHand;
                results = WristAngle_PronationAndSupination(swingData, leadHandType1);
                break;
            case HitDataCounterType.LeadHandRotationY:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType leadHandType2 = reverse ? SkeletonType.LeftHand : SkeletonType.RightHand;
                results = WristAngle_RadialAndUlnar(swingData, leadHandType2);
                break;
            case HitDataCounterType.LeadHandRotationZ:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType leadHandType3 = reverse ? SkeletonType.LeftHand : SkeletonType.RightHand;
                results = WristAngle_FlexionAndExtension(swingData, leadHandType3);
                break;
            // The trail cases negate the flag, so they read the hand opposite the lead hand chosen
            // above.
            case HitDataCounterType.TrailHandRotationY:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType trailHandType = reverse ? SkeletonType.LeftHand : SkeletonType.RightHand;
                results = WristAngle_RadialAndUlnar(swingData, trailHandType);
                break;
            case HitDataCounterType.TrailHandRotationZ:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType trailHandType1 = reverse ? SkeletonType.LeftHand : SkeletonType.RightHand;
                results = WristAngle_FlexionAndExtension(swingData, trailHandType1);
                break;


            // These line angles accumulate rotation about Y of the line from the lead-side bone to
            // the trail-side bone. With grasp_ClubeStyle true, the line runs left to right and is
            // measured from world right; otherwise it runs right to left from world left.
            // ShoulderLineAngle and ArmLineAngle pass identical arguments, so their series match.
            case HitDataCounterType.ShoulderLineAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                if (swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.LeftArm, SkeletonType.RightArm, AxisType.Y, Vector3.right, reverse);
                }
                else
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.RightArm, SkeletonType.LeftArm, AxisType.Y, Vector3.left, reverse);
                }
                break;
            case HitDataCounterType.ThighLineAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                if (swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    // ThighLineAngle uses the direction between the midpoints of the two
                    // upper-leg-to-leg segments, not a line between two single bones.
                    results = getBoneMiddleLineRotationAngleValues(swingData, SkeletonType.LeftUpLeg, SkeletonType.LeftLeg, SkeletonType.RightUpLeg, SkeletonType.RightLeg, AxisType.Y, Vector3.right, reverse);
                }
                else
                {
                    results = getBoneMiddleLineRotationAngleValues(swingData, SkeletonType.RightUpLeg, SkeletonType.RightLeg, SkeletonType.LeftUpLeg, SkeletonType.LeftLeg, AxisType.Y, Vector3.left, reverse);
                }
                break;
            case HitDataCounterType.KneeLineAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                if (swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.LeftLeg, SkeletonType.RightLeg, AxisType.Y, Vector3.right, reverse);
                }
                else
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.RightLeg, SkeletonType.LeftLeg, AxisType.Y, Vector3.left, reverse);
                }
                break;
            case HitDataCounterType.ArmLineAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                if (swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.LeftArm, SkeletonType.RightArm, AxisType.Y, Vector3.right, reverse);
                }
                else
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.RightArm, SkeletonType.LeftArm, AxisType.Y, Vector3.left, reverse);
                }
                break;
            case HitDataCounterType.ArmForeLineAngle:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                if (swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.LeftForeArm, SkeletonType.RightForeArm, AxisType.Y, Vector3.right, reverse);
                }
                else
                {
                    results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.RightForeArm, SkeletonType.LeftForeArm, AxisType.Y, Vector3.left, reverse);
                }
                break;
            // The angular speed cases all use a peak threshold of 5 and a window of 20 frames.
            // Lead-side bones are left when grasp_ClubeStyle is true, and the trail cases test the
            // negated flag to take the opposite side.
            case HitDataCounterType.Spine3AngleSpeed:
                results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.Spine2, Vector3.right, AxisType.Y, Vector3.right, 5, 20);
                break;
            case HitDataCounterType.ShoulderAngleSpeed:
                if (swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.LeftShoulder, Vector3.left, AxisType.Y, Vector3.left, 5, 20);
                }
                else
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.RightShoulder, Vector3.right, AxisType.Y, Vector3.right, 5, 20);
                }
                break;
            case HitDataCounterType.LeadarmAngleSpeed:
                if (swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.LeftArm, Vector3.left, AxisType.Y, Vector3.left, 5, 20);
                }
                else
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.RightArm, Vector3.right, AxisType.Y, Vector3.right, 5, 20);
                }
                break;
            case HitDataCounterType.TrailArmAngleSpeed:
                if (!swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.LeftArm, Vector3.left, AxisType.Y, Vector3.left, 5, 20);
                }
                else
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.RightArm, Vector3.right, AxisType.Y, Vector3.right, 5, 20);
                }
                break;
            case HitDataCounterType.TrailThigh_TorsionAngularSpeed:
                if (!swingData.userInfo.userBaseInfo.grasp_ClubeStyle)
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.LeftUpLeg, Vector3.left, AxisType.Y, Vector3.left, 5, 20);
                }
                else
                {
                    results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.RightUpLeg, Vector3.right, AxisType.Y, Vector3.right, 5, 20);
                }
                break;
            case HitDataCounterType.Shoulders_TorsionAngularSpeed:
                // These speeds are derived from an angle series that is already cached and
                // smoothed, fetched through GetCounterStore so that it is built first if needed.
                // PostureFrameRate and two flags go to
                // HitDataCounterStoreUtils.GetAngleSpeedValus; the shoulder-line case passes false
                // for both flags, and the tilt cases pass true for the second.
                int Frame = ClientConfig.programConfig.PostureFrameRate;
                results = HitDataCounterStoreUtils.GetAngleSpeedValus(GetCounterStore(HitDataCounterType.ShoulderLineAngle), Frame, false, false);
                break;
            case HitDataCounterType.ShoulderTilt_AngleSpeed:
                int Frame1 = ClientConfig.programConfig.PostureFrameRate;
                results = HitDataCounterStoreUtils.GetAngleSpeedValus(GetCounterStore(HitDataCounterType.ShoulderTiltAngle), Frame1, false, true);
                break;
            case HitDataCounterType.SpineSideTilt_AngleSpeed:
                int Frame2 = ClientConfig.programConfig.PostureFrameRate;
                results = HitDataCounterStoreUtils.GetAngleSpeedValus(GetCounterStore(HitDataCounterType.SpineSideTiltAngle), Frame2, false, true);
                break;

            // The bend and tilt cases below use getBoneBendAngleValues for elevation out of the
            // horizontal plane (sign from y) or getBoneSideBendAngleValues for elevation out of
            // the XY plane (sign from z). Sideways local vectors pair with reverse =
            // !grasp_ClubeStyle, and forward vectors take no reverse.
            case HitDataCounterType.HeadForwardTiltAngle:
                results = getBoneBendAngleValues(swingData, SkeletonType.Head, Vector3.forward, false);
                break;
            case HitDataCounterType.HipAngleSpeed:
                results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.Hips, Vector3.right, AxisType.Y, Vector3.right, 5, 20);
                break;
            case HitDataCounterType.ClubAngleSpeed:
                results = GetBoneDirectionRotationSpeedValues(swingData, SkeletonType.Club, Vector3.down, AxisType.Y, Vector3.down, 5, 20);
                break;
            case HitDataCounterType.HandTwistAngleSpeed:
                results = new float[swingData.hitData.Count];
                break;

            case HitDataCounterType.Spine3SideBendAngle:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneSideBendAngleValues(swingData, SkeletonType.Spine2, Vector3.right, reverse);
                break;
            case HitDataCounterType.Spine3ForwardBendAngle:
                results = getBoneSideBendAngleValues(swingData, SkeletonType.Spine2, Vector3.forward, false);
                break;
            case HitDataCounterType.HipSideBendAngle:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneSideBendAngleValues(swingData, SkeletonType.Hips, Vector3.right, reverse);
                break;
            case HitDataCounterType.HipForwardBendAngle:
                results = getBoneSideBendAngleValues(swingData, SkeletonType.Hips, Vector3.forward, false);
                break;
            case HitDataCounterType.HeadSideBendAngle:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneBendAngleValues(swingData, SkeletonType.Head, Vector3.left, reverse);
                break;
            case HitDataCounterType.HeadForwardBendAngle:
                results = getBoneSideBendAngleValues(swingData, SkeletonType.Head, Vector3.forward, false);
                break;
            case HitDataCounterType.HipSideTiltAngle:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneBendAngleValues(swingData, SkeletonType.Hips, Vector3.left, reverse);
                break;
            case HitDataCounterType.Spine3SideTiltAngle:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneBendAngleValues(swingData, SkeletonType.Spine2, Vector3.left, reverse);
                break;
            case HitDataCounterType.HipForwardTiltAngle:
                results = getBoneBendAngleValues(swingData, SkeletonType.Hips, Vector3.forward, false);
                break;
            case HitDataCounterType.Spine3ForwardTiltAngle:
                results = getBoneBendAngleValues(swingData, SkeletonType.Spine2, Vector3.forward, false);
                break;
            case HitDataCounterType.SpineForwardTiltAngle:
                // The spine tilts follow the line from Hips to Spine2, accumulating its turn from
                // world up about X or Z. ShoulderTiltAngle below instead takes the elevation of
                // the RightArm-to-LeftArm line.
                results = getBoneLineForwardTiltAngleValues(swingData, SkeletonType.Hips, SkeletonType.Spine2, false);
                break;
            case HitDataCounterType.SpineSideTiltAngle:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneLineSideTiltAngleValues(swingData, SkeletonType.Hips, SkeletonType.Spine2, reverse);
                break;
            case HitDataCounterType.ShoulderTiltAngle:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = getBoneLineTiltAngleValues(swingData, SkeletonType.RightArm, SkeletonType.LeftArm, reverse);
                break;


            // Subtracts hip turn from Spine2 turn frame by frame. Both series come from the same
            // frames, so their lengths match. Each input was already smoothed when cached, and the
            // difference is smoothed again below.
            case HitDataCounterType.XFactor:
                float[] spine3Values = GetCounterStore(HitDataCounterType.Spine3TurnAngle);
                float[] hipValues = GetCounterStore(HitDataCounterType.HipTurnAngle);
                results = new float[spine3Values.Length];
                for(int i = 0; i < results.Length; i++)
                {
                    results[i] = spine3Values[i] - hipValues[i];
                }
                break;
            case HitDataCounterType.LeadArmAdduction:
                results = LeadArmAdduction(swingData);
                break;
            case HitDataCounterType.LeadWristSetAngle:
                results = LeadWristSetAngle(swingData);
                break;
            case HitDataCounterType.LeadElbow:
                results = LeadElbowAngle(swingData);
                break;
            case HitDataCounterType.TrailElbow:
                results = TrailElbowAngle(swingData);
                break;
            case HitDataCounterType.LeadKnee:
                results = LeadKneeAngle(swingData);
                break;
            case HitDataCounterType.TrailKnee:
                results = TrailKneeAngle(swingData);
                break;
            case HitDataCounterType.ClubHeadSpeed:
                results = getBoneSpeedValues(swingData, SkeletonType.Club);
                break;

            // The Test variants repeat the turn and knee-line computations with reverse fixed at
            // false and the left-to-right knee line, so they do not depend on grasp side.
            case HitDataCounterType.TestHeadTurnAngle:
                results = getBoneDirectionRotationAngleValues(swingData, SkeletonType.Head, Vector3.right, AxisType.Y, Vector3.right, false);
                break;
            case HitDataCounterType.TestSpine3TurnAngle:
                results = getBoneDirectionRotationAngleValues(swingData, SkeletonType.Spine2, Vector3.right, AxisType.Y, Vector3.right, false);
                break;
            case HitDataCounterType.TestHipTurnAngle:
                results = getBoneDirectionRotationAngleValues(swingData, SkeletonType.Hips, Vector3.right, AxisType.Y, Vector3.right, false);
                break;
            case HitDataCounterType.TestKneeLineAngle:
                results = getBonePositionLineRotationAngleValues(swingData, SkeletonType.LeftLeg, SkeletonType.RightLeg, AxisType.Y, Vector3.right, false);
                break;

            // Subtracts HipTurnAngle from ShoulderLineAngle frame by frame, using the cached,
            // smoothed series of both.
            case HitDataCounterType.HipShoulderAngle:
                float[] shoulderLineAngle = GetCounterStore(HitDataCounterType.ShoulderLineAngle);
                float[] hipTurnAngle = GetCounterStore(HitDataCounterType.HipTurnAngle);
                results = new float[shoulderLineAngle.Length];
                for (int i = 0; i < results.Length; i++)
                {
                    results[i] = shoulderLineAngle[i] - hipTurnAngle[i];
                }
                break;

            // Takes the forearm's rotation relative to the upper arm and reads its Y Euler angle,
            // which Unity reports from 0 to 360. Values above 180 fold to 360 − y, so 200 becomes
            // 160 and a bend of +20 or −20 both give 20. The result is an unsigned size from 0 to
            // 180. The trail case below is the same, using the trail-side bones.
            case HitDataCounterType.LeadElbowFlexAndExt:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType leadArmType = reverse ? SkeletonType.LeftArm : SkeletonType.RightArm;
                SkeletonType leadForeArmType = reverse ? SkeletonType.LeftForeArm : SkeletonType.RightForeArm;
                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 leftArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)leadArmType].rotation;
                    Vector3 leftForeArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)leadForeArmType].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(leftArmPlayerEulerAngle)) * Quaternion.Euler(leftForeArmPlayerEulerAngle);
                    float angleY_left = leftlocalRotation.eulerAngles.y;
                    if (leftlocalRotation.eulerAngles.y > 180)
                    {
                        angleY_left = 360 - leftlocalRotation.eulerAngles.y;
                    }
                    results[i] = angleY_left;
                }
                break;
            case HitDataCounterType.TrailElbowFlexAndExt:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType trailArmType = reverse ? SkeletonType.LeftArm : SkeletonType.RightArm;
                SkeletonType trailForeArmType = reverse ? SkeletonType.LeftForeArm : SkeletonType.RightForeArm;
                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 leftArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)trailArmType].rotation;
                    Vector3 leftForeArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)trailForeArmType].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(leftArmPlayerEulerAngle)) * Quaternion.Euler(leftForeArmPlayerEulerAngle);
                    float angleY_left = leftlocalRotation.eulerAngles.y;
                    if (leftlocalRotation.eulerAngles.y > 180)
                    {
                        angleY_left = 360 - leftlocalRotation.eulerAngles.y;
                    }
                    results[i] = angleY_left;
                }
                break;
            // Reads the X Euler angle of the arm relative to the shoulder, folds it to a size from
            // 0 to 180 and negates it, so 10 and 350 both give −10. In the trail case, reverse
            // true picks the right-side bones.
            case HitDataCounterType.LeadShoulderExtInterRot:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType leftShoulderType = reverse ? SkeletonType.LeftShoulder : SkeletonType.RightShoulder;
                SkeletonType leftArmType = reverse ? SkeletonType.LeftArm : SkeletonType.RightArm;
                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 leftShoulderPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)leftShoulderType].rotation;
                    Vector3 leftArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)leftArmType].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(leftShoulderPlayerEulerAngle)) * Quaternion.Euler(leftArmPlayerEulerAngle);
                    float angleY_left = leftlocalRotation.eulerAngles.x;
                    if (leftlocalRotation.eulerAngles.x > 180)
                    {
                        if (leftlocalRotation.eulerAngles.x <= 360)
                        {
                            angleY_left = 360 - leftlocalRotation.eulerAngles.x;
                        }
                    }
                    results[i] = -angleY_left;
                }
                break;
            case HitDataCounterType.TrailShoulderExtInterRot:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType trailShoulderType = reverse ? SkeletonType.RightShoulder : SkeletonType.LeftShoulder;
                SkeletonType trailArmType1 = reverse ? SkeletonType.RightArm : SkeletonType.LeftArm;
                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 leftShoulderPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)trailShoulderType].rotation;
                    Vector3 leftArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)trailArmType1].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(leftShoulderPlayerEulerAngle.x, leftShoulderPlayerEulerAngle.y, leftShoulderPlayerEulerAngle.z)) * Quaternion.Euler(leftArmPlayerEulerAngle.x, leftArmPlayerEulerAngle.y, leftArmPlayerEulerAngle.z);
                    float angleY_left = leftlocalRotation.eulerAngles.x;
                    if (leftlocalRotation.eulerAngles.x > 180)
                    {
                        if (leftlocalRotation.eulerAngles.x <= 360)
                        {
                            angleY_left = 360 - leftlocalRotation.eulerAngles.x;
                        }
                    }
                    results[i] = -angleY_left;
                }
                break;
            // Here the Y Euler angle is mapped to a signed range instead of folded: 350 becomes
            // −10 and 10 stays 10. It is then multiplied by +1 when grasp_ClubeStyle is true and
            // −1 otherwise, and the trail case uses the opposite factor, so the left and right
            // sides report on the same sign scale.
            case HitDataCounterType.LeadShoulderHorizontalAbductionAdduction:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType aleadShoulder = reverse ? SkeletonType.LeftShoulder : SkeletonType.RightShoulder;
                SkeletonType aleadArmType = reverse ? SkeletonType.LeftArm : SkeletonType.RightArm;

                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 leftShoulderPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)aleadShoulder].rotation;
                    Vector3 leftArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)aleadArmType].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(leftShoulderPlayerEulerAngle.x, leftShoulderPlayerEulerAngle.y, leftShoulderPlayerEulerAngle.z)) * Quaternion.Euler(leftArmPlayerEulerAngle.x, leftArmPlayerEulerAngle.y, leftArmPlayerEulerAngle.z);
                    float angleY_left = leftlocalRotation.eulerAngles.y;
                    if (leftlocalRotation.eulerAngles.y > 180)
                    {
                        angleY_left = leftlocalRotation.eulerAngles.y - 360;
                    }
                    results[i] = angleY_left * (reverse ? 1 : -1);
                }
                break;
            case HitDataCounterType.TrailShoulderHorizontalAbductionAdduction:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType atrailShoulder = reverse ? SkeletonType.RightShoulder : SkeletonType.LeftShoulder;
                SkeletonType atrailArmType = reverse ? SkeletonType.RightArm : SkeletonType.LeftArm;

                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 leftShoulderPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)atrailShoulder].rotation;
                    Vector3 leftArmPlayerEulerAngle = swingData.hitData[i].skeletonsData[(int)atrailArmType].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(leftShoulderPlayerEulerAngle.x, leftShoulderPlayerEulerAngle.y, leftShoulderPlayerEulerAngle.z)) * Quaternion.Euler(leftArmPlayerEulerAngle.x, leftArmPlayerEulerAngle.y, leftArmPlayerEulerAngle.z);
                    float angleY_left = leftlocalRotation.eulerAngles.y;
                    if (leftlocalRotation.eulerAngles.y > 180)
                    {
                        angleY_left = leftlocalRotation.eulerAngles.y - 360;
                    }
                    results[i] = angleY_left * (reverse ? -1 : 1);
                }
                break;
            // The X Euler angle of the lower leg relative to the upper leg is mapped to the range
            // −180 to 180, so 270 becomes −90. Lead uses the left leg when grasp_ClubeStyle is
            // true, and trail the opposite.
            case HitDataCounterType.LeadKneeFlexAndExt:
                reverse = swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType leadLeftUpLegType = reverse ? SkeletonType.LeftUpLeg : SkeletonType.RightUpLeg;
                SkeletonType leadLeftLegType = reverse ? SkeletonType.LeftLeg : SkeletonType.RightLeg;
                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 leadUpLegEulerAngle = swingData.hitData[i].skeletonsData[(int)leadLeftUpLegType].rotation;
                    Vector3 leadLegEulerAngle = swingData.hitData[i].skeletonsData[(int)leadLeftLegType].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(leadUpLegEulerAngle)) * Quaternion.Euler(leadLegEulerAngle);
                    float angleY_left = leftlocalRotation.eulerAngles.x;
                    if (leftlocalRotation.eulerAngles.x > 180)
                    {
                        angleY_left = leftlocalRotation.eulerAngles.x - 360;
                    }
                    results[i] = angleY_left;
                }
                break;
            case HitDataCounterType.TrailKneeFlexAndExt:
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                SkeletonType trailLeftUpLegType = reverse ? SkeletonType.LeftUpLeg : SkeletonType.RightUpLeg;
                SkeletonType trailLeftLegType = reverse ? SkeletonType.LeftLeg : SkeletonType.RightLeg;
                results = new float[swingData.hitData.Count];
                for (int i = 0; i < results.Length; i++)
                {
                    Vector3 trailUpLegEulerAngle = swingData.hitData[i].skeletonsData[(int)trailLeftUpLegType].rotation;
                    Vector3 trailLegEulerAngle = swingData.hitData[i].skeletonsData[(int)trailLeftLegType].rotation;
                    Quaternion leftlocalRotation = Quaternion.Inverse(Quaternion.Euler(trailUpLegEulerAngle)) * Quaternion.Euler(trailLegEulerAngle);
                    float angleY_left = leftlocalRotation.eulerAngles.x;
                    if (leftlocalRotation.eulerAngles.x > 180)
                    {
                        angleY_left = leftlocalRotation.eulerAngles.x - 360;
                    }
                    results[i] = angleY_left;
                }
                break;
            case HitDataCounterType.LeadWristFlexAndExt:
                // These reuse the cached LeadHandRotationZ and TrailHandRotationZ arrays. Those
                // arrays were already smoothed when first stored, and they pass through
                // SmoothFloatArray again below before being stored under this type.
                results = GetCounterStore(HitDataCounterType.LeadHandRotationZ);
                break;
            case HitDataCounterType.TrailWristFlesAndExt:
                results = GetCounterStore(HitDataCounterType.TrailHandRotationZ);
                break;
            // Subtracting 90 makes a foot at right angles to the lower leg read 0, so an angle of
            // 110 becomes 20 and one of 80 becomes −10.
            case HitDataCounterType.LeadAnkleFlexAndExt:
                results = LeadAnkleAngle(swingData);
                for(int i = 0; i < results.Length; i++)
                {
                    results[i] = results[i] - 90.0f;
                }
                break;
            case HitDataCounterType.TrailAnkleFlexAndExt:
                results = TrailAnkleAngle(swingData);
                for (int i = 0; i < results.Length; i++)
                {
                    results[i] = results[i] - 90.0f;
                }
                break;

            case HitDataCounterType.LeadHandPronAndSup:
                // Reuses the cached LeadHandRotationX series, which comes from the
                // pronation/supination method for the lead hand.
                results = GetCounterStore(HitDataCounterType.LeadHandRotationX);
                break;
            case HitDataCounterType.TrailHandPronAndSup:
                // There is no TrailHandRotationX counter, so the trail forearm's rotation is read
                // here, with the hand picked as TrailHandRotationY picks it.
                reverse = !swingData.userInfo.userBaseInfo.grasp_ClubeStyle;
                results = WristAngle_PronationAndSupination(swingData, reverse ? SkeletonType.LeftHand : SkeletonType.RightHand);
                break;




            // Any type not listed gets a zero for every frame. Unlike the static helpers, this
            // line needs swingData.hitData to be non-null, because it reads Count directly.
            default:
                results = new float[swingData.hitData.Count];
                break; 
        }
        // Every series is smoothed before caching, including the zero-filled and reused ones, so
        // the cache holds only smoothed data.
        results = FloatSmoothArray.SmoothFloatArray(results);
        // Dictionary.Add throws if the key already exists, which is why a case must not cause its
        // own type to be stored while it is being computed.
        dataStore.Add(type, results);
        return results;
    }

    /// <summary>
    /// Inserts interval − 1 evenly spaced values between each pair of neighbours, giving (n − 1) ×
    /// interval + 1 entries. For example, [0, 3] with interval 3 becomes [0, 1, 2, 3]. Null or
    /// single-entry input is returned as is, and an interval of 1 or less adds nothing. interval
    /// must not be negative, because the List constructor throws on a negative capacity.
    /// </summary>
    public static float[] Interpolation(float[] values, int interval)
    {
        if (values == null || values.Length < 2)
        {
            return values;
        }
        IList<float> results = new List<float>(values.Length * interval);
        for (int i = 0; i < values.Length; i++)
        {
            results.Add(values[i]);
            if (i == values.Length - 1)
            {
                break;
            }
            for (int j = 0; j < interval - 1; j++)
            {
                // Original value i sits at index i × interval in the output, so i × interval + j
                // is the entry just added. Each new entry adds one step, (next − current) /
                // interval, to it.
                results.Add(results[i * interval + j] + (values[i + 1] - values[i]) / interval);
            }
        }
        return results.ToArray();
    }

    /// <summary>
    /// Empties the cache, so the next GetCounterStore call for each type recomputes it from the
    /// current swingData.
    /// </summary>
    public void Clear()
    {
        dataStore.Clear();
    }
}
