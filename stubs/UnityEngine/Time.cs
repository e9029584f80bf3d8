// Stand-in for UnityEngine (Unity engine): Time, advanced by Host.Frame.
namespace UnityEngine
{
    public static partial class Time
    {
        static double s_Time, s_UnscaledTime;
        static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_UnscaledTime;
        /// <summary>
        /// This is the same value as unscaledTime and moves only when Advance runs, while Unity
        /// reads the real clock here.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static int frameCount { get; private set; }
        internal static double timeAsDouble => s_Time;
        internal static double realtimeAsDouble => s_UnscaledTime;

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // There is no cap on dt here, while Unity limits deltaTime by Time.maximumDeltaTime.
            deltaTime = dt * s_TimeScale;
            s_UnscaledTime += dt;
            s_Time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = 0;
            s_TimeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
