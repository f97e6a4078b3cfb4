using System;
using System.Collections;
using OBTAVEL.SceneManagement;

namespace OBTAVEL {
	/// <summary>
	/// Wrapper for Async Operation loading. 
	/// </summary>
	public class LoadableAsyncOperation : ILoadable, IEnumerator {
		protected UnityEngine.AsyncOperation operation;

		protected bool disposed;
		protected bool started;
		protected readonly string hashCode;

		public LoadableAsyncOperation(UnityEngine.AsyncOperation operation) {
			if (operation == null) {
				this.disposed = true;
				this.hashCode = string.Empty;
			} else {
				this.operation = operation;
				this.hashCode = operation.GetHashCode().ToString();
			}
		}

		public string identifier {
			get { return hashCode; }
		}
		public bool isDone {
			// Reads operation with no null check; this works only because a null operation marks
			// the object disposed.
			get { return disposed || operation.isDone; }
		}
		public float progress {
			// An object built with a null operation counts as fully loaded.
			get { return operation == null ? 1 : operation.progress; }
		}

		/// <summary>
		/// Sets the callback for saving bundle reference. If bundle was disposed this callback will be called immediately.
		/// </summary>
		public LoadableAsyncOperation OnComplete(Action<UnityEngine.AsyncOperation> onComplete) {
			if (onComplete == null) {
				throw new ArgumentNullException("onComplete");
			} else if (disposed) {
				// A disposed wrapper runs the callback at once, possibly with a null operation.
				onComplete(operation);
				return this;
			}
			operation.completed += onComplete;
			return this;
		}

		/// <summary>
		/// The asset will be started to load with scene and added into globalbundle collection. To not load asset - call Dispose method .
		/// </summary>
		public LoadableAsyncOperation LoadForNextScene() {
			SceneLoaderBase.AddLoadable(this);
			return this;
		}

		#region ILoadable Implementations
		bool IEnumerator.MoveNext() {
			// The wrapper acts as its own enumerator and yields null each frame until the Unity
			// operation finishes.
			if(disposed || operation.isDone) {
				return false;
			} else {
				return true;
			}
		}
		public void Reset() {
			// Reset only clears the disposed flag, so it makes a disposed operation loadable
			// again.
			this.disposed = false;
		}
		public void Dispose() {
			this.disposed = true;
		}

		public IEnumerator GetEnumerator() {
			return this;
		}
		object IEnumerator.Current {
			get { return null; }
		}
		string ILoadable.GetProgressBytesString() {
			return null;
		}
		#endregion
	}
}
