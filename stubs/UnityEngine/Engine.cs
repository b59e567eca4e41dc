// Stand-in for the Unity player loop: the host's hooks to run frames, quit, pause, reset and build the scene.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        // When true, the first exception from game code is rethrown to the host instead of only logged.
        public static bool ThrowExceptions { get; set; }

        public static IEnumerable<GameObject> Roots => SceneRegistry.roots.ToArray();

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
                Lifecycle.Broadcast(m => m.OnApplicationQuit, null);
                Application.RaiseQuitting();
            }
            finally
            {
                PlayerLog.Flush();
            }
        }

        public static void Pause(bool paused) => Lifecycle.Broadcast(m => m.OnApplicationPause, new object[] { paused });

        public static void Reset()
        {
            var first = Lifecycle.ResetScene();
            Time.Reset();
            Input.Reset();
            PlayerLog.Flush();
            if (first != null && ThrowExceptions) ExceptionDispatchInfo.Capture(first).Throw();
        }

        // Moves an object built by Resources.BuildBlank (and its children) into the scene as it is.
        public static void AddToScene(GameObject go)
        {
            if (go is null || go.destroyed || go.inScene) return;
            var t = go.transform;
            if (t.parentT is not null && !t.parentT.go.inScene)
            {
                t.parentT.children.Remove(t);
                t.parentT = null;
            }
            SceneRegistry.Enter(go);
            if (t.parentT is null) SceneRegistry.roots.Add(go);
            Lifecycle.RefreshTree(go);
        }
    }
}
