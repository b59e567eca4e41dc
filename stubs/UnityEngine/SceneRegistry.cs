// Stand-in for Unity's scene bookkeeping: the root objects and the MonoBehaviours that live in the scene.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SceneRegistry
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static bool needsCompaction;

        // Marks a new scene root (a runtime-created object is in the scene from its constructor).
        internal static void AddRoot(GameObject go)
        {
            go.inScene = true;
            roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        internal static void MoveRoot(GameObject go, int index)
        {
            if (!roots.Remove(go)) return;
            roots.Insert(Mathf.Clamp(index, 0, roots.Count), go);
        }

        // Moves an asset hierarchy into the scene (no lifecycle here; callers refresh afterwards).
        internal static void Enter(GameObject go)
        {
            go.inScene = true;
            foreach (var c in go.components) Register(c);
            foreach (var child in go.transform.children) Enter(child.go);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb && !mb.registered)
            {
                mb.registered = true;
                behaviours.Add(mb);
            }
        }

        internal static void Compact()
        {
            if (!needsCompaction) return;
            needsCompaction = false;
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void Clear()
        {
            roots.Clear();
            behaviours.Clear();
            needsCompaction = false;
        }
    }
}
