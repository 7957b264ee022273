/*
 * Geometry and frame-rate helpers for swing recordings. GetPoint places a point at given distances
 * from two anchors in the plane of three points. Sampling thins a frame list, while Interpolation
 * and Interpolation2 densify it by inserting linearly blended frames whose rotations are blended
 * as quaternions. All three frame methods read the source rate from
 * Base.It.ConfigData.samplingRate, replace hitData on the SwingClubData they receive and return
 * that same object.
 */
using Client.Utils;
using System.Collections.Generic;
using UnityEngine;
using zalroVex.Data;
using zalroVex.UI.Pad;
using Com.Torvafen.Utils;

public class SwingCalculate
{
    /// <summary>
    /// Finds a point in the plane of p1, p2 and p3 that lies s1 from p1 and s2 from p3, on the same
    /// side of line p1-p3 as p2. If the three points are collinear, p2 is returned unchanged.
    /// </summary>
    public static Vector3 GetPoint(Vector3 p1, Vector3 p2, Vector3 p3, float s1, float s2)
    {
        Vector3 pt = Vector3.zero;
        Vector3 p1p2 = p2 - p1;
        Vector3 p1p3 = p3 - p1;
        Vector3 cross = Vector3.Cross(p1p2, p1p3);
        if (cross == Vector3.zero)
        {
            return p2;
        }
        cross = cross.normalized;
        float dis = p1p3.magnitude;
        Vector3 dirp = p1p3.normalized;
        //如果两个圆没有交点或者交与一点
        if (s1 + s2 <= dis || Mathf.Abs(s1 - s2) >= dis)
        {
            // When the circles miss or touch, the point falls on segment p1-p3, split in the ratio
            // s1:s2. Example: p1 (0,0,0), p3 (10,0,0), s1 3 and s2 2 give factor 0.6 and the point
            // (6,0,0).
            float factor = s1 / (s1 + s2);
            pt = factor * p1p3 + p1;
        }
        else
        {
            // Heron's formula on the triangle with sides s1, s2 and dis gives its area. From that,
            // a is the height over base dis, and a1 and a2 are the distances from p1 and p3 to the
            // foot of that height.
            float p = (s1 + s2 + dis) / 2;
            float squard_s = Mathf.Sqrt(p * (p - s1) * (p - s2) * (p - dis));
            float a = 2 * squard_s / dis;
            float a1 = Mathf.Sqrt(s1 * s1 - a * a);
            float a2 = Mathf.Sqrt(s2 * s2 - a * a);
            float scale;
            //如果两种球线心(p + p1)在p1,p2,p3同一侧
            if (Mathf.Abs(dis - a1 - a2) <= 0.01f)
            {
                scale = a1 / a2;
            }
            else
            {
                scale = -a1 / a2;
            }
            // pp is the foot of the height. Scale a1/a2 divides p1-p3 internally, and scale -a1/a2
            // divides it externally when the foot lies outside the segment; the 0.01 tolerance
            // decides which case applies.
            Vector3 pp = new Vector3((p1.x + scale * p3.x) / (1 + scale),
                (p1.y + scale * p3.y) / (1 + scale),
                (p1.z + scale * p3.z) / (1 + scale));
            // p1p3 crossed with (p1p2 cross p1p3) is the part of p1p2 perpendicular to p1p3, so
            // the offset points toward p2's side. Example: p1 at the origin, p2 (0,1,0), p3
            // (5,0,0), s1 3, s2 4 give a 2.4, a1 1.8, a2 3.2, pp (1.8,0,0) and the result
            // (1.8,2.4,0).
            Vector3 dir1 = Vector3.Cross(p1p3, cross);
            dir1 = dir1.normalized;
            pt = pp + dir1 * a;
        }
        return pt;
    }
    /// <summary>
    /// csv 数据抽帧
    /// </summary>
    /// <param name="swingClubData"></param>
    /// <param name="targetFrameRate"></param>
    /// <returns></returns>
    public static SwingClubData Sampling(SwingClubData swingClubData, int targetFrameRate = 480)
    {
        List<HitData> arrayList = new List<HitData>();
        int step = 0;
        // Integer division; the larger of the two ratios is used, so a sampling rate above the target keeps every (rate / target)-th frame.
        int skipFactor = Mathf.Max(targetFrameRate / Base.It.ConfigData.samplingRate, Base.It.ConfigData.samplingRate / targetFrameRate);
        // Keeps indices 0, skipFactor, 2*skipFactor and so on. A rate of 960 with target 480 gives
        // skipFactor 2 and keeps frames 0, 2, 4; a rate of 240 with target 480 also gives 2.
        for (int i = 0; i < swingClubData.hitData.Count; i++)
        {
            if (i == step)
            {
                arrayList.Add(swingClubData.hitData[i]);
                step += skipFactor;
            }
        }
        swingClubData.hitData = arrayList;
        return swingClubData;
    }

    public static SwingClubData Interpolation(SwingClubData swingClubData, int targetFrameRate = 480)
    {
        //原始采样频率大于目标频率 则不做插值
        if (Base.It.ConfigData.samplingRate >= targetFrameRate || swingClubData.hitData.Count < 2)
        {
            return swingClubData;
        }

        // Integer ratio of target rate to source rate: 480 / 240 = 2 inserts interval - 1 = 1
        // frame between each pair, so n frames become (n - 1) * 2 + 1.
        int interval = targetFrameRate / Base.It.ConfigData.samplingRate;

        List<HitData> list = new List<HitData>(swingClubData.hitData.Count * interval);

        for (int i = 0; i < swingClubData.hitData.Count; i++)
        {
            list.Add(swingClubData.hitData[i]);
            if (i == swingClubData.hitData.Count - 1) continue;
            for (int j = 0; j < interval - 1; j++)
            {
                HitData newData = new HitData();

                for (int k = 0; k < swingClubData.hitData[i].skeletonsData.Length; k++)
                {
                    SkeletonData skeletonData = new SkeletonData();
                    // list[i * interval + j] is the frame added just before (the original at j 0,
                    // then each inserted frame), so each field advances by one equal step of (next
                    // - current) / interval per inserted frame.
                    skeletonData.position = list[i * interval + j].skeletonsData[k].position + (swingClubData.hitData[i + 1].skeletonsData[k].position - swingClubData.hitData[i].skeletonsData[k].position) / interval;
                    skeletonData.speed = list[i * interval + j].skeletonsData[k].speed + (swingClubData.hitData[i + 1].skeletonsData[k].speed - swingClubData.hitData[i].skeletonsData[k].speed) / interval;
                    skeletonData.accSpeed = list[i * interval + j].skeletonsData[k].accSpeed + (swingClubData.hitData[i + 1].skeletonsData[k].accSpeed - swingClubData.hitData[i].skeletonsData[k].accSpeed) / interval;
                    skeletonData.angleSpeed = list[i * interval + j].skeletonsData[k].angleSpeed + (swingClubData.hitData[i + 1].skeletonsData[k].angleSpeed - swingClubData.hitData[i].skeletonsData[k].angleSpeed) / interval;
                    skeletonData.type = swingClubData.hitData[i].skeletonsData[k].type;
                    // Rotation is blended as quaternions at fraction (j + 1) / interval rather
                    // than by stepping Euler angles, then converted back with QuaternionHelper.
                    skeletonData.rotation = QuaternionHelper.Quaternion2Euler(Quaternion.Lerp(Quaternion.Euler(swingClubData.hitData[i].skeletonsData[k].rotation), Quaternion.Euler(swingClubData.hitData[i + 1].skeletonsData[k].rotation), (j + 1) / ((float)interval)));
                    // This writes into newData.skeletonsData, so HitData's constructor must supply
                    // an array with at least as many slots as the source frame.
                    newData.skeletonsData[k] = skeletonData;
                }
                newData.massCenter = swingClubData.hitData[i].massCenter + (j + 1) * (swingClubData.hitData[i + 1].massCenter - swingClubData.hitData[i].massCenter) / interval;
                list.Add(newData);
            }
        }
        swingClubData.hitData = list;
        return swingClubData;
    }


    public static SwingClubData Interpolation2(SwingClubData swingClubData, int targetFrameRate = 480)
    {
        //原始采样频率大于目标频率 则不做插值
        if (Base.It.ConfigData.samplingRate >= targetFrameRate || swingClubData.hitData.Count < 2)
        {
            return swingClubData;
        }

        int interval = targetFrameRate / Base.It.ConfigData.samplingRate;

        Debug.LogError(" interval:" + interval);

        List<HitData> list = new List<HitData>(swingClubData.hitData.Count * interval);

        for (int i = 0; i < swingClubData.hitData.Count; i++)
        {
            // The last frame opens no segment of its own.
            if (i == swingClubData.hitData.Count - 1) continue;
            for (int j = 0; j <= interval; j++)
            {
                 // Each segment from i to i + 1 emits fractions j / interval for j from 0 to
                 // interval, and j 0 is kept only for the first segment so shared endpoints appear
                 // once. With 3 frames and interval 2 that gives 3 + 2 = 5 frames.
                 if (i == 0 || j > 0) {

                    Debug.LogFormat("i+1:{0} i*interval:{1} i*interval + s:{2}", i+1, i*interval, i * interval +j);

                    HitData newData = new HitData();
                    for (int k = 0; k < swingClubData.hitData[i].skeletonsData.Length; k++) {
                        SkeletonData skeletonData = new SkeletonData();
                        SkeletonData start = swingClubData.hitData[i].skeletonsData[k], end = swingClubData.hitData[i + 1].skeletonsData[k];
                        skeletonData.position = InterpolationVector3(start.position,end.position,interval,j);
                        skeletonData.speed = InterpolationVector3(start.speed, end.speed, interval, j);
                        skeletonData.accSpeed = InterpolationVector3(start.accSpeed, end.accSpeed, interval, j);
                        skeletonData.angleSpeed = InterpolationVector3(start.angleSpeed, end.angleSpeed, interval, j);
                        skeletonData.type = swingClubData.hitData[i].skeletonsData[k].type;
                        skeletonData.rotation = InterpolationRotation(start.rotation,end.rotation,interval, j);
                        newData.skeletonsData[k] = skeletonData;
                    }
                    newData.massCenter = swingClubData.hitData[i].massCenter + j * (swingClubData.hitData[i + 1].massCenter - swingClubData.hitData[i].massCenter) / interval;
                    list.Add(newData);
                }
                
            }
        }
        swingClubData.hitData = list;
        return swingClubData;
    }


    /// <summary>
    /// Index 0 returns start and index count returns end. The division happens before the
    /// multiplication, so (0,0,0) to (4,0,0) with count 2 and index 1 gives (2,0,0).
    /// </summary>
    static Vector3 InterpolationVector3(Vector3 start , Vector3 end , int count, int index) {
        return start + (end - start) / count * index;
    }

    static Vector3 InterpolationAngleSpeed(Vector3 start , Vector3 end, int count , int index) {
        return Vector3.Slerp(start, end, index * 1.0f / count);
    }

    /// <summary>
    /// Slerp on the quaternion form means that angles 350 and 10 about one axis blend through 0
    /// rather than through 180.
    /// </summary>
    static Vector3 InterpolationRotation(Vector3 start, Vector3 end, int count, int index) {
        return QuaternionHelper.Quaternion2Euler(Quaternion.Slerp(Quaternion.Euler(start), Quaternion.Euler(end), index * 1.0f / count));
    }
}
