namespace Com.Torvafen.Utils
{
    /// <summary>
    /// Straight line a*x + b*y + c = 0 through (x1, y1) and (x2, y2).
    /// </summary>
    public class LinearEquation
    {
        private readonly float x1, y1;
        private readonly float a, b, c;

        public LinearEquation(float x1, float y1, float x2, float y2)
        {
            this.x1 = x1;
            this.y1 = y1;
            a = y2 - y1;
            b = x1 - x2;
            c = x2 * y1 - x1 * y2;
        }

        /// <summary>
        /// Squared perpendicular distance from (x, y) to the line; to the single point when both
        /// points coincide.
        /// </summary>
        public float sqrDistance(float x, float y)
        {
            float norm = a * a + b * b;
            if (norm == 0)
            {
                return (x - x1) * (x - x1) + (y - y1) * (y - y1);
            }
            float d = a * x + b * y + c;
            return d * d / norm;
        }
    }
}
