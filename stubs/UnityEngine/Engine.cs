// Stand-in for the Unity player loop: the host's hooks to run frames, quit and reset.
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        // When true, the first exception from game code is rethrown to the host instead of only logged.
        public static bool ThrowExceptions { get; set; }

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            try
            {
                Lifecycle.RunStarts();
                Lifecycle.RunUpdates();
                CoroutineScheduler.Tick();
                Lifecycle.ProcessDestroys();
            }
            finally
            {
                Input.EndFrame();
            }
        }

        public static void Quit()
        {
            try
            {
                Lifecycle.Broadcast(m => m.OnApplicationQuit);
            }
            finally
            {
                PlayerLog.Flush();
            }
        }

        public static void Reset()
        {
            var first = Lifecycle.ResetScene();
            Time.Reset();
            Input.Reset();
            PlayerLog.Flush();
            if (first != null && ThrowExceptions) ExceptionDispatchInfo.Capture(first).Throw();
        }
    }
}
