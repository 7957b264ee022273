using UnityEngine;

namespace Com.Torvafen.Utils
{
    /// <summary>
    /// Plane through (x, y, z) with the given normal.
    /// </summary>
    public class PlaneEquation
    {
        private readonly Vector3 point;
        private readonly Vector3 normal;

        public PlaneEquation(float x, float y, float z, Vector3 normal)
        {
            point = new Vector3(x, y, z);
            this.normal = normal.normalized;
        }

        /// <summary>
        /// Orthogonal projection of p onto the plane.
        /// </summary>
        public Vector3 Projection(Vector3 p)
        {
            return p - Vector3.Dot(p - point, normal) * normal;
        }
    }
}
