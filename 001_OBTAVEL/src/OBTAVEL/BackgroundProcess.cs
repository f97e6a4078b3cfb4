/*
 * Obsolete wrapper that forwards to a LoadableObject, either one passed in or one built from an
 * enumerator plus identifier. Each fluent method calls the matching LoadableObject method and
 * returns the same wrapper for chaining. Enumerating the wrapper yields the loadable's own
 * enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
    [Obsolete("Logic moved to LoadableObject! BackgroundProcess will be removed.")]
    public class BackgroundProcess : IEnumerable
    {
        public readonly LoadableObject loadable;

        public BackgroundProcess(LoadableObject loadable)
        {
            this.loadable = loadable;
        }
        
        public BackgroundProcess(IEnumerator instruction, string identifier)
        {
            loadable = new LoadableObject.LoadableEnumerator(instruction, identifier);
        }

        public BackgroundProcess Start()
        {
            loadable.LoadAsync();
            return this;
        }

        public BackgroundProcess SetNecessaryAll()
        {
            loadable.SetNecessaryAll();
            return this;
        }

        public BackgroundProcess SetNecessaryFor(string[] necessary_for_scenes)
        {
            loadable.SetNecessaryFor(necessary_for_scenes);
            return this;
        }

        public BackgroundProcess ClearNecessaryAll()
        {
            loadable.ClearNecessaryAll();
            return this;
        }

        /// <summary>
        /// The static Abort cancels by identifier through LoadableObject.AbortLoad, while the
        /// instance Abort disposes only the wrapped object.
        /// </summary>
        public static void Abort(string identifier)
        {
            LoadableObject.AbortLoad(identifier);
        }

        public BackgroundProcess Abort()
        {
            loadable.Dispose();
            return this;
        }

        public IEnumerator GetEnumerator() => loadable.GetEnumerator();
    }
}
