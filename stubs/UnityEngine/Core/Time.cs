// Stand-in for Unity's Time: simulated, each frame advances by a fixed step so every run is the same.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 0.02f;
        static float scale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = FrameStep;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            unscaledDeltaTime = FrameStep;
            realtimeSinceStartup += FrameStep;
            deltaTime = FrameStep * scale;
            time += deltaTime;
        }
    }
}
