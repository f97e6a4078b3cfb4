/*
 * Base class for named resources loaded by coroutine, either directly or queued with
 * SceneLoaderBase for an upcoming scene. Subclasses supply the work through GetInstruction and
 * report progress. GetEnumerator wraps that work with the loadPrepared and isDone flags, so a
 * second enumerator waits for the first instead of repeating the work. A static list tracks
 * LoadAsync loads, so duplicate identifiers can be refused and AbortLoad can stop a load. Through
 * ISceneOffer the object can stay registered and queue itself when a transition reaches one of its
 * scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.SceneManagement;

namespace OBTAVEL
{
    public abstract class LoadableObject : ILoadable, IEnumerable, IDisposable, ISceneOffer
    {
        /// <summary>
        /// Entries are added by LoadAsync and removed when GetEnumerator finishes or by AbortLoad.
        /// Scans walk from the newest entry backwards.
        /// </summary>
        private static LinkedList<LoadableObject> async_load_objects = new LinkedList<LoadableObject>();

        /// <summary>
        /// Set when enumeration starts. Together with isDone it makes later load requests wait or
        /// be refused.
        /// </summary>
        public bool loadPrepared = false;
        /// <summary>
        /// Необходимые сцены на которые подписанны различные объекты
        /// </summary>
        protected ICollection<string> dependent_scenes;
        /// <summary>
        /// Общий размер загрузки в байтах
        /// </summary>
        protected long content_length;
        /// <summary>
        /// Handle of the LoadAsync coroutine, used by AbortLoad to stop it; null when none is
        /// running.
        /// </summary>
        protected Coroutine async_load_coroutine;

        public abstract float progress { get; }

        public string identifier { get; protected set; }

        public bool isDone { get; protected set; }

        protected abstract IEnumerator GetInstruction();

        public LoadableObject(string identifier)
        {
            this.identifier = identifier;
        }

        #region Load functions

        [Obsolete("Method renamed to LoadForNextScene()")]
        public LoadableObject Preload() => LoadForNextScene();

        /// <summary>
        /// Refused with an error log once the object is loaded or its enumeration has started.
        /// </summary>
        public LoadableObject LoadForNextScene()
        {
            if (!this.isDone && !this.loadPrepared)
                SceneLoaderBase.AddLoadable(this);
            else Debug.LogError("LoadableObject already loaded, but you try call LoadForNextScene().");

            return this;
        }

        /// <summary>
        /// May cause a lag if the object is heavy and slow to load.
        /// Also triggers coroutine, however, the 'Start' call must be called in the editor or static initializer.
        /// </summary>
        public LoadableObject LoadAsync()
        {
            if (!this.isDone && !this.loadPrepared)
            {
                // проверяем в списке объектов, пытающихся ассинхронно загрузиться, на предмет дублирования
                var last = async_load_objects.Last;
                // Matching is by identifier, not by instance. If another object with the same
                // identifier is already listed, this call returns without starting, and this
                // instance stays unloaded.
                while (last != null)
                {
                    if (last.Value.identifier == this.identifier)
                        return this; // такой объект уже загружается, прерываемся
                    last = last.Previous;
                }
                async_load_objects.AddLast(this);

                // Runs on the shared agent rather than the per-scene host.
                this.async_load_coroutine = CoroutineHandler.Start(this.GetEnumerator(), false);
            }

            return this;
        }

        /// <summary>
        /// May cause a lag if the object is heavy and slow to load.
        /// Also triggers coroutine, however, the 'Start' call must be called in the editor or static initializer.
        /// </summary>
        public LoadableObject LoadOnZeroScene()
        {
            this.LoadForNextScene();

            // Because && binds tighter than ||, the async load starts when the editor is not
            // playing, or when the active scene is not build index 0. In a player on scene 0, the
            // object is only queued for the next scene.
            if (Application.isEditor && !Application.isPlaying || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 0)
                this.LoadAsync();

            return this;
        }


        /// <summary>
        /// The done byte count is content_length times progress; for example, 2048 bytes at
        /// progress 0.5 gives "1/2 Kb". An unknown length of 0 gives an empty string.
        /// </summary>
        public string GetProgressBytesString()
        {
            if (this.content_length == 0)
                return string.Empty;

            return BytesToString((long)(this.content_length * this.progress), this.content_length);
        }

        /// <summary>
        /// Calling this method will definitively execute all instructions.
        /// Use it as an alternative <see cref="LoadAsync"/>. 
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Loading has already started elsewhere, so this only waits one frame at a time until
            // it is done.
            if (this.loadPrepared)
            {
                while (!this.isDone)
                    yield return null;
            }
            else
            {
                // Both flags are set before yielding, so an enumerator started during the load
                // takes the waiting branch.
                this.isDone = false;
                this.loadPrepared = true;

                // Yielding an IEnumerator makes Unity run it as a nested coroutine and resume here
                // once it ends.
                yield return this.GetInstruction();

                this.isDone = true;

                // Removing an object that is not listed, such as one loaded by the scene loader,
                // does nothing.
                async_load_objects.Remove(this);
                this.async_load_coroutine = null;
            }
        }

        /// <summary>
        /// clear to prepare, it is assumed that the object will be placed under a pool.
        /// </summary>
        public virtual void Dispose()
        {
            // Marking the object done makes the load and necessity methods ignore it from now on.
            this.isDone = true;
            this.async_load_coroutine = null;
        }

        [Obsolete("Method renamed to LoadForNextScene()")]
        public LoadableObject SetNecessaryAll() => LoadForNextScene();

        /// <summary>
        /// An empty collection means any target scene. For example, with current "Menu", target
        /// "Level1" and the list {"Level1"}, the object is queued now. If the target equals the
        /// current scene or is not listed, the object registers as an offer and waits for TryShow.
        /// </summary>
        public LoadableObject SetNecessaryFor(ICollection<string> necessary_for_scenes)
        {
            if (!isDone)
            {
                var target_scene = SceneLoaderBase.GetTargetSceneName();
                if (target_scene != SceneLoaderBase.GetCurrentSceneName())
                {
                    if (necessary_for_scenes.Count == 0 || necessary_for_scenes.Contains(target_scene))
                    {
                        SceneLoaderBase.AddLoadable(this);

                        // A non-null dependent_scenes means the object may be registered as an
                        // offer. That offer is removed because the object is already queued.
                        if (this.dependent_scenes != null)
                            SceneLoaderBase.RemoveOffer(this);

                        this.dependent_scenes = necessary_for_scenes;
                        return this;
                    }
                }

                // Registers the offer only once; later calls only replace the scene list.
                if (this.dependent_scenes == null)
                    SceneLoaderBase.AddOffer(this);

                this.dependent_scenes = necessary_for_scenes;
            }
            return this;
        }

        /// <summary>
        /// Undoes both registrations and drops the scene list, which also makes the offer invalid.
        /// </summary>
        public LoadableObject ClearNecessaryAll()
        {
            if (!isDone)
            {
                SceneLoaderBase.RemoveOffer(this);
                SceneLoaderBase.RemoveLoadable(this);
                this.dependent_scenes = null;
            }
            return this;
        }

        #endregion

        /// <summary>
        /// Accepts only absolute https URIs whose original string is well formed. Any exception
        /// gives false.
        /// </summary>
        public bool IsValidURL()
        {
            try
            {
                return Uri.TryCreate(this.identifier, UriKind.Absolute, out var uriResult)
                        && uriResult.Scheme == Uri.UriSchemeHttps
                        && uriResult.IsWellFormedOriginalString();
            }
            catch { return false; }
        }

        #region interface ISceneOffer

        int ISceneOffer.priority => 40;

        bool ISceneOffer.IsEmpty() => false;

        /// <summary>
        /// The offer stays valid while the object is unloaded and has a scene list.
        /// </summary>
        bool ISceneOffer.IsValid()
        {
            return !this.isDone && this.dependent_scenes != null;
        }

        /// <summary>
        /// Never accepts the offer. It only queues the object when a transition targets one of its
        /// scenes, then answers Skipped.
        /// </summary>
        OfferReply ISceneOffer.TryShow(string current_scene, string target_scene)
        {
            if (current_scene != target_scene)
                if (this.dependent_scenes.Count == 0 || this.dependent_scenes.Contains(target_scene))
                    SceneLoaderBase.AddLoadable(this);

            return OfferReply.Skipped;
        }

        ICollection<string> ISceneOffer.ScenesList() => this.dependent_scenes;

        /// <summary>
        /// !! emitted only <see cref="OfferReply.Accept"/>
        /// </summary>
        string ISceneOffer.OfferScene() => null;

        #endregion

        /// <summary>
        /// Stops, disposes and unlists only the newest async load with this identifier. It then
        /// removes the identifier from the scene loader's queue, even if no async load was found.
        /// </summary>
        public static void AbortLoad(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
                return;

            // прерываем асинхронную загрузку
            var last = async_load_objects.Last;
            while (last != null)
            {
                if (last.Value.identifier == identifier)
                {
                    CoroutineHandler.Stop(last.Value.async_load_coroutine);
                    last.Value.Dispose();
                    async_load_objects.Remove(last);
                    break;
                }
                last = last.Previous;
            }

            SceneLoaderBase.RemoveLoadable(identifier);
        }

        /// <summary>
        /// The unit comes from the size of total. For example, total 1536 gives floor(log1024 1536)
        /// = 1, so current 768 gives "0.75/1.5 Kb". Totals under 1024 use "b".
        /// </summary>
        public static string BytesToString(long current, long total)
        {
            int len = Mathf.Max(0, Mathf.FloorToInt(Mathf.Log(total, 1024)));
            double div = Math.Pow(1024, len);
            double Current = Math.Round(current / div, 2);
            double Total = Math.Round(total / div, 2);
            string s;
            switch (len)
            {
                default: s = "b"; break;
                case 1: s = "Kb"; break;
                case 2: s = "Mb"; break;
                case 3: s = "Gb"; break;
            }

            return string.Concat(Current, '/', Total, ' ', s);
        }

        /// <summary>
        /// [Not recommended]
        /// Class for transporting IEnumerator via a LoadableObject interface.
        /// </summary>
        public sealed class LoadableEnumerator : LoadableObject
        {
            private readonly IEnumerator instruction;

            public LoadableEnumerator(IEnumerator instruction, string identifier) : base(identifier)
            {
                this.instruction = instruction;
            }

            /// <summary>
            /// The progress is not measured; it cycles from 0 to 1 about every 3.3 seconds of
            /// scaled time.
            /// </summary>
            public sealed override float progress => Mathf.Repeat(Time.time * 0.3f, 1f);

            protected sealed override IEnumerator GetInstruction() => this.instruction;
        }
    }
}
