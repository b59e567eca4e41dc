// Stand-in for UnityEngine's Time: frame timing driven by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static double timeD;
        static double unscaledD;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledD;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            timeD += deltaTime;
            unscaledD += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            scale = 1f;
            timeD = 0;
            unscaledD = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
