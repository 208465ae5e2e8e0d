// Stand-in for Unity's static Random (UnityEngine): one seedable System.Random behind Unity's Range and rotation.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random(Environment.TickCount);

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        // 0..1 inclusive of both ends.
        static float value => s_Rng.Next(0, 16777217) / 16777216f;

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            if (t >= 1f) return maxInclusive;
            return (float)(minInclusive + ((double)maxInclusive - minInclusive) * t);
        }

        // Excludes max; returns min when max == min; when max < min the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive) return minInclusive;
            if (maxExclusive > minInclusive)
                return (int)(minInclusive + s_Rng.NextInt64((long)maxExclusive - minInclusive));
            return (int)(minInclusive - s_Rng.NextInt64((long)minInclusive - maxExclusive));
        }

        // Uniformly distributed over all rotations (random unit quaternion from three uniform numbers).
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble() * 2 * Math.PI, u3 = s_Rng.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
