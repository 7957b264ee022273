/*
 * Static helpers that turn recorded frames (HitData) into directions and angles: each skeleton's
 * Euler rotation becomes a quaternion that is applied to a fixed local axis, and the result is
 * usually flattened onto one coordinate plane by zeroing one component. The flattened directions
 * are then compared either with Vector3.Angle, which is unsigned, or with the GetAngle?Twist
 * methods, which add a sign taken from a cross product. The club, left-arm and right-arm queries
 * all read skeletonsData by casting a SkeletonType to an index, so that array must hold an entry
 * at each of those positions. No state is kept between calls.
 */
using zalroVex.Data;
using UnityEngine;

public class HitDataCalculate {
    const float ratioOfPie = 57.2957f;
    /// <summary>
    /// Tolerance on the squared difference of each component in AngleSpeedEquals, so each component
    /// may differ by just under 0.001, since 0.001 squared is 1e-6.
    /// </summary>
    public static readonly double EqualsLimit = 0.000001;

    /// <summary>
    /// Decides from two successive XY directions whether the vector is at +X or has just swept past
    /// it. It returns true if either vector is within HORIZONTAL_ANGLE_THRESHOLD degrees of +X, or
    /// if both lie under 90 degrees from +X and y changes sign between them. With clockwise true, y
    /// must go from negative to positive; otherwise from positive to negative. Example: threshold
    /// 10, vect1 (1,-0.5), vect2 (1,0.5), clockwise true gives about 26.6 degrees for both, so only
    /// the sign-change rule makes it true.
    /// </summary>
    public static bool isLeftHorizontalVector(Vector3 vect1, Vector3 vect2, bool clockwise, float HORIZONTAL_ANGLE_THRESHOLD) {
        float ret1 = Vector3.Angle(new Vector3(vect1.x, vect1.y, 0), Vector3.right);
        float ret2 = Vector3.Angle(new Vector3(vect2.x, vect2.y, 0), Vector3.right);
        if (ret1 < HORIZONTAL_ANGLE_THRESHOLD || ret2 < HORIZONTAL_ANGLE_THRESHOLD ||
             (clockwise && vect1.y < 0 && vect2.y > 0 && ret1 < 90 && ret2 < 90) ||
             (!clockwise && vect1.y > 0 && vect2.y < 0 && ret1 < 90 && ret2 < 90)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Mirror of isLeftHorizontalVector measured against -X. The threshold test here looks only at
    /// vect1, and the sign-change rule has the clockwise roles swapped: clockwise true needs y to
    /// go from positive to negative while both vectors stay within 90 degrees of -X.
    /// </summary>
    public static bool isRightHorizontalVector(Vector3 vect1, Vector3 vect2, bool clockwise, float HORIZONTAL_ANGLE_THRESHOLD) {
        float ret1 = Vector3.Angle(new Vector3(vect1.x, vect1.y, 0), Vector3.left);
        float ret2 = Vector3.Angle(new Vector3(vect2.x, vect2.y, 0), Vector3.left);
        if (ret1 < HORIZONTAL_ANGLE_THRESHOLD ||
            (!clockwise && vect1.y < 0 && vect2.y > 0 && ret1 < 90 && ret2 < 90) ||
            (clockwise && vect1.y > 0 && vect2.y < 0 && ret1 < 90 && ret2 < 90)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// The club direction is the local down axis rotated by the club's Euler rotation and flattened
    /// onto the XY plane; the arm helpers below do the same with local left and local right.
    /// </summary>
    public static Vector3 getClubDirection(zalroVex.Data.SkeletonData data) {
        return getSkeletonDirection(data, Vector3.down, AxisType.Z);
    }

    public static Vector3 getLeftArmDirection(zalroVex.Data.SkeletonData data) {
        return getSkeletonDirection(data, Vector3.left, AxisType.Z);
    }

    public static Vector3 getRightArmDirection(zalroVex.Data.SkeletonData data) {
        return getSkeletonDirection(data, Vector3.right, AxisType.Z);
    }

    /// <summary>
    /// Rotates initVector by the Euler angles in data.rotation (Unity applies Z, then X, then Y)
    /// and drops the component along the chosen axis, e.g. axis Z turns (0.3, -0.9, 0.2) into (0.3,
    /// -0.9, 0). An AxisType value other than X, Y or Z returns the full 3D direction.
    /// </summary>
    public static Vector3 getSkeletonDirection(zalroVex.Data.SkeletonData data, Vector3 initVector, AxisType axis) {
        Vector3 rotation = data.rotation;

        Quaternion currentRotation = Quaternion.Euler(rotation);

        Vector3 currentDirection = currentRotation * initVector;

        if (axis.Equals(AxisType.X)) {
            return new Vector3(0, currentDirection.y, currentDirection.z);
        } else if (axis.Equals(AxisType.Y)) {
            return new Vector3(currentDirection.x, 0, currentDirection.z);
        } else if (axis.Equals(AxisType.Z)) {
            return new Vector3(currentDirection.x, currentDirection.y, 0);
        }

        return currentDirection;
    }

    /// <summary>
    /// Same plane flattening as getSkeletonDirection, but applied to a given vector; unlike
    /// getAxisVector3, a value other than X, Y or Z leaves the vector untouched.
    /// </summary>
    public static Vector3 getAxisShadowVector(Vector3 toVector, AxisType axis) {
        if (axis.Equals(AxisType.X)) {
            return new Vector3(0, toVector.y, toVector.z);
        } else if (axis.Equals(AxisType.Y)) {
            return new Vector3(toVector.x, 0, toVector.z);
        } else if (axis.Equals(AxisType.Z)) {
            return new Vector3(toVector.x, toVector.y, 0);
        }
        return toVector;
    }

    public static bool isClubStaticVertical(HitData data, float VERTICAL_AREA_ANGLE_THRESHOLD, float STATIC_ANGLE_SPEED_THRESHOLD) {
        bool flg = false;
        SkeletonData club = data.skeletonsData[(int)SkeletonType.Club];

        Vector3 currentDirection = getClubDirection(club);

        // Static means the angular-speed vector is short: angleSpeed (3, 4, 0) has magnitude 5,
        // which counts as static only when the threshold is above 5.
        flg = club.angleSpeed.magnitude < STATIC_ANGLE_SPEED_THRESHOLD;



        return flg;
    }

    public static bool isClubDownVertical(HitData data, float VERTICAL_AREA_ANGLE_THRESHOLD) {
        bool flg = false;
        SkeletonData club = data.skeletonsData[(int)SkeletonType.Club];

        Vector3 currentDirection = getClubDirection(club);

        // Compares the flattened club direction with straight down; a club pointing along (0.1,
        // -1, 0) is about 5.7 degrees off, so a threshold of 10 gives true.
        flg = Vector3.Angle(new Vector3(currentDirection.x, currentDirection.y, 0), Vector3.down) < VERTICAL_AREA_ANGLE_THRESHOLD;

        return flg;
    }

    /// <summary>
    /// True only when the first frame's club is strictly nearer to straight down in the XY plane;
    /// equal angles return false, and every Closer...Data method below uses the same strict
    /// comparison.
    /// </summary>
    public static bool isClubCloserDownVerticalData(HitData data1, HitData data2) {
        SkeletonData club1 = data1.skeletonsData[(int)SkeletonType.Club];
        SkeletonData club2 = data2.skeletonsData[(int)SkeletonType.Club];
        Vector3 currentDirection1 = getClubDirection(club1);
        Vector3 currentDirection2 = getClubDirection(club2);

        float value1 = Vector3.Angle(new Vector3(currentDirection1.x, currentDirection1.y, 0), Vector3.down);
        float value2 = Vector3.Angle(new Vector3(currentDirection2.x, currentDirection2.y, 0), Vector3.down);

        return value1 < value2;
    }

    public static bool isClubStatic(HitData data, float STATIC_ANGLE_SPEED_THRESHOLD) {

        bool flg = false;
        SkeletonData club = data.skeletonsData[(int)SkeletonType.Club];


        flg = club.angleSpeed.magnitude < STATIC_ANGLE_SPEED_THRESHOLD;

        return flg;
    }

    /// <summary>
    /// Feeds the club's XY directions at two frames into isLeftHorizontalVector, asking whether the
    /// club is at +X or has just crossed it between data1 and data2.
    /// </summary>
    public static bool isClubLeftHorizontalData(HitData data1, HitData data2, bool clockwise, float HORIZONTAL_ANGLE_THRESHOLD) {
        SkeletonData club1 = data1.skeletonsData[(int)SkeletonType.Club];
        SkeletonData club2 = data2.skeletonsData[(int)SkeletonType.Club];

        Vector3 currentDirection1 = getClubDirection(club1);
        Vector3 currentDirection2 = getClubDirection(club2);
        if (isLeftHorizontalVector(currentDirection1, currentDirection2, clockwise, HORIZONTAL_ANGLE_THRESHOLD)) {
            return true;
        }
        return false;
    }


    public static bool isClubCloserLeftHorizontalData(HitData data1, HitData data2) {
        SkeletonData club1 = data1.skeletonsData[(int)SkeletonType.Club];
        SkeletonData club2 = data2.skeletonsData[(int)SkeletonType.Club];
        Vector3 currentDirection1 = getClubDirection(club1);
        Vector3 currentDirection2 = getClubDirection(club2);

        float value1 = Vector3.Angle(new Vector3(currentDirection1.x, currentDirection1.y, 0), Vector3.right);
        float value2 = Vector3.Angle(new Vector3(currentDirection2.x, currentDirection2.y, 0), Vector3.right);

        return value1 < value2;
    }

    public static bool isClubRightHorizontalData(HitData data1, HitData data2, bool clockwise, float HORIZONTAL_ANGLE_THRESHOLD) {
        SkeletonData club1 = data1.skeletonsData[(int)SkeletonType.Club];
        SkeletonData club2 = data2.skeletonsData[(int)SkeletonType.Club];
        Vector3 currentDirection1 = getClubDirection(club1);
        Vector3 currentDirection2 = getClubDirection(club2);
        if (isRightHorizontalVector(currentDirection1, currentDirection2, clockwise, HORIZONTAL_ANGLE_THRESHOLD)) {
            return true;
        }
        return false;
    }

    public static bool isClubCloserRightHorizontalData(HitData data1, HitData data2) {
        SkeletonData club1 = data1.skeletonsData[(int)SkeletonType.Club];
        SkeletonData club2 = data2.skeletonsData[(int)SkeletonType.Club];
        Vector3 currentDirection1 = getClubDirection(club1);
        Vector3 currentDirection2 = getClubDirection(club2);

        float value1 = Vector3.Angle(new Vector3(currentDirection1.x, currentDirection1.y, 0), Vector3.left);
        float value2 = Vector3.Angle(new Vector3(currentDirection2.x, currentDirection2.y, 0), Vector3.left);

        return value1 < value2;
    }

    /// <summary>
    /// The left arm uses local left as its base axis, yet it is tested against +X through
    /// isLeftHorizontalVector; the right arm below uses local right and is tested against -X.
    /// </summary>
    public static bool isLeftArmLeftHorizontalData(HitData data1, HitData data2, bool clockwise, float HORIZONTAL_ANGLE_THRESHOLD) {
        SkeletonData LArm1 = data1.skeletonsData[(int)SkeletonType.LArm];
        SkeletonData LArm2 = data2.skeletonsData[(int)SkeletonType.LArm];
        Vector3 currentDirection1 = getLeftArmDirection(LArm1);
        Vector3 currentDirection2 = getLeftArmDirection(LArm2);

        if (isLeftHorizontalVector(currentDirection1, currentDirection2, clockwise, HORIZONTAL_ANGLE_THRESHOLD)) {
            return true;
        }

        return false;
    }

    public static bool isLeftArmCloserLeftHorizontalData(HitData data1, HitData data2) {
        SkeletonData LArm1 = data1.skeletonsData[(int)SkeletonType.LArm];
        SkeletonData LArm2 = data2.skeletonsData[(int)SkeletonType.LArm];

        Vector3 currentDirection1 = getLeftArmDirection(LArm1);
        Vector3 currentDirection2 = getLeftArmDirection(LArm2);

        float value1 = Vector3.Angle(new Vector3(currentDirection1.x, currentDirection1.y, 0), Vector3.right);
        float value2 = Vector3.Angle(new Vector3(currentDirection2.x, currentDirection2.y, 0), Vector3.right);

        return value1 < value2;
    }

    public static bool isRightArmRightHorizontalData(HitData data1, HitData data2, bool clockwise, float HORIZONTAL_ANGLE_THRESHOLD) {
        SkeletonData RArm1 = data1.skeletonsData[(int)SkeletonType.RArm];
        SkeletonData RArm2 = data2.skeletonsData[(int)SkeletonType.RArm];
        Vector3 currentDirection1 = getRightArmDirection(RArm1);
        Vector3 currentDirection2 = getRightArmDirection(RArm2);


        if (isRightHorizontalVector(currentDirection1, currentDirection2, clockwise, HORIZONTAL_ANGLE_THRESHOLD)) {
            return true;
        }

        return false;
    }

    public static bool isRightArmCloserRightHorizontalData(HitData data1, HitData data2) {
        SkeletonData RArm1 = data1.skeletonsData[(int)SkeletonType.RArm];
        SkeletonData RArm2 = data2.skeletonsData[(int)SkeletonType.RArm];

        Vector3 currentDirection1 = getRightArmDirection(RArm1);
        Vector3 currentDirection2 = getRightArmDirection(RArm2);

        float value1 = Vector3.Angle(new Vector3(currentDirection1.x, currentDirection1.y, 0), Vector3.left);
        float value2 = Vector3.Angle(new Vector3(currentDirection2.x, currentDirection2.y, 0), Vector3.left);

        return value1 < value2;
    }

    /// <summary>
    /// Signed XY turn of the club from data1 to data2, positive when the z of the cross product is
    /// above zero. Example: a club going from (0,-1,0) to (1,0,0) gives +90, returned unchanged
    /// when clockwise is true and as -90 when clockwise is false.
    /// </summary>
    public static float getClubRotationZAngle(HitData data1, HitData data2, bool clockwise) {
        SkeletonData club1 = data1.skeletonsData[(int)SkeletonType.Club];
        SkeletonData club2 = data2.skeletonsData[(int)SkeletonType.Club];

        Vector3 currentDirection1 = getClubDirection(club1);
        Vector3 currentDirection2 = getClubDirection(club2);


        float FinalAngle = GetAngleZTwist(currentDirection1, currentDirection2);

        return clockwise ? FinalAngle : -FinalAngle;
    }

    /// <summary>
    /// Example: components differing by 0.0005 square to 2.5e-7 and pass; one component differing
    /// by 0.002 squares to 4e-6 and fails the whole check.
    /// </summary>
    public static bool AngleSpeedEquals(Vector3 vect1, Vector3 vect2) {

        return (vect1.x - vect2.x) * (vect1.x - vect2.x) < EqualsLimit &&
            (vect1.y - vect2.y) * (vect1.y - vect2.y) < EqualsLimit &&
            (vect1.z - vect2.z) * (vect1.z - vect2.z) < EqualsLimit;

    }


    /// <summary>
    /// 获取当前实际控制器方向
    /// 通过定义initVector 控制器初始方向。获取更改的控制器方向
    /// </summary>
    /// <param name="data">获取数据</param>
    /// <param name="type">数据类型</param>
    /// <param name="initVector">初始方向</param>
    /// <returns>当前控制器方向</returns>
    public static Vector3 getSkeletonDirection(HitData data, SkeletonType type, Vector3 initVector) {

        // The SkeletonType value is cast to an index into skeletonsData, so the array order must
        // follow the enum order. Unlike the SkeletonData overload, this one zeroes no component.
        SkeletonData skeleton = data.skeletonsData[(int)type];
        Vector3 rotation = skeleton.rotation;

        //通过四元数转化Vector3方向
        Quaternion currentRotation = Quaternion.Euler(rotation);

        //获取当前控制器方向
        Vector3 currentDirection = currentRotation * initVector;

        return currentDirection;
    }

    //获取轴的投影向量
    /// <summary>
    /// 获取轴的投影向量
    /// </summary>
    /// <param name="vect">原始向量</param>
    /// <param name="axis">轴向量</param>
    /// <returns>投影向量</returns>
    public static Vector3 getAxisVector3(Vector3 vect, AxisType axis) {
        // Any axis other than X or Y falls through to the Z projection.
        if (axis == AxisType.X) {
            return new Vector3(0, vect.y, vect.z);
        }

        else if (axis == AxisType.Y) {
            return new Vector3(vect.x, 0, vect.z);
        }

        return new Vector3(vect.x, vect.y, 0);
    }

    /// <summary>
    /// Y轴方向扭转角度
    /// </summary>
    /// <param name="from">起始方向 </param>
    /// <param name="to">变化方向</param>
    /// <returns></returns>
    public static float GetAngleYTwist(Vector3 from, Vector3 to) {

        // Both inputs are flattened onto the XZ plane; toVector holds the projection of from, and
        // the angle is measured from from to to.
        Vector3 toVector = new Vector3(from.x, 0, from.z);
        Vector3 fromVector = new Vector3(to.x, 0, to.z);

        float angle = Vector3.Angle(toVector, fromVector);

        // The sign comes from the y of the cross product: from (0,0,1) to (1,0,0) gives y = 1, so
        // +90, and the reverse turn gives -90. Parallel or opposite vectors have a zero cross
        // product and take the negative branch, so opposite directions give -180.
        return Vector3.Cross(toVector, fromVector).y > 0 ? angle : -angle;
    }


    public static float GetAngleXTwist(Vector3 from, Vector3 to) {

        Vector3 toVector = new Vector3(0, from.y, from.z);

        Vector3 fromVector = new Vector3(0, to.y, to.z);

        float angle = Vector3.Angle(toVector, fromVector);

        // Sign from the x of the cross product: from (0,1,0) to (0,0,1) gives x = 1, so +90.
        return Vector3.Cross(toVector, fromVector).x > 0 ? angle : -angle;
    }

    public static float GetAngleZTwist(Vector3 from, Vector3 to) {

        Vector3 toVector = new Vector3(from.x, from.y, 0);

        Vector3 fromVector = new Vector3(to.x, to.y, 0);

        float angle = Vector3.Angle(toVector, fromVector);

        // Sign from the z of the cross product: from (1,0,0) to (0,1,0) gives z = 1, so +90, a
        // counterclockwise turn in the XY plane; an exact half turn has a zero cross product and
        // returns -180.
        return Vector3.Cross(toVector, fromVector).z > 0 ? angle : -angle;
    }

    // 获取向量投影到平面的向量
    public static Vector3 getPlaneProjectVect(Vector3 vect, Vector3 planeVect) {
        // Removes the part of vect that lies along planeVect, leaving its projection onto the
        // plane whose normal is planeVect: vect (1,2,3) with planeVect (0,0,5) gives (1,2,0).
        Vector3 tmp = Vector3.Project(vect, planeVect);
        return vect - tmp;
    }

    /// <summary>
    /// 获取相对扭转角度 正负表示: 
    /// 1、yzxw ：以Y为轴方向顺时针为正
    /// 2、xzyw ：以X为轴 Z方向逆时针为正y轴正方
    /// 3、zxyw ：以Z为轴 X方向顺时针为正y负方向
    /// </summary>
    /// <param name="data1">起始数据信息</param>
    /// <param name="data2">终点测试数据信息</param>
    /// <param name="type">传感器类型</param>
    /// <param name="initdirection">传感器基础方向</param>
    /// <param name="axis">方向轴类型</param>
    /// <returns>values</returns>
	public static float getRotationAngle(HitData data1, HitData data2, SkeletonType type, Vector3 initdirection, AxisType axis, bool reverse) {

        // Both frames rotate the same base axis, so the result is the twist of that axis between
        // data1 and data2.
        Vector3 direction1 = getSkeletonDirection(data1, type, initdirection);
        Vector3 direction2 = getSkeletonDirection(data2, type, initdirection);


        float value;


        // An AxisType other than X or Y is handled as Z through the default label.
        switch (axis) {
            case AxisType.X:
                {
                    direction1.x = 0;
                    direction2.x = 0;
                    value = GetAngleXTwist(direction1, direction2);
                    break;
                }
            case AxisType.Y:
                {
                    direction1.y = 0;
                    direction2.y = 0;
                    value = GetAngleYTwist(direction1, direction2);
                    break;
                }
            case AxisType.Z:
            default:
                {
                    direction1.z = 0;
                    direction2.z = 0;
                    value = GetAngleZTwist(direction1, direction2);
                    break;
                }
        }

        // reverse negates the signed angle, e.g. +30 becomes -30.
        if (reverse) {
            return -value;
        } else {
            return value;
        }

    }

    /// <summary>
    /// 判断传感器方向与应该在传感器方向之间
    /// </summary>
    /// <param name="data1"></param>
    /// <param name="data2"></param>
    /// <param name="type">传感器类型</param>
    /// <param name="axis">方向轴类型</param>
    /// <param name="direction">方向</param>
    /// <param name="reverse">是否反转</param>
    /// <param name="threshold">门槛</param>
    /// <returns>
    ///		返回true 方向匹配
    ///		返回false 方向不匹配
    /// </returns>
    public static bool IsSkeletonMatchDirection(HitData data1, HitData data2, SkeletonType type, Vector3 initVect, AxisType axis, Vector3 direction, bool reverse, float threshold) {

        // angle1 and angle2 are the signed turns from each frame's direction to the target
        // direction. Vector3 is a struct, so zeroing direction's components below changes only
        // this method's copy.
        float angle1, angle2;
        Vector3 direction1 = getSkeletonDirection(data1, type, initVect);
        Vector3 direction2 = getSkeletonDirection(data2, type, initVect);
        switch (axis) {
            case AxisType.X:
                {
                    direction1.x = 0;
                    direction2.x = 0;
                    direction.x = 0;
                    angle1 = GetAngleXTwist(direction1, direction);
                    angle2 = GetAngleXTwist(direction2, direction);
                    break;
                }
            case AxisType.Y:
                {
                    direction1.y = 0;
                    direction2.y = 0;
                    direction.y = 0;
                    angle1 = GetAngleYTwist(direction1, direction);
                    angle2 = GetAngleYTwist(direction2, direction);
                    break;
                }
            case AxisType.Z:
            default:
                {
                    direction1.z = 0;
                    direction2.z = 0;
                    direction.z = 0;
                    angle1 = GetAngleZTwist(direction1, direction);
                    angle2 = GetAngleZTwist(direction2, direction);
                    break;
                }
        }
        if (reverse) {
            angle1 = -angle1;
            angle2 = -angle2;
        }
        // Frame 1 already lying within threshold of the target counts as a match whatever frame 2
        // shows.
        if (Mathf.Abs(angle1) < threshold) {
            return true;
        }


        // Otherwise a match needs the sign to go from non-negative to non-positive, meaning the
        // target lay ahead at frame 1 and at or behind at frame 2. Example: threshold 10, angle1
        // +20, angle2 -5 gives true, while angle1 +20, angle2 +5 gives false. Only the signs are
        // tested, so a change from +170 to -170 also returns true.
        if (angle1 >= 0 && angle2 <= 0) {
            return true;
        }
        return false;
    }


    /// <summary>
    ///	判断控制器在direction方向之后变化
    /// </summary>
    /// <returns><c>true</c>, if skeleton after direction was ised, <c>false</c> otherwise.</returns>
    /// <param name="data">Data.</param>
    /// <param name="type">Type.</param>
    /// <param name="axis">Axis.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="reverse">If set to <c>true</c> reverse.</param>
    public static bool IsSkeletonAfterDirection(HitData data, SkeletonType type, Vector3 initVect, AxisType axis, Vector3 direction, bool reverse) {
        // True when the signed turn from the current direction to the target is zero or negative
        // after the optional reverse: -15 or 0 gives true and +15 gives false. An exactly opposite
        // direction yields -180 and also gives true.
        float angle;
        Vector3 directionC = getSkeletonDirection(data, type, initVect);
        switch (axis) {
            case AxisType.X:
                {
                    directionC.x = 0;
                    direction.x = 0;
                    angle = GetAngleXTwist(directionC, direction);
                    break;
                }
            case AxisType.Y:
                {

                    directionC.y = 0;
                    direction.y = 0;
                    angle = GetAngleYTwist(directionC, direction);
                    break;
                }
            case AxisType.Z:
            default:
                {

                    directionC.z = 0;
                    direction.z = 0;
                    angle = GetAngleZTwist(directionC, direction);
                    break;
                }
        }
        if (reverse) {
            angle = -angle;
        }
        if (angle <= 0) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 判断传感器方向与应该在传感器方向之间
    /// </summary>
    /// <returns><c>true</c>, if skeleton match direction was ised, <c>false</c> otherwise.</returns>
    /// <param name="data1">起始数据信息</param>
    /// <param name="data2">终点测试数据信息</param>
    /// <param name="type">传感器类型</param>
    /// <param name="axis">方向轴类型</param>
    /// <param name="direction">方向</param>
    public static bool IsSkeletonCloserDirection(HitData data1, HitData data2, SkeletonType type, Vector3 initVect, AxisType axis, Vector3 direction) {
        // Compares unsigned distances to the target: true when frame 1 is as close as frame 2 or
        // closer, so equal angles return true, unlike the strict Closer...Data methods. Sign and
        // reverse play no part here.
        float angle1, angle2;
        Vector3 direction1 = getSkeletonDirection(data1, type, initVect);
        Vector3 direction2 = getSkeletonDirection(data2, type, initVect);

        switch (axis) {
            case AxisType.X:
                {
                    direction1.x = 0;
                    direction2.x = 0;
                    direction.x = 0;
                    angle1 = GetAngleXTwist(direction1, direction);
                    angle2 = GetAngleXTwist(direction2, direction);
                    break;
                }
            case AxisType.Y:
                {
                    direction1.y = 0;
                    direction2.y = 0;
                    direction.y = 0;
                    angle1 = GetAngleYTwist(direction1, direction);
                    angle2 = GetAngleYTwist(direction2, direction);
                    break;
                }
            case AxisType.Z:
            default:
                {
                    direction1.z = 0;
                    direction2.z = 0;
                    direction.z = 0;
                    angle1 = GetAngleZTwist(direction1, direction);
                    angle2 = GetAngleZTwist(direction2, direction);
                    break;
                }
        }
        if (Mathf.Abs(angle1) <= Mathf.Abs(angle2)) {
            return true;
        }
        return false;
    }
}
