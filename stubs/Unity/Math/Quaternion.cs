// Stand-in for UnityEngine.Quaternion (Unity engine, not available here).
// Left-handed; Euler angles in degrees applied Z, then X, then Y (q = qY * qX * qZ).
using System;

namespace UnityEngine
{
    /// <summary>
    /// This stub defines no ==, !=, ToString, Equals or GetHashCode, so ToString returns only the
    /// type name and == between two rotations does not compile. Unity's Quaternion provides a
    /// dot-product-based == and overrides ToString, Equals and GetHashCode.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    case 3: return w;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    case 3: w = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion Inverse(Quaternion rotation) { return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w); }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon) return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public Quaternion normalized { get { return Normalize(this); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
            Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        /// <summary>
        /// This property is read-only in this stub. Unity's eulerAngles also has a setter that
        /// rebuilds the rotation from the given angles.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
        }

        // Inverse of Euler: with a = x/2, b = y/2, c = z/2 and q = qY * qX * qZ,
        // w + x = (cos a + sin a) cos(b - c), y - z = (cos a + sin a) sin(b - c),
        // w - x = (cos a - sin a) cos(b + c), y + z = (cos a - sin a) sin(b + c); x is kept in [-90, 90].
        // At x = +-90 only y -+ z is defined and z is taken as 0.
        static Vector3 ToEulerRad(Quaternion q)
        {
            double sx = (double)q.w + q.x, sy = (double)q.y - q.z, dx = (double)q.w - q.x, dy = (double)q.y + q.z;
            double p = Math.Sqrt(sx * sx + sy * sy), m = Math.Sqrt(dx * dx + dy * dy);
            double bMinusC = Math.Atan2(sy, sx), bPlusC = Math.Atan2(dy, dx);
            double ex = 2.0 * Math.Atan2(p, m) - Math.PI * 0.5, ey, ez;
            if (m <= 1e-7 * p)
            {
                ey = 2.0 * bMinusC;
                ez = 0.0;
            }
            else if (p <= 1e-7 * m)
            {
                ey = 2.0 * bPlusC;
                ez = 0.0;
            }
            else
            {
                ey = bPlusC + bMinusC;
                ez = bPlusC - bMinusC;
            }
            return MakePositiveRad(new Vector3((float)ex, (float)Wrap(ey), (float)Wrap(ez)));
        }

        static double Wrap(double angle)
        {
            while (angle > Math.PI) angle -= 2.0 * Math.PI;
            while (angle <= -Math.PI) angle += 2.0 * Math.PI;
            return angle;
        }

        static Vector3 MakePositiveRad(Vector3 e)
        {
            const float negativeFlip = -0.0001f;
            const float positiveFlip = Mathf.PI * 2f - 0.0001f;
            for (int i = 0; i < 3; i++)
            {
                if (e[i] < negativeFlip) e[i] += Mathf.PI * 2f;
                else if (e[i] > positiveFlip) e[i] -= Mathf.PI * 2f;
            }
            return e;
        }

        static Vector3 MakePositive(Vector3 e)
        {
            const float negativeFlip = -0.0001f * Mathf.Rad2Deg;
            const float positiveFlip = 360f + negativeFlip;
            for (int i = 0; i < 3; i++)
            {
                if (e[i] < negativeFlip) e[i] += 360f;
                else if (e[i] > positiveFlip) e[i] -= 360f;
            }
            return e;
        }

        // Rotation matrix (row, column) to quaternion (Shoemake), normalized.
        internal static Quaternion FromMatrix(float[,] m)
        {
            Quaternion q = new Quaternion();
            float trace = m[0, 0] + m[1, 1] + m[2, 2];
            if (trace > 0f)
            {
                float root = (float)Math.Sqrt(trace + 1f);
                q.w = 0.5f * root;
                root = 0.5f / root;
                q.x = (m[2, 1] - m[1, 2]) * root;
                q.y = (m[0, 2] - m[2, 0]) * root;
                q.z = (m[1, 0] - m[0, 1]) * root;
            }
            else
            {
                int i = 0;
                if (m[1, 1] > m[0, 0]) i = 1;
                if (m[2, 2] > m[i, i]) i = 2;
                int j = (i + 1) % 3, k = (j + 1) % 3;
                float root = (float)Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1f);
                q[i] = 0.5f * root;
                root = 0.5f / root;
                q.w = (m[k, j] - m[j, k]) * root;
                q[j] = (m[j, i] + m[i, j]) * root;
                q[k] = (m[k, i] + m[i, k]) * root;
            }
            return Normalize(q);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag <= 1e-6f) return identity;
            float half = angle * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin(half) / mag;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Rotation taking +Z to forward, +Y into the plane of forward and upwards.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float mag = forward.magnitude;
            if (mag < Vector3.kEpsilon)
            {
                Debug.Log("Look rotation viewing vector is zero");
                return identity;
            }
            Vector3 zAxis = forward / mag;
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            float xMag = xAxis.magnitude;
            if (xMag < Vector3.kEpsilon) return FromToRotationUnit(Vector3.forward, zAxis);
            xAxis /= xMag;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return FromMatrix(new float[,] { { xAxis.x, yAxis.x, zAxis.x }, { xAxis.y, yAxis.y, zAxis.y }, { xAxis.z, yAxis.z, zAxis.z } });
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            float fromMag = fromDirection.magnitude, toMag = toDirection.magnitude;
            if (fromMag < Vector3.kEpsilon || toMag < Vector3.kEpsilon) return identity;
            return FromToRotationUnit(fromDirection / fromMag, toDirection / toMag);
        }

        // Moller & Hughes, "Efficiently building a matrix to rotate one vector to another".
        static Quaternion FromToRotationUnit(Vector3 from, Vector3 to)
        {
            float[,] m = new float[3, 3];
            float e = Vector3.Dot(from, to);
            if (Math.Abs(e) > 1f - 1e-6f)
            {
                Vector3 a = new Vector3(Math.Abs(from.x), Math.Abs(from.y), Math.Abs(from.z));
                Vector3 p;
                if (a.x < a.y) p = a.x < a.z ? Vector3.right : Vector3.forward;
                else p = a.y < a.z ? Vector3.up : Vector3.forward;
                Vector3 u = p - from, v = p - to;
                float c1 = 2f / Vector3.Dot(u, u), c2 = 2f / Vector3.Dot(v, v), c3 = c1 * c2 * Vector3.Dot(u, v);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        m[i, j] = -c1 * u[i] * u[j] - c2 * v[i] * v[j] + c3 * v[i] * u[j];
                    }
                    m[i, i] += 1f;
                }
            }
            else
            {
                Vector3 v = Vector3.Cross(from, to);
                float h = 1f / (1f + e);
                float hvx = h * v.x, hvz = h * v.z, hvxy = hvx * v.y, hvxz = hvx * v.z, hvyz = hvz * v.y;
                m[0, 0] = e + hvx * v.x; m[0, 1] = hvxy - v.z; m[0, 2] = hvxz + v.y;
                m[1, 0] = hvxy + v.z; m[1, 1] = e + h * v.y * v.y; m[1, 2] = hvyz - v.x;
                m[2, 0] = hvxz - v.y; m[2, 1] = hvyz + v.x; m[2, 2] = e + hvz * v.z;
            }
            return FromMatrix(m);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float dot = Dot(a, b);
            if (dot < 0f)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            if (dot < 0.95f)
            {
                float angle = (float)Math.Acos(dot);
                float sinDiv = 1f / (float)Math.Sin(angle);
                float sinT = (float)Math.Sin(angle * t);
                float sinOmT = (float)Math.Sin(angle * (1f - t));
                return new Quaternion((a.x * sinOmT + b.x * sinT) * sinDiv, (a.y * sinOmT + b.y * sinT) * sinDiv,
                    (a.z * sinOmT + b.z * sinT) * sinDiv, (a.w * sinOmT + b.w * sinT) * sinDiv);
            }
            return LerpUnclamped(a, b, t);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), a.z + t * (b.z - a.z), a.w + t * (b.w - a.w)));
        }
    }
}
