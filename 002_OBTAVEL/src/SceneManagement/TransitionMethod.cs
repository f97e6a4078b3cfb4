using System;

namespace OBTAVEL.SceneManagement
{
	[System.Serializable]
	public enum TransitionMethod
	{
		/// <summary>
		/// Serialized by index, so add new methods only at the end.
		/// </summary>
		Default,
		Tween,
		None,
		TransitionScreen = Tween, // the game's name for the loading-screen transition
	}
}
