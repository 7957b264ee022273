// Stand-in for UnityEngine.Random (Unity engine, not available here). Xorshift128 with a fixed seed, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static uint s0 = 123456789u, s1 = 362436069u, s2 = 521288629u, s3 = 88675123u;

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (Next() & 0x7FFFFFu) / (float)0x7FFFFF;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
