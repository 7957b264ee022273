namespace Com.Torvafen.Utils
{
    /// <summary>
    /// Decay from 1 at 0 to 0 at length: ((length - i) / length) ^ curvature, so curvature 1 is a
    /// straight fall and larger values fall off faster.
    /// </summary>
    public class DampingEquation
    {
        private readonly int length;
        private readonly float curvature;

        public DampingEquation(int length, float curvature)
        {
            this.length = length;
            this.curvature = curvature;
        }

        public float GetValue(int i)
        {
            if (length <= 0) return 0;
            float t = (float)(length - i) / length;
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            return (float)System.Math.Pow(t, curvature);
        }
    }
}
