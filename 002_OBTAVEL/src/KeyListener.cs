using System;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.SceneManagement;

namespace OBTAVEL {
	/// <summary>
	/// Listener that sucks up all your keyboard.
	/// Must be the only input.GetKeyDown receiver.
	/// </summary>
	[AddComponentMenu("")]
	public sealed class KeyListener : AgentObject<KeyListener> {
		static SafeEvent<Action<KeyCode>> on_key_pressed;
		static LinkedList<KeyCode> keys_to_check;

		static KeyListener() {
			keys_to_check = new LinkedList<KeyCode>();
			// Escape is always listened for from the start, so back button handling works without
			// calling AddKey.
			keys_to_check.AddFirst(KeyCode.Escape);
		}

		/// <summary>
		/// Registration new listener from the keyboard.
		/// Call <see cref="AddKey"/> to add default event to specific key.
		/// </summary>
		public static event Action<KeyCode> OnKeyPressed {
			add {
				// The agent is created before subscribing, so a listener added early still gets an
				// Update loop.
				CheckAgent();

				on_key_pressed += value;

				if (agent != null)
					agent.enabled = true;
			}
			remove {
				on_key_pressed -= value;

				// SafeEvent converts to bool as "has subscribers"; the agent stays disabled while
				// nobody listens, so Update costs nothing.
				if (!on_key_pressed && agent != null)
					agent.enabled = false;
			}
		}

		/// <summary>
		/// Add the specific key for listening and define on key pressed event to particular key.
		/// </summary>
		/// <param name="key">Keyboard key.</param>
		/// <param name="onPressed">On pressed action (Back button is default action). If this action is null then event will be called only when at least one action is registered to the <see cref="OnKeyPressed"/>.</param>
		public static void AddKey(KeyCode key, Action<KeyCode> on_pressed = null) {
			// The agent is re-enabled only when the key list was empty and there is a handler,
			// either the new one or an existing subscriber.
			if (keys_to_check.Count == 0 && agent != null) {
				if (on_pressed != null || on_key_pressed)
					agent.enabled = true;
			}

			if(!keys_to_check.Contains(key))
				keys_to_check.AddLast(key);

			if (on_pressed != null)
				OnKeyPressed += on_pressed;
		}
		/// <summary>
		/// Remove the key for listening. If there are removed all keys, listener will be removed.
		/// </summary>
		/// <param name="key">Keyboard key.</param>
		public static void RemoveKey(KeyCode key) {
			keys_to_check.Remove(key);

			if(keys_to_check.Count == 0 && agent != null)
				agent.enabled = false;
		}

		void Awake() {
			base.Awake();
			// Starts disabled when there is no subscriber yet; OnKeyPressed's add enables it
			// later.
			if(!on_key_pressed)
				enabled = false;
		}
		void Update() {
			// Key presses are dropped during a scene transition so a handler cannot start a second
			// switch halfway through a fade.
			if(SceneLoaderBase.IsLoadingLevel())
				return;

			//Перевіряємо натискання клавіш:
			for (var node = keys_to_check.First; node != null; node = node.Next)
				if (Input.GetKeyDown(node.Value))
					on_key_pressed.Invoke(node.Value);
		}
	}
}
