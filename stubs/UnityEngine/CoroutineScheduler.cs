// Stand-in for Unity's coroutine runner: resumes routines after yield null, WaitForSeconds, nested routines and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class CoroutineScheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            owner.routines.Add(c);
            running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine until its next yield that has to wait (or until it ends).
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Stop(c);
                    Lifecycle.Report(ex);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Complete(c); return; }
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other)
                {
                    if (other.done) continue;
                    other.waiters.Add(c);
                }
                c.waitingOn = yielded;
                c.yieldFrame = Time.frameCount;
                if (yielded is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }

        // A finished coroutine resumes the ones that yielded it, in the same frame.
        static void Complete(Coroutine c)
        {
            Stop(c);
            foreach (var w in c.waiters.ToArray())
            {
                if (w.done || !ReferenceEquals(w.waitingOn, c)) continue;
                w.waitingOn = null;
                Advance(w);
            }
            c.waiters.Clear();
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitingOn)
            {
                case Coroutine other: return other.done;
                case WaitForSeconds _: return Time.frameCount > c.yieldFrame && Time.timeD + 1e-6 >= c.resumeAt;
                // Every other yielded value resumes on the next frame's Tick, including any that
                // Unity would resume at the end of the same frame.
                default: return Time.frameCount > c.yieldFrame;
            }
        }

        internal static void Tick()
        {
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { Stop(c); continue; }
                if (!Ready(c)) continue;
                c.waitingOn = null;
                Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            c.owner.routines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.routines.Count == 0) return;
            foreach (var c in owner.routines.ToArray()) Stop(c);
        }

        internal static void Clear()
        {
            foreach (var c in running) Stop(c);
            running.Clear();
        }
    }
}
