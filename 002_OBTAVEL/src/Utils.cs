// The framework's small shared helpers: exception logging, fades, platform, prefs time stamps, hashing.
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace OBTAVEL
{
	public static class Utils
	{
		const string uid_pref = "OBTAVEL:UID";

		public static void LogException(Exception e, string prefix) {
			Debug.LogException(new CatchedException(prefix, e));
		}

		/// <summary>
		/// Shows the group, moves its alpha to target_alpha over duration, hides it when the alpha
		/// ends near 0, then calls callback.
		/// </summary>
		public static IEnumerator FadeAction(this CanvasGroup group, float target_alpha, float duration, Action callback, bool realtime) {
			group.gameObject.SetActive(true);
			float start_alpha = group.alpha;
			float start_time = realtime ? Time.unscaledTime : Time.time;
			float passed = 0f;
			while (passed < duration) {
				group.alpha = Mathf.Lerp(start_alpha, target_alpha, passed / duration);
				yield return null;
				passed = (realtime ? Time.unscaledTime : Time.time) - start_time;
			}
			group.alpha = target_alpha;
			if (target_alpha < .01f)
				group.gameObject.SetActive(false);
			if (callback != null)
				callback.Invoke();
		}

		public static RuntimePlatform GetTargetPlatform() {
			return Application.platform;
		}

		/// <summary>
		/// Outside the editor no asset file is written: a new instance is returned.
		/// </summary>
		public static T CreateScriptableAsset<T>(string path, string typeName = null) where T : ScriptableObject {
			return ScriptableObject.CreateInstance<T>();
		}

		/// <summary>
		/// True when the time saved under key by SetCurrentTimeToPref is older than time, or when
		/// nothing is saved.
		/// </summary>
		public static bool HasTimePassed(string key, TimeSpan time) {
			long saved;
			if (!long.TryParse(PlayerPrefs.GetString(key, string.Empty), out saved))
				return true;
			return DateTime.UtcNow - DateTime.FromBinary(saved) >= time;
		}

		public static void SetCurrentTimeToPref(string key) {
			PlayerPrefs.SetString(key, DateTime.UtcNow.ToBinary().ToString());
		}

		public static string Md5Sum(string text) {
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		public static T[] CopyAndAddToEnd<T>(T[] array, T item) {
			int length = array == null ? 0 : array.Length;
			T[] result = new T[length + 1];
			if (length > 0)
				Array.Copy(array, result, length);
			result[length] = item;
			return result;
		}

		/// <summary>
		/// A random id made once and kept in PlayerPrefs.
		/// </summary>
		public static string GetUID() {
			string uid = PlayerPrefs.GetString(uid_pref, string.Empty);
			if (string.IsNullOrEmpty(uid)) {
				uid = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(uid_pref, uid);
			}
			return uid;
		}

		/// <summary>
		/// Length in seconds of the clip with that name in the animator's controller, or 1 second
		/// when it has no such clip.
		/// </summary>
		public static float GetClipLength(Animator animator, string clipName) {
			var controller = animator != null ? animator.runtimeAnimatorController : null;
			if (controller != null) {
				foreach (AnimationClip clip in controller.animationClips) {
					if (clip != null && clip.name == clipName)
						return clip.length;
				}
			}
			return 1f;
		}
	}
}
