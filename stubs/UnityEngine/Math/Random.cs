// Stand-in for UnityEngine.Random: one seeded xorshift128 generator for the whole game, so that
// setting the same seed gives the same sequence. Float ranges include both ends; int ranges exclude max.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        static int s_Seed;
        static uint s0, s1, s2, s3;

        static Random()
        {
            seed = Environment.TickCount;
        }

        // The seed last set (the getter does not follow the numbers drawn since).
        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s0 = (uint)value;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (Next() & 0x7FFFFFu) / 8388607f; }
        }

        public static float Range(float min, float max)
        {
            float t = value;
            return min + (max - min) * t;
        }

        // min..max-1; min when max equals min; when max < min, max+1..min.
        public static int Range(int min, int max)
        {
            if (min < max)
                return min + (int)(Next() % (uint)(max - min));
            if (min > max)
                return min - (int)(Next() % (uint)(min - max));
            return min;
        }

        // A uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                float u1 = value;
                float u2 = value * Mathf.PI * 2f;
                float u3 = value * Mathf.PI * 2f;
                float a = Mathf.Sqrt(1f - u1);
                float b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }

    }
}
