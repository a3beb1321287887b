// Stand-in for DOTween's static entry point and its tween manager, written from the callers in src/.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => TweenPlugins.Float(null, getter, setter, endValue, duration, false);

        // Kills (without completing) every live tween on the target; returns how many.
        public static int Kill(object target) => TweenManager.Kill(target);
    }
}

namespace DG.Tweening.Core
{
    // Updates the live tweens once a frame, before the scripts' Update, in creation order.
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager() => UnityStub.Engine.BeforeUpdate += Update;

        internal static void Add(Tween t) => tweens.Add(t);

        static void Update()
        {
            float dt = Time.deltaTime;
            // Tweens made during this update (in a callback) start next frame.
            for (int i = 0, n = tweens.Count; i < n; i++)
                if (tweens[i].active) tweens[i].Update(dt);
            tweens.RemoveAll(t => !t.active);
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (var t in tweens)
                if (t.active && target != null && ReferenceEquals(t.target, target)) { t.active = false; n++; }
            return n;
        }
    }
}
