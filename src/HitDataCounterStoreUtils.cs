/*
 * Turns a series of per-frame values into per-frame rates of change, optionally after smoothing it
 * with a centered moving average; GetSmoothCurveArray screens out null or empty input and leaves
 * the averaging to CalcSmoothCurve.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitDataCounterStoreUtils
{
    public static float[] GetAngleSpeedValus(float[] ori_values, int frameRate, bool isOpenSmooth, bool reverse = false)
    {
        if (isOpenSmooth)
        {
            // The radius is fixed at 10, so 21 samples are averaged for each point.
            ori_values = GetSmoothCurveArray(ori_values, 10);
        }
        float[] frame_speeds = new float[ori_values.Length];
        // Element 0 has no earlier sample, so it stays 0, and the input needs at least one sample.
        frame_speeds[0] = 0;
        int sign = (reverse) ? -1 : 1;
        for (int i = 1; i < ori_values.Length; i++)
        {
            // Difference times frame rate gives change per second: values 0, 1, 3 at 60 give 0,
            // 60, 120, and reverse negates them.
            frame_speeds[i] = sign * (ori_values[i] - ori_values[i - 1]) * (float)frameRate;
        }
        return frame_speeds;
    }

    public static float[] GetSmoothCurveArray(float[] axis_values, int _smooth_ratio)
    {
        float[] result_smooth_angle_values = null;
        if (axis_values == null || axis_values.Length <= 0)
        {
            return result_smooth_angle_values;
        }
        result_smooth_angle_values = CalcSmoothCurve(axis_values, _smooth_ratio);
        return result_smooth_angle_values;
    }

    private static float[] CalcSmoothCurve(float[] axis_values, int _smooth_ratio)
    {
        int array_size = axis_values.Length;
        float[] result_smooth_angle_values = new float[array_size];

        for (int i = 0; i < axis_values.Length; i++)
        {
            // Samples without a full window are copied unchanged: with radius 1, input 1, 2, 6
            // gives 1, 3, 6.
            if (i - _smooth_ratio < 0 || i + _smooth_ratio >= array_size)
            {
                result_smooth_angle_values[i] = axis_values[i];
                continue;
            }
            int start_index = i - _smooth_ratio;
            int end_index = i + _smooth_ratio;
            int ori_average_element = end_index - start_index + 1;

            float sum_value = 0;
            for (int j = start_index; j <= end_index; j++)
            {
                sum_value += axis_values[j];
            }
            result_smooth_angle_values[i] = sum_value / ori_average_element;
        }
        return result_smooth_angle_values;
    }
}
