// Stand-in for Unity's Random: a seeded System.Random, so every run draws the same numbers; InitState re-seeds it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int currentSeed;
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed)
        {
            currentSeed = seed;
            generator = new System.Random(seed);
        }

        public static int seed
        {
            get => currentSeed;
            set => InitState(value);
        }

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

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * Math.PI * 2.0;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = generator.NextDouble() * 2.0 - 1.0;
                double angle = generator.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

        public static Quaternion rotation
        {
            get
            {
                double u1 = generator.NextDouble();
                double a2 = generator.NextDouble() * Math.PI * 2.0;
                double a3 = generator.NextDouble() * Math.PI * 2.0;
                double s1 = Math.Sqrt(1.0 - u1);
                double s2 = Math.Sqrt(u1);
                return new Quaternion((float)(s1 * Math.Sin(a2)), (float)(s1 * Math.Cos(a2)), (float)(s2 * Math.Sin(a3)), (float)(s2 * Math.Cos(a3)));
            }
        }
    }
}
