// The project's languages: detection from the system language and the saved choice (PlayerPrefs).
using System;
using UnityEngine;

namespace OBTAVEL
{
	public static class Languages
	{
		/// <summary>
		/// A member's name, lower-cased, is its folder name; Unknown means "not loaded yet" and
		/// None means "no language folder".
		/// </summary>
		public enum Language
		{
			Unknown = 0,
			None,
			Russian,
			English,
		}

		const string setting_pref = "OBTAVEL:Language";

		/// <summary>
		/// Languages shipped with the application, in local storage order.
		/// </summary>
		static readonly Language[] local_storage = { Language.Russian, Language.English };

		/// <summary>
		/// The language of the system; with use_saved, the saved choice comes first.
		/// </summary>
		public static Language DetectLanguage(bool use_saved = false) {
			if (use_saved) {
				Language saved;
				if (Enum.TryParse(PlayerPrefs.GetString(setting_pref, string.Empty), out saved) && IsAvailable(saved))
					return saved;
			}
			return Application.systemLanguage == SystemLanguage.Russian ? Language.Russian : Language.English;
		}

		public static bool IsAvailable(Language lang) {
			return IndexOfLocalStorage(lang) > -1;
		}

		public static void SaveSetting(Language lang) {
			PlayerPrefs.SetString(setting_pref, lang.ToString());
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The saved language, or the system one when nothing is saved.
		/// </summary>
		public static Language GetLanguage() {
			return DetectLanguage(true);
		}

		/// <summary>
		/// Index of the language among the shipped ones, -1 when it is not shipped.
		/// </summary>
		public static int IndexOfLocalStorage(Language lang) {
			return Array.IndexOf(local_storage, lang);
		}
	}
}
