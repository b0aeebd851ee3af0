// Stand-in for the tweening library (namespace DG.Tweening): the kinds of tween the game makes
// (a Vector3 or float value, a shake, a path) and the extension methods it calls on them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tweens a Vector3 read by get and written by set; for angles (Fast) each axis turns the short way.</summary>
    internal sealed class Vector3Tweener : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3 endValue;
        readonly bool angles;
        Vector3 from, to;

        internal Vector3Tweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, bool angles)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.endValue = endValue;
            this.duration = duration;
            this.angles = angles;
        }

        internal override void Startup()
        {
            from = get();
            to = relative ? from + endValue : endValue;
            if (angles && !relative) to = from + new Vector3(Turn(to.x - from.x), Turn(to.y - from.y), Turn(to.z - from.z));
        }

        static float Turn(float d)
        {
            d %= 360f;
            return d > 180f ? d - 360f : (d < -180f ? d + 360f : d);
        }

        internal override void Apply(float k) => set(from + (to - from) * k);

        /// <summary>Tweens one float (an axis of a vector, an alpha) as the x of a Vector3.</summary>
        internal static Tweener OfFloat(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return TweenManager.Add(new Vector3Tweener(target, () => new Vector3(get(), 0f, 0f), v => set(v.x), new Vector3(endValue, 0f, 0f), duration, false));
        }
    }

    /// <summary>
    /// Shakes a Vector3 around its start value: about vibrato random offsets a second, each up to
    /// strength on every axis, shrinking to nothing; it ends back on the start value.
    /// </summary>
    internal sealed class ShakeTweener : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly float strength;
        readonly int vibrato;
        Vector3 from;
        Vector3[] points;

        internal ShakeTweener(object target, Func<Vector3> get, Action<Vector3> set, float duration, float strength, int vibrato)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.duration = duration;
            this.strength = strength;
            this.vibrato = vibrato;
        }

        internal override void Startup()
        {
            from = get();
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float s = strength * (1f - (float)i / n);
                points[i] = new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s));
            }
        }

        internal override void Apply(float k)
        {
            int n = points.Length - 1;
            float x = Math.Min(Math.Max(k, 0f), 1f) * n;
            int i = Math.Min((int)x, n - 1);
            set(from + points[i] + (points[i + 1] - points[i]) * (x - i));
        }
    }

    /// <summary>Moves a transform along a polyline at constant speed, from where it stands through the waypoints.</summary>
    internal sealed class PathTweener : Tweener
    {
        readonly Transform tr;
        readonly List<Vector3> wps;
        Vector3[] pts;
        float[] dist;

        internal PathTweener(Transform tr, List<Vector3> wps, float duration)
        {
            target = tr;
            this.tr = tr;
            this.wps = wps;
            this.duration = duration;
        }

        internal override void Startup()
        {
            List<Vector3> list = new List<Vector3> { tr.position };
            list.AddRange(wps);
            pts = list.ToArray();
            dist = new float[pts.Length];
            for (int i = 1; i < pts.Length; i++)
            {
                dist[i] = dist[i - 1] + (pts[i] - pts[i - 1]).magnitude;
            }
        }

        internal override void Apply(float k)
        {
            if (pts.Length < 2) return;
            float d = Math.Min(Math.Max(k, 0f), 1f) * dist[dist.Length - 1];
            int i = 1;
            while (i < pts.Length - 1 && dist[i] < d)
            {
                i++;
            }
            float seg = dist[i] - dist[i - 1];
            tr.position = pts[i - 1] + (pts[i] - pts[i - 1]) * (seg > 0f ? (d - dist[i - 1]) / seg : 1f);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Kills, where they stand, the live tweens whose target is this component or its transform (callers
        /// pass complete = false); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            Transform tr = target.transform;
            int n = 0;
            foreach (Tween t in TweenManager.Tweens)
            {
                if (!t.killed && t.owner == null && (ReferenceEquals(t.target, target) || ReferenceEquals(t.target, tr)))
                {
                    t.killed = true;
                    n++;
                }
            }
            return n;
        }

        /// <summary>Callers pass snapping = false.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, false, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new Vector3Tweener(target, () => target.position, v => target.position = v, endValue, duration, false));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, true, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, false, endValue, duration);
        }

        /// <summary>Rotates (world rotation) to the given euler angles, each axis the short way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenManager.Add(new Vector3Tweener(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, true));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new Vector3Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration, false));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, false, endValue, duration);
        }

        /// <summary>Shakes the local scale with plain random offsets that fade out.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato)
        {
            return TweenManager.Add(new ShakeTweener(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato));
        }

        /// <summary>Tweens the x (or else the y) of a vector property, leaving the other axes as they are.</summary>
        static Tweener Axis(Transform target, Func<Vector3> get, Action<Vector3> set, bool x, float endValue, float duration)
        {
            return Vector3Tweener.OfFloat(target, () => x ? get().x : get().y, f =>
            {
                Vector3 v = get();
                if (x) v.x = f; else v.y = f;
                set(v);
            }, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Adds the tween after the current end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Add(s.duration, t);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return s.Add(atPosition, t);
        }

        /// <summary>Adds the tween at the start time of the tween added last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            return s.Add(s.lastStart, t);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started)
            {
                t.delay = delay;
                t.delayLeft = delay;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops = -1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>The end value becomes an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (!t.started) t.relative = true;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>All loops included.</summary>
        public static float Duration(this Tween t)
        {
            return t.FullLength;
        }

        /// <summary>True from creation (its delay included) until it completes, is paused or is killed.</summary>
        public static bool IsPlaying(this Tween t)
        {
            return !t.killed && !t.paused && !t.complete;
        }

        /// <summary>Kills it where it stands (callers pass complete = false).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t.killed = true;
        }

        /// <summary>Back to the start values and playing again, its delay first (a non-autoKill tween also after it completed).</summary>
        public static void Restart(this Tween t)
        {
            t.DoRestart();
        }
    }
}
