// Stand-in for DOTween's Transform and RectTransform shortcuts (DOMove, DOAnchorPos...), written from
// the callers in src/. Each tween's target is the component, so DOTween.Kill(component) stops it.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec3(target, () => target.position, v => target.position = v, endValue, duration, AxisConstraint.None, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, AxisConstraint.None, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);

        /// <summary>
        /// DOTween's DOLocalRotate also takes a RotateMode argument, defaulting to Fast; this stub
        /// has no such parameter, so every rotation takes the shortest way on each axis.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
            => TweenPlugins.Rotation(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
            => TweenPlugins.Vec3(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, false);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(endValue, 0f), duration, AxisConstraint.X, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(0f, endValue), duration, AxisConstraint.Y, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, AxisConstraint.None, snapping);
    }
}
