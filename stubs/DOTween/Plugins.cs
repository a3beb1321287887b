// Stand-in for DOTween's value plugins and their options (float, vector, rotation), written from the
// callers in src/.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's AxisConstraint, a flags enum with X as 2, Y as 4, Z as 8 and a W member,
    /// these values run 0 to 3 and there is no W.
    /// </summary>
    public enum AxisConstraint { None, X, Y, Z }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { public bool snapping; }

    public struct VectorOptions { public AxisConstraint axisConstraint; public bool snapping; }

    // Rotations take the shortest way on each axis (DOTween's RotateMode.Fast).
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Core
{
    // Makes the tweens: each plugin gives the value at an eased time, the end value itself at 1.
    static class TweenPlugins
    {
        internal static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> getter,
            DOSetter<float> setter, float end, float duration, bool snapping)
            => new TweenerCore<float, float, FloatOptions>(target, getter, setter, end, duration,
                new FloatOptions { snapping = snapping }, (t, e) =>
                {
                    float v = e >= 1f ? t.endValue : t.startValue + (t.endValue - t.startValue) * e;
                    return t.options.snapping ? Mathf.Round(v) : v;
                });

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vec3(object target, DOGetter<Vector3> getter,
            DOSetter<Vector3> setter, Vector3 end, float duration, AxisConstraint axis, bool snapping)
            => new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, end, duration,
                new VectorOptions { axisConstraint = axis, snapping = snapping },
                (t, e) => Mix(t.startValue, t.endValue, t.getter, e, t.options));

        internal static TweenerCore<Vector2, Vector2, VectorOptions> Vec2(object target, DOGetter<Vector2> getter,
            DOSetter<Vector2> setter, Vector2 end, float duration, AxisConstraint axis, bool snapping)
            => new TweenerCore<Vector2, Vector2, VectorOptions>(target, getter, setter, end, duration,
                new VectorOptions { axisConstraint = axis, snapping = snapping },
                (t, e) => Mix(t.startValue, t.endValue, () => t.getter(), e, t.options));

        // With an axis constraint only that component moves; the others keep their current value.
        static Vector3 Mix(Vector3 start, Vector3 end, DOGetter<Vector3> current, float e, VectorOptions o)
        {
            var v = e >= 1f ? end : Vector3.LerpUnclamped(start, end, e);
            if (o.snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            if (o.axisConstraint == AxisConstraint.None) return v;
            var c = current();
            if (o.axisConstraint == AxisConstraint.X) c.x = v.x;
            else if (o.axisConstraint == AxisConstraint.Y) c.y = v.y;
            else c.z = v.z;
            return c;
        }

        internal static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotation(object target,
            DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endEuler, float duration)
            => new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, getter, setter, endEuler, duration,
                new QuaternionOptions(), (t, e) =>
                {
                    if (e >= 1f) return Quaternion.Euler(t.endValue);
                    var a = t.startValue.eulerAngles;
                    var d = new Vector3(Mathf.DeltaAngle(a.x, t.endValue.x), Mathf.DeltaAngle(a.y, t.endValue.y),
                        Mathf.DeltaAngle(a.z, t.endValue.z));
                    return Quaternion.Euler(a + d * e);
                });
    }
}
