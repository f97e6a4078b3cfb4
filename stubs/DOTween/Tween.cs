// Small working replacement of DOTween: Tween, Tweener and Sequence, advanced frame by frame by the runner.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration;
        internal float delay;
        internal bool ignoreTimeScale;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool completed;

        float delayElapsed;
        float position;
        int completedLoops;
        bool started;

        internal abstract void Startup();
        internal abstract void Apply(float value);

        // Moves the tween on by dt seconds: delay first, then the loops; on the last loop's end it
        // sets the final value and calls OnComplete once.
        internal void Advance(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            position += dt;
            while (position >= duration)
            {
                position = duration > 0f ? position - duration : 0f;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Apply(Eased(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f));
                    completed = true;
                    Call(onStepComplete);
                    Call(onComplete);
                    return;
                }
                Call(onStepComplete);
                if (killed || duration <= 0f) break;
            }
            if (killed) return;
            float f = duration > 0f ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) f = 1f - f;
            Apply(Eased(f));
        }

        float Eased(float f) => EaseCurves.Evaluate(ease, f, overshoot);

        // Like DOTween's safe mode: an error inside a callback is logged and the tween goes on.
        void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { UnityEngine.Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e); }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            hasTarget = target is object;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup();
        internal override void Apply(float value) => apply(value);
    }

    // Only an empty sequence (DOTween.Sequence()) and the interval of DOVirtual.DelayedCall are made.
    public sealed class Sequence : Tween
    {
        /// <summary>
        /// Empty, so a sequence here only counts down its delay and duration and runs its
        /// callbacks; DOTween's Sequence also plays the tweens and callbacks inserted into it.
        /// </summary>
        internal override void Startup() { }
        internal override void Apply(float value) { }
    }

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

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // true: the tween runs on unscaled time (goes on while Time.timeScale is 0).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.ignoreTimeScale = isIndependentUpdate;
            return t;
        }
    }

    /// <summary>
    /// WaitForCompletion here returns a CustomYieldInstruction that the caller's coroutine polls
    /// each frame; DOTween's own returns a YieldInstruction from a coroutine DOTween starts itself.
    /// </summary>
    public static class TweenExtensions
    {
        // For `yield return t.WaitForCompletion()`: waits until the tween completes or is killed.
        public static UnityEngine.CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForCompletion(t);
    }
}

namespace DG.Tweening.Core
{
    internal sealed class WaitForCompletion : UnityEngine.CustomYieldInstruction
    {
        readonly Tween tween;

        public WaitForCompletion(Tween tween) { this.tween = tween; }

        public override bool keepWaiting => !tween.killed && !tween.completed;
    }
}
