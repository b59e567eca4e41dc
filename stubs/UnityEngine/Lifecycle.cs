// Stand-in for Unity's message dispatch: Awake/OnEnable/Start/Update/OnDisable/OnDestroy, deferred destroy, error reporting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Queue<Object> pendingDestroys = new Queue<Object>();
        static readonly Queue<MonoBehaviour> startQueue = new Queue<MonoBehaviour>();
        static int suppressThrow;
        static Exception firstSuppressed;

        internal static bool IsLive(GameObject go) =>
            go.inScene && !go.destroyed && !go.dying && go.activeInHierarchy;

        internal static bool IsLive(Component c) =>
            c.go != null && !c.destroyed && !c.dying && IsLive(c.go);

        static bool IsPendingDestroy(Component c)
        {
            if (c.pendingDestroy) return true;
            for (var t = c.go.transform; t is not null; t = t.parentT)
                if (t.go.pendingDestroy) return true;
            return false;
        }

        internal static Messages Msgs(MonoBehaviour mb) => mb.messages ??= Messages.For(mb.GetType());

        // Brings every MonoBehaviour of the hierarchy in line with its active state, parent first.
        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var t in go.transform.children.ToArray())
                if (ReferenceEquals(t.parentT, go.transform)) RefreshTree(t.go);
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool live = IsLive(mb);
            if (!live && mb.routines.Count > 0) CoroutineScheduler.StopAll(mb);
            if (live && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, Msgs(mb).Awake);
                live = IsLive(mb);
            }
            bool on = live && mb.awoken && mb.enabled;
            if (on && !mb.enabledState)
            {
                mb.enabledState = true;
                if (!mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    startQueue.Enqueue(mb);
                }
                Call(mb, Msgs(mb).OnEnable);
            }
            else if (!on && mb.enabledState)
            {
                mb.enabledState = false;
                Call(mb, Msgs(mb).OnDisable);
            }
        }

        internal static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var mb = startQueue.Dequeue();
                mb.startQueued = false;
                if (mb.started || mb.destroyed || !mb.enabledState) continue;
                mb.started = true;
                Call(mb, Msgs(mb).Start);
            }
        }

        internal static void RunUpdates()
        {
            foreach (var mb in SceneRegistry.behaviours.ToArray())
            {
                if (!mb.started || !mb.enabledState || mb.destroyed) continue;
                var update = Msgs(mb).Update;
                if (update == null || IsPendingDestroy(mb)) continue;
                Call(mb, update);
            }
        }

        internal static void Call(MonoBehaviour mb, MethodInfo method)
        {
            if (method == null) return;
            object result;
            try
            {
                result = method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception ex)
            {
                Report(ex);
                return;
            }
            if (result is IEnumerator routine && method.Name == "Start") mb.StartCoroutine(routine);
        }

        internal static void Report(Exception ex)
        {
            // With Engine.ThrowExceptions on, a script exception is rethrown to the host (or,
            // while ResetScene runs, kept as the first one to return), whereas Unity only logs it
            // and carries on.
            if (Engine.ThrowExceptions)
            {
                if (suppressThrow == 0) ExceptionDispatchInfo.Capture(ex).Throw();
                firstSuppressed ??= ex;
            }
            Debug.LogError(ex.ToString());
        }

        internal static void RequestDestroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.pendingDestroy) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            obj.pendingDestroy = true;
            pendingDestroys.Enqueue(obj);
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0) DestroyNow(pendingDestroys.Dequeue());
            SceneRegistry.Compact();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            MarkDying(go);
            if (go.inScene) RefreshTree(go);
            CallOnDestroy(go);
            var t = go.transform;
            if (t.parentT is not null)
            {
                t.parentT.children.Remove(t);
                t.parentT = null;
            }
            else if (go.inScene) SceneRegistry.RemoveRoot(go);
            Finish(go);
        }

        static void MarkDying(GameObject go)
        {
            go.dying = true;
            foreach (var child in go.transform.children) MarkDying(child.go);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, Msgs(mb).OnDestroy);
            foreach (var child in go.transform.children.ToArray()) CallOnDestroy(child.go);
        }

        static void Finish(GameObject go)
        {
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) CoroutineScheduler.StopAll(mb);
            }
            go.destroyed = true;
            SceneRegistry.needsCompaction = true;
            foreach (var child in go.transform.children) Finish(child.go);
        }

        static void DestroyComponent(Component c)
        {
            c.dying = true;
            if (c is MonoBehaviour mb)
            {
                if (c.go.inScene) Refresh(mb);
                CoroutineScheduler.StopAll(mb);
                if (mb.awoken) Call(mb, Msgs(mb).OnDestroy);
                SceneRegistry.needsCompaction = true;
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        // Tears the whole scene down immediately; returns the first exception met when ThrowExceptions is on.
        internal static Exception ResetScene()
        {
            suppressThrow++;
            try
            {
                for (int pass = 0; pass < 16 && SceneRegistry.roots.Count > 0; pass++)
                    foreach (var root in SceneRegistry.roots.ToArray()) DestroyNow(root);
                foreach (var o in pendingDestroys) o.pendingDestroy = false;
                pendingDestroys.Clear();
                startQueue.Clear();
                CoroutineScheduler.Clear();
                SceneRegistry.Clear();
            }
            finally
            {
                suppressThrow--;
            }
            var first = firstSuppressed;
            firstSuppressed = null;
            return first;
        }

        internal static void Broadcast(Func<Messages, MethodInfo> pick)
        {
            foreach (var mb in SceneRegistry.behaviours.ToArray())
            {
                if (mb.destroyed) continue;
                Call(mb, pick(Msgs(mb)));
            }
        }
    }
}
