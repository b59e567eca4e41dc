/*
 * Animates values over time through string ids. Each To-style call registers a Tween that reads
 * its start value only when it begins, and the extension setters change that tween's ease, scale,
 * delay and callbacks by id. A hidden Runner behaviour, created on first use and kept across scene
 * loads, calls Tick every frame with the frame time times the global scale. Tick steps free tweens
 * first and then sequences. CreateSequence moves tweens out of the free map, so from then on only
 * their sequence steps them. Tweens and sequences take their ids from one shared counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public delegate T CyreLorGetter<T>();

    /// <summary>
    /// The game's tweens. A tween is named by a string id; it takes its start value when it starts
    /// (after its delay) and moves to its end value over its duration with its easing, at its own
    /// time scale times the global one. A sequence plays its tweens one after another, then its
    /// interval, for its loops (-1: for ever).
    /// </summary>
    public static class DOTween
    {
        private class Tween
        {
            public float Duration;
            /// <summary>
            /// Delay and Duration are both measured against Elapsed, which grows by scaled time, so
            /// a tween with TimeScale 2 waits half as long in real time before it starts.
            /// </summary>
            public float Delay;
            public float Elapsed;
            public float TimeScale = 1;
            public Ease Ease = Ease.OutQuad;
            /// <summary>
            /// Called on the first step after the delay; it captures the start value and returns
            /// the Apply closure, which maps an eased 0..1 progress onto the target.
            /// </summary>
            public Func<Action<float>> Begin;
            public Action<float> Apply;
            public Action Started;
            public Action Completed;
            public bool InSequence;

            /// <summary>
            /// Clearing Apply makes Begin run again on the next pass, so a looping sequence
            /// re-reads the start value and fires Started again.
            /// </summary>
            public void Reset()
            {
                Elapsed = 0;
                Apply = null;
            }

            /// <summary>
            /// Moves the tween on; true once it has ended.
            /// </summary>
            public bool Step(float delta)
            {
                Elapsed += delta * TimeScale;
                if (Elapsed < Delay)
                {
                    return false;
                }
                if (Apply == null)
                {
                    Apply = Begin();
                    Started?.Invoke();
                }
                // Progress after the delay, clamped to 1; e.g. Delay 0.5, Duration 2 and Elapsed
                // 1.5 give t 0.5. A zero or negative duration jumps straight to 1, so the end
                // value is applied and Completed fires in the first step after the delay.
                float t = Duration <= 0 ? 1 : Mathf.Clamp01((Elapsed - Delay) / Duration);
                Apply(Evaluate(Ease, t));
                if (t < 1)
                {
                    return false;
                }
                Completed?.Invoke();
                return true;
            }
        }

        private class Sequence
        {
            public List<Tween> Tweens = new List<Tween>();
            public int Loops;
            public float Interval;
            public int Index;
            public float Waited;
        }

        /// <summary>
        /// Runs the tweens every frame.
        /// </summary>
        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                // Time.deltaTime is already scaled by Unity's Time.timeScale, so the global scale
                // multiplies on top of it.
                Tick(Time.deltaTime * globalTimeScale);
            }
        }

        private static readonly Dictionary<string, Tween> tweens = new Dictionary<string, Tween>();
        private static readonly Dictionary<string, Sequence> sequences = new Dictionary<string, Sequence>();
        private static float globalTimeScale = 1;
        private static long lastId;
        private static Runner runner;

        public static void GlobalTimeScale(float scale)
        {
            // The runner is ensured first because creating it resets globalTimeScale to 1, which
            // would undo a scale set before it.
            EnsureRunner();
            globalTimeScale = scale;
        }

        public static string To<T>(CyreLorGetter<T> getter, Action<T> setter, T endValue, float duration)
        {
            // Begin runs on the tween's first post-delay step, so start is the property's value at
            // that moment; e.g. start 10, end 20 and eased t 0.5 set 15.
            return Add(duration, () =>
            {
                T start = getter();
                return t => setter(Lerp(start, endValue, t));
            });
        }

        public static string DORotate(RectTransform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return To(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration);
        }

        public static string DOLocalMoveX(RectTransform target, float endValue, float duration)
        {
            return To(() => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static string DOLocalMoveY(RectTransform target, float endValue, float duration)
        {
            return To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static string DOScale(this RectTransform target, Vector3 endValue, float duration)
        {
            return To(() => target.localScale, x => target.localScale = x, endValue, duration);
        }

        /// <summary>
        /// These setters reach only tweens still in the free map. A null or unknown id, or an id
        /// already moved into a sequence, changes nothing, so set them before CreateSequence.
        /// </summary>
        public static void SetEase(this string id, Ease ease)
        {
            Modify(id, tween => tween.Ease = ease);
        }

        public static void SetTimeScale(this string id, float scale)
        {
            Modify(id, tween => tween.TimeScale = scale);
        }

        public static void SetDelay(this string id, float delay)
        {
            Modify(id, tween => tween.Delay = delay);
        }

        public static void OnStart(this string id, Action callback)
        {
            Modify(id, tween => tween.Started += callback);
        }

        public static void OnComplete(this string id, Action callback)
        {
            // For a sequence id, the callback goes on its last tween's Completed, which fires each
            // time that tween ends, so once per loop.
            if (sequences.TryGetValue(id ?? "", out Sequence sequence) && sequence.Tweens.Count > 0)
            {
                sequence.Tweens[sequence.Tweens.Count - 1].Completed += callback;
                return;
            }
            Modify(id, tween => tween.Completed += callback);
        }

        /// <summary>
        /// An id that was moved into a sequence is in neither map, so only killing the sequence's
        /// own id stops it.
        /// </summary>
        public static void Kill(string id)
        {
            if (id == null)
            {
                return;
            }
            tweens.Remove(id);
            sequences.Remove(id);
        }

        /// <summary>
        /// Plays the tweens one after another, loops times (-1: for ever).
        /// </summary>
        public static string CreateSequence(List<string> ids, int loops)
        {
            var sequence = new Sequence { Loops = loops };
            // Ids missing from the free map (unknown, finished, killed or already sequenced) are
            // skipped; found tweens keep the given order.
            foreach (string id in ids)
            {
                if (tweens.TryGetValue(id, out Tween tween))
                {
                    tweens.Remove(id);
                    tween.InSequence = true;
                    sequence.Tweens.Add(tween);
                }
            }
            string sequenceId = NextId();
            sequences[sequenceId] = sequence;
            return sequenceId;
        }

        public static void AppendInterval(string id, float interval)
        {
            if (sequences.TryGetValue(id ?? "", out Sequence sequence))
            {
                sequence.Interval += interval;
            }
        }

        private static string Add(float duration, Func<Action<float>> begin)
        {
            EnsureRunner();
            string id = NextId();
            tweens[id] = new Tween { Duration = duration, Begin = begin };
            return id;
        }

        private static string NextId()
        {
            // Pre-increment makes the first id "tween.1". EnsureRunner does not reset the counter,
            // so ids stay distinct even after the maps are cleared.
            return "tween." + ++lastId;
        }

        private static void Modify(string id, Action<Tween> change)
        {
            if (id != null && tweens.TryGetValue(id, out Tween tween))
            {
                change(tween);
            }
        }

        /// <summary>
        /// A new scene starts with no tweens; the runner lives in the scene.
        /// </summary>
        private static void EnsureRunner()
        {
            if (runner == null)
            {
                tweens.Clear();
                sequences.Clear();
                globalTimeScale = 1;
                var go = new GameObject("DOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
        }

        private static void Tick(float delta)
        {
            // Iterates over a snapshot because steps run callbacks that may add or kill ids;
            // ContainsKey skips entries killed earlier in the same tick.
            foreach (KeyValuePair<string, Tween> tween in new List<KeyValuePair<string, Tween>>(tweens))
            {
                if (tweens.ContainsKey(tween.Key) && tween.Value.Step(delta))
                {
                    tweens.Remove(tween.Key);
                }
            }
            foreach (KeyValuePair<string, Sequence> pair in new List<KeyValuePair<string, Sequence>>(sequences))
            {
                if (sequences.ContainsKey(pair.Key) && StepSequence(pair.Value, delta))
                {
                    sequences.Remove(pair.Key);
                }
            }
        }

        private static bool StepSequence(Sequence sequence, float delta)
        {
            // Only the current tween is stepped; when it ends, the next one starts on the
            // following frame.
            if (sequence.Index < sequence.Tweens.Count)
            {
                if (sequence.Tweens[sequence.Index].Step(delta))
                {
                    sequence.Index++;
                }
                return false;
            }
            sequence.Waited += delta;
            if (sequence.Waited < sequence.Interval)
            {
                return false;
            }
            // Parsed as (Loops > 0 && --Loops == 0) || no tweens. With Loops 2, the first pass
            // leaves 1 and restarts, and the second pass ends the sequence; -1 never decrements.
            // An empty sequence ends once its interval has passed.
            if (sequence.Loops > 0 && --sequence.Loops == 0 || sequence.Tweens.Count == 0)
            {
                return true;
            }
            sequence.Index = 0;
            sequence.Waited = 0;
            sequence.Tweens.ForEach(x => x.Reset());
            return false;
        }

        private static T Lerp<T>(T start, T end, float t)
        {
            // Interpolates five types without clamping t, and the casts assume end has start's
            // type. Any other type holds start until eased t reaches 1, then jumps to end.
            switch (start)
            {
                case double from:
                    return (T)(object)(from + ((double)(object)end - from) * t);
                case float from:
                    return (T)(object)(from + ((float)(object)end - from) * t);
                case Vector2 from:
                    return (T)(object)Vector2.Lerp(from, (Vector2)(object)end, t);
                case Vector3 from:
                    return (T)(object)Vector3.Lerp(from, (Vector3)(object)end, t);
                case Color from:
                    return (T)(object)Color.Lerp(from, (Color)(object)end, t);
            }
            return t < 1 ? start : end;
        }

        private static float Evaluate(Ease ease, float t)
        {
            // Unlisted eases fall back to linear; e.g. OutQuad at t 0.5 gives 1 - 0.25 = 0.75.
            // Each listed curve maps 0 to 0 and 1 to 1.
            switch (ease)
            {
                case Ease.InSine:
                    return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine:
                    return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return 1 - (1 - t) * (1 - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1 - Mathf.Pow(1 - t, 3);
                case Ease.OutQuart:
                    return 1 - Mathf.Pow(1 - t, 4);
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return t;
            }
        }

        private static float Bounce(float t)
        {
            // Four parabolic arcs split at 1/d, 2/d and 2.5/d, each reaching 1 at its ends. For t
            // 0.5 (second arc): 0.5 - 1.5/2.75 ≈ -0.0455, squared times 7.5625 = 0.015625, plus
            // 0.75 gives 0.765625.
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d)
            {
                return n * t * t;
            }
            if (t < 2 / d)
            {
                return n * (t -= 1.5f / d) * t + 0.75f;
            }
            if (t < 2.5 / d)
            {
                return n * (t -= 2.25f / d) * t + 0.9375f;
            }
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
