namespace Com.Torvafen.Utils
{
    /// <summary>
    /// y = a*x^2 + b*x + c through three points. Points sharing an x leave a line (or a constant)
    /// through the distinct ones.
    /// </summary>
    public class QuadraticEquation
    {
        private readonly float a, b, c;

        public QuadraticEquation(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            if (x1 != x2 && x1 != x3 && x2 != x3)
            {
                // Lagrange form expanded to coefficients.
                float d1 = y1 / ((x1 - x2) * (x1 - x3));
                float d2 = y2 / ((x2 - x1) * (x2 - x3));
                float d3 = y3 / ((x3 - x1) * (x3 - x2));
                a = d1 + d2 + d3;
                b = -(d1 * (x2 + x3) + d2 * (x1 + x3) + d3 * (x1 + x2));
                c = d1 * x2 * x3 + d2 * x1 * x3 + d3 * x1 * x2;
                return;
            }
            // Keep the first point of each distinct x.
            float px = x1, py = y1, qx, qy;
            if (x2 != x1) { qx = x2; qy = y2; }
            else if (x3 != x1) { qx = x3; qy = y3; }
            else
            {
                a = 0; b = 0; c = y1;
                return;
            }
            a = 0;
            b = (qy - py) / (qx - px);
            c = py - b * px;
        }

        public float GetYValue(float x)
        {
            return (a * x + b) * x + c;
        }
    }
}
