// Stand-in for UnityEngine's Input: keys and mouse buttons, fed by the host through PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        const int Buttons = 3;
        static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[Buttons];
        static readonly bool[] downQueued = new bool[Buttons];
        static readonly bool[] down = new bool[Buttons];

        /// <summary>
        /// Fixed true here, unlike Unity, which reports whether a mouse is detected.
        /// </summary>
        public static bool mousePresent => true;

        /// <summary>
        /// No code here sets the button arrays true, so both button reads stay false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button >= 0 && button < Buttons && held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < Buttons && down[button];

        public static bool GetKeyDown(KeyCode key) =>
            frameKeys.Contains(key) || (key == KeyCode.Mouse0 && down[0]) || (key == KeyCode.Mouse1 && down[1]);

        // Host side: the key reads as down during the next Engine.Step only.
        public static void PressKey(KeyCode key) => queuedKeys.Add(key);

        internal static void BeginFrame()
        {
            frameKeys.Clear();
            frameKeys.UnionWith(queuedKeys);
            queuedKeys.Clear();
            for (int i = 0; i < Buttons; i++)
            {
                down[i] = downQueued[i];
                downQueued[i] = false;
            }
        }

        internal static void EndFrame()
        {
            frameKeys.Clear();
            for (int i = 0; i < Buttons; i++) down[i] = false;
        }

        internal static void Reset()
        {
            queuedKeys.Clear();
            EndFrame();
            for (int i = 0; i < Buttons; i++) held[i] = downQueued[i] = false;
        }
    }
}
