// Stand-in for Unity's Random: static random values from one seedable System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int _Seed = Environment.TickCount;
        static System.Random _Rng = new System.Random(_Seed);

        /// <summary>
        /// Unity's generator is Xorshift-based, but this one reseeds a System.Random, so a given
        /// seed yields a different sequence here than in Unity.
        /// </summary>
        public static int seed { get { return _Seed; } set { _Seed = value; _Rng = new System.Random(value); } }

        // A float in [0, 1], both ends included.
        public static float value => (float)(_Rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => max <= min ? min : _Rng.Next(min, max);

        public static Vector3 insideUnitSphere
        {
            get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
        }

        public static Vector2 insideUnitCircle
        {
            get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
        }

        // Uniformly distributed rotation (from three uniform numbers).
        public static Quaternion rotation
        {
            get
            {
                double u1 = _Rng.NextDouble(), a = 2 * Math.PI * _Rng.NextDouble(), b = 2 * Math.PI * _Rng.NextDouble();
                double s1 = Math.Sqrt(1 - u1), s2 = Math.Sqrt(u1);
                return new Quaternion((float)(s1 * Math.Sin(a)), (float)(s1 * Math.Cos(a)), (float)(s2 * Math.Sin(b)), (float)(s2 * Math.Cos(b)));
            }
        }
    }
}
