using System;
using StringSplitOptions = System.StringSplitOptions;

using UnityEngine;

namespace OBTAVEL.Utility
{
    /// <summary>
    /// Объект с версией Юнити.
    /// </summary>
    public static class UnityVersion
    {
		/// <summary>
		/// Enumeration of supported versions. Separated each representing specific features (API changes).
		/// </summary>
		public enum Version
        {
			/// <summary>
			/// Unity 5.4.x
			/// </summary>
            Unity5_4,
			/// <summary>
			/// Unity 2017.x
			/// </summary>
			Unity2017,
			/// <summary>
			/// Current Unity version (last possible).
			/// </summary>
            UnityLast
        }

		/// <summary>
		/// Always UnityLast; the Is20xxOrNewer checks are likewise fixed to true.
		/// </summary>
		public static Version Current() {
			return Version.UnityLast;
		}

		/// <summary>
		/// Path fragments of the per-version folders for the older versions.
		/// </summary>
		public static string[] NotSupportedVersions() {
			return new string[] {
                "/Core/"+Version.Unity5_4.ToString()+"/",
                "/Core/"+Version.Unity2017.ToString()+"/"
            };
		}

		public static bool Is2017OrNewer() {
			return  true;
		}
		public static bool Is2018OrNewer() {
			return true;
		}

		public static string GetNamePackageBadgeNewIcon() {
			return "PackageBadgeNew";
		}
	}
}
