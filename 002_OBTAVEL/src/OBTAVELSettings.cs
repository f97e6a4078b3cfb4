// The project's settings: loaded once from Resources/OBTAVELSettings (JSON) on first access.
using System;
using UnityEngine;
using OBTAVEL.IAP;
using OBTAVEL.SceneManagement;

namespace OBTAVEL
{
	public static class OBTAVELSettings
	{
		const string resources_path = "OBTAVELSettings";

		static OBTAVELSettingsData data;

		public static OBTAVELSettingsData settings {
			get {
				if (data == null)
					data = Load();
				return data;
			}
		}

		/// <summary>
		/// Set from the hidden debug window; not saved.
		/// </summary>
		public static bool isUnlockedProgress { get; set; }

		public static bool AllowedAssetBundles() {
			// In the editor, bundles are used only when the editor settings allow them.
			return !Application.isEditor || (EditorOBTAVELSettings.settings != null && EditorOBTAVELSettings.settings.allow_asset_bundles_in_editor);
		}

		static OBTAVELSettingsData Load() {
			var asset = Resources.Load<TextAsset>(resources_path);
			if (asset == null) {
				Debug.LogError("OBTAVELSettings: Resources/" + resources_path + " not found, defaults are used.");
				return new OBTAVELSettingsData();
			}
			return JsonUtility.FromJson<OBTAVELSettingsData>(asset.text);
		}
	}

	[Serializable]
	public class OBTAVELSettingsData
	{
		// Scenes
		public string first_scene_name = "main";
		public string[] splash_scenes = new string[0];
		public float splash_duration = 2f;
		public float transition_duration = 0.5f;
		public TransitionMethod transition_method;
		public bool async_load = true;
		public bool static_awake_initialization = true;

		// Application and bundles
		public string ios_app_alias;
		public string itunes_app_url;
		public string global_assets_version_folder;
		public string global_bundle_storage_path;

		// Screenshots
		public KeyCode resized_capture_hotkey;
		public bool locking_capture_aspects;

		// Ads
		public float ads_interstitial_delay;
		public float ads_rewarded_vidoe_delay;
		public bool ads_manager_debug;
		public bool manager_google_debug;
		public bool advanced_ads_children_tagged;
		public bool advanced_ads_for_families;
		public ProviderParam[] android_provider_settings = new ProviderParam[0];
		public ProviderParam[] ios_provider_settings = new ProviderParam[0];

		// Analytics
		public string analytics_id;
		public bool analytics_manager_debug;

		// Purchases
		public bool billing_manager_debug;
		public ProductProperties[] products_SKU = new ProductProperties[0];
	}

	/// <summary>
	/// One ad key of a platform, e.g. param "HIGHGAD_BANNER" with the ad unit as value.
	/// </summary>
	[Serializable]
	public class ProviderParam
	{
		public string param;
		public string value;
	}
}
