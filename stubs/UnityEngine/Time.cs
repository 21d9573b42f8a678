// Stand-in for UnityEngine.Time: frame time, advanced by PlayerLoop.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)s_Time; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            deltaTime = dt;
            // Time scale is not modelled, so both deltas are always equal.
            unscaledDeltaTime = dt;
            s_Time += dt;
        }
    }
}
