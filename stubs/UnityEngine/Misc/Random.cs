// Stand-in for Unity's Random: a seeded System.Random, so every run draws the same numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        // 0..1, both ends included.
        public static float value => (float)(generator.Next() / (double)(int.MaxValue - 1));

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
                return (int)generator.NextInt64(minInclusive, maxExclusive);
            if (maxExclusive == minInclusive)
                return minInclusive;
            return (int)generator.NextInt64((long)maxExclusive + 1, (long)minInclusive + 1);
        }
    }
}
