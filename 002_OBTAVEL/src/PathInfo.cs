using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace OBTAVEL {
	/// <summary>
	/// Path information container.
	/// Path: [prefix]/[platform]/[version]/[language]/[postfix]
	/// </summary>
	[Serializable]
	public class PathInfo {
		// Predefined standard:
		/// <summary>
		/// Added to each platform postfix name (except Web).
		/// </summary>
		public const string postfix_bundles = "Bundles";
		public const string osx_standalone_unified = "StandaloneOSX";
		public const string windows_standalone_unified = "StandaloneWindows";
		public const string android_unified = "Android";
		public const string ios_unified = "iOS";
		/// <summary>
		/// The separator between folders.
		/// </summary>
		public const string separator = "/";
		/// <summary>
		/// The main project folder.
		/// </summary>
		public const string main_project_folder = "main";
		/// <summary>
		/// The value of asset version folder that asset path must not contain.
		/// </summary>
		public const uint without_version_folder = uint.MaxValue;
		/// <summary>
		/// This is usually string: "catalog/Bundles", "catalog/resources" (for local resources) or path to main project assets that begins with "https://".
		/// If the string is empty, the catalog will be searched at streaming or bundle path in root.
		/// </summary>
		public string prefix;
		/// <summary>
		/// The postfix to the path of the resource: "pictures/Bundles", "pictures/back" etc.
		/// The path must be without the platform folder or the language folder, which means that the language folder will be added BEFORE this postfix, and the platform folder will be added BEFORE the language folder.
		/// If you assign null to the postfix then the path to the root bundle directory will be generated.
		/// </summary>
		public string postfix;

		public PathInfo(string postfix, bool unique = true) {
			this.prefix = unique? string.Empty : main_project_folder;
			this.postfix = postfix;
		}
		public PathInfo(string prefix, string postfix) {
			this.prefix = prefix;
			this.postfix = postfix;
		}

		/// <summary>
		/// Returns full path.
		/// </summary>
		/// <param name="lang">Language.</param>
		public string Path(Languages.Language lang = Languages.Language.None) {
			// Platform folder and version come from the current runtime and global settings, so
			// the same PathInfo yields different paths on different devices or asset versions.
			return Path(lang, GetPlatformFolderName(), OBTAVELSettings.settings.global_assets_version_folder);
		}
		/// <summary>
		/// Returns full path.
		/// </summary>
		/// <param name="lang">Language.</param>
		/// <param name="platform">Platform folder name.</param>
		/// <param name="version">Asset version folder.</param>
		/// <param name="allow_editor_redirect">Some files, OBB/PAK and cache for example, should not be redirected even if <see cref="Languages.cfg_force_lang_folder"/> is enabled.</param>
		public string Path(Languages.Language lang, string platform, string version, bool allow_editor_redirect = true) {
			return Path(lang, Application.streamingAssetsPath, platform, version, allow_editor_redirect);
		}
		/// <summary>
		/// Returns full path.
		/// </summary>
		public string Path(Languages.Language lang, string local_root, string platform, string version, bool allow_editor_redirect = true, bool allow_local_lang = true) {
			// Result:
			StringBuilder str = new StringBuilder();

			string root_path;
			// A language found in local storage ignores the prefix entirely, so the path is built
			// from the local root and platform only, with no version folder.
			if (allow_local_lang && (Languages.IndexOfLocalStorage(lang) > -1)) { // 1. Local resources:
				root_path = null;
			} else if(prefix == main_project_folder) {
				root_path = OBTAVELSettings.settings.global_bundle_storage_path;
			} else {
				root_path = prefix;
			}

			// With no catalog root, the version is never added; version folders exist only inside
			// a separate catalog folder.
			if(string.IsNullOrEmpty(root_path)) { // Catalog in bundle root folder:
				if(!string.IsNullOrEmpty(local_root))
					str.Append(local_root).Append(separator);
				if(!string.IsNullOrEmpty(platform))
					str.Append(platform).Append(separator);
			} else { // Catalog in separated folder:
				// No separator is appended after root_path, so the prefix must already end with
				// "/" or it runs straight into the platform name.
				str.Append(root_path);
				if(!string.IsNullOrEmpty(platform))
					str.Append(platform).Append(separator);
				if(!string.IsNullOrEmpty(version))
					str.Append(version).Append(separator); // Add version only within catalog folder!
			}

			// Language and postfix are joined with no separator between them, so a postfix such as
			// "pictures/Bundles" needs its own leading "/" when a language is given.
			if(lang != Languages.Language.None)
				str.Append(lang.ToString().ToLower());

			// *Bundles, profile, drm etc.
			str.Append(postfix);

			return str.ToString();
		}

		public string BuildResource(Languages.Language lang, bool allow_local_lang = true, bool force_local = false) {
			StringBuilder str = new StringBuilder();
			str.Append(GetRootResource(lang, allow_local_lang, force_local));

			if(lang != Languages.Language.None)
				str.Append(lang.ToString().ToLower());

			// *Bundles, profile, drm etc.
			str.Append(postfix);

			return str.ToString();
		}
		public string GetRootResource(Languages.Language lang, bool allow_local_lang = true, bool force_local = false) {
			// force_local wins over allow_local_lang, so local resources are returned even for a
			// language that has no local storage.
			bool get_local = force_local || (allow_local_lang && (Languages.IndexOfLocalStorage(lang) > -1));
			string _prefix;
			if(prefix == main_project_folder) {
				_prefix = OBTAVELSettings.settings.global_bundle_storage_path;
			} else if(string.IsNullOrEmpty(prefix)) {
				// An empty or null prefix yields null rather than a path, and BuildResource then
				// starts directly with the language folder.
				return null;
			} else {
				_prefix = prefix;
			}

			if(get_local) {
				// For local resources only the last two segments of the prefix are kept, e.g.
				// "a/catalog/Bundles" becomes "catalog/Bundles"; with fewer than two separators
				// the prefix is returned as is.
				int folder_sep = _prefix.LastIndexOf(separator);
				if(folder_sep < 1)
					return _prefix;

				int sep = _prefix.LastIndexOf('/', folder_sep - 1);
				if(sep < 0)
					return _prefix;
				return _prefix.Substring(sep + 1);
			}
			return _prefix;
		}

		/// <summary>
		/// Main project path return false.
		/// </summary>
		public bool IsUnique() {
			return this.prefix != main_project_folder;
		}
		/// <summary>
		/// Set main project path to unique (true) or main project path (false).
		/// </summary>
		public void SetUnique(bool unique) {
			this.prefix = unique? string.Empty : main_project_folder;
		}
		/// <summary>
		/// Remote prefix begins with https://.
		/// </summary>
		public bool IsHttps() {
			// Throws NullReferenceException when prefix is null, which the (prefix, postfix)
			// constructor allows.
			return this.prefix.StartsWith("https://");
		}

		public sealed override string ToString() {
			// ignore language, local root, platform and version param:
			return Path(Languages.Language.None, string.Empty, string.Empty, string.Empty, false);
		}
		public sealed override bool Equals(object obj) {
			PathInfo other = obj as PathInfo;
			if (other == null)
				return false;
			// Equality covers prefix and postfix only, matching GetHashCode and the == operator,
			// so a PathInfo can be used as a dictionary key.
			return this.prefix == other.prefix && this.postfix == other.postfix;
		}
		public sealed override int GetHashCode() {
			var hashCode = 952899539;
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(prefix);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(postfix);
			return hashCode;
		}
		public static bool operator ==(PathInfo path1, PathInfo path2) {
			// The casts to object keep this from calling the overloaded == recursively.
			var path1IsNull = (object)path1 == null;
			var path2IsNull = (object)path2 == null;
			if(path1IsNull != path2IsNull)
				return false;

			if(path1IsNull)
				return true;
			// Return true if the fields match:
			return path1.prefix == path2.prefix && path1.postfix == path2.postfix;
		}
		public static bool operator !=(PathInfo path1, PathInfo path2) {
			return !(path1 == path2);
		}

		/// <summary>
		/// Unified platform folder name.
		/// </summary>
		/// <returns>The platform folder name.</returns>
		public static string GetPlatformFolderName() {
			return GetPlatformFolderName(Application.platform);
		}
		/// <summary>
		/// Unified platform folder name.
		/// </summary>
		/// <param name="platform">Platform.</param>
		public static string GetPlatformFolderName(RuntimePlatform platform) {
			string name;
			switch(platform) {
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					name = osx_standalone_unified;
					break;
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.WindowsPlayer:
					name = windows_standalone_unified;
					break;
				case RuntimePlatform.IPhonePlayer:
					name = ios_unified;
					break;
				case RuntimePlatform.Android:
					name = android_unified;
					break;
				default:
					// Any other platform uses its enum name, so WebGL gives "WebGLBundles"; every
					// result ends with "Bundles".
					name = platform.ToString();
					break;
			}
			return name + postfix_bundles;
		}

		/// <summary>
		/// Clears other cached versions.
		/// </summary>
		/// <param name="bundle">Relative path.</param>
		public static void ClearOtherCachedVersions(string bundle, Hash128 version) {
			// Only the file name is passed, because Unity caches bundles by name and not by
			// relative path.
			Caching.ClearOtherCachedVersions(System.IO.Path.GetFileName(bundle), version);
		}
	} // Path class ending
} // Namespace ending
