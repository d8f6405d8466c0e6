// Stand-in for DOTween's core (DG.Tweening): Tween/Tweener, DOTween.To and the settings/control extensions. Each tween
// takes its start value on its first frame, moves linearly (every Ease is linear here) to the end value over its
// duration on the Engine's frame loop, calls OnUpdate each frame and OnComplete at the end, then is killed. A tween whose
// target object is destroyed is killed silently. No sequences, loops, delays, speed-based or real-time tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five names exist here, while DOTween's Ease also has Linear and the Sine, Quad and
    /// other families, so code naming those would not compile against this stub.
    /// </summary>
    public enum Ease { InCubic, InQuint, OutQuint, OutExpo, OutBack }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal bool started, killed;
        internal Ease ease;
        internal Action startup;
        internal Action<float> apply;
        internal TweenCallback onUpdate, onComplete;
    }

    public class Tweener : Tween
    {
        internal Tweener() { }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, p) => a + (b - a) * p);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * (double)p));

        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return Add(new Tweener { target = target, duration = duration, startup = () => start = get(), apply = p => set(lerp(start, end, p)) });
        }

        internal static Tweener Add(Tweener t)
        {
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && !o) { t.killed = true; continue; }
                try
                {
                    if (!t.started) { t.started = true; t.startup(); }
                    t.elapsed += dt;
                    float p = t.duration <= 0f ? 1f : Math.Min(1f, t.elapsed / t.duration);
                    t.apply(p);
                    t.onUpdate?.Invoke();
                    if (p >= 1f && !t.killed)
                    {
                        t.killed = true;
                        t.onComplete?.Invoke();
                    }
                }
                catch (Exception e)
                {
                    t.killed = true;
                    UnityEngine.Debug.LogWarning("DOTween: a tween callback threw and the tween was killed: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && !t.killed;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete)
            {
                if (!t.started) { t.started = true; t.startup(); }
                t.apply(1f);
            }
            t.killed = true;
            if (complete) t.onComplete?.Invoke();
        }
    }
}
