// Stand-in for Unity's Time: simulated time, advanced only by EngineLoop.Step (one frame = 1/60 s).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;

        internal static double s_Time, s_Realtime, s_FixedTime;
        internal static float s_DeltaTime;
        internal static bool s_InFixedStep;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float realtimeSinceStartup => (float)s_Realtime;
        /// <summary>
        /// Fixed at 0.02 here with no setter, whereas Unity's Time.fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Reset()
        {
            s_Time = s_Realtime = s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_InFixedStep = false;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_Realtime += FrameSeconds;
            s_DeltaTime = FrameSeconds * s_TimeScale;
            s_Time += s_DeltaTime;
        }
    }
}
