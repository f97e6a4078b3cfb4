/*
 * Holds one static settings asset of editor options; its remaining static methods only forward to
 * Utils and OBTAVELSettings and return their results unchanged. The data type is an abstract
 * ScriptableObject, so a settings asset must be made from a concrete subclass. Its field
 * initializers give the values such an asset starts with.
 */
using System;
using UnityEngine;

namespace OBTAVEL
{
    /// <summary>
    /// Static editor data container is loading from data.
    /// </summary>
    public static class EditorOBTAVELSettings {
		const string path_to_editor_settings = "Assets/Game/Scripts/CustomSettings/EditorSettingsData.asset";

		public static EditorOBTAVELSettingsData settings;

		/// <summary>
		/// Init has an empty body, so calling it does not assign settings; the field stays null
		/// until something else sets it.
		/// </summary>
		public static void Init() {
		}
		[Obsolete("Moved to Utils. Use Utils.CreateScriptableAsset<T>(path, typeName) instead.")]
		public static T CreateAsset<T>(string path, string typeName) where T:ScriptableObject {
			return Utils.CreateScriptableAsset<T>(path, typeName);
		}
		[Obsolete("Moved to Utils. Use Utils.CreateScriptableAsset<T>(path) instead.")]
		public static T CreateAsset<T>(string path) where T : ScriptableObject {
			return Utils.CreateScriptableAsset<T>(path);
		}

		[Obsolete("Moved to Utils. Use Utils.GetTargetPlatform() instead.")]
		public static RuntimePlatform GetTargetPlatform() {
			return Utils.GetTargetPlatform();
		}

		[Obsolete("Moved to OBTAVELSettings. Use OBTAVELSettings.AllowedAssetBundles() instead.")]
		public static bool AllowedAssetBundles() {
			return OBTAVELSettings.AllowedAssetBundles();
		}
	}

	/// <summary>
	/// Because this class is abstract, code that reads settings works through whatever concrete
	/// subclass the asset was created from.
	/// </summary>
	public abstract class EditorOBTAVELSettingsData : ScriptableObject {

		public bool storage_target_platform_bundles_streaming;
		public RuntimePlatform target_editor_platform;
		public bool always_local_url_in_editor = true;
		public bool project_visualisation = true;
		public bool check_version_prototype = true;
		public bool allow_asset_bundles_in_editor = true;

		public string path_buffer_bundles = "Assets/BundlesStorage/CompiledBundles";
		public string path_reses_assetbundles = "Assets/BundlesStorage/BundleResources";
		public string name_multilanguage_sounds_folder = "MultiLanguage";
		public string name_nonlanguage_sounds_folder = "NonLanguage";
		public string cis_application_name = string.Empty;
		public string path_game_folder = "Assets/Game";
	}

}
