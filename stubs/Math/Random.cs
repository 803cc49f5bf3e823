// Stand-in for Unity's Random: random numbers from one shared System.Random, seeded by InitState.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value { get { return s_Random.Next(0x1000001) / (float)0x1000000; } }

        // min and max both included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min included, max excluded.
        public static int Range(int min, int max) { return s_Random.Next(min, max); }
    }
}
