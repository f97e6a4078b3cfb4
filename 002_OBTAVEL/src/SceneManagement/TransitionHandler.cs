/*
 * Drives a scene transition as a fade-in, a load coroutine and a fade-out, with three variants
 * sharing the TransitionHandler base. The constructor hands PrepareTransition to NextFrameCall.
 * Each variant's PrepareTransition darkens the screen, or skips the fade, and then reports the
 * obscured screen to SceneLoaderBase. LoadAction starts only through ContinueSwitchSceneAfterAd,
 * at most once per handler, and calls SceneLoaderBase.CompleteTransition. TransitionHandlerMain
 * loads the target scene directly, TransitionViaEmpty first swaps the current scene for an empty
 * one, and SimulationTransitionHandler loads no scene, only resources and fades.
 */
using System.Collections;
using System;
using UnityEngine;

namespace OBTAVEL.SceneManagement
{
    /// <summary>
    /// Fades around an optional ad and resource loading without changing scene; screen_changed is
    /// called after the fade back has been started.
    /// </summary>
    internal sealed class SimulationTransitionHandler : TransitionHandler
    {
        readonly Action show_ads;
        readonly Action screen_changed;

        internal SimulationTransitionHandler(Action screen_changed, Action show_ads, float override_duration) : base(override_duration)
        {
            this.screen_changed = screen_changed;
            this.show_ads = show_ads;

            // Overrides the base defaults: no loading UI, and a black fade instead of the clear
            // colour set by the base constructor.
            visible_loading_ui = false;
            handle_loadables = true;
            fade_color = Color.black;
        }

        protected override void PrepareTransition()
        {
            ServiceFade.FadeScreen(1, fade_in_duration, ScreenGotObscured, fade_color);
        }

        void ScreenGotObscured()
        {
            ScreenObscured();

            // With no ad callback the load starts at once. Otherwise it starts only when
            // ContinueSwitchSceneAfterAd is called, which this class does not do itself after
            // show_ads.
            if (show_ads == null)
            {
                ContinueSwitchSceneAfterAd();
                return;
            }

            show_ads();
        }

        protected override IEnumerator LoadAction()
        {
            // Resources load only when handling is on and SceneLoaderBase reports resources
            // waiting; the loading UI is shown and hidden only in that case.
            bool resources_loading = handle_loadables && SceneLoaderBase.IsResourcesAreWaiting();
            if (resources_loading)
            {
                if (visible_loading_ui)
                    ServiceFade.ShowLoadingUI();
                yield return SceneLoaderBase.LoadResourcesAction();
            }

            SceneLoaderBase.CompleteTransition();

            if (resources_loading && visible_loading_ui)
                ServiceFade.HideLoadingUI();

            ServiceFade.FadeScreen(0, fade_out_duration, null, fade_color);

            // Exceptions from the callback are logged so they cannot escape the coroutine after
            // the transition has already completed.
            try
            {
                if (screen_changed != null)
                    screen_changed();
            }
            catch (Exception exc)
            {
                Utils.LogException(exc, "SceneLoader: OnScreenChanged Error:");
            }
        }
    }

    public abstract class TransitionHandler
    {
        public float fade_out_duration, fade_in_duration;
        public Color fade_color;
        /// <summary>
        /// Coroutine running LoadAction, kept so Complete can stop it.
        /// </summary>
        Coroutine loadAction;

        public bool visible_loading_ui = true;
        public bool handle_loadables = true;
        public bool allow_screen_obscured_event = true;

        /// <summary>
        /// Guards ContinueSwitchSceneAfterAd so that repeated calls start LoadAction only once.
        /// </summary>
        bool need_start_load = true;

        protected internal TransitionHandler(float duration)
        {
            // A negative duration means the settings' transition_duration is used, and
            // TransitionViaEmpty passes -1 for this. Both fades get the same value until
            // FadeInDuration or FadeOutDuration changes one.
            fade_in_duration = fade_out_duration = duration < 0 ? OBTAVELSettings.settings.transition_duration : duration;
            fade_color = Color.clear;

            // PrepareTransition reads the fade fields, so values from the subclass constructor and
            // chained setters take effect only if set before NextFrameCall runs it.
            NextFrameCall.Add(PrepareTransition);
        }

        internal void ContinueSwitchSceneAfterAd()
        {
            if (need_start_load)
            {
                need_start_load = false;
                loadAction = CoroutineHandler.Start(LoadAction(), false);
            }
        }

        #region Actions
        protected void ScreenObscured()
        {
            if (allow_screen_obscured_event)
                SceneLoaderBase.ScreenObscured();
        }

        /// <summary>
        /// Offers are checked against the scene being left, and that scene is then offered as the
        /// previous-scene name.
        /// </summary>
        protected void CheckAllOffers()
        {
            string current_scene = SceneLoaderBase.GetCurrentSceneName();
            SceneLoaderBase.CheckAllOffers(current_scene);
            SceneLoaderBase.TrySetPreviousSceneName(current_scene);
        }

        protected abstract void PrepareTransition();

        protected abstract IEnumerator LoadAction();

        /// <summary>
        /// Acts on the handler SceneLoaderBase currently holds, which need not be this one: it
        /// stops that handler's load coroutine, clears the fade instantly and completes the
        /// transition.
        /// </summary>
        public void Complete()
        {
            if (SceneLoaderBase.GetTransitionHandler() != null)
            {
                CoroutineHandler.Stop(SceneLoaderBase.GetTransitionHandler().loadAction);
                ServiceFade.FadeScreen(0, 0);
                SceneLoaderBase.CompleteTransition();
            }
        }
        #endregion

        #region Parameters
        /// <summary>
        /// Each setter returns this so options can be chained after creation.
        /// </summary>
        public TransitionHandler VisibleLoading(bool visible_loading_ui)
        {
            this.visible_loading_ui = visible_loading_ui;
            return this;
        }

        public TransitionHandler FadeColor(Color fade_color)
        {
            this.fade_color = fade_color;
            return this;
        }

        public TransitionHandler HandleILoadable(bool handle_all_resources)
        {
            handle_loadables = handle_all_resources;
            return this;
        }

        public TransitionHandler FadeInDuration(float in_fade)
        {
            fade_in_duration = in_fade;
            return this;
        }

        public TransitionHandler FadeOutDuration(float out_fade)
        {
            fade_out_duration = out_fade;
            return this;
        }

        public TransitionHandler AllowScreenObscuredEvent(bool allow)
        {
            allow_screen_obscured_event = allow;
            return this;
        }
        #endregion
    }

    internal sealed class TransitionHandlerMain : TransitionHandler
    {
        public readonly TransitionMethod transition_type;
        public readonly UnityEngine.SceneManagement.LoadSceneMode scene_load_mode;

        internal TransitionHandlerMain(float duration, TransitionMethod transition_type, UnityEngine.SceneManagement.LoadSceneMode scene_load_mode) : base(duration)
        {
            // Default is resolved here from settings, so later checks compare against a concrete
            // method.
            if (transition_type == TransitionMethod.Default)
                transition_type = OBTAVELSettings.settings.transition_method;
            this.transition_type = transition_type;
            this.scene_load_mode = scene_load_mode;
        }

        protected override void PrepareTransition()
        {
            switch (transition_type)
            {
                // With no transition method the scene change starts immediately without a fade,
                // after only the began-to-get-dark event.
                case TransitionMethod.None:
                    {
                        ServiceFade.CallEventBeganToGetDark();
                        ChangeScene();
                        return;
                    }
                default:
                    {
                        ServiceFade.FadeScreen(1, fade_in_duration, ChangeScene, fade_color);
                        return;
                    }
            }
        }

        void ChangeScene()
        {
            ScreenObscured();
            CheckAllOffers();
        }

        protected override IEnumerator LoadAction()
        {
            // Both the loading UI and resource loading happen only for Tween.
            if (transition_type == TransitionMethod.Tween && visible_loading_ui)
                ServiceFade.ShowLoadingUI();

            SceneLoaderBase.ChangeLoadProgress(0.01f);

            if (handle_loadables && transition_type == TransitionMethod.Tween)
                yield return SceneLoaderBase.LoadResourcesAction();

            string targetScene = SceneLoaderBase.GetTargetSceneName();
            if (OBTAVELSettings.settings.async_load) // Usually we expect to load scene smoothly at this step:
            {
                UnityEngine.AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(targetScene, scene_load_mode);

                // When the target scene cannot be loaded the call returns null and the settings'
                // first scene is loaded instead; if that also returns null, the progress loop is
                // skipped.
                if (op == null)
                {
                    targetScene = OBTAVELSettings.settings.first_scene_name;
                    op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(targetScene, scene_load_mode);
                }

                if (op != null)
                    while (!op.isDone)
                    {
                        // Shown progress is the operation's progress plus 0.1, capped at 1: 0.5
                        // shows 0.6, and 0.9 or more shows 1.
                        SceneLoaderBase.ChangeLoadProgress(Mathf.Min(op.progress + 0.1f, 1));
                        yield return null;
                    }

                SceneLoaderBase.ChangeLoadProgress(1);
            }
            else // Otherwise will work only this block:
            {
                SceneLoaderBase.ChangeLoadProgress(1);
                UnityEngine.SceneManagement.SceneManager.LoadScene(targetScene, scene_load_mode);
            }

            // Waits until SceneLoaderBase reports the loaded scene active before finishing, in the
            // synchronous branch too.
            while (!SceneLoaderBase.IsSceneActive(targetScene))
                yield return null;

            switch (transition_type)
            {
                case TransitionMethod.None:
                    {
                        ServiceFade.CallEventBecameFullyVisible();
                        SceneLoaderBase.CompleteTransition();
                        break;
                    }
                default:
                    {
                        // For any method other than None, the loading UI is hidden here whenever
                        // visible_loading_ui is set.
                        if (visible_loading_ui) ServiceFade.HideLoadingUI();
                        ServiceFade.FadeScreen(0, fade_out_duration, null, fade_color);
                        SceneLoaderBase.CompleteTransition();
                        break;
                    }
            }
        }
    }

    public class TransitionViaEmpty : TransitionHandler
    {
        /// <summary>
        /// Scene being left, captured inside LoadEmptyScene.
        /// </summary>
        string current_scene;

        internal TransitionViaEmpty() : base(-1)
        {
        }

        protected override void PrepareTransition()
        {
            ServiceFade.FadeScreen(1, fade_in_duration, SceneFaded, fade_color);
        }

        void SceneFaded()
        {
            ScreenObscured();

            // Runs after the fade-in ends, so the swap to the empty scene happens behind the dark
            // screen.
            CoroutineHandler.Start(LoadEmptyScene(), false);
        }

        IEnumerator LoadEmptyScene()
        {
            if (visible_loading_ui) ServiceFade.ShowLoadingUI();

            SceneLoaderBase.ChangeLoadProgress(0.01f);

            current_scene = SceneLoaderBase.GetCurrentSceneName();
            // An empty scene named none_scene is created before the current one is unloaded, so a
            // loaded scene remains throughout; unload progress is reported from 0 to 0.5.
            UnityEngine.SceneManagement.SceneManager.CreateScene(SceneLoaderBase.none_scene);
            UnityEngine.AsyncOperation op = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(current_scene);
            while (!op.isDone)
            {
                SceneLoaderBase.ChangeLoadProgress(op.progress * 0.5f);
                yield return null;
            }

            // When an offer is shown with ads the fade is cleared to alpha 0; LoadAction sets it
            // back to 1 before loading.
            if (SceneLoaderBase.CheckAllOffers(current_scene) == OfferReply.ShowWithAds)
                ServiceFade.SetAlpha(0);

            SceneLoaderBase.TrySetPreviousSceneName(current_scene);
        }

        protected override IEnumerator LoadAction()
        {
            ServiceFade.SetAlpha(1);

            if (handle_loadables)
                yield return SceneLoaderBase.LoadResourcesAction();

            // LoadSceneAsync and LoadScene without a mode load in Single mode, replacing the empty
            // placeholder scene.
            string target_scene = SceneLoaderBase.GetTargetSceneName();
            if (OBTAVELSettings.settings.async_load) // Usually we expect to load scene smoothly at this step:
            {
                UnityEngine.AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(target_scene);

                if (op == null)
                {
                    target_scene = OBTAVELSettings.settings.first_scene_name;
                    op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(target_scene);
                }

                while (!op.isDone)
                {
                    // Maps load progress from 0.6 upward: 0 shows 0.6, 0.4 shows 0.8, and 0.8 or
                    // more reaches the cap of 1.
                    SceneLoaderBase.ChangeLoadProgress(Mathf.Min(0.6f + op.progress * 0.5f, 1));
                    yield return null;
                }
                SceneLoaderBase.ChangeLoadProgress(1);
            }
            else // Otherwise will work only this block:
            {
                SceneLoaderBase.ChangeLoadProgress(1);
                UnityEngine.SceneManagement.SceneManager.LoadScene(target_scene);
            }

            while (!SceneLoaderBase.IsSceneActive(target_scene))
                yield return null;

            if (visible_loading_ui) ServiceFade.HideLoadingUI();
            ServiceFade.FadeScreen(0, fade_out_duration);
            SceneLoaderBase.CompleteTransition();
        }
    }
}
