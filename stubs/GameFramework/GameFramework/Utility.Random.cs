// Stand-in for GameFramework's Utility.Random: one shared System.Random that can be reseeded.
namespace GameFramework
{
    public static partial class Utility
    {
        public static class Random
        {
            private static System.Random s_Random = new System.Random();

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
        }
    }
}
