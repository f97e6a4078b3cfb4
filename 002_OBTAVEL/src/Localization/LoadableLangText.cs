/*
 * Loads one language's localization text, parses it, and reports the result through the onDone
 * callback. For an identifier that passes the URL check, it first tries a cache file in the
 * temporary folder. Otherwise it downloads the file, parses it, and writes the raw text to the
 * cache on success. A cache file that fails to read or parse is deleted. Other identifiers are
 * loaded as a TextAsset from Resources. Parse and IO exceptions are logged rather than thrown.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace OBTAVEL.Localization {

	public class LoadableLangText : LoadableObject {

		public const string cacheFolder = "/CachedText/";

		private readonly TextFormat format;
		private readonly Languages.Language targetLang;
		private readonly LoadResult onDone;

		public LocalizationText result;

		/// <summary>
		/// No real progress is measured; the value just cycles from 0 to 1 once per second of game
		/// time.
		/// </summary>
		public override float progress {
			get { return Mathf.Repeat(Time.time, 1); }
		}

		public delegate void LoadResult(LocalizationText result, bool successfully, Languages.Language lang);
		public LoadableLangText(PathInfo path, TextFormat format, LoadResult onDone, Languages.Language targetLang = Languages.Language.None)
			: base(path.BuildResource(targetLang, true)) {
			// On an unsupported format the constructor returns before storing anything, so format,
			// targetLang and onDone keep their defaults and no callback will run.
			if (format == TextFormat.Auto || format == TextFormat.Obsolete) {
				Debug.LogError("LoadableLangText: are not supported text format " + format);
				return;
			}
			this.targetLang = targetLang;
			this.format = format;
			this.onDone = onDone;
		}
		protected override IEnumerator GetInstruction() {
			if (IsValidURL()) {
				string cachedPath;
				if (LoadFromCache(out cachedPath)) {
					yield break;
				}

				bool successfully = false;
				string text = null;
				// The download URL is the identifier plus the format's extension, while the cache
				// name comes from the identifier alone.
				using (WWW www = new WWW(identifier + LocalizationManager.FileExtension(format))) {
					yield return www;

					if (string.IsNullOrEmpty(www.error)) {
						text = www.text;
						if (!string.IsNullOrEmpty(text)) {
							try {
								successfully = LocalizationText.TryParse(text, format, out result, targetLang.ToString());
							} catch (Exception e) {
								Utils.LogException(e, "LoadableLangText: could not parse " + identifier + "\n");
							}
						}
					}
					// The callback runs for failures too, with successfully false, and it runs
					// before the cache write.
					if (onDone != null) {
						onDone(result, successfully, targetLang);
					}

					if (successfully) {
						try {
							File.WriteAllText(cachedPath, text);
						} catch (Exception e) {
							Utils.LogException(e, "LoadableLangText: Write cache error:");
						}
					}
				}
			} else {
				if (!LoadFromResources()) {
					if (onDone != null)
						onDone(null, false, targetLang);
					yield break;
				}
			}
		}

		public bool LoadFromResources() {
			bool success = false;
			try {
				TextAsset textAsset = Resources.Load<TextAsset>(identifier);
				if (textAsset) {
					success = LocalizationText.TryParse(textAsset.text, format, out result, targetLang.ToString());
				}
			}
			catch(Exception e) {
				Utils.LogException(e, "LoadableLangText: could not read resources " + identifier + "\n");
			}

			// A failed Resources load does not call back here; GetInstruction reports that failure
			// with a null result.
			if (success && onDone != null) {
				onDone(result, success, targetLang);
			}
			return success;
		}

		public bool LoadFromCache(out string cachedPath) {
			bool success = false;
			cachedPath = GetCachePath(identifier);
			if (File.Exists(cachedPath)) {
				string cache;
				try {
					cache = File.ReadAllText(cachedPath);
				} catch (Exception e) {
					Utils.LogException(e, "LoadableLangText: Read cache error:");
					cache = null;
				}
				if (!string.IsNullOrEmpty(cache)) {
					try {
						success = LocalizationText.TryParse(cache, format, out result, targetLang.ToString());
					} catch (Exception e) {
						Utils.LogException(e, "LoadableLangText: Read cache error:");
					}
				}

				// Deleting a cache file that does not parse means the next load downloads the text
				// again instead of failing on the same file.
				if (success) {
					if (onDone != null) {
						onDone(result, true, targetLang);
					}
					return true;
				} else {
					try {
						File.Delete(cachedPath);
					} catch (Exception e) {
						Utils.LogException(e, "LoadableLangText: Delete cache error:");
					}
				}
			}
			return success;
		}

		public static string GetCachePath(string url) {
			string folder = Application.temporaryCachePath + cacheFolder;
			if (!Directory.Exists(folder)) {
				try {
					Directory.CreateDirectory(folder);
				} catch (Exception e) {
					Utils.LogException(e, "LoadableLangText");
					return null;
				}
			}

			// Example: for an identifier ending in en.json and app version 1.2, the result is
			// <temporaryCachePath>/CachedText/en.json1.2.t, so a new app version never reads an
			// older cache. This returns null if the folder cannot be created.
			return folder + Path.GetFileName(url) + Application.version + ".t";
		}
	}
}
