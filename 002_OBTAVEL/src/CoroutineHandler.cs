/*
 * Runs coroutines from static code on one of two hosts: a shared agent component, or a per-scene
 * GameObject created on demand, which is destroyed together with its coroutines when its scene
 * unloads. The Stop methods try both hosts, because a handle does not record where it was started.
 * Wait turns any yield instruction plus a callback into an enumerator that waits, calls back and
 * can repeat. WaitRealtime supplies a delay measured in unscaled time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
    [AddComponentMenu("")]
    public sealed class CoroutineHandler : AgentObject<CoroutineHandler>
    {
        /// <summary>
        /// Host for scene-bound coroutines. ForThisScene.OnDestroy clears it, so the next bound
        /// Start builds a new host.
        /// </summary>
        private static ForThisScene coroutinesOnScene;

        /// <summary>
        /// This overload uses the agent by default; the callback overload below defaults to the
        /// scene host.
        /// </summary>
        public static Coroutine Start(IEnumerator coroutine, bool bindOnScene = false)
        {
            if (bindOnScene)
            {
                if (!coroutinesOnScene)
                    coroutinesOnScene = new GameObject("CoroutineOnScene").AddComponent<ForThisScene>();
                return coroutinesOnScene.StartCoroutine(coroutine);
            }
            else
            {
                CheckAgent();
                return agent.StartCoroutine(coroutine);
            }
        }

        /// <summary>
        /// Wraps the instruction and callback in a Wait. Unlike the overload above, it binds to the
        /// scene by default.
        /// </summary>
        public static Coroutine Start(object instruction, Action callback, bool bindOnScene = true, bool repeating = false)
        {
            return Start(new Wait(instruction, callback, repeating), bindOnScene);
        }

        public static Coroutine StartOnScene(IEnumerator coroutine)
        {
            return Start(coroutine, true);
        }

        /// <summary>
        /// A null handle is ignored. Each host is checked with Unity's bool test, so a destroyed
        /// host is skipped.
        /// </summary>
        public static void Stop(Coroutine coroutine)
        {
            if (coroutine == null)
                return;

            if (agent)
                agent.StopCoroutine(coroutine);
            if (coroutinesOnScene)
                coroutinesOnScene.StopCoroutine(coroutine);
        }

        public static void Stop(IEnumerator coroutine)
        {
            if (coroutine == null)
                return;

            if (agent)
                agent.StopCoroutine(coroutine);
            if (coroutinesOnScene)
                coroutinesOnScene.StopCoroutine(coroutine);
        }

        /// <summary>
        /// Affects only the scene-bound host; coroutines on the agent keep running.
        /// </summary>
        public static void StopAllOnScene()
        {
            if (coroutinesOnScene)
                coroutinesOnScene.StopAllCoroutines();
        }

        #region Instrucions

        [Obsolete("Use new Wait() OR Start() instead.")]
        public static IEnumerator InstructionCallback(object instruction, Action callback, bool repeating) =>
            new Wait(instruction, callback, repeating);

        public class Wait : IEnumerator
        {
            private readonly object instruction;
            private readonly Action callback;
            public bool repeating;
            private bool callAction;

            public Wait(object instruction, Action callback, bool repeating = false)
            {
                this.instruction = instruction;
                this.callback = callback;
                this.repeating = repeating;
            }

            public Wait(float delay, Action callback, bool repeating = false, bool realtime = false)
            {
                this.callback = callback;
                this.repeating = repeating;

                if (realtime)
                    this.instruction = new WaitRealtime(delay);
                else
                    this.instruction = new WaitForSeconds(delay);
            }

            public object Current => instruction;

            /// <summary>
            /// The first call only sets callAction and returns true, so Unity waits on Current.
            /// Later calls run the callback and end unless repeating is on. For example, Wait(1f,
            /// cb) yields WaitForSeconds(1), and about one second later calls cb and returns false.
            /// </summary>
            public bool MoveNext()
            {
                // change call
                if (this.callAction)
                {
                    try
                    {
                        // Exceptions from the callback are logged and not thrown, so the coroutine
                        // still finishes or repeats.
                        this.callback?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Utils.LogException(e, "CoroutineHandler");
                    }

                    // repeating
                    if (this.repeating)
                        this.ResetInstruction();
                    //single call
                    if (!this.repeating) return false;
                }

                this.callAction = true;
                return true;
            }

            private void ResetInstruction()
            {
                // WaitForSeconds is not an IEnumerator, so it is not reset here. Only enumerators
                // such as WaitRealtime restart their delay; one that cannot restart ends the repeat.
                if (this.instruction is IEnumerator)
                    try { ((IEnumerator)this.instruction).Reset(); } catch (Exception e) { Utils.LogException(e, "CoroutineHandler"); this.repeating = false; }
            }

            /// <summary>
            /// Restarts the instruction and clears callAction, so the next MoveNext waits again
            /// before calling back.
            /// </summary>
            public void Reset()
            {
                this.ResetInstruction();
                this.callAction = false;
            }
        }

        /// <summary>
        /// The deadline is unscaledTime plus delay, set at construction and by Reset. MoveNext
        /// stays true until the deadline, so the wait ignores timeScale and still counts at
        /// timeScale 0. A delay of 0 or less ends on the first MoveNext.
        /// </summary>
        internal class WaitRealtime : IEnumerator
        {
            private float waitTime = 0;
            private readonly float delay;

            public object Current => null;

            public WaitRealtime(float time)
            {
                this.delay = time;
                this.Reset();
            }

            public bool MoveNext()
            {
                return Time.unscaledTime < this.waitTime;  
            }

            public void Reset()
            {
                this.waitTime = Time.unscaledTime + this.delay;
            }
        }
        #endregion

        /// <summary>
        /// Empty host component whose only role is to clear the static reference when it is
        /// destroyed.
        /// </summary>
        public sealed class ForThisScene : MonoBehaviour
        {
            private void OnDestroy()
            {
                coroutinesOnScene = null;
            }
        }
    }
}
