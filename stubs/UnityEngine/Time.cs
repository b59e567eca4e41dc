// Stand-in for UnityEngine's Time: frame timing driven by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static double timeD;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            timeD += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            scale = 1f;
            timeD = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
