// Stand-in for UnityEngine.Random, one of Unity's math types (Unity engine is not available here).
namespace UnityEngine
{
    /// <summary>Unity's random numbers, backed by System.Random; InitState makes a run repeatable.</summary>
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        /// <summary>0..1, both ends included.</summary>
        public static float value { get { return s_random.Next(0x1000001) / (float)0x1000000; } }

        /// <summary>min..max with max excluded (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? min + s_random.Next(max - min) : min - s_random.Next(min - max);
        }
    }
}
