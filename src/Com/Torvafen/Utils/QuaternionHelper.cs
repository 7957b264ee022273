using System;
using UnityEngine;

namespace Com.Torvafen.Utils
{
    /// <summary>
    /// Euler angles in Unity's order (z, then x, then y), each in -180..180 degrees.
    /// </summary>
    public static class QuaternionHelper
    {
        public static Vector3 Quaternion2Euler(Quaternion q)
        {
            float len = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (len < 1e-9f)
            {
                return Vector3.zero;
            }
            double x = q.x / len, y = q.y / len, z = q.z / len, w = q.w / len;

            // Rotation matrix of y * x * z: m12 = -sin(ex), m02 / m22 give ey, m10 / m11 give ez.
            double sinX = 2.0 * (w * x - y * z);
            double ex, ey, ez;
            if (Math.Abs(sinX) >= 0.9999999)
            {
                ex = Math.Sign(sinX) * Math.PI / 2;
                ey = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
                ez = 0;
            }
            else
            {
                ex = Math.Asin(sinX);
                ey = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
                ez = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
            }
            const double toDeg = 180.0 / Math.PI;
            return new Vector3((float)(ex * toDeg), (float)(ey * toDeg), (float)(ez * toDeg));
        }

        /// <summary>
        /// Rotation of a child given as local Euler angles under a parent given as Euler angles:
        /// parent * local.
        /// </summary>
        public static Quaternion Cross(Vector3 localEuler, Vector3 parentEuler)
        {
            return Quaternion.Euler(parentEuler) * Quaternion.Euler(localEuler);
        }
    }
}
