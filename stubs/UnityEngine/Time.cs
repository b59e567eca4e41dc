// Stand-in for UnityEngine's Time: frame timing driven by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;

        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            // Takes dt as given, unlike Unity, which caps deltaTime at maximumDeltaTime and scales
            // it by timeScale.
            deltaTime = dt;
            timeD += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeD = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
