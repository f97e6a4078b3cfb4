using System;

using UnityEngine;

namespace OBTAVEL
{
    public static class DelayedCallHandler {
		/// <summary>
		/// Выполнит метод через количество секунд.
		/// </summary>
		/// <param name="callback">Метод запускаемый в корутине.</param>
		/// <param name="t">Задержка перед запуском метода.</param>
		/// <param name="undestroyable">Вызывать даже после уничтожения корутинщика.</param>
		public static Coroutine DelayedCall(Action callback, float t, bool undestroyable = true) {
            // The third argument is the inverse of undestroyable.
            return CoroutineHandler.Start(new WaitForSecondsRealtime(t), callback, !undestroyable);
        }

        /// <summary>
        /// Same as DelayedCall, but time run modified.
        /// </summary>
        public static Coroutine DelayedCallScaled(Action callback, float t, bool undestroyable = true) {
            return CoroutineHandler.Start(new WaitForSeconds(t), callback, !undestroyable);
        }

        /// <summary>
        /// Останавливает вызов метода в корутине через DelayedCall()
        /// </summary>
        public static void StopDelayedCall(Coroutine call) {
            CoroutineHandler.Stop(call);
        }

		// ---
		/// <summary>
		/// Invokes a method of this or other object in `time` seconds/
		/// </summary>
		/// <param name="time">In seconds</param>
		/// <param name="realtime">If true, time is real seconds, if not - time is scaled.</param>
		/// <param name="undestroyable">If true, the invoke will be executed even if an initial object destroyed.</param>
		public static Coroutine Invoke(this object any, Action callback, float time, bool realtime = false, bool undestroyable = false) {
			if (callback == null) {
				throw new ArgumentNullException("callback");
			}
			// Delays shorter than one frame go to the next-frame queue and return null, so there
			// is no Coroutine to stop.
			if (time < Time.deltaTime) {
				NextFrameCall.Add(callback);
				return null;
			}
			return CoroutineHandler.Start(new CoroutineHandler.Wait(time, callback, false, realtime), !undestroyable);
		}
		/// <summary>
		/// Repeats every repeat_rate seconds until the returned coroutine is stopped.
		/// </summary>
		public static Coroutine InvokeRepeating(this object any, Action callback, float repeat_rate, bool realtime = false, bool undestroyable = false) {
			if (callback == null) {
				throw new ArgumentNullException("callback");
			}
			return CoroutineHandler.Start(new CoroutineHandler.Wait(repeat_rate, callback, true, realtime), !undestroyable);
		}
		// ---
	}
}
