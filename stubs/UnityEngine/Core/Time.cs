// Stand-in for Unity's Time: simulated, each frame advances by a fixed step so every run is the same.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 0.02f;
        static float scale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static double realtimeSinceStartupAsDouble { get { return realtimeSinceStartup; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = FrameStep;
        public static float fixedTime { get; internal set; }
        public static float fixedUnscaledDeltaTime { get { return FrameStep; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            unscaledTime += FrameStep;
            realtimeSinceStartup += FrameStep;
            deltaTime = FrameStep * scale;
            time += deltaTime;
            fixedTime = time;
        }
    }
}
