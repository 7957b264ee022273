using UnityEngine;

namespace PnMobile
{
    /// <summary>
    /// Right-handed (solver) to left-handed (Unity) conversion by mirroring the X axis, the same
    /// mirror SensorModuleData.NCLibRhandToUnityLHand uses. The flip is its own inverse.
    /// </summary>
    public static class Math
    {
        public static Quaternion FlipLRHandedRotation(Quaternion q)
        {
            return new Quaternion(q.x, -q.y, -q.z, q.w);
        }

        public static Vector3 FlipLRHandedPosition(Vector3 p)
        {
            return new Vector3(-p.x, p.y, p.z);
        }

        public static bool IsNaN(Quaternion q)
        {
            return float.IsNaN(q.x) || float.IsNaN(q.y) || float.IsNaN(q.z) || float.IsNaN(q.w);
        }

        public static bool IsNaN(Vector3 v)
        {
            return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
        }
    }
}
