/*
 * A disposable, enumerable load job that exposes its identifier, completion flag, progress value
 * and a byte-count progress string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;

using UnityEngine.SceneManagement;

namespace OBTAVEL
{
	public interface ILoadable : IEnumerable, IDisposable
	{
		string identifier { get; }
		bool isDone { get; }
		float progress { get; }
		string GetProgressBytesString();
	}
}
