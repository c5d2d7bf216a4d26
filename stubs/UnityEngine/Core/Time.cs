// Stand-in for Unity (UnityEngine): Time, advanced by the player loop.
namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;
        private static float fixedStep = 0.02f;

        internal static float frameTime;
        internal static float frameDeltaTime;
        internal static bool inFixedStep;

        public static float time => inFixedStep ? fixedTime : frameTime;
        public static float deltaTime => inFixedStep ? fixedStep : frameDeltaTime;
        public static float fixedTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad => frameTime - levelLoadTime;
        public static float fixedDeltaTime { get => fixedStep; set => fixedStep = value > 0.0001f ? value : 0.0001f; }
        internal static float maximumDeltaTime = 1f / 3f;

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static float levelLoadTime;
    }
}
