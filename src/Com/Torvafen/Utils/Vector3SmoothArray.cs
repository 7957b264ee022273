using System.Collections.Generic;
using UnityEngine;

namespace Com.Torvafen.Utils
{
    /// <summary>
    /// Appended vectors with a median filter: Medium(i) is the vector median (the sample with the
    /// least summed distance to the others) of a window of up to 5 samples centred on i, shrinking
    /// evenly near the ends. It is always one of the samples, so unit vectors stay unit vectors.
    /// </summary>
    public class Vector3SmoothArray
    {
        private const int HALF_WINDOW = 2;

        private readonly List<Vector3> values = new List<Vector3>();

        public void append(Vector3 value)
        {
            values.Add(value);
        }

        public Vector3 Medium(int index)
        {
            int n = values.Count;
            if (n == 0) return Vector3.zero;
            if (index < 0) index = 0;
            if (index >= n) index = n - 1;
            int h = Mathf.Min(HALF_WINDOW, Mathf.Min(index, n - 1 - index));

            // Candidates are tried from the centre outward, so on a tie the nearest one wins.
            Vector3 best = values[index];
            float bestSum = float.MaxValue;
            for (int d = 0; d <= 2 * h; d++)
            {
                int i = index + ((d & 1) == 1 ? -(d + 1) / 2 : d / 2);
                float sum = 0;
                for (int k = index - h; k <= index + h; k++)
                {
                    sum += (values[i] - values[k]).magnitude;
                }
                if (sum < bestSum)
                {
                    bestSum = sum;
                    best = values[i];
                }
            }
            return best;
        }
    }
}
