// Part of the plain stand-in of the Unity engine: UnityEngine.Random over System.Random with a fixed,
// settable seed, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // Between 0 and 1, both included.
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // The maximum is excluded; an empty range gives the minimum.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    }
}
