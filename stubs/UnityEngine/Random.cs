// Stand-in for UnityEngine (Unity engine): Random, a seeded System.Random (Host.Reset reseeds it).
namespace UnityEngine
{
    public static partial class Random
    {
        internal const int DefaultSeed = 1;
        /// <summary>
        /// The fixed seed gives the same sequence on every run; Unity seeds its generator
        /// differently on each start.
        /// </summary>
        static System.Random s_Rng = new System.Random(DefaultSeed);

        internal static void InitState(int seed) => s_Rng = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)s_Rng.NextDouble();

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }

        // 均匀分布的随机旋转（Shoemake 方法）
        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = (float)s_Rng.NextDouble(), u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}
