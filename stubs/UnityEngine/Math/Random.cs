// Stands in for Unity's UnityEngine.Random: a seedable generator (InitState) with Unity's range rules.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Generator = new System.Random();

        public static void InitState(int seed) { s_Generator = new System.Random(seed); }

        // In [0, 1], both ends included as in Unity.
        public static float value => (float)(s_Generator.Next(0, 16777217) / 16777216.0);

        // Float range: max included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Int range: max excluded; a min above max is swapped, an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            return minInclusive < maxExclusive ? s_Generator.Next(minInclusive, maxExclusive) : maxExclusive + 1 + s_Generator.Next(0, minInclusive - maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = (float)(s_Generator.NextDouble() * 2.0 * System.Math.PI);
                float radius = (float)System.Math.Sqrt(s_Generator.NextDouble());
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
