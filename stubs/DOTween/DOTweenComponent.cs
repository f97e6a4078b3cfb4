// Small working replacement of DOTween: the hidden runner object whose Update advances every live tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static int Kill(UnityEngine.Object target)
        {
            int count = 0;
            foreach (var t in tweens)
            {
                if (!t.killed && !t.completed && t.hasTarget && ReferenceEquals(t.target, target))
                {
                    t.killed = true;
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Every tween advances in Update only; DOTween can also run tweens in LateUpdate or
        /// FixedUpdate when told.
        /// </summary>
        void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            // Tweens started by a callback during this pass begin on the next frame.
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.completed) continue;
                if (t.hasTarget && t.target == null)
                {
                    t.killed = true;
                    continue;
                }
                try { t.Advance(t.ignoreTimeScale ? unscaled : scaled); }
                catch (System.Exception e)
                {
                    t.killed = true;
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.completed);
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                tweens.Clear();
            }
        }
    }
}
