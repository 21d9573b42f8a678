// Stand-in for GameFramework's Utility.Random: one shared System.Random that can be reseeded.
namespace GameFramework
{
    public static partial class Utility
    {
        public static class Random
        {
            private static System.Random s_Random = new System.Random();

            public static void SetSeed(int seed)
            {
                s_Random = new System.Random(seed);
            }

            /// <summary>
            /// A number in [0, 1).
            /// </summary>
            public static double GetRandomDouble()
            {
                return s_Random.NextDouble();
            }

            /// <summary>
            /// A number in [0, maxValue).
            /// </summary>
            public static int GetRandom(int maxValue)
            {
                return s_Random.Next(maxValue);
            }

            /// <summary>
            /// A number in [minValue, maxValue).
            /// </summary>
            public static int GetRandom(int minValue, int maxValue)
            {
                return s_Random.Next(minValue, maxValue);
            }
        }
    }
}
