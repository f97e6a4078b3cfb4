// Small working replacement of DOTween: the DOTween and DOVirtual statics and the getter/setter delegates.
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return DOTweenComponent.Add(new Tweener(null, duration,
                () => from = getter(),
                f => setter(from + (endValue - from) * f)));
        }

        public static Sequence Sequence() => DOTweenComponent.Add(new Sequence());
    }

    public static class DOVirtual
    {
        // The callback runs at the end of each loop; ignores Time.timeScale unless told otherwise.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTweenComponent.Add(new Sequence
            {
                duration = delay,
                ignoreTimeScale = ignoreTimeScale,
                onStepComplete = callback
            });
        }
    }
}
