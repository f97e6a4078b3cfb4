/*
 * Base for offers that redirect a scene transition to an offer scene. TryShow is asked on each
 * transition. When the current scene is listed, enough time has passed and the network is
 * reachable, OnShow replaces the loader's target scene with OfferScene. When the offer scene
 * itself is left, OnClose stamps the time, so the interval counts from closing the offer.
 * Subclasses supply the priority, the offer scene and the scenes it may follow.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBTAVEL.SceneManagement
{
    public abstract class SceneOfferBase : ISceneOffer
    {
        /// <summary>
        /// Two minutes, measured in seconds of Time.time.
        /// </summary>
        public const float default_interval = 2 * 60f;

        public bool allowOnSameScene = false;

        public string target_scene
        {
            get
            {
                return SceneLoaderBase.GetTargetSceneName();
            }
        }

        public abstract int priority { get; }

        public abstract string OfferScene();

        public abstract HashSet<string> ScenesList();

        ICollection<string> ISceneOffer.ScenesList()
        {
            return ScenesList();
        }

        public virtual bool IsValid()
        {
            return true;
        }

        public virtual bool IsEmpty()
        {
            // Empty means there are no source scenes, or the offer scene is blank, is the loader's
            // none scene or is absent from the build.
            return IsInvalidScenesList(ScenesList()) || IsInvalidOfferScene(OfferScene());
        }

        public virtual bool CanBeShown(string current_scene)
        {
            return Application.internetReachability != NetworkReachability.NotReachable && ScenesList().Contains(current_scene);
        }

        public virtual float Interval(string current_scene)
        {
            return default_interval;
        }

        /// <summary>
        /// Checks run in order, with offer scene Offer as the example. Going from Menu to Game
        /// shows the offer if the delay has passed and CanBeShown holds, which sets the target to
        /// Offer. Leaving Offer closes it. Going from Menu to Menu is skipped unless
        /// allowOnSameScene is set. Targeting Offer directly only logs an error. The parameter
        /// hides the target_scene property.
        /// </summary>
        public OfferReply TryShow(string current_scene, string target_scene)
        {
            OfferReply reply = OfferReply.Skipped;
            if (target_scene == OfferScene())
                Debug.LogError("You can't call transition to " + OfferScene() + "! You must configure offer handler in CustomSettings scripts.");
            else if (current_scene.Equals(OfferScene()))
                reply = OnClose();
            else if (allowOnSameScene || !current_scene.Equals(target_scene))
            {
                if (IsDelayShowPassed(current_scene) && CanBeShown(current_scene))
                    reply = OnShow(current_scene);
            }
            return reply;
        }

        /// <summary>
        /// float.MinValue plus any interval stays far below Time.time, so the first delay check
        /// passes.
        /// </summary>
        protected float last_show_time = float.MinValue;

        public bool IsDelayShowPassed(string current_scene)
        {
            return Time.time > last_show_time + Interval(current_scene);
        }

        public virtual OfferReply OnShow(string current_scene)
        {
            SceneLoaderBase.SetTargetScene(OfferScene());
            return OfferReply.ShownNoAds;
        }

        public virtual OfferReply OnClose()
        {
            last_show_time = Time.time;
            return OfferReply.Skipped;
        }

        public bool IsInvalidOfferScene(string scene_name)
        {
            return string.IsNullOrEmpty(scene_name) || scene_name.Equals(SceneLoaderBase.none_scene) || !SceneExistInBuild(scene_name);
        }

        public bool IsInvalidScenesList(HashSet<string> scenes_list)
        {
            return scenes_list == null || scenes_list.Count == 0;
        }

        private bool SceneExistInBuild(string scene_name)
        {
            // In the editor outside play mode the build check is skipped and the scene counts as
            // present.
            if (Application.isEditor && !Application.isPlaying) return true;
            
            bool exist = Application.CanStreamedLevelBeLoaded(scene_name);
            if (!exist && Debug.isDebugBuild)
                Debug.LogError(GetType().Name + ": scene " + OfferScene() + " in build not found and offer logic is disabled.");
            return exist;
        }
    }
}
