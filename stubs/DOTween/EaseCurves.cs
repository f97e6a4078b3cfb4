// Small working replacement of DOTween: the easing curves (Penner's equations on a 0..1 time).
using System;

namespace DG.Tweening.Core
{
    internal static class EaseCurves
    {
        const float HalfPi = (float)Math.PI / 2f;
        const float TwoPi = (float)Math.PI * 2f;

        // overshoot is the back overshoot, or the elastic amplitude (DOTween uses the same value).
        public static float Evaluate(Ease ease, float t, float overshoot)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
                case Ease.OutElastic:
                    return OutElastic(t, overshoot);
                default:
                    return t;
            }
        }

        static float OutElastic(float t, float amplitude)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            // The period is fixed at 0.3 of the tween; DOTween lets a tween set its own period,
            // which this stub does not read.
            const float period = 0.3f;
            float s;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                s = period / 4f;
            }
            else s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            return amplitude * (float)Math.Pow(2f, -10f * t) * (float)Math.Sin((t - s) * TwoPi / period) + 1f;
        }
    }
}
