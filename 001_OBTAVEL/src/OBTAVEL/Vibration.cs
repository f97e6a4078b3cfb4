/*
 * Holds the vibration switch in memory, read once from PlayerPrefs when the class initialises and
 * on (1) when nothing is saved; SetEnabled may change it for the session only or also save it.
 */
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// The vibration setting (on unless saved off); only phones vibrate.
	/// </summary>
	public static class Vibration
	{
		const string enabled_pref = "Vibration:Enabled";

		static bool enabled = PlayerPrefs.GetInt(enabled_pref, 1) == 1;

		public static bool IsAllowPlatform(RuntimePlatform platform)
		{
			return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		}

		public static bool IsEnabled() { return enabled; }

		public static void SetEnabled(bool param, bool save)
		{
			enabled = param;
			if (!save) return;
			PlayerPrefs.SetInt(enabled_pref, param ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
