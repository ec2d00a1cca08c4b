// Stand-in for the DOTween tweening library (DG.Tweening), written from the callers in src/ and
// DOTween's public docs: the tweens really run, advanced by the host's frame loop; they change the
// transform over their duration and call OnComplete at the end and OnKill when they are killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases exist in this stub, while DOTween's Ease has many more.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutExpo
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal bool relative;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal bool active = true;
        internal bool started;
        internal float elapsed;
        internal int completedLoops;

        /// <summary>Takes the start value, when the tween first runs.</summary>
        internal abstract void Begin();

        /// <summary>Sets the value at this share of the duration, before easing.</summary>
        internal abstract void Apply(float position);

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                default:
                    return t * (2 - t);
            }
        }

        /// <summary>Runs the tween on by dt: loops, and completes when the last loop ends.</summary>
        internal void Advance(float dt)
        {
            if (target is UnityEngine.Object obj && obj == null)
            {
                this.Kill();
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            while (active && elapsed >= duration)
            {
                Apply(1);
                completedLoops++;
                if (duration <= 0 || (loops != -1 && completedLoops >= loops))
                {
                    Finish();
                    return;
                }
                elapsed -= duration;
            }
            if (active)
            {
                Apply(elapsed / duration);
            }
        }

        internal void Finish()
        {
            onComplete?.Invoke();
            this.Kill();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly Func<Vector3, Vector3, float, Vector3> blend;
        Vector3 from;
        Vector3 to;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration,
            Func<Vector3, Vector3, float, Vector3> blend)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.blend = blend;
            DOTween.tweens.Add(this);
        }

        internal override void Begin()
        {
            from = getter();
            to = relative ? from + endValue : endValue;
        }

        internal override void Apply(float position)
        {
            setter(blend(from, to, Eased(Mathf.Clamp01(position))));
        }
    }

    /// <summary>Appended tweens play one after another; loops replay them from their first start values.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> steps = new List<(float, Tween)>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.tweens.Add(this);
        }

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            steps.Add((duration, t));
            duration += t.duration;
            return this;
        }

        internal override void Begin() { }

        /// <summary>
        /// This Apply never calls Eased, so SetEase on a Sequence changes nothing in this stub,
        /// while DOTween eases the whole sequence timeline.
        /// </summary>
        internal override void Apply(float position)
        {
            float time = position * duration;
            foreach (var (start, tween) in steps)
            {
                if (time < start || !tween.active)
                {
                    continue;
                }
                if (!tween.started)
                {
                    tween.started = true;
                    tween.Begin();
                }
                tween.Apply(tween.duration > 0 ? Mathf.Clamp01((time - start) / tween.duration) : 1);
            }
        }

        internal void KillSteps()
        {
            foreach (var (_, tween) in steps)
            {
                tween.active = false;
            }
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the running tweens of that target; returns how many.</summary>
        public static int Kill(object targetOrId)
        {
            // Only the target is compared in this stub, which has no SetId, while DOTween also
            // kills tweens whose id equals the argument.
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && Equals(tween.target, targetOrId))
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        /// <summary>Host frame loop: runs every tween on by the frame's time.</summary>
        internal static void Update(float dt)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.Advance(dt);
                }
            }
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
                return;
            }
            t.active = false;
            DOTween.tweens.Remove(t);
            (t as Sequence)?.KillSteps();
            t.onKill?.Invoke();
        }

        /// <summary>Jumps to the end value and completes.</summary>
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (!t.started)
            {
                t.started = true;
                t.Begin();
            }
            t.Apply(1);
            t.Finish();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // This stub keeps no loop type, so every loop restarts from the first start values,
            // while DOTween's SetLoops also takes the Yoyo and Incremental loop types.
            t.loops = loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);

        /// <summary>Shakes the scale by punch, vibrato times, fading out, and ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            // This stub takes no elasticity argument, which DOTween's DOPunchScale has.
            var tween = new Tweener(target, () => target.localScale, v => target.localScale = v, punch, duration,
                (start, end, t) => start + (end - start) * ((1 - t) * (float)Math.Sin(t * vibrato * Math.PI)));
            tween.relative = true;
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>Turns to the euler angles by the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration,
                (start, end, t) => new Vector3(Turn(start.x, end.x, t), Turn(start.y, end.y, t), Turn(start.z, end.z, t)));

        static float Turn(float from, float to, float t)
        {
            float delta = ((to - from) % 360 + 540) % 360 - 180;
            return from + delta * t;
        }
    }
}
