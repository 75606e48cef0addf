// Stands in for UnityEngine.Time: the clock that UnityHost advances frame by frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f;

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }
        /// <summary>
        /// This stub's clock moves only when a frame is stepped, so it matches unscaledTime; Unity
        /// reads real time, which also passes within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
