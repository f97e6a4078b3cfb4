// Small working replacement of DOTween: the shortcut tweens on Transform, Camera and SpriteRenderer.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float from = 0f;
            return Add(target, duration, () => from = target.orthographicSize,
                f => target.orthographicSize = Lerp(from, endValue, f));
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color from = default;
            return Add(target, duration, () => from = target.color,
                f => target.color = new Color(Lerp(from.r, endValue.r, f), Lerp(from.g, endValue.g, f),
                    Lerp(from.b, endValue.b, f), Lerp(from.a, endValue.a, f)));
        }

        /// <summary>
        /// DOMove takes no snapping flag here, unlike DOTween's DOMove, DOMoveX and DOMoveY, so
        /// world positions are never rounded.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Add(target, duration, () => from = target.position,
                f => target.position = Lerp(from, endValue, f, false));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 0, endValue, false);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 1, endValue, false);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return Add(target, duration, () => from = target.localPosition,
                f => target.localPosition = Lerp(from, endValue, f, snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue, snapping);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        /// <summary>
        /// DOLocalRotate takes no RotateMode here and always turns the shortest way per axis;
        /// DOTween's takes a mode as DORotate does.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, endValue, duration, RotateMode.Fast, true);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Add(target, duration, () => from = target.localScale,
                f => target.localScale = Lerp(from, endValue, f, false));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localScale, v => target.localScale = v, 0, endValue, false);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localScale, v => target.localScale = v, 1, endValue, false);
        }

        // Kills (without completing) every tween whose target is this component; returns how many.
        public static int DOKill(this Component target)
        {
            // Takes no complete flag; DOTween's DOKill can complete the tweens first when asked.
            return DOTweenComponent.Kill(target);
        }

        // The euler angles go from the start to the end: by the shortest way per axis (Fast), or by
        // the whole difference (FastBeyond360, so -720 turns twice).
        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            Vector3 from = default, change = default;
            return Add(target, duration, () =>
            {
                from = local ? target.localEulerAngles : target.eulerAngles;
                change = mode == RotateMode.FastBeyond360
                    ? endValue - from
                    : new Vector3(Shortest(from.x, endValue.x), Shortest(from.y, endValue.y), Shortest(from.z, endValue.z));
            }, f =>
            {
                var v = from + change * f;
                if (local) target.localEulerAngles = v;
                else target.eulerAngles = v;
            });
        }

        static float Shortest(float from, float to)
        {
            if (to > 360f) to %= 360f;
            float change = to - from;
            float abs = Math.Abs(change);
            if (abs > 180f) change = change > 0f ? -(360f - abs) : 360f - abs;
            return change;
        }

        static Tweener Add(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            return DOTweenComponent.Add(new Tweener(target, duration, startup, apply));
        }

        // One axis of a vector property; the other axes are read each frame, so tweens on two axes combine.
        static Tweener Axis(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, bool snapping)
        {
            float from = 0f;
            return Add(target, duration, () => from = get()[axis], f =>
            {
                Vector3 v = get();
                v[axis] = Snap(Lerp(from, endValue, f), snapping);
                set(v);
            });
        }

        static float Lerp(float from, float to, float f) => from + (to - from) * f;

        static Vector3 Lerp(Vector3 from, Vector3 to, float f, bool snapping)
        {
            return new Vector3(Snap(Lerp(from.x, to.x, f), snapping), Snap(Lerp(from.y, to.y, f), snapping),
                Snap(Lerp(from.z, to.z, f), snapping));
        }

        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
    }
}
