// Stand-in for DOTween's easing functions (the eases src uses), written from their documented curves.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        // Eased progress (0..1) at time of duration.
        public static float Evaluate(Ease easeType, float time, float duration)
        {
            float t = duration > 0f ? Math.Clamp(time / duration, 0f, 1f) : 1f, r = 1f - t;
            switch (easeType)
            {
                case Ease.OutCubic: return 1f - r * r * r;
                case Ease.OutQuart: return 1f - r * r * r * r;
                default: return 1f - r * r; // OutQuad, DOTween's default ease
            }
        }
    }
}
