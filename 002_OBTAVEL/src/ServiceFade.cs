/*
 * Drives a full-screen fade overlay held by one live instance, and keeps a static list of
 * receivers that are told when the screen starts going dark or becomes fully visible. Static calls
 * first pass CheckUIAgent with the prefab path. Without an instance, the fade is skipped, the
 * matching event fires at once and the callback runs. With an instance, alpha is set at once for a
 * zero duration, or else animated by a coroutine stored in action, so that a newer fade or
 * StopAction can cancel it. The overlay's children act as loading UI.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
    [RequireComponent(typeof(CanvasGroup)), RequireComponent(typeof(Graphic))]
	public abstract class ServiceFade : AgentObject<ServiceFade> {

		protected const string prefab_path = "FadeScreen";

		static LinkedList<IFadeCallbackReceiver> fade_receivers = new LinkedList<IFadeCallbackReceiver>();

		CanvasGroup fade_group;
		GameObject[] children;
		Graphic background;
		Color default_color;

		Coroutine action;

		/// <summary>
		/// A second instance destroys only this component, keeping the first as agent. The overlay
		/// starts inactive, and its original background color is kept for later fades.
		/// </summary>
		protected void Awake() {
			if (agent) {
				Destroy(this);
				return;
			}
			agent = this;

			children = new GameObject[transform.childCount];
			for (int k = 0; k < children.Length; k++) {
				children[k] = transform.GetChild(k).gameObject;
			}

			fade_group = GetComponent<CanvasGroup>();
			background = GetComponent<Graphic>();
			default_color = background.color;

			gameObject.SetActive(false);
		}

		// --- Event' callers
		public static void CallEventBeganToGetDark() {
			// The loop walks a copy, so receivers can add or remove themselves during the call; a
			// receiver that throws is logged and the rest still run.
			for (var node = new LinkedList<IFadeCallbackReceiver>(fade_receivers).First; node != null; node = node.Next) {
				try {
					node.Value.OnScreenBeganToGetDark();
				} catch (Exception e) {
					Utils.LogException(e, "ServiceFade");
				}
			}
		}
		public static void CallEventBecameFullyVisible() {
			for (var node = new LinkedList<IFadeCallbackReceiver>(fade_receivers).First; node != null; node = node.Next) {
				try {
					node.Value.OnScreenBecameFullyVisible();
				} catch (Exception e) {
					Utils.LogException(e, "ServiceFade");
				}
			}
		}
		// ---

		// --- Receiver's setters
		public static void AddReceiver(IFadeCallbackReceiver receiver) {
			// Duplicates are detected with Equals, so a receiver already in the list is not added
			// again.
			for (var node = fade_receivers.First; node != null; node = node.Next) {
				try {
					if (node.Value.Equals(receiver))
						return;
				} catch (Exception e) {
					Utils.LogException(e, "ServiceFade");
				}
			}
			fade_receivers.AddLast(receiver);
		}
		public static void RemoveReceiver(IFadeCallbackReceiver receiver) {
			fade_receivers.Remove(receiver);
		}
		public static void RemoveReceiver<T>() where T : IFadeCallbackReceiver {
			// Next is read before Remove because a removed node is unlinked and its Next no longer
			// leads through the list.
			for (var node = fade_receivers.First; node != null;) {
				if (node.Value is T) {
					var remove = node;
					node = node.Next;
					fade_receivers.Remove(remove);
				} else {
					node = node.Next;
				}
			}
		}

		public static T FindReceiver<T>() where T : IFadeCallbackReceiver {
			for (var node = fade_receivers.First; node != null; node = node.Next) {
				if (node.Value is T)
					return (T)node.Value;
			}
			return default(T);
		}
		// ---

		// --- Effect's calling
		public static Coroutine FadeScreen(float target_alpha, float duration, Action callback = null) {
			return FadeScreen(target_alpha, duration, callback, Color.clear);
		}

		internal static void SetAlpha(float target_alpha) {
			if (CheckUIAgent(prefab_path)) {
				StopAction();
				agent.fade_group.alpha = target_alpha;
			}
		}

		public static Coroutine FadeScreen(float target_alpha, float duration, Action callback, Color background_color) {
			// Without an instance, the dark event fires above .99 and the visible event below .1;
			// a target in between fires neither before the callback runs.
			if (CheckUIAgent(prefab_path)) {
				return agent.FadeAction(target_alpha, duration, callback, background_color);
			} else {
				//alpha 0 is fullyVisible, alpha 1 is fullyLocked
				if (target_alpha > .99f) {
					CallEventBeganToGetDark();
				} else if (target_alpha < .1f) {
					CallEventBecameFullyVisible();
				}
				if (callback != null)
					callback.Invoke();
				return null;
			}
		}

		public static void SceneTransition(bool open, Action callback, float fade_time) {
			FadeScreen(open ? 0f : 1f, fade_time, callback);
		}

		[Obsolete("Now use extension method for CanvasGroup.FadeAction", true)]
		public static void SceneTransition(bool open, Action callback, CanvasGroup fade_group, float fade_time) { }

		protected Coroutine FadeAction(float target_alpha, float duration, Action callback, Color background_color) {
			// Color.clear means no color was given, so passing it restores the background's
			// original color.
			background.color = background_color == Color.clear ? default_color : background_color;
			// The dark event fires now, before the fade starts, while the visible event is
			// appended to the callback so it fires when the fade ends. Example: a target of .95
			// fires dark at once, .05 fires visible at the end, and .5 fires neither.
			if (target_alpha > .9f) {
				CallEventBeganToGetDark();
			} else if (target_alpha < .1f) {
				callback += CallEventBecameFullyVisible;
			}

			CoroutineHandler.Stop(action);
			// A zero duration finishes at once: the overlay is hidden below .01, shown above .99,
			// and left active or inactive as it is for values in between.
			if (Mathf.Approximately(duration, 0f)) {
				if (target_alpha < .01f) {
					fade_group.gameObject.SetActive(false);
				} else if (target_alpha > .99f) {
					fade_group.gameObject.SetActive(true);
				}
				fade_group.alpha = target_alpha;
				if (callback != null)
					callback.Invoke();
				return null;
			}
			return action = CoroutineHandler.Start(
				Utils.FadeAction(fade_group, target_alpha, duration, callback, true), false);
		}
		// ---

		// --- UI handler
		public static void ShowLoadingUI() {
			if (CheckUIAgent(prefab_path)) {
				for (int k = 0; k < agent.children.Length; k++) {
					agent.children[k].SetActive(true);
				}
			}
		}

		public static void HideLoadingUI() {
			if (CheckUIAgent(prefab_path)) {
				for (int k = 0; k < agent.children.Length; k++) {
					agent.children[k].SetActive(false);
				}
			}
		}
		// ---

		static internal void StopAction() {
			if (agent)
				CoroutineHandler.Stop(agent.action);
		}
	}
}
