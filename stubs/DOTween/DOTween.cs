// Stand-in for the tweening library the game animates with (namespace DG.Tweening): the core types.
// Tweens run over the engine's simulated time. They are advanced by a hidden object of their own
// ("[DOTween]", kept across scene loads) whose Update moves every live tween on by Time.deltaTime.
// A tween starts on the first update after its creation, so settings chained right after creation
// apply; its delay runs first, then its start values are taken. Safe mode is always on: a tween
// whose target was destroyed is killed silently, one whose setter fails is killed with a warning.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>A tween's curve is OutQuad unless set; a sequence's is Linear.</summary>
    public enum Ease { Linear, OutQuad, InExpo, OutExpo, OutCirc, InOutBack }

    public enum LogBehaviour { ErrorsOnly }

    /// <summary>Restart jumps back to the start, Yoyo plays every other loop backwards.</summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>Fast turns each euler axis the short way (never more than 180 degrees).</summary>
    public enum RotateMode { Fast }

    public static class DOTween
    {
        /// <summary>Recycling and the log level change nothing here; safe mode is always on.</summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            TweenManager.EnsureRunner();
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new Vector3Tweener(null, () => getter(), v => setter(v), endValue, duration, false));
        }

        /// <summary>Tweens only the alpha; the other channels are read back from the getter each step.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Vector3Tweener.OfFloat(null, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
        }
    }

    public abstract class Tween
    {
        internal const float Eps = 1e-4f;

        internal object target;
        internal float duration, delay, delayLeft, position, startAt;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, relative, started, complete, paused, killed;
        internal TweenCallback onComplete;
        internal Sequence owner;

        /// <summary>All loops; infinite for loops = -1.</summary>
        internal float FullLength
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Takes the start values (after the delay).</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Sets the values for the eased fraction k of a loop.</summary>
        internal abstract void Apply(float k);

        /// <summary>True when killed; a tween whose target was destroyed is killed here, silently.</summary>
        internal bool Dead()
        {
            if (!killed && target is UnityEngine.Object o && o == null) killed = true;
            return killed;
        }

        internal bool SafeStart()
        {
            if (started) return true;
            started = true;
            try
            {
                Startup();
                return true;
            }
            catch (Exception e)
            {
                Fail(e);
                return false;
            }
        }

        void Fail(Exception e)
        {
            Debug.LogWarning("Tween killed (safe mode): " + e.Message);
            killed = true;
        }

        /// <summary>One frame of a top-level tween.</summary>
        internal void Tick(float dt)
        {
            if (paused || complete || killed) return;
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > Eps) return;
                dt = Math.Max(0f, -delayLeft);
                delayLeft = 0f;
            }
            if (SafeStart()) Goto(position + dt);
        }

        /// <summary>Puts the tween at pos seconds (loops included); at the end of the last loop it completes once.</summary>
        internal void Goto(float pos)
        {
            float full = FullLength;
            bool end = loops >= 0 && pos >= full - Eps;
            position = end ? full : pos;
            int loop = 0;
            float frac = 1f;
            if (end)
            {
                loop = loops - 1;
            }
            else if (duration > 0f)
            {
                loop = (int)(pos / duration);
                frac = Math.Min(1f, (pos - loop * duration) / duration);
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1f - frac;
            try
            {
                Apply(EaseCurve.Evaluate(ease, frac));
            }
            catch (Exception e)
            {
                Fail(e);
                return;
            }
            if (!end)
            {
                complete = false;
                return;
            }
            if (complete) return;
            complete = true;
            TweenManager.Fire(onComplete);
        }

        internal void DoRestart()
        {
            if (killed) return;
            delayLeft = delay;
            paused = false;
            complete = false;
            position = 0f;
            if (started && FullLength > 0f) Goto(0f);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>
    /// A timeline of tweens. Each child runs at its place on the sequence's own elapsed time; a child
    /// takes its start values when the sequence first reaches it.
    /// </summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        internal float lastStart;
        float lastTime;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal Sequence Add(float at, Tween t)
        {
            if (t == null || t == this || t.owner != null || t.killed) return this;
            TweenManager.Tweens.Remove(t);
            t.owner = this;
            t.startAt = at;
            if (t.loops < 0) t.loops = 1;
            children.Add(t);
            lastStart = at;
            duration = Math.Max(duration, at + t.delay + t.FullLength);
            return this;
        }

        internal override void Apply(float k)
        {
            float time = k * duration;
            bool back = time < lastTime;
            lastTime = time;
            int n = children.Count;
            for (int j = 0; j < n; j++)
            {
                Tween c = children[back ? n - 1 - j : j];
                if (c.Dead()) continue;
                float p = time - c.startAt - c.delay;
                if (!c.started && p < 0f) continue;
                if (c.SafeStart()) c.Goto(Math.Max(0f, p));
            }
        }
    }

    /// <summary>The live tweens and the hidden object that advances them.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        static TweenRunner runner;

        static TweenManager()
        {
            EngineLoop.ResetHooks += () =>
            {
                Tweens.Clear();
                runner = null;
            };
        }

        internal static T Add<T>(T t) where T : Tween
        {
            EnsureRunner();
            Tweens.Add(t);
            return t;
        }

        /// <summary>Makes the hidden object on the first tween, and again when it has been destroyed.</summary>
        internal static void EnsureRunner()
        {
            if (runner != null) return;
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TweenRunner>();
        }

        internal static void Update(float dt)
        {
            // Tweens made during this update (in callbacks) start on the next one.
            int n = Tweens.Count;
            for (int i = 0; i < n && i < Tweens.Count; i++)
            {
                Tween t = Tweens[i];
                if (t.owner != null || t.Dead()) continue;
                t.Tick(dt);
                if (t.complete && t.autoKill) t.killed = true;
            }
            Tweens.RemoveAll(t => t.killed || t.owner != null);
        }

        /// <summary>A callback that throws is reported like a script error and the other tweens go on.</summary>
        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try
            {
                cb();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                EngineLoop.Exceptions.Add(e);
            }
        }
    }

    internal sealed class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }

    internal static class EaseCurve
    {
        const float C2 = 1.70158f * 1.525f;

        internal static float Evaluate(Ease e, float t)
        {
            float u;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutCirc: u = t - 1f; return MathF.Sqrt(Math.Max(0f, 1f - u * u));
                case Ease.InOutBack:
                    u = 2f * t;
                    return t < 0.5f ? u * u * ((C2 + 1f) * u - C2) / 2f : ((u - 2f) * (u - 2f) * ((C2 + 1f) * (u - 2f) + C2) + 2f) / 2f;
                default: return t * (2f - t);
            }
        }
    }
}
