/*
 * Turns captured golf-swing data into numbers for on-screen graphs. Series providers take a boxed
 * SwingClubData and return one float per frame. Some read the series from its dataStore by counter
 * type; others compute it from the per-frame skeleton directions in hitData and then smooth it.
 * GetYAxisValue picks a provider at run time by finding the public method whose name equals a
 * HandleType value. GetXAxisUIPos, GetYAxisUIPos and GetAxisUIPos map the resulting arrays to
 * centred UI coordinates, and GetValueTitle builds axis ticks. getP4Position, getExactP4Position
 * and getP7VerticalPosition locate key frames, and P7's search starts from the P4 frame.
 */
using System;
using System.Collections.Generic;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using Com.Torvafen.Utils;

public class GraphHandle :MonoBehaviour{

    /// <summary>
    /// Reverse rotation, in the units getRotationAngle returns, that getP4Position must see before
    /// it accepts its anchor frame; smaller negative angles do not end the search.
    /// </summary>
    public const float ROTATION_REVERSE_ANGLE_THRESHOLD = 15;
    /// <summary>
    /// Shape of a series provider: it takes the boxed swing data and returns one value per frame.
    /// </summary>
    public delegate float[] Handle(object data );
    /// <summary>
    /// Uses the first and last time stamps as the range, so times must be in plotting order.
    /// Example: times 0, 0.5 and 1 with length 200 give -100, 0 and 100. An empty array gives an
    /// empty result, because the loop never reads times[0].
    /// </summary>
    public static float[] GetXAxisUIPos(float[] times ,float length)
    {
        float[] re = new float[times.Length];
        for (int i = 0; i < re.Length; i++)
        {
            re[i] = GetAxisUIPos(times[i], times[0], times[times.Length-1], length);
        }

        return re;
    }
    /// <summary>
    /// Runs the provider on data and maps its output to the Y axis between min and max.
    /// </summary>
    private static float[] GetYAxisUIPos(Handle hand, object data,float length,float min,float max)
    {
        return GetYAxisUIPos(hand.Invoke(data), length,min,max);
    }
    /// <summary>
    /// Maps against a range the caller supplies, not the data's own extremes, so values outside
    /// min..max land beyond the ±length/2 ends.
    /// </summary>
    public static float[] GetYAxisUIPos(float[] data ,float length, float min, float max)
    {
        float[] re = new float[data.Length];
        for (int i = 0; i < re.Length; i++)
        {
            re[i] = GetAxisUIPos(data[i], min, max, length);
        }
        return re;
    }
    public static float[] GetYAxisValue(HandleType handleType, object data)
    {
        // The enum value's name must match a public method of GraphHandle exactly, character for
        // character.
        System.Type type = typeof(GraphHandle);
        string methodName = handleType.ToString();
        MethodInfo methodInfo = type.GetMethod(methodName);
        if(methodInfo != null)
        {
            // The target is null, so the matched method must be static, and it must return
            // float[]; otherwise Invoke or the cast throws.
            float[] re = (float[])methodInfo.Invoke(null, new object[] { data });
            return re;

        }
        else
        {
            // When nothing matches, the error is logged and null is returned, so callers must
            // handle a null series.
            Debug.LogError("GetYAxisValue methodInfo is null "+ handleType.ToString());
        }
            return null;
    }

    /// <summary>
    /// Linear map of value from [min, maxValue] to [-length/2, length/2], so the axis is centred on
    /// zero.
    /// </summary>
    public static float GetAxisUIPos(float value, float min, float maxValue, float length)
    {
        // A zero range returns 0, the centre, instead of dividing by zero.
        if(maxValue - min==0)
        {
            return 0;
        }
        // Example: value 7.5, min 5, maxValue 15, length 200 gives (2.5 / 10) * 200 - 100 = -50.
        return (value - min) / (maxValue - min)* length - length / 2;
    }

    /// <summary>
    /// Builds count evenly spaced ticks as (label value, offset along the axis from 0 to length).
    /// Example: min 0, max 90, length 300, count 4 gives (0,0), (30,100), (60,200), (90,300). count
    /// must be at least 2 for distinct ends: with 1 the max entry overwrites the min entry, and
    /// with 0 the first write throws.
    /// </summary>
    public static Vector2[] GetValueTitle(float min, float max , float length,int count)
    {
        Vector2[] result = new   Vector2[count];
        result[0] = new Vector2(min, 0);
        result[count-1] = new Vector2(max, length);
        for (int i = 1; i < count-1; i++)
        {
            float value = 0;
            // t runs from 1/(count-1) to (count-2)/(count-1), so Lerp's clamping never comes into
            // play for the inner ticks.
            value = Mathf.Lerp(min, max, i * 1.0f / (count -1));
            result[i] = new Vector2(value,   length / (count-1) * (i));
        }

        return result;
    }

    /// <summary>
    /// Half-width, in frames, of the window getExactP4Position searches around its guess.
    /// </summary>
    public static int maybeP4FrameCountThreshold =30;


    /// <summary>
    /// Degrees per radian (180/π); it converts projected angular-speed magnitudes to degrees.
    /// </summary>
    private static readonly float ratioOfPie = 57.2957f;

    /// <summary>
    /// Tolerance in degrees for deciding whether a projected vector points along its axis or
    /// against it.
    /// </summary>
    private static readonly float equals_value_limit = 10;

    /// <summary>
    /// Finds the frame where rotation about axis stops advancing and reverses. The anchor start
    /// moves to each frame whose angle from the current anchor is positive. Angles from 0 down to
    /// -ROTATION_REVERSE_ANGLE_THRESHOLD leave the anchor in place, and the first angle below that
    /// returns the anchor. Example: anchor at frame 20, then frames 21 to 23 at -4, -9 and -17
    /// returns 20. With no reversal the last anchor is returned; an empty list returns -1.
    /// </summary>
    public static int getP4Position(List<HitData> data, SkeletonType type, AxisType axis, Vector3 initdirection,bool isRight)
    {
        int start = -1;
        int end = -1;
        for (int i = 0; i < data.Count; i++)
        {
            if (start == -1)
            {
                start = i;
            }
            else
            {
                HitData past = data[start];
                HitData cur = data[i];
                // The angle is always measured from the anchor, not from the previous frame, so a
                // slow drift back adds up until it crosses the threshold. Handedness is passed in
                // inverted.
                float angle = HitDataCalculate.getRotationAngle(past, cur, type, initdirection, axis, !isRight);
                if (angle > 0)
                {
                    start = i;
                }
                else
                {
                    if (angle < -ROTATION_REVERSE_ANGLE_THRESHOLD)
                    {
                        end = start;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
        if (end == -1)
        {
            end = start;
        }
        return end;
    }

    /// <summary>
    /// 求位置P4的精确位置
    /// </summary>
    /// <returns>The exact p4 position.</returns>
    /// <param name="data">Data.</param>
    /// <param name="maybeP4Position">Maybe p4 position.</param>
    public static int getExactP4Position(float[] data , int maybeP4Position)
    {
        // Moves the guess to the frame with the smallest absolute value in the window [guess - 30,
        // guess + 30), clipped to the array. Example: a guess of 40 scans frames 10 to 69. Strict
        // < keeps the earliest of equal minima. If no index in the window is valid, the guess
        // comes back unchanged.
        int exactPosition = maybeP4Position;
        // Starts at MaxValue so that the first valid frame always becomes the candidate.
        float minValue = System.Single.MaxValue;
        for (int i = maybeP4Position - maybeP4FrameCountThreshold; i < maybeP4Position + maybeP4FrameCountThreshold; i++)
        {
            if (i>=0 && i < data.Length)
            {
                if (Math.Abs(data[i]) < minValue)
                {
                    exactPosition = i;
                    minValue = Math.Abs(data[i]);
                }
            }
        }

        return exactPosition;
    }

    public static float[] GetPlaneProjectAngleSpeedArray(List<HitData> data ,SkeletonType type,Vector3 initdirection , AxisType axis)
    {
        float[] anglespeedAtPlane = new float[data.Count];
        return anglespeedAtPlane;
    }

    /// <summary>
    /// Returns a per-frame unit direction of a skeleton, passed through Vector3SmoothArray and read
    /// back with Medium(i). Null or empty input gives an empty array. A single frame gives
    /// Vector3.up without reading the data.
    /// </summary>
    public static Vector3[] GetSmoothDirectionArray(List<HitData> data , SkeletonType type, Vector3 initdirection)
    {
        Vector3[] direction = new Vector3[data == null ? 0 : data.Count];
        if (data == null || data.Count == 0)
        {
            return direction;
        }
        if (data.Count == 1)
        {
            direction[0] = Vector3.up;
            return direction;
        }

        Vector3SmoothArray smoothArray = new Vector3SmoothArray();

        for (int i = 0; i < data.Count; i++)
        {
            // Normalized so that every entry given to the smoother has unit length. All frames are
            // appended before the first Medium call.
            Vector3 refer = HitDataCalculate.getSkeletonDirection(data[i], type, initdirection).normalized;
            smoothArray.append(refer);
        }

        for (int i = 0; i < data.Count; i++)
        {
            direction[i] = smoothArray.Medium(i);
        }

        return direction;
    }

    /// <summary>
    /// 求位置P7
    /// </summary>
    /// <returns>The p7 position.</returns>
    /// <param name="data">Data.</param>
    /// <param name="isRight">If set to <c>true</c> is right.</param>
    public static int getP7VerticalPosition(List<HitData> data, bool isRight)
    {
        int start = -1;
        float minangle = 0;
        int backpos = -1;
        HitData hit = null;
        // The search starts at P4, found from club rotation about Z with Vector3.down as the
        // reference; -1 here can only mean the list was empty.
        int p4Position = getP4Position(data, SkeletonType.Club, AxisType.Z, Vector3.down, isRight);
        if (p4Position == -1)
        {
            return backpos;

        }
        // Looks for the first stretch where the flattened club is within 30 degrees of straight
        // down, and returns that stretch's frame closest to vertical as soon as the stretch ends.
        // Example: angles 40, 25, 12, 18, 35 return the frame at 12. Equal angles keep the earlier
        // frame. If the stretch runs to the last frame, the best so far is returned; if it never
        // starts, the result is -1.
        for (int i = p4Position; i < data.Count; i++)

        {
            hit = data[i];
            Vector3 smoothRefer = HitDataCalculate.getSkeletonDirection(hit, SkeletonType.Club, Vector3.down);
            // Dropping z measures the angle only within the XY plane.
            smoothRefer.z = 0;
            float angle = Vector3.Angle(smoothRefer, Vector3.down);

            if (angle < 30)
            {
                if (start == -1)
                {
                    start = i;
                    minangle = angle;
                    continue;
                }
                if (angle < minangle)
                {
                    start = i;
                    minangle = angle;
                    continue;

                }
            }
            else
            {
                if (start != -1)
                {
                    return start;

                }
            }
        }

        return start;
    }

    #region 详情界面数据
    // 图标一：身体扭转和T恤扭转
    public static float[] ShoulderLineAngle(object data)//肩扭转，肩线与地面平行y轴的角度
    {
        // Each accessor in this group casts the boxed argument to SwingClubData, so any other type
        // throws InvalidCastException. It returns the dataStore series stored under one
        // HitDataCounterType.
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.ShoulderLineAngle);
    }
    public static float[] KneeAngle(object data)//膝盖Y轴角度
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.KneeLineAngle);
    }
    public static float[] ThoraxSideBendAngle(object data)// 躯干侧倾
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.Spine3SideBendAngle);
    }
    public static float[] PelvisSideBendAngle(object data)//骨盆侧倾
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HipSideBendAngle);
    }
    public static float[] PelvisForwardBendAngle(object data)//骨盆前倾向角度
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HipForwardBendAngle);
    }
    public static float[] ThoraxForwardBendAngle(object data)//躯干前倾向角
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.Spine3ForwardBendAngle);
    }


    public static float[] HipTwistAngle(object data)//骨盆扭转
    {
        SwingClubData user = ((SwingClubData)data);
        return user.dataStore.GetCounterStore(HitDataCounterType.HipTurnAngle);
    }

    public static float[] Spine3TwistAngle(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        return user.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle);
    }

    public static float[] XFactor(object data)// 骨盆扭转与躯干扭转的差值
    {
        SwingClubData user = ((SwingClubData)data);
        return user.dataStore.GetCounterStore(HitDataCounterType.XFactor);
    }

    // 图标二：手的正反方向
    public static float[] HandTwistAngleSpeed(object data)//手腕内收外展角速度 的方向
    {
        SwingClubData user = (SwingClubData)data;
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        float[] twist = new float[hitdatas.Count];
        // The smoothed club direction of each frame, referenced to Vector3.down, is the axis the
        // right forearm's angular speed is projected onto.
        Vector3[] axises = GetSmoothDirectionArray(hitdatas, SkeletonType.Club, Vector3.down);// 地面法向量对应的轴
        float roateDegreeToral = 0;
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 angleSpeed = hitdatas[i].skeletonsData[(int)SkeletonType.RightForeArm].angleSpeed;
            Vector3 Project = Vector3.Project(angleSpeed, axises[i]);


            // A projection onto an axis is parallel or antiparallel to it, so this angle is near 0
            // or 180 and the 10-degree limit only picks the sign. A zero projection measures as 0
            // and yields 0.
            if (Mathf.Abs(Vector3.Angle(Project, axises[i])) < equals_value_limit)
            {
                // Converts the magnitude to degrees and negates it when grasp_ClubeStyle is false.
                // Example: magnitude 2 along the axis with the flag true gives 2 * 57.2957 =
                // 114.59; against the axis it gives -114.59.
                roateDegreeToral = (Project.magnitude) * ratioOfPie * (user.userInfo.userBaseInfo.grasp_ClubeStyle ? 1 : -1);
            }
            else
            {
                roateDegreeToral = -(Project.magnitude) * ratioOfPie * (user.userInfo.userBaseInfo.grasp_ClubeStyle ? 1 : -1);
            }

            twist[i] = roateDegreeToral;
        }

        // Each raw per-frame value is computed on its own, and the whole array is smoothed before
        // it is returned.
        twist = FloatSmoothArray.SmoothFloatArray(twist);

        return twist;

    }

    public static float[] HandTwistAngle(object data)// 手的内外旋
    {
        SwingClubData user = (SwingClubData)data;
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        float[] twist = new float[hitdatas.Count];
        for (int i = 0; i < hitdatas.Count; i++)
        {

            // The right hand is used when grasp_ClubeStyle is true and the left hand otherwise.
            // Its direction is flattened onto the XZ plane and measured against Vector3.back.
            if (isRightClub)
            {
                Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.RightHand, Vector3.back);
                twist[i] = HitDataCalculate.GetAngleYTwist(Vector3.back, new Vector3(dir.x, 0, dir.z));
                twist[i] = isRightClub ? twist[i] : -twist[i];
            }
            else
            {
                Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.LeftHand, Vector3.back);
                twist[i] = HitDataCalculate.GetAngleYTwist(Vector3.back, new Vector3(dir.x, 0, dir.z));
                // In this branch isRightClub is false, so the ternary negates: left-hand values
                // always have their sign flipped.
                twist[i] = isRightClub ? twist[i] : -twist[i];
            }

        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);

        return twist;

    }

    // 图标三：角速度
    public static float[] HipAngleSpeed(object data)// 骨盆的角速度（左右侧）
    {
        SwingClubData swingClubData = (SwingClubData)data;
        return swingClubData.dataStore.GetCounterStore(HitDataCounterType.HipAngleSpeed);
    }

    public static float[] ClubAngleSpeed(object data)//球杆角速度方向为沿击球平面方向
    {
        SwingClubData swingClubData = (SwingClubData)data;
        return swingClubData.dataStore.GetCounterStore(HitDataCounterType.ClubAngleSpeed);
    }

    public static float[] LeadarmAngleSpeed(object data)//铅垂轴角速度方向为Y轴
    {
        SwingClubData swingClubData = (SwingClubData)data;
        return swingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadarmAngleSpeed);
    }

    public static float[] Spine3AngleSpeed(object data)//躯干的角速度
    {
        SwingClubData swingClubData = (SwingClubData)data;
        return swingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3AngleSpeed);
    }
    public static float[] ShoulderAngleSpeed(object data)
    {
        SwingClubData swingClubData = (SwingClubData)data;
        return swingClubData.dataStore.GetCounterStore(HitDataCounterType.ShoulderAngleSpeed);
    }

    // 图标四：骨盆摆动数据、头部摆动数据
    public static float[] HipYRot(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HipLift);
    }

    public static float[] HipXPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HipSway);
    }

    public static float[] HipZPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HipThrust);
    }

    public static float[] HipYPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HipLift);
    }
    public static float[] Spine3XPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.Spine3Sway);
    }

    public static float[] Spine3ZPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.Spine3Thrust);
    }

    public static float[] Spine3YPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.Spine3Lift);
    }

    public static float[] COMXPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.COMSway);
    }

    public static float[] COMZPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.COMThrust);
    }

    public static float[] COMYPos(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.COMLift);
    }

    public static float[] ClubHeadVelocity(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.ClubHeadSpeed);
    }
    
    public static float[] ClubShaftAngle(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.ClubShaftAngle);
    }

    public static float[] HeadSway(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HeadSway);
    }

    public static float[] HeadLift(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HeadLift);
    }
    public static float[] HeadThrust(object data)
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HeadThrust);
    }
    public static float[] HeadForwardBendAngle(object data)//头部的向前弯曲角
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HeadForwardBendAngle);
    }
    public static float[] HeadSideBendAngle(object data)//头部的侧弯角
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HeadSideBendAngle);
    }
    public static float[] HeadTwistAngle(object data)//头部的扭转角
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.HeadTurnAngle);
    }
    public static float[] SpineAxisSideBendAngle(object data)//脊柱轴的侧曲
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.SpineSideTiltAngle);
    }

    public static float[] SpineAxisForwardBendAngle(object data)//脊柱轴的前曲
    {
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.SpineForwardTiltAngle);
    }


    public static float[] LeftHandZRot(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;

        float[] twist = new float[hitdatas.Count];
        // Two smoothed LeftForeArm directions, built from Vector3.left and Vector3.forward, serve
        // as the rotation axis and the zero-angle reference.
        Vector3[] arrleftforearm = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.left);
        Vector3[] arrleftfront = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.forward);
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.LeftHand, Vector3.down);
            // Removing the component along the axis leaves the part of the hand direction
            // perpendicular to it, and the angle of that part to the reference gives the
            // magnitude.
            Vector3 proj = Vector3.Project(dir, arrleftforearm[i]);
            Vector3 dirforproj = dir - proj;
            Vector3 cross = Vector3.Cross(dirforproj, arrleftfront[i]);
            float angle = Vector3.Angle(dirforproj, arrleftfront[i]);
            // The sign is positive when the cross product points along the axis (within 90
            // degrees) and negative otherwise. Example: a 30-degree offset one way gives 30; the
            // mirrored offset gives -30.
            twist[i] = Vector3.Angle(cross, arrleftforearm[i]) < 90 ? angle : -angle;
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);
        return twist;
    }
    public static float[] LeftHandYRot(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;

        float[] twist = new float[hitdatas.Count];
        Vector3[] arrleftforearm = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.left);
        Vector3[] arrleftfront = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.forward);
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.LeftHand, Vector3.left);
            // Same signed-angle scheme with the roles swapped: the forward-built direction is the
            // axis that is removed, and the left-built direction is the zero reference.
            Vector3 proj = Vector3.Project(dir, arrleftfront[i]);
            Vector3 dirforproj = dir - proj;
            Vector3 cross = Vector3.Cross(dirforproj, arrleftforearm[i]);
            float angle = Vector3.Angle(dirforproj, arrleftforearm[i]);
            twist[i] = Vector3.Angle(cross, arrleftfront[i]) < 90 ? angle : -angle;
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);
        return twist;
    }

    public static float[] LeftHandXRot(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;

        float[] twist = new float[hitdatas.Count];
        Vector3[] arrleftforearm = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.left);
        // Differs from LeftHandYRot only in building the removed axis from Vector3.down instead of
        // Vector3.forward.
        Vector3[] arrleftfront = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.down);
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.LeftHand, Vector3.left);
            Vector3 proj = Vector3.Project(dir, arrleftfront[i]);
            Vector3 dirforproj = dir - proj;
            Vector3 cross = Vector3.Cross(dirforproj, arrleftforearm[i]);
            float angle = Vector3.Angle(dirforproj, arrleftforearm[i]);
            twist[i] = Vector3.Angle(cross, arrleftfront[i]) < 90 ? angle : -angle;
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);
        return twist;
    }
    
    public static float[] RightHandZRot(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;

        float[] twist = new float[hitdatas.Count];
        // The reference directions come from the LeftForeArm skeleton, built here from
        // Vector3.right.
        Vector3[] arrleftforearm = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.right);
        Vector3[] arrleftdirection = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.down);
        Vector3[] arrleftfront = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.forward);
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.RightHand, Vector3.down);
            Vector3 proj = Vector3.Project(dir, arrleftforearm[i]);
            Vector3 dirforproj = dir - proj;
            Vector3 cross = Vector3.Cross(dirforproj, arrleftfront[i]);
            float angle = Vector3.Angle(dirforproj, arrleftfront[i]);
            // Same construction as LeftHandZRot, but the sign test is reversed: a cross product
            // along the axis gives a negative angle.
            twist[i] = Vector3.Angle(cross, arrleftforearm[i]) < 90 ? -angle : angle;
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);
        return twist;
    }
    public static float[] RightHandYRot(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;

        float[] twist = new float[hitdatas.Count];
        Vector3[] arrleftforearm = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.right);
        Vector3[] arrleftdirection = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.down);
        Vector3[] arrleftfront = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.forward);
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.RightHand, Vector3.right);
            Vector3 proj = Vector3.Project(dir, arrleftfront[i]);
            Vector3 dirforproj = dir - proj;
            Vector3 cross = Vector3.Cross(dirforproj, arrleftforearm[i]);
            float angle = Vector3.Angle(dirforproj, arrleftforearm[i]);
            // Sign test reversed relative to LeftHandYRot, as in RightHandZRot.
            twist[i] = Vector3.Angle(cross, arrleftfront[i]) < 90 ? -angle : angle;
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);
        return twist;
    }

    public static float[] RightHandXRot(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;

        float[] twist = new float[hitdatas.Count];
        Vector3[] arrleftforearm = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.right);
        Vector3[] arrleftfront = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.down);
        Vector3[] arrleftdirection = GetSmoothDirectionArray(hitdatas, SkeletonType.LeftForeArm, Vector3.forward);
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.RightHand, Vector3.right);
            Vector3 proj = Vector3.Project(dir, arrleftfront[i]);
            Vector3 dirforproj = dir - proj;
            Vector3 cross = Vector3.Cross(dirforproj, arrleftforearm[i]);
            float angle = Vector3.Angle(dirforproj, arrleftforearm[i]);
            // Same reversed sign test, with the removed axis built from Vector3.down as in
            // LeftHandXRot.
            twist[i] = Vector3.Angle(cross, arrleftfront[i]) < 90 ? -angle : angle;
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);
        return twist;
    }
    public static float[] LeadHandXRotation(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        // The flag selects the lead hand: the left-hand series when grasp_ClubeStyle is true, the
        // right-hand series otherwise.
        if (isRightClub)
        {
            return LeftHandXRot(data);
        }
        else
        {
            return RightHandXRot(data);
        }
    }


    public static float[] LeadHandYRotation(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        if (isRightClub)
        {
            // Same lead-hand choice as LeadHandXRotation.
            return LeftHandYRot(data);
        }
        else
        {
            return RightHandYRot(data);
        }

    }


    public static float[] LeadHandZRotation(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        if (isRightClub)
        {
            // Same lead-hand choice as LeadHandXRotation.
            return LeftHandZRot(data);
        }
        else
        {
            return RightHandZRot(data);
        }
    }

    public static float[] LeftHandZRotTest(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        float[] twist = new float[hitdatas.Count];
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.LeftHand, Vector3.up);
            // The left hand's up-referenced direction is flattened onto the XY plane and measured
            // against up, with no handedness correction.
            twist[i] = HitDataCalculate.GetAngleZTwist(Vector3.up, new Vector3(dir.x, dir.y, 0));
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);
        return twist;
    }
    public static float[] RightHandZRotTest(object data)
    {
        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        float[] twist = new float[hitdatas.Count];
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.RightHand, Vector3.up);
            // Same as LeftHandZRotTest for the right hand; here too the grip flag is not applied.
            twist[i] = HitDataCalculate.GetAngleZTwist(Vector3.up, new Vector3(dir.x, dir.y, 0));

        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);

        return twist;
    }

    public static float[] BodyYRotateTest(object data)
    {

        SwingClubData user = ((SwingClubData)data);
        List<HitData> hitdatas = user.hitData;
        bool isRightClub = user.userInfo.userBaseInfo.grasp_ClubeStyle;
        float[] twist = new float[hitdatas.Count];
        for (int i = 0; i < hitdatas.Count; i++)
        {
            Vector3 dir = HitDataCalculate.getSkeletonDirection(hitdatas[i], SkeletonType.Spine2, Vector3.back);
            twist[i] = HitDataCalculate.GetAngleYTwist(Vector3.back, new Vector3(dir.x, 0, dir.z));
            // Negated when grasp_ClubeStyle is true, which is the opposite of the sign rule in
            // HandTwistAngle.
            twist[i] = isRightClub ? -twist[i] : twist[i];
        }
        twist = FloatSmoothArray.SmoothFloatArray(twist);

        return twist;
    }

    public static float[] LeadArmAdduction(object data)
    {
        SwingClubData user = (SwingClubData)data;
        // Read straight from the store like the other accessors; no lead-hand selection happens
        // here.
        return user.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction);
    }

    public static float[] LeadWristSetAngle(object data)
    {        
        SwingClubData user = (SwingClubData)data;
        return user.dataStore.GetCounterStore(HitDataCounterType.LeadWristSetAngle);
    }

    #endregion

}
