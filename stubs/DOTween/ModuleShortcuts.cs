// Stand-in for DOTween's UI and Sprite modules (DOFade on CanvasGroup, Graphic and SpriteRenderer),
// written from the callers in src/. Fades tween the alpha only; the target is the component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => TweenPlugins.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration, false);

        public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic target, float endValue, float duration)
            => TweenPlugins.Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, false);
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
            => TweenPlugins.Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, false);
    }
}
