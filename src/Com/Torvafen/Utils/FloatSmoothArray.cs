namespace Com.Torvafen.Utils
{
    /// <summary>
    /// Centred moving average over up to 5 samples. Near the ends the window shrinks evenly on
    /// both sides, so constant and straight-line curves come back unchanged.
    /// </summary>
    public static class FloatSmoothArray
    {
        private const int HALF_WINDOW = 2;

        public static float[] SmoothFloatArray(float[] values)
        {
            if (values == null) return null;
            int n = values.Length;
            float[] result = new float[n];
            for (int i = 0; i < n; i++)
            {
                int h = System.Math.Min(HALF_WINDOW, System.Math.Min(i, n - 1 - i));
                float sum = 0;
                for (int k = i - h; k <= i + h; k++)
                {
                    sum += values[k];
                }
                result[i] = sum / (2 * h + 1);
            }
            return result;
        }
    }
}
