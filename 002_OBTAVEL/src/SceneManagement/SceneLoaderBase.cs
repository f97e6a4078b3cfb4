using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace OBTAVEL.SceneManagement {
	/// <summary>
	/// Loader that loads scenes.
	/// </summary>
	public class SceneLoaderBase {
		/// <summary>
		/// Zero scene name.
		/// </summary>
		public const string zero_scene = "InitScene";
		public const string none_scene = "None";

		/// <summary>
		/// Fires when the screen fade in at the end while switching scenes and the next scene has not been loaded yet.
		/// </summary>
		public static event Action OnScreenObscured {
			add { screenObscured += value; }
			remove { screenObscured -= value; }
		}
		/// <summary>
		/// Event that fires when resource loading progress changes. Don't use it for level loading.
		/// </summary>
		public static event Action<float> OnLoadProgressChange;

		#region - SETTINGS -
		public static bool async_load {
			get { return OBTAVELSettings.settings.async_load; }
		}
		public static string[] splash_scenes {
			get { return OBTAVELSettings.settings.splash_scenes; }
		}
		public static string first_scene {
			get { return OBTAVELSettings.settings.first_scene_name; }
		}
		public static float splash_duration {
			get { return OBTAVELSettings.settings.splash_duration; }
		}
		public static float transition_duration {
			get { return OBTAVELSettings.settings.transition_duration; }
		}
		public static TransitionMethod transition_method {
			get { return OBTAVELSettings.settings.transition_method; }
		}
		#endregion

		#region - STATIC CACHE -
		static SafeEvent<Action> screenObscured;

		/// <summary>
		/// The static initializer reads settings, so OBTAVELSettings must be usable on the first
		/// access to this class.
		/// </summary>
		static string _target_scene = first_scene;
		static string previous_scene = none_scene;
		static string suspended_scene;
		static TransitionHandler transition_handler;
		#endregion

		#region - START -
		//В статичний конструктор заносити нічого не потрібно, щоб він лишався непотрібним
		//Все встановлюється в Initialisable метод
		[AwakeStatic(false)]
		public static void StaticAwake() {
			AwakeStatic.Done(typeof(SceneLoaderBase));
			// Manage "ContinueSwitchSceneAfterAd":
			Action on_ad_close = ContinueSwitchSceneAfterAd;
			// The same delegate is attached to both ad types, so closing either kind of ad resumes
			// a suspended scene switch.
			ADS.AdsInterop.OnInterstitialClosed += on_ad_close;
			ADS.AdsInterop.OnRewardedClosed += on_ad_close;

			// Load Splash:
			if (SceneManager.GetActiveScene().name == zero_scene) {
				//Add black image:
				GL.Clear(false, true, Color.black);
				LoadSplash();
			}
		}
		#endregion

		#region - TRANSITION -

		internal static void ScreenObscured() {
			if(screenObscured != null)
				screenObscured.Invoke();
		}
		internal static void CompleteTransition() {
			transition_handler = null;
		}

		internal static void ChangeLoadProgress(float percent) {
			try {
				if(OnLoadProgressChange != null)
					OnLoadProgressChange(percent);
			} catch(Exception e) {
				Utils.LogException(e, "SceneLoader: OnLoadProgressChange Error:");
			}
		}
		#endregion

		#region - DATA GETTING -

		/// <summary>
		/// Deprecated. Use <see cref="IsSceneActive"/> instead.
		/// </summary>
		[Obsolete("Deprecated. Use IsSceneActive instead", true)]
		public static bool IsSceneLoaded(string scene_name) {
			return false;
		}
		/// <summary>
		/// Determines whether scene is active.
		/// </summary>
		public static bool IsSceneActive(string scene_name) {
			Scene scene = SceneManager.GetActiveScene();
			// Build index 0 counts as the "None" scene, so IsSceneActive("None") is true in the
			// first build scene.
			return scene.name.Equals(scene_name, StringComparison.OrdinalIgnoreCase) || (scene.buildIndex == 0 && none_scene.Equals(scene_name, StringComparison.OrdinalIgnoreCase));
		}
		/// <summary>
		/// Gets the current scene name.
		/// </summary>
		/// <returns>The current scene name.</returns>
		public static string GetCurrentSceneName() {
			return SceneManager.GetActiveScene().name;
		}
		/// <summary>
		/// Deprecated. Use <see cref="GetCurrentSceneName"/> instead.
		/// </summary>
		/// <returns>The current scene name.</returns>
		[Obsolete("Renamed to GetCurrentSceneName()")]
		public static string GetStringCurrentScene() {
			return SceneManager.GetActiveScene().name;
		}
		/// <summary>
		/// May be null. Definitely NULL when advertisements are switched off.
		/// </summary>
		public static string GetSuspendedSceneName() {
			return suspended_scene;
		}
		/// <summary>
		/// Gets the name of the scene previous scene.
		/// </summary>
		/// <returns>The previous scene name.</returns>
		public static string GetPreviousSceneName() {
			return previous_scene;
		}
		/// <summary>
		/// Set the target scene for transitions. This method sets target before scene switching or for transition in scene.
		/// Second method is recommended to save scene name between scenes if you need it.
		/// </summary>
		/// <param name="scene">Scene name.</param>
		public static void SetTargetScene(string scene) {
			_target_scene = scene;
		}
		/// <summary>
		/// Get the current target scene set by <see cref="SetTargetScene"/>.
		/// </summary>
		/// <returns>The target scene.</returns>
		public static string GetTargetSceneName() {
			return _target_scene;
		}
		/// <summary>
		/// Returns true if scene loader is loading transition now.
		/// </summary>
		/// <returns><c>true</c> if this instance is loading level; otherwise, <c>false</c>.</returns>
		public static bool IsLoadingLevel() {
			return transition_handler != null;
		}
		/// <summary>
		/// Gets the transition handler.
		/// </summary>
		/// <returns>The transition handler.</returns>
		public static TransitionHandler GetTransitionHandler() {
			return transition_handler;
		}
		#endregion

		#region SwitchToScene

		/// <summary>
		/// Поступова заміна сцен
		/// </summary>
		/// <param name="target_scene">назва нової сцени</param>
		/// <param name="transition_type">метод заміни</param>
		public static TransitionHandler SwitchToScene(string target_scene, TransitionMethod transition_type = TransitionMethod.Default, float fade_duration = -1, LoadSceneMode scene_load_mode = LoadSceneMode.Single) {
			if(IsLoadingLevel()) {
				Debug.LogError("SceneLoader: There is still a transition to the scene, so the next transition is impossible!");
				return transition_handler;
			}
			if(string.IsNullOrEmpty(target_scene) || target_scene == none_scene) {
				Debug.LogError("SceneLoader: Switch to Null scene is impossible!");
				return null;
			}

			SetTargetScene(target_scene);
			transition_handler = new TransitionHandlerMain(fade_duration, transition_type, scene_load_mode);
			return transition_handler;
		}

		/// <summary>
		/// Exit from current scene via empty black screen. For stable freeze in black screen add scene offer, for example AnyLastButtonScript.
		/// </summary>
		/// <param name="target_scene">Scene to load.</param>
		public static TransitionHandler SwitchViaEmpty(string target_scene) {
			if(IsLoadingLevel()) {
				Debug.LogError("SceneLoader: There is still a transition to the scene, so the next transition is impossible!");
				return transition_handler;
			}
			if(string.IsNullOrEmpty(target_scene)) {
				Debug.LogError("SceneLoader: Switch to Null scene is impossible!");
				return null;
			}

			SetTargetScene(target_scene);
			transition_handler = new TransitionViaEmpty();
			return transition_handler;
		}

		/// <summary>
		/// Just wait specific time with blackscreen and shows Ads. Building for any action without scene switching or for demostration.
		/// </summary>
		/// <param name="on_screen_obscured">On screen obscured.</param>
		/// <param name="show_ads">Show ads.</param>
		/// <param name="override_duration">Override duration.</param>
		public static TransitionHandler SimulateTransition(Action on_screen_obscured, Action show_ads, float override_duration = -1) {
			return ApplyTransition(new SimulationTransitionHandler(on_screen_obscured, show_ads, override_duration));
		}

		/// <summary>
		/// Apply current scene transition. For custom transitions for scene switching.
		/// Or create transition and start it without scene switching.
		/// </summary>
		public static TransitionHandler ApplyTransition(TransitionHandler handler) {
			if(IsLoadingLevel()) {
				Debug.LogError("SceneLoader: There is still a transition to the scene, so the next transition is impossible!");
				return transition_handler;
			}
			transition_handler = handler;
			return transition_handler;
		}

		public static void LoadSplash() {
			CoroutineHandler.Start(SplashSequence());
		}
		static IEnumerator SplashSequence() {
			// Waits one frame so StaticAwake can finish before the first transition starts.
			yield return new WaitForEndOfFrame();
			for(int i = 0; i < splash_scenes.Length; i++) {
				// Calls that overlap a running transition are rejected with an error, so
				// splash_duration should be no shorter than a full transition.
				SwitchToScene(splash_scenes[i]);
				yield return new WaitForSeconds(splash_duration);
			}
			SwitchToScene(first_scene);
		}

		/// <summary>
		/// Add offer to check before scene switching.
		/// </summary>
		public static void AddOffer(ISceneOffer offer) {
			if(offer.IsEmpty())
				return;
			if(offers_list == null)
				InitializeSceneOffers();

			if(!offers_list.Contains(offer)) {
				offers_list.Add(offer);
				// The list is sorted ascending by priority, and CheckAllOffers walks it from the
				// end, so the highest priority offer is tried first.
				offers_list.Sort(SortByPriority);
			}
		}

		/// <summary>
		/// Removes the offer.
		/// </summary>
		public static void RemoveOffer(ISceneOffer offer) {
			if (offers_list != null)
				offers_list.Remove(offer);
		}

		/// <summary>
		/// Removes all offers of type T.
		/// </summary>
		public static void RemoveOffers<T>() where T : ISceneOffer {
			if (offers_list == null)
				return;

			for(int i = offers_list.Count - 1; i >= 0; i--) {
				if(offers_list[i] is T) {
					offers_list.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Finds the <see cref="ISceneOffer"/>.
		/// </summary>
		public static T FindOffer<T>() where T : ISceneOffer {
			if (offers_list == null)
				InitializeSceneOffers();

			for (int i = 0; i < offers_list.Count; i++) {
				if (offers_list[i] is T)
					return (T)offers_list[i];
			}
			return default(T);
		}

		//Задачник з'являється до початку будь-якої сцени
		static List<ISceneOffer> offers_list;
		static void InitializeSceneOffers() {
			offers_list = new List<ISceneOffer>(4);
			// Offers are found by reflection on types marked InitializeSceneOffer in
			// Assembly-CSharp; each needs a public parameterless constructor.
			InitializeSceneOffers(AppDomain.CurrentDomain.Load("Assembly-CSharp"));
			if (offers_list.Count > 0)
				offers_list.Sort(SortByPriority);
		}
		static void InitializeSceneOffers(Assembly assembly) {
			Type[] types;
			try {
				types = assembly.GetTypes();
			} catch(Exception e) {
				OBTAVEL.Utils.LogException(e, "SceneLoader: create offer");
				return;
			}

			Type att_type = typeof(InitializeSceneOfferAttribute);
			for(int i = 0; i < types.Length; i++)
				if(types[i].GetCustomAttributes(att_type, false).Length != 0)
					try {
						ISceneOffer offer = Activator.CreateInstance(types[i]) as ISceneOffer;
						if(offer == null) {
							Debug.LogError("Offer " + types[i].FullName + " are not ISceneOffer");
							continue;
						}
						if(!offer.IsEmpty())
							offers_list.Add(offer);
					} catch(Exception e) {
						OBTAVEL.Utils.LogException(e, "SceneLoader: create offer");
					}
		}

		internal static OfferReply CheckAllOffers(string current_scene) {
			if (offers_list == null)
				InitializeSceneOffers();

			if (offers_list.Count > 0) {
				string target_scene = _target_scene;
				// The loop runs backwards so invalid offers can be removed while iterating.
				for (int i = offers_list.Count - 1; i >= 0; i--) {
					if (!offers_list[i].IsValid()) {
						offers_list.RemoveAt(i);
						continue;
					}

					var reply = OfferReply.Skipped;
					try {
						reply = offers_list[i].TryShow(current_scene, target_scene);
					} catch (Exception e) {
						Utils.LogException(e, "SceneLoader: offer error");
					}

					if (reply == OfferReply.ShownNoAds) {
						// For an offer shown without ads, the target is kept as the suspended
						// scene and switching continues right away.
						suspended_scene = target_scene;
						ContinueSwitchSceneAfterAd();
						return reply;
					}
					if(reply == OfferReply.ShowWithAds) {
						// For an offer that shows ads, the target is kept as the suspended scene
						// and switching waits for the ad close callback.
						suspended_scene = target_scene;
						// Loadable must be regsitered to let user check internet connection etc for ad:
						return reply;
					}
				}
			}

			suspended_scene = null;
			ContinueSwitchSceneAfterAd();
			return OfferReply.Skipped;
		}
		internal static bool TrySetPreviousSceneName(string scene) {
			// Throws if offers_list has not been initialised yet, since no null check is made
			// here.
			for (int i = 0; i < offers_list.Count; i++) {
				// Offer scenes are never recorded as previous, so going back skips over them.
				if (scene == offers_list[i].OfferScene())
					return false;
			}
			previous_scene = scene;
			return true;
		}
		static int SortByPriority(ISceneOffer x, ISceneOffer y) {
			return x.priority.CompareTo(y.priority);
		}

		static void ContinueSwitchSceneAfterAd() { // Fired when Ad disappear or scene switcher apply its own hidden transition.
			if (IsLoadingLevel())
				transition_handler.ContinueSwitchSceneAfterAd();
		}

		#endregion

		#region - RESOURCES -

		/// <summary>
		/// Adds the loadable to global loadable collection. Loadable resources won't start loading if loadable was disposed.
		/// </summary>
		public static void AddLoadable(ILoadable loadable) {
			// Duplicates are matched by identifier, not by reference; an exception thrown by one
			// item is logged and that item skipped.
			for (int i = 0; i < loaddable_list.Count; i++) { // chech for contains:
				try {
					if (loaddable_list[i].identifier == loadable.identifier)
						return;
				} catch (Exception e) {
					Utils.LogException(e, "Loadable");
				}
			}
			loaddable_list.Add(loadable);
		}
		/// <summary>
		/// Removes the loadable from global loadable collection. Loadable won't load if it was not started.
		/// </summary>
		public static void RemoveLoadable(ILoadable loadable) {
			if (loadable == null || loadable.isDone)
				return;
			RemoveLoadable(loadable.identifier);
		}
		/// <summary>
		/// Removes the loadable from global loadable collection. Loadable won't load if it was not started.
		/// </summary>
		public static void RemoveLoadable(string identifier) {
			if (string.IsNullOrEmpty(identifier))
				return;
			for (int i = 0; i < loaddable_list.Count; i++) {
				if (identifier == loaddable_list[i].identifier) {
					try {
						loaddable_list[i].Dispose();
					} catch (Exception e) {
						Utils.LogException(e, "Loadable");
					}
					// To not cause any worse: A collection is modified during loop
					if (!IsLoadingLevel())
						loaddable_list.RemoveAt(i);
					return;
				}
			}
		}
		public static T FindLoadable<T>() where T : ILoadable {
			for (int i = 0; i < loaddable_list.Count; i++) {
				if (loaddable_list[i] is T)
					return (T)loaddable_list[i];
			}
			return default(T);
		}

		static List<ILoadable> loaddable_list = new List<ILoadable>();

		public static bool IsResourcesAreWaiting() {
			for(int i = 0; i < loaddable_list.Count; i++) {
				if(!loaddable_list[i].isDone)
					return true;
			}
			// Clear useless ILoadables:
			if (loaddable_list.Count > 0)
				loaddable_list.Clear();
			return false;
		}

		/// <summary>
		/// Resources loading coroutine.
		/// </summary>
		public static IEnumerator LoadResourcesAction() {
			if (IsResourcesAreWaiting()) {
				string loading_message = null;
				ServiceMessage service_mes = null;
				float load_percent = 0;
				int loading_part = 0;
				while (loading_part < loaddable_list.Count) {
					ILoadable temp_loadable = loaddable_list[loading_part];

					if (!temp_loadable.isDone) {
						// Each loadable gets an equal share of the progress bar, e.g. item 2 of 4
						// starts at 0.5 and its own progress adds up to 0.25.
						float done_percent = loading_part * (1F / loaddable_list.Count);
						Stack<IEnumerator> instructions = new Stack<IEnumerator>(5);
						// A stack runs nested IEnumerators inline, so sub-steps that yield
						// IEnumerators need no separate coroutine.
						instructions.Push(temp_loadable.GetEnumerator());
						while (instructions.Count > 0) {
							IEnumerator sequence = instructions.Peek();
							bool next;
							try {
								next = sequence.MoveNext();
							} catch (Exception e) {
								// An exception ends only that sequence; loading goes on with the
								// rest of the stack and the next loadable.
								Utils.LogException(e, "SceneResourcesLoader");
								next = false;
							}
							if (next) {
								float temp_progress = done_percent + (temp_loadable.progress / loaddable_list.Count);
								// The bar moves at most one unit per second, so it never jumps,
								// even when real progress does.
								load_percent = Mathf.MoveTowards(load_percent, temp_progress, Time.deltaTime);
								ChangeLoadProgress(load_percent);

								object cur = sequence.Current;
								if (cur is IEnumerator) {
									instructions.Push((IEnumerator)cur);
								} else {
									yield return cur;

									string download_speed = temp_loadable.GetProgressBytesString();
									if (!string.IsNullOrEmpty(download_speed)) {
										if (service_mes == null)
											service_mes = CreateUpdateMessage(out loading_message);
										service_mes.SetMessage(download_speed + " " + loading_message);
									} else {
										if (service_mes != null) {
											service_mes = null;
											ServiceMessage.Hide(0);
										}
									}
								}
							} else
								instructions.Pop();
						}
						// One frame is yielded between loadables even when no instruction yielded.
						yield return null;
					}

					loading_part++;
				}
				if (service_mes != null)
					ServiceMessage.Hide(0);

				// Очищуємо Loadable`и:
				loaddable_list.Clear();
			}
		}

		static ServiceMessage CreateUpdateMessage(out string message) {
			if (Languages.GetLanguage() == Languages.Language.Russian)
				message = " Пожалуйста, подождите, скачивается обновление.";
			else
				message = " Please wait, the update is downloading.";
			var service_mes = ServiceMessage.Show(message, 0);
			service_mes.SetPosition(TextAnchor.LowerCenter);
			service_mes.SetAlligment(TextAnchor.UpperRight);
			return service_mes;
		}

		#endregion
	}
}
