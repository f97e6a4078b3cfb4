/*
 * Keeps assembly names as constants and looks up types by loading the named assembly into the
 * current AppDomain. Both lookups catch any exception, log a warning only in debug builds, and
 * return an empty array or null. Callers therefore test the result instead of handling exceptions.
 */
using System;
using UnityEngine;

namespace OBTAVEL
{
    public static class UsedAssemblies
    {
		//------------------- custom obtavel packs -------------------------
		/// <summary>
		/// Accessible packages for editor default, not stripped when building scripts.
		/// </summary>
		public const string custom = "Assembly-CSharp";
		public const string custom_editor = "Assembly-CSharp-Editor";
		
		//---------------------- obtavel packs -----------------------------
		public const string asset_bundles = "OBTAVEL.AssetBundles";
		public const string asset_bundles_editor = "OBTAVEL.AssetBundles-Editor";
		public const string popularity_rating = "OBTAVEL.PopularityRating";
		public const string popularity_rating_editor = "OBTAVEL.PopularityRating-Editor";
		public const string native_notification = "OBTAVEL.NativeNotification";
		public const string native_notification_editor = "OBTAVEL.NativeNotification-Editor";
		public const string basement = "OBTAVEL.Basement";
		public const string audio = "OBTAVEL.Audio";
		public const string core = "OBTAVEL.Core";
		public const string core_editor = "OBTAVEL.Core-Editor";
		public const string promo_module = "OBTAVEL.PromoModule";
		public const string ads = "OBTAVEL.ADS";
		public const string ads_editor = "OBTAVEL.ADS-Editor";
		public const string video = "OBTAVEL.Video";
		public const string video_editor = "OBTAVEL.Video-Editor";
		public const string target_ad = "OBTAVEL.ADS.TargetAd";


		/// <summary>
		/// When loading fails, this returns an empty array rather than null, so callers can loop
		/// over the result without a check.
		/// </summary>
		public static Type[] TryGetTypes(string assembly_name) {
            try {
                return AppDomain.CurrentDomain.Load(assembly_name).GetTypes();
            } catch (Exception e) {
                //pack may not exist
				if(Debug.isDebugBuild)
					Debug.LogWarning(string.Format("{0}: get types in assembly {1}\n{2}", nameof(UsedAssemblies), assembly_name, e.Message));
                return new Type[0];
            }
        }

		/// <summary>
		/// The result is null either when the assembly fails to load or when it loads but
		/// Assembly.GetType finds no type with that full name.
		/// </summary>
		public static Type TryGetType(string assembly_name, string type_name) {
			try {
				return AppDomain.CurrentDomain.Load(assembly_name).GetType(type_name);
			} catch (Exception e) {
				//pack may not exist
				if (Debug.isDebugBuild)
					Debug.LogWarning(string.Format("{0}: get type {1} in {2}\n{3}", nameof(UsedAssemblies), type_name, assembly_name, e.Message));
				return null;
			}
		}
	}
}
