/*
 * Holds one mediation configuration: the providers array, an order of indices into it for each ad
 * type, app ids, a location and three flags. Overwrite(string) accepts JSON either in this shape
 * or in the AdsRemoteSettings shape. Overwrite(AdsSettingsData) fills what the remote data left
 * empty from another instance, which in the shown callers is the local settings.
 * OverwriteFromOBTAVELSettings builds the Android or iPhone configuration from the project's
 * provider settings.
 */
using System;
using UnityEngine;

namespace OBTAVEL.ADS.Core
{
    [Serializable]
	public class AdsSettingsData:ScriptableObject
	{
		public int[] Banner;
		public int[] Interstitial;
		public int[] Rewarded;
		public MediationInfo[] providers;

		public string Location;
        public string admob_app_id;
        public string applovin_app_id;
        /// <summary>
        /// Flags are stored as bytes: 1 reads as true, 0 as false, and 2 marks a flag that incoming
        /// JSON did not set during a merge. The properties read any value but 1 as false.
        /// </summary>
        [SerializeField]
		private byte for_families;
		[SerializeField]
		private byte ask_consent;
		[SerializeField]
		private byte children_tagged = 1;
        
        /// <summary>
        /// Returns true when the text yielded a providers array by either format. The flags are
        /// preset to 2 so that any flag still at 2 afterwards is known to be unset by the JSON, and
        /// its previous value comes back.
        /// </summary>
        internal bool Overwrite(string jsonData)
		{
			if (string.IsNullOrEmpty(jsonData))
				return false;

			byte prev_children_tagged = children_tagged;
			children_tagged = 2;
			byte prev_for_families = for_families;
			for_families = 2;
			byte prev_ask_consent = ask_consent;
			ask_consent = 2;

			bool changed = false;
			// Existing providers are cleared when the text mentions "providers", so a non-null
			// array after the parse shows it came from this text. When the text does not mention
			// it, existing providers make the direct parse count as changed.
			if (providers != null && jsonData.IndexOf("providers") > 0)
				providers = null;
			try
			{
				JsonUtility.FromJsonOverwrite(jsonData, this);
				if (providers != null)
					changed = true;
			}
			catch { }

			if(!changed)
			{
				try
				{
					// Parsing as AdsRemoteSettings replaces providers, the three orders and
					// Location; an exception here leaves the result false.
					var remote_data = JsonUtility.FromJson<AdsRemoteSettings>(jsonData);
					remote_data.ParseAndOverwriteTo(this);
					changed = true;
				}
				catch (Exception e)
				{
					OBTAVEL.Utils.LogException(e, "@ AdsError @ ");
				}
			}

			if (children_tagged  == 2)
				children_tagged = prev_children_tagged;
			if (for_families == 2)
				for_families = prev_for_families;
			if (ask_consent == 2)
				ask_consent = prev_ask_consent;

			return changed ;
		}

		/// <summary>
		/// With no providers of its own, this instance takes data's providers as they are and
		/// leaves its orders unchanged. Otherwise, each provider with empty settings takes the
		/// settings of an equal provider in data, and the fallback is appended if it is missing.
		/// Each order is emptied when data's order is empty, or else gets the new fallback index
		/// appended. Example: providers [A, B] and Banner [1, 0], with a non-empty data.Banner,
		/// give providers [A, B, F] and Banner [1, 0, 2].
		/// </summary>
		internal void Overwrite(AdsSettingsData data)
		{
			if (providers == null || providers.Length == 0)
				providers = data.providers;
			else if(data.providers != null && data.providers.Length > 0)
			{
				var target_low_info = MediationInfo.CreateOBTAVELTargetLow();
				bool has_target = false;
				for (int i = 0; i < providers.Length; i++)
				{
					var info = providers[i];
					if(string.IsNullOrEmpty(info.settings))
					{
						for (int j = 0; j < data.providers.Length; j++)
						{
							// When several providers in data equal this one, the last one's
							// settings win.
							if(info.Equals(data.providers[j]))
							{
								info.settings = data.providers[j].settings;
							}
						}
					}
					if (!has_target && info.Equals(target_low_info))
						has_target = true;
				}
				if (!has_target)
				{
					providers = Utils.CopyAndAddToEnd(providers, target_low_info);
				}

				if (data.Banner == null || data.Banner.Length == 0)
					Banner = new int[0];
				else if (!has_target)
					Banner = Utils.CopyAndAddToEnd(Banner, providers.Length-1);

				if (data.Interstitial == null || data.Interstitial.Length == 0)
					Interstitial = new int[0];
				else if (!has_target)
					Interstitial = Utils.CopyAndAddToEnd(Interstitial, providers.Length - 1);

				if (data.Rewarded == null || data.Rewarded.Length == 0)
					Rewarded = new int[0];
				else if (!has_target)
					Rewarded = Utils.CopyAndAddToEnd(Rewarded, providers.Length - 1);
			}

			if (string.IsNullOrEmpty(admob_app_id))
				admob_app_id = data.admob_app_id;
			if (string.IsNullOrEmpty(applovin_app_id))
				applovin_app_id = data.applovin_app_id;

			// A flag still at 2, left unset by the JSON, takes data's value.
			if (children_tagged == 2)
				children_tagged = data.children_tagged;
			if (for_families == 2)
				for_families = data.for_families;
			if (ask_consent == 2)
				ask_consent = data.ask_consent;
		}

		/// <summary>
		/// Sets the two flags from OBTAVELSettings even when it then returns false. It returns
		/// false when the platform has no provider settings or is neither Android nor iPhone.
		/// </summary>
		internal bool OverwriteFromOBTAVELSettings(RuntimePlatform platform)
		{
			childrenTagged = OBTAVELSettings.settings.advanced_ads_children_tagged;
			forFamilies = OBTAVELSettings.settings.advanced_ads_for_families;

			if (platform == RuntimePlatform.Android)
			{
				var settings = OBTAVELSettings.settings.android_provider_settings;
				if (settings == null || settings.Length == 0)
					return false;
				// Four slots, in this order: Admob High, Mid, Low and AdmobRewarded.
				MediationInfo[] prefabs = new MediationInfo[]
				{
						new MediationInfo(Mediation.AdNetwork.Admob, "High"),
						new MediationInfo(Mediation.AdNetwork.Admob, "Mid"),
						new MediationInfo(Mediation.AdNetwork.Admob, "Low"),
						new MediationInfo(Mediation.AdNetwork.AdmobRewarded),
				};

				Mediation.Common.GoogleBaseProvider.GoogleAdsParams[] gad_params = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams[4];
				int next_provider_index=0;
				for (int i = 0; i < settings.Length; i++)
				{
					var param = settings[i].param;

					Mediation.Common.GoogleBaseProvider.GoogleAdsParams gad;
					// A param containing HIGHGAD goes to slot 0, MIDGAD to slot 1, and REWARDED to
					// slot 3 as the rewarded unit; anything else goes to slot 2.
					// next_provider_index counts the slots created.
					if(param.Contains("HIGHGAD"))
					{
						if (gad_params[0] == null)
						{
							gad_params[0] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad = gad_params[0];
					}
					else if(param.Contains("MIDGAD"))
					{
						if (gad_params[1] == null)
						{
							gad_params[1] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad = gad_params[1];
					}
					else if(param.Contains("REWARDED"))
					{
						if (gad_params[3] == null)
						{
							gad_params[3] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad_params[3].reward_AdUnit = settings[i].value;
						continue;
					}
					else
					{
						if (gad_params[2] == null)
						{
							gad_params[2] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad = gad_params[2];
					}

					// A param naming neither INTERSTITIAL nor BANNER still creates its slot but
					// sets no unit, so that provider joins no order.
					if (param.Contains("INTERSTITIAL"))
					{
						gad.inter_AdUnit = settings[i].value;
					}
					else if (param.Contains("BANNER"))
					{
						gad.banner_AdUnit = settings[i].value;
					}
					
				}

				// Created slots are packed in slot order, each with its params stored as JSON
				// settings, and each order lists the packed indices that have its unit. Example:
				// entries HIGHGAD_BANNER, a plain INTERSTITIAL and REWARDED create slots 0, 2 and
				// 3. That gives providers [High, Low, Rewarded], Banner [0], Interstitial [1] and
				// Rewarded [2].
				providers = new MediationInfo[next_provider_index];
				System.Collections.Generic.List<int> banner = new System.Collections.Generic.List<int>(4);
				System.Collections.Generic.List<int> interstitial = new System.Collections.Generic.List<int>(4);
				System.Collections.Generic.List<int> rewarded = new System.Collections.Generic.List<int>();
				for (int i = 0, ind = 0; i < 4; i++)
				{
					var gad_param = gad_params[i];
					if (gad_param != null)
					{
						providers[ind] = prefabs[i];
						providers[ind].settings = JsonUtility.ToJson(gad_param);
						if(!string.IsNullOrEmpty(gad_param.banner_AdUnit))
						{
							banner.Add(ind);
						}
						if(!string.IsNullOrEmpty(gad_param.inter_AdUnit))
						{
							interstitial.Add(ind);
						}
						if(!string.IsNullOrEmpty(gad_param.reward_AdUnit))
						{
							rewarded.Add(ind);
						}
						ind++;
					}
				}

				Banner = banner.ToArray();
				Interstitial = interstitial.ToArray();
				Rewarded = rewarded.ToArray();

				return true;
			}
			else if(platform == RuntimePlatform.IPhonePlayer)
			{
				// Same mapping as Android; only the REWARDED check is placed differently.
				var settings = OBTAVELSettings.settings.ios_provider_settings;
				if (settings == null || settings.Length == 0)
					return false;

				MediationInfo[] prefabs = new MediationInfo[]
				{
						new MediationInfo(Mediation.AdNetwork.Admob, "High"),
						new MediationInfo(Mediation.AdNetwork.Admob, "Mid"),
						new MediationInfo(Mediation.AdNetwork.Admob, "Low"),
						new MediationInfo(Mediation.AdNetwork.AdmobRewarded),
				};

				Mediation.Common.GoogleBaseProvider.GoogleAdsParams[] gad_params = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams[4];
				int next_provider_index = 0;
				for (int i = 0; i < settings.Length; i++)
				{
					var param = settings[i].param;

					Mediation.Common.GoogleBaseProvider.GoogleAdsParams gad;
					if (param.Contains("HIGHGAD"))
					{
						if (gad_params[0] == null)
						{
							gad_params[0] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad = gad_params[0];
					}
					else if (param.Contains("MIDGAD"))
					{
						if (gad_params[1] == null)
						{
							gad_params[1] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad = gad_params[1];
					}
					else if (!param.Contains("REWARDED"))
					{
						if (gad_params[2] == null)
						{
							gad_params[2] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad = gad_params[2];
					}
					else
					{
						if (gad_params[3] == null)
						{
							gad_params[3] = new Mediation.Common.GoogleBaseProvider.GoogleAdsParams();
							next_provider_index++;
						}
						gad_params[3].reward_AdUnit = settings[i].value;
						continue;
					}


					if (param.Contains("INTERSTITIAL"))
					{
						gad.inter_AdUnit = settings[i].value;
					}
					else if (param.Contains("BANNER"))
					{
						gad.banner_AdUnit = settings[i].value;
					}
					
				}

				providers = new MediationInfo[next_provider_index];
				System.Collections.Generic.List<int> banner = new System.Collections.Generic.List<int>(4);
				System.Collections.Generic.List<int> interstitial = new System.Collections.Generic.List<int>(4);
				System.Collections.Generic.List<int> rewarded = new System.Collections.Generic.List<int>();
				for (int i = 0, ind = 0; i < 4; i++)
				{
					var gad_param = gad_params[i];
					if (gad_param != null)
					{
						providers[ind] = prefabs[i];
						providers[ind].settings = JsonUtility.ToJson(gad_param);
						if (!string.IsNullOrEmpty(gad_param.banner_AdUnit))
						{
							banner.Add(ind);
						}
						if (!string.IsNullOrEmpty(gad_param.inter_AdUnit))
						{
							interstitial.Add(ind);
						}
						if (!string.IsNullOrEmpty(gad_param.reward_AdUnit))
						{
							rewarded.Add(ind);
						}
						ind++;
					}
				}
				Banner = banner.ToArray();
				Interstitial = interstitial.ToArray();
				Rewarded = rewarded.ToArray();

				return true;
			}

			return false;
		}


        public bool childrenTagged
        {
            get { return children_tagged == 1; }
            set { children_tagged = (byte)(value ? 1 : 0); }
        }

        public bool forFamilies
        {
            get { return for_families == 1; }
            set { for_families = (byte)(value ? 1 : 0); }
        }

        public bool askConsent
        {
            get { return ask_consent == 1; }
            set { ask_consent = (byte)(value ? 1 : 0); }
        }

    }
}
