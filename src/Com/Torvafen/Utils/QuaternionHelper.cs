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
            Vector3 e = q.normalized.eulerAngles;
            return new Vector3(Mathf.DeltaAngle(0, e.x), Mathf.DeltaAngle(0, e.y), Mathf.DeltaAngle(0, e.z));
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
