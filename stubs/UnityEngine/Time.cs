// Stand-in for the Unity engine's Time (frame clock driven by EngineLoop.RunFrame; all times are simulated).
namespace UnityEngine
{
    public static class Time
    {
        static float m_TimeScale = 1f;
        internal static bool inFixedStep;
        internal static float fixedAccumulator;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;
        internal static float frameDeltaTime;

        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        /// <summary>
        /// Not smoothed: it is just deltaTime, where Unity averages delta times over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount => frameCount;
        public static float captureFramerate { get; set; }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float step)
        {
            if (step < 0f) step = 0f;
            frameCount++;
            unscaledDeltaTime = step;
            frameDeltaTime = step * m_TimeScale;
            time += frameDeltaTime;
            unscaledTime += step;
            realtimeSinceStartup += step;
            timeSinceLevelLoad += frameDeltaTime;
        }

        internal static void Reset()
        {
            m_TimeScale = 1f;
            inFixedStep = false;
            fixedAccumulator = 0f;
            frameDeltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            timeSinceLevelLoad = 0f;
            fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
