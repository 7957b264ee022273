/*
 * Intersects two 2D segments by turning each into slope-intercept form, or using the fixed x of a
 * vertical one, and solving for the crossing point. It returns Vector2.zero for parallel vertical
 * or horizontal pairs. The ref flag is only ever set to true, when the point lies within both
 * segments' bounding boxes, so callers must start it at false.
 */
using UnityEngine;
/*
 * 线段交点算法
 */
public class BodyLineUtils
{
    public BodyLineUtils()
    {
    }
    /****
    * 线段AB和线段CD求交点
    ***/
    public static Vector2 GetIntersection(Vector2 lineAStart, Vector2 lineAEnd, Vector2 lineBStart, Vector2 lineBEnd, ref bool _IsInsideLine)
    {
        float ax = lineAStart.x;
        float ay = lineAStart.y;
        float bx = lineAEnd.x;
        float by = lineAEnd.y;
        float cx = lineBStart.x;
        float cy = lineBStart.y;
        float dx = lineBEnd.x;
        float dy = lineBEnd.y;
        //软件目前的情况，AB，CD线段可能是垂直的线，当垂直的时候，此时delt（斜率为0）无法求
        if (ax == bx && cx == dx && ax == cx)
        {
            return Vector2.zero;
        }
        if (ay == by && cy == dy && ay == cy)
        {
            return Vector2.zero;
        }
        if (ax == bx && cx == dx)
        {
            return Vector2.zero;
        }
        if (ay == by && cy == dy)
        {
            return Vector2.zero;
        }

        float xx, yy;
        // When AB is vertical, x is fixed at ax and y comes from CD's line; e.g. AB (1,0)-(1,4)
        // with CD (0,0)-(2,2) gives slope 1, intercept 0, point (1,1), inside both segments.
        if (ax == bx)
        {
            float k_AB = (dy - cy) / (dx - cx);
            float b_AB = -k_AB * cx + cy;
            xx = ax;
            yy = b_AB + k_AB * ax;
        }
        else if (cx == dx)
        {
            float k_AB = (by - ay) / (bx - ax);
            float b_AB = -k_AB * ax + ay;
            xx = cx;
            yy = b_AB + k_AB * cx;
        }
        else
        {

            //实验后发现，对于地面上的点，只要一个点去求线求出的交点即可
            //判断线段求出的焦点，是否在线段中，在的话说明交上了，有就继续，没有就可以直接退出去

            float k_AB = (by - ay) / (bx - ax);
            float b_AB = -k_AB * ax + ay;
            //注意，这里是可能没有交点，但是算出来的点是有的，如果不判断直接算，结果会有问题

            //      y1 = a1 * x  + b1
            //      y2 = a2 * x  + b2
            //      x = (b1 -b2 )/(a2 - a1)
            float k_CD = (dy - cy) / (dx - cx);
            float b_CD = -k_CD * cx + cy;
            // Parallel sloped segments make k_CD - k_AB zero, so xx becomes infinite or NaN and
            // IsInsideLine rejects it.
            xx = (b_AB - b_CD) / (k_CD - k_AB);
            yy = b_CD + k_CD * xx;

        }
        if (IsInsideLine(lineAStart, lineAEnd, xx, yy))
        {
            if (IsInsideLine(lineBStart, lineBEnd, xx, yy))
            {
                _IsInsideLine = true;
            }
        }
        return new Vector2(xx, yy);
    }
    private static bool IsInsideLine(Vector3 start, Vector3 end, float x, float y)
    {
        // Inclusive bounding-box test in either direction of the segment, using exact float
        // comparisons.
        return ((x >= start.x && x <= end.x) || (x >= end.x && x <= start.x)) && ((y >= start.y && y <= end.y) || (y >= end.y && y <= start.y));
    }

}
