// Stand-in for UnityEngine's MonoBehaviour: the base of game scripts, with coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal Messages messages;
        internal bool registered;
        internal bool awoken;
        internal bool enabledState;  // OnEnable ran and OnDisable not since
        internal bool started;
        internal bool startQueued;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (go == null || !go.inScene || !go.activeInHierarchy || destroyed || go.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (go != null ? go.name : "") + "' is inactive!");
                return null;
            }
            return CoroutineScheduler.Start(this, routine);
        }
    }
}
