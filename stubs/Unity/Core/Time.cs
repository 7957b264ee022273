// Stand-in for UnityEngine.Time (Unity engine, not available here): simulated time, advanced by StandIn.PlayerLoop one fixed step a frame.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static int frame;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime
        {
            get { return PlayerLoop.FixedStep; }
        }

        public static float fixedDeltaTime
        {
            get { return PlayerLoop.FixedStep; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)now; }
        }
    }
}
