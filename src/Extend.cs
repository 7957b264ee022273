/*
 * Extension methods that parse strings into vectors, numbers, booleans and colours, format vectors
 * and seconds, and compute values from recorded HitData samples and Unity transforms.
 * ToStrings(Vector3) writes the "x,y,z" form that ToVector3 reads back. The HitData helpers
 * extract parallel arrays of times or per-skeleton values, which GetAVG, GetMaxValue, GetMaxHeight
 * and the angle helpers then reduce.
 */
using UnityEngine;
using System;
using zalroVex.Data;
using System.Collections.Generic;

/// <summary>
/// Extend
/// 这里面控制扩展方法，为之快速处理一些东西
/// </summary>

public static class Extend
{
    /// <summary>
    /// Comma separator shared by ToVector3, ToVector2 and ToIntList; ToStrings(string) builds its
    /// own array.
    /// </summary>
    private static char[] split = new char[] { ',' };

    public static Vector3 ToVector3(this string info)
    {
        // Only the first "(" and the first ")" are removed, so both "(1,2,3)" and "1,2,3" parse to
        // the same vector.
        if (info.Contains("("))
        {
            int index = info.IndexOf("(");
            info = info.Remove(index, 1);
            index = info.IndexOf(")");
            info = info.Remove(index, 1);
        }
        string[] strTemp = info.Split(split, StringSplitOptions.RemoveEmptyEntries);
        // An input that is empty or holds only commas yields Vector3.zero instead of being parsed.
        if (strTemp.Length < 1)
        {
            return new Vector3(0, 0, 0);
        }
        else
        {
            Vector3 v = new Vector3(float.Parse(strTemp[0]), float.Parse(strTemp[1]), float.Parse(strTemp[2]));
            return v;
        }
    }



    #region 扩展的向量方法

    public static string ToStrings(this Vector3 info)
    {
        // Produces the comma form ToVector3 accepts, e.g. (1, 2.5, 3) becomes "1,2.5,3".
        return info.x.ToString() + "," + info.y + "," + info.z;
    }

    public static float[] GetTims(this List<HitData> data)
    {
        float[] times = new float[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            times[i] = data[i].time;
        }
        return times;
    }
    /// <summary>
    /// min and max are inclusive list indices, e.g. min 2 and max 4 give a 3-element array holding
    /// the times of items 2, 3 and 4.
    /// </summary>
    public static float[] GetTims(this List<HitData> data, int min, int max)
    {
        int length = max - min + 1;
        float[] times = new float[length];
        for (int i = 0; i < length; i++)
        {
            times[i] = data[i + min].time;
        }
        return times;
    }
    public static Vector3[] GetSkeletonPos(this List<HitData> data, SkeletonType type)
    {
        Vector3[] posArr = new Vector3[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            // SkeletonType's integer value is used as the index into each sample's skeletonsData,
            // so the enum order must match that array's layout.
            posArr[i] = data[i].skeletonsData[(int)type].position;
        }
        return posArr;
    }
    public static Vector3[] GetSkeletonRot(this List<HitData> data, SkeletonType type)
    {
        Vector3[] posArr = new Vector3[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            posArr[i] = data[i].skeletonsData[(int)type].rotation;
        }
        return posArr;
    }
    public static float[] GetSkeletonSpeed(this List<HitData> data, SkeletonType type)
    {
        float[] posArr = new float[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            posArr[i] = data[i].skeletonsData[(int)type].speed.magnitude;
        }
        return posArr;
    }
    public static float GetAVG(this float[] value)
    {
        float sum = 0;
        for (int i = 0; i < value.Length; i++)
        {
            sum += value[i];
        }
        // An empty array gives 0f/0, which is NaN.
        return sum / value.Length;
    }
    /// <summary>
    /// virtualObj is used as a scratch transform: each rotation is written into it before direction
    /// is transformed, so it is left holding the last rotation.
    /// </summary>
    public static Vector3[] GetDirection(this Vector3[] Rot, Transform virtualObj, Vector3 direction)
    {
        Vector3[] Direction = new Vector3[Rot.Length];
        for (int i = 0; i < Direction.Length; i++)
        {
            virtualObj.eulerAngles = Rot[i];
            Direction[i] = virtualObj.TransformDirection(direction);
        }
        return Direction;
    }
    public static float GetVector3AxisValue(this Vector3 value, AxisType type)
    {
        switch (type)
        {
            case AxisType.X:
                return value.x;
            case AxisType.Y:
                return value.y;
            case AxisType.Z:
                return value.z;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Scans positions index through index+7 and returns the first whose height is at least the
    /// starting height and above both of the next two. It reads up to index+9 and returns 0 when no
    /// peak is found.
    /// </summary>
    public static int GetMaxHeight(this Vector3[] value, int index)
    {
        float max = value[index].y;
        for (int i = index; i < index + 8; i++)
        {
            if (value[i].y > max || value[i].y == max)
            {
                if (value[i + 1].y < value[i].y && value[i + 2].y < value[i].y)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    public static string ToDirection(this Vector3 _this, Vector3 target)
    {
        // Equal x values fall to "left".
        if (_this.x - target.x > 0)
            return "right";
        else
            return "left";
    }

    public static Vector2 ToVector2(this string info)
    {
        string[] strTemp = info.Split(split, StringSplitOptions.RemoveEmptyEntries);
        if (strTemp.Length < 1)
        {
            return new Vector2(0, 0);
        }
        else
        {
            Vector2 v = new Vector2(float.Parse(strTemp[0]), float.Parse(strTemp[1]));
            return v;
        }
    }


    #endregion

    #region 转换值类型
    public static float ToFloat(this string info)
    {
        float value = 0;
        float.TryParse(info, out value);
        return value;
    }
    public static double ToDouble(this string info)
    {
        double value = 0;
        double.TryParse(info, out value);
        return value;
    }

    /// <summary>
    /// Returns the point dis units short of target, on the line from this transform, in local
    /// space; with dis 0 it is target.localPosition itself.
    /// </summary>
    public static Vector3 GetTargetPos(this Transform transform, Transform target, float dis)
    {
        Vector3 targetDir = target.localPosition - transform.localPosition;
        targetDir.Normalize();
        return target.localPosition - targetDir * dis;
    }
    public static float ToTargetAngle(this Vector3 current, Vector3 target, Vector3 direction, Vector3 plusDir)
    {
        Vector3 toTarget = (target - current).normalized;
        float angle = Vector3.Angle(toTarget, direction);
        // plusDir is only tested against zero: any non-zero value turns on the sign, taken from
        // the y of the cross product so that a cross y of 0 or less gives a negative angle.
        if (plusDir != Vector3.zero)
        {
            float cross = Vector3.Cross(toTarget, direction).y;
            angle = cross > 0 ? angle : -angle;
        }
        return angle;
    }
    public static float ToDiretionAngle(this Vector3 rot, Vector3 direction, Vector3 toTarget)
    {
        // The Euler rotation turns the reference direction into the current facing before the
        // signed angle to toTarget is measured.
        Vector3 current = Quaternion.Euler(rot) * direction;
        float angle = Vector3.Angle(current, toTarget);
        float cross = Vector3.Cross(current, toTarget).y;
        angle = cross > 0 ? angle : -angle;
        return angle;
    }
    public static float ToDiretionAngleNo0(this Vector3 rot, Vector3 direction, Vector3 toTarget)
    {
        Vector3 current = Quaternion.Euler(rot) * direction;
        float angle = Vector3.Angle(current, toTarget);
        return angle;
    }
    public static Vector3 GetTargetPos(this Transform transform, Transform target)
    {
        return GetTargetPos(transform, target, 0);
    }
    public static Vector2 WorldToScenePoint(this Vector3 pos, Camera camera, float offsize)
    {
        Vector3 temp = camera.WorldToScreenPoint(pos);
        // A negative z means the point is behind the camera, so zero is returned.
        if (temp.z < 0)
        {
            return Vector2.zero;
        }

        // Flips y to a top-left origin, e.g. screen height 1080, screen point (500, 300) and
        // offsize 20 give (480, 770).
        return new Vector2(temp.x - offsize, Screen.height - temp.y - 10);
    }

    public static string OnlyEnglishString(this string value)
    {
        char[] arry = value.ToCharArray();
        string back = string.Empty;
        for (int i = 0; i < arry.Length; i++)
        {
            // Characters above 127 become '\0' rather than being dropped, so the result keeps the
            // input's length, e.g. "aé" gives "a\0".
            if (arry[i] > 127)
                arry[i] = '\0';
            back += arry[i];
        }
        return back;
    }

    public static Vector2 WorldToScenePoint(this Vector3 pos, Camera camera)
    {
        Vector3 temp = camera.WorldToScreenPoint(pos);
        if (temp.z < 0)
        {
            return Vector2.zero;
        }

        return new Vector2(temp.x - 10, Screen.height - temp.y - 10);
    }



    public static string ToTime(this string info)
    {
        // The cast applies to the parsed float before the division, so "125.7" gives min 2 and sec
        // 5, formatted "02:05".
        int min = (int)float.Parse(info) / 60;
        int sec = (int)float.Parse(info) - min * 60;
        return min.ToString("D2") + ":" + sec.ToString("D2");
    }
    public static int ToInt(this string info)
    {
        // Only the empty string returns -1; text that fails to parse returns 0, because TryParse
        // sets value to 0 on failure.
        if (info == string.Empty) { return -1; }
        int value = -1;
        int.TryParse(info, out value);
        return value;
    }
    public static bool ToBool(this string info)
    {
        // Only "1", "true" and "True" are true; any other text, such as "TRUE", is false.
        switch (info)
        {
            case "1":
                return true;
            case "true":
                return true;
            case "True":
                return true;

            default:
                return false;
        }
    }

    public static string[] ToStrings(this string info, char[] _split)
    {
        string[] infos = info.Split(_split, StringSplitOptions.RemoveEmptyEntries);
        return infos;
    }
    public static string[] ToStrings(this string info)
    {
        string[] infos = info.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        return infos;
    }
    /// <summary>
    /// Reads the first six characters as RRGGBB hex pairs scaled to 0–1 with alpha fixed at 1, e.g.
    /// "FF8000" gives (1, 0.502, 0, 1).
    /// </summary>
    public static Color ToColor(this string info)
    {
        //R
        float r = int.Parse(info.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255.0f;
        //G
        float g = int.Parse(info.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255.0f;
        //B
        float b = int.Parse(info.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255.0f;

        Color c = new Color(r, g, b, 1.0f);
        return c;

    }
    public static int[] ToIntList(this string info)
    {
        // Empty entries are skipped, and int.Parse throws on any non-integer entry.
        string[] ss = info.Split(split, StringSplitOptions.RemoveEmptyEntries);
        int[] iss = new int[ss.Length];
        for (int i = 0; i < ss.Length; i++)
        {
            iss[i] = int.Parse(ss[i].ToString());
        }
        return iss;
    }

    public static float GetMaxValue(this float[] values)
    {
        // Starts from 0, so an array with no positive value returns 0.
        float max = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > max)
                max = values[i];
        }
        return max;
    }
    public static int GetMaxValueIndex(this float[] values)
    {
        float max = 0;
        int maxIndex = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > max)
            {
                max = values[i];
                maxIndex = i;
            }
        }
        return maxIndex;
    }
    /// <summary>
    /// Returns the index of the value closest to zero. If no absolute value is below 1000,
    /// including for an empty array, it returns 1000.
    /// </summary>
    public static int GetMixValueIndex(this float[] values)
    {
        float max = 1000f;
        int maxIndex = 1000;
        for (int i = 0; i < values.Length; i++)
        {
            if (Mathf.Abs(values[i]) < max)
            {
                max = Mathf.Abs(values[i]);
                maxIndex = i;
            }
        }
        return maxIndex;
    }
    public static float GetMinValue(this float[] values)
    {
        // Starts from 0, so an array with no negative value returns 0.
        float min = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] < min)
                min = values[i];
        }
        return min;
    }
    #endregion

}
