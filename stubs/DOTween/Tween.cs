// Stand-in for DOTween's tween types (Tween, Tweener, TweenerCore, the getter/setter delegates),
// written from the callers in src/.
using System;
using DG.Tweening.Core.Easing;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, OutCubic, OutQuart }

    // A tween starts (takes its start value) at its first update, advances by Time.deltaTime each
    // frame, ends exactly on its end value, then fires OnComplete once and is killed.
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true;
        bool started;
        double elapsed;

        internal abstract void Startup();
        internal abstract void Apply(float eased);

        internal void Update(float deltaTime)
        {
            // Safe mode: a tween whose target is destroyed, or whose getter/setter throws, is killed.
            if (target is Object o && !o) { active = false; return; }
            bool done;
            try
            {
                if (!started) { started = true; Startup(); }
                elapsed += deltaTime;
                done = elapsed + 1e-5 >= duration;
                Apply(done ? 1f : EaseManager.Evaluate(ease, (float)elapsed, duration));
            }
            catch (Exception e)
            {
                active = false;
                Debug.LogWarning("DOTween: tween killed, its target failed: " + e.Message);
                return;
            }
            if (!done) return;
            active = false;
            try { onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public abstract class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // The object that DOTween.Kill(target) finds the tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // False once the tween has completed or been killed.
        public static bool IsActive(this Tween t) => t.active;

        // Stops the tween where it is, without completing it.
        public static void Kill(this Tween t) => t.active = false;
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // A tween of a value read by getter and written by setter; the plugin gives the value at an eased time.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal readonly DOGetter<T1> getter;
        internal readonly DOSetter<T1> setter;
        internal T1 startValue;
        internal readonly T2 endValue;
        internal TPlugOptions options;
        readonly Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> plugin;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            TPlugOptions options, Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> plugin)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.options = options;
            this.plugin = plugin;
            TweenManager.Add(this);
        }

        internal override void Startup() => startValue = getter();
        internal override void Apply(float eased) => setter(plugin(this, eased));
    }
}
