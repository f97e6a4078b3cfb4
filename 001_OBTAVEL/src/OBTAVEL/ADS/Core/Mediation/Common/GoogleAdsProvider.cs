/*
 * Shared Google Mobile Ads support: GoogleAdsRequest builds each AdRequest from the content
 * settings and consent, and GoogleBaseProvider is the base for providers on that SDK. The static
 * constructor runs before the first provider is used, initializing MobileAds when an app id is
 * configured and turning on pausing in the background on iOS. Init loads ad unit ids from the
 * settings JSON or the subclass's demo parameters. Consent changes are pushed into every existing
 * Google agent.
 */
namespace OBTAVEL.ADS.Core.Mediation.Common {

	using OBTAVEL.ADS.Core.Mediation.Agents;
	using GoogleMobileAds.Api;
	using System;

	using UnityEngine;

	/// <summary>
	/// The child-directed tag, content rating and families flag are added only when
	/// ad_content_settings is non-null; the non-personalized flag ("npa" = "1") is added whenever
	/// there is no consent.
	/// </summary>
	public class GoogleAdsRequest {
		/// <summary>
		/// Each builder call returns the builder, which is reassigned so the extras accumulate.
		/// </summary>
		public static AdRequest Build(AdContentSettings ad_content_settings, bool consent) {
			var builder = new AdRequest.Builder();

			if (ad_content_settings != null) {
				if (ad_content_settings.tagged_for_children) {
					builder = builder.TagForChildDirectedTreatment(true);
				}
				if (ad_content_settings.content_rating != ContentRating.None) {
					// The rating is sent as the enum member's name.
					builder = builder.AddExtra("max_ad_content_rating", ad_content_settings.content_rating.ToString());
				}
				if (ad_content_settings.is_designed_for_families) {
					builder = builder.AddExtra("is_designed_for_families", "true");
				}
			}
			if (!consent) {
				builder = builder.AddExtra("npa", "1");
			}
			return builder.Build();
		}
	}

	public abstract class GoogleBaseProvider : AdProviderBase {
		/// <summary>
		/// Parsed with JsonUtility, so field names must match the JSON keys; absent keys leave
		/// empty strings, which the agent constructor rejects.
		/// </summary>
		[Serializable]
		public class GoogleAdsParams {
			public string AppID = string.Empty;
			public string banner_AdUnit = string.Empty;
			public string inter_AdUnit = string.Empty;
			public string reward_AdUnit = string.Empty;

			public GoogleAdsParams() { }
			public GoogleAdsParams(string AppID, string banner_AdUnit, string inter_AdUnit, string reward_AdUnit) {
				this.AppID = AppID;
				this.banner_AdUnit = banner_AdUnit;
				this.inter_AdUnit = inter_AdUnit;
				this.reward_AdUnit = reward_AdUnit;
			}
		}

		protected abstract class GoogleAdAgent : AdAgent {
			protected string ad_unit;
			protected AdContentSettings ad_content_settings;

			// for google's latest sdk to support GDPR-consent,
			// please read https://developers.google.com/admob/android/eu-consent
			protected bool consent;

			/// <summary>
			/// An empty or null ad unit throws ArgumentException, so an ad type with no configured
			/// unit fails when its agent is built.
			/// </summary>
			public GoogleAdAgent(IBannerListener listener, string ad_unit, AdContentSettings ad_content_settings) : base(listener) {
				if (string.IsNullOrEmpty(ad_unit))
					throw new ArgumentException("Empty ad unit");
				
				this.ad_unit = ad_unit;
				this.ad_content_settings = ad_content_settings;
			}

			public void SetConsent(bool consent) {
				this.consent = consent;
			}

			public abstract string GetMediation();
		}

		protected const string demo_app_id = "ca-app-pub-0000000000000000~0000000000";

		protected GoogleAdsParams settings;

		/// <summary>
		/// Runs once before the first use of the type; without a configured app id, Initialize is
		/// skipped but the pause setting is still applied.
		/// </summary>
		static GoogleBaseProvider() {
			if (!string.IsNullOrEmpty(AdsSettings.settings.admob_app_id)) {
				MobileAds.Initialize(AdsSettings.settings.admob_app_id);
			}
			MobileAds.SetiOSAppPauseOnBackground(true);
		}

		protected abstract GoogleAdsParams GetDemoParams();

		public override void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families) {
			base.Init(info, listener, children_tagged, for_families);
			// The demo id selects the subclass's demo parameters instead of parsing JSON.
			settings = info.settings.Equals(demo_id) ? GetDemoParams() :
				 JsonUtility.FromJson<GoogleAdsParams>(info.settings);
		}

		/// <summary>
		/// Walks every AdType value and skips types whose agent is missing or not a GoogleAdAgent.
		/// </summary>
		protected override void OnConsentUpdated() {
			var types = Enum.GetValues(typeof(AdType));
			for (int i = 0; i < types.Length; i++) {
				var agent = GetAdAgent((AdType)types.GetValue(i)) as GoogleAdAgent;
				if (agent != null)
					agent.SetConsent(consent);
			}
		}

		public override void SetNativeDebug(bool debug) {
		}

		/// <summary>
		/// An exception from GetMediation is passed to the listener as a warning and an empty name
		/// is returned.
		/// </summary>
		public override string GetMediationName(AdType type) {
			var name = string.Empty;
			try {
				var agent = GetAdAgent(type) as GoogleAdAgent;
				if (agent != null)
					name = agent.GetMediation();
			} catch (Exception e) {
				if (listener != null)
					listener.Warning(e.Message);
			}
			return name;
		}
	}
}
