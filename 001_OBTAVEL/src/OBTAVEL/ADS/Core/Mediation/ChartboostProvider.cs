/*
 * Connects the Chartboost SDK to the mediation layer as a single provider for interstitial and
 * rewarded video ads, and refuses banners. Init reads the app credentials from the mediation
 * settings JSON, or uses placeholder credentials for the demo id, and creates the SDK. The SDK's
 * didInitialize callback then applies consent and caching settings and reports the result. The
 * private constructor subscribes provider methods to the SDK's static events, and those handlers
 * forward each event to the agent made by TrySetInterListener or TrySetRewardedListener. Each show
 * is gated by the agent's is_showing flag: ShowAd sets it, shouldDisplay* lets the SDK display
 * only while it is set, and close events clear it.
 */
namespace OBTAVEL.ADS.Core.Mediation {
	using System;
	using OBTAVEL.ADS.Core.Mediation.Agents;
	using OBTAVEL.ADS.Core.Mediation.Common;
	using UnityEngine;

	//https://answers.chartboost.com/en-us/articles/205024025-iOS-Integration-Guide-v7

	[AdsProviderNet(network: AdNetwork.Chartboost, singleton: true)]
	public class ChartboostProvider : AdProviderBase {

		/// <summary>
		/// Credentials read by JsonUtility from the settings string, so the field names must match
		/// the JSON keys exactly.
		/// </summary>
		[Serializable]
		public class ChartboostParams {
			public string AppID;
			public string AppSignature;
			public ChartboostParams() { }
			public ChartboostParams(string AppID, string AppSignature) {
				this.AppID = AppID;
				this.AppSignature = AppSignature;
			}

			/// <summary>
			/// Both values must be non-empty; otherwise Init reports "Empty params" and never
			/// creates the SDK.
			/// </summary>
			public bool IsValid() {
				return !string.IsNullOrEmpty(AppID) && !string.IsNullOrEmpty(AppSignature);
			}
		}

		/// <summary>
		/// Shared flow for one fullscreen ad type at one SDK location; subclasses supply the SDK
		/// calls to cache, check and show.
		/// </summary>
		private abstract class FullscreenAgent : InterstitialBaseAgent {
			protected ChartboostSDK.CBLocation location;
			/// <summary>
			/// True from a ShowAd that found a cached ad until the next close; the provider's
			/// shouldDisplay handlers read it to allow or refuse display.
			/// </summary>
			protected bool is_showing;

			public FullscreenAgent(IInterstitialListener listener, ChartboostSDK.CBLocation location) : base(listener) {
				this.location = location;
			}

			public override void DisposeAd() {
			}

			/// <summary>
			/// A cached ad is reported ready at once; otherwise caching is requested and readiness
			/// arrives later through the didCache* or didFailToLoad* handlers. A null return means
			/// no error to RequestAd.
			/// </summary>
			public override string LoadAd(bool position_changed, bool size_changed) {
				if (IsAdReady()) {
					OnAdReadyChanged(true, string.Empty, -1);
				}
				else {
					CacheAd();
				}
				return null;
			}

			/// <summary>
			/// Set before the subclass calls the SDK show, because the SDK asks shouldDisplay
			/// during that call; with nothing cached the flag stays false and display is refused.
			/// </summary>
			public override void ShowAd() {
				is_showing = IsAdReady();
			}

			protected abstract void CacheAd();

			public bool IsShowing() {
				return is_showing;
			}

			/// <summary>
			/// Forwards the close only once per show, so repeated close events for the same show
			/// are ignored.
			/// </summary>
			public override void OnAdClosed() {
				if (is_showing) {
					is_showing = false;
					base.OnAdClosed();
				}
			}
		}

		private class InterstitialAgent : FullscreenAgent {
			public InterstitialAgent(IInterstitialListener listener, ChartboostSDK.CBLocation location) : base(listener, location) {
				this.location = location;
			}

			protected override void CacheAd() {
				ChartboostSDK.Chartboost.cacheInterstitial(location);
			}

			public override bool IsAdReady() {
				return ChartboostSDK.Chartboost.hasInterstitial(location);
			}

			public override void ShowAd() {
				base.ShowAd();
				ChartboostSDK.Chartboost.showInterstitial(location);
			}
		}

		private class RewardedAgent : FullscreenAgent {
			public RewardedAgent(IRewardedListener listener, ChartboostSDK.CBLocation location) : base(listener, location) {
			}

			protected override void CacheAd() {
				ChartboostSDK.Chartboost.cacheRewardedVideo(location);
			}

			public override bool IsAdReady() {
				return ChartboostSDK.Chartboost.hasRewardedVideo(location);
			}

			public override void ShowAd() {
				base.ShowAd();
				ChartboostSDK.Chartboost.showRewardedVideo(location);
			}

			/// <summary>
			/// The cast relies on the constructor accepting only an IRewardedListener.
			/// </summary>
			public void AdCompleted() {
				((IRewardedListener)listener).OnCompleted();
			}
		}

		/// <summary>
		/// Set by the first Create; any later Create returns null, so the SDK events are subscribed
		/// only once.
		/// </summary>
		private static ChartboostProvider instance;

		private const string network = AdNetwork.Chartboost;
		private const bool REQUEST_ON_FIRST_SESSION = false;
		private const bool AUTO_CHACHE = false;
		private const string demo_app_id = "YOUR_CHARTBOOST_APP_ID";
		private const string demo_app_signature = "YOUR_CHARTBOOST_APP_SIGNATURE";

		/// <summary>
		/// The single location passed to both agents and so to every cache, check and show call.
		/// </summary>
		private ChartboostSDK.CBLocation location = ChartboostSDK.CBLocation.Default;

		/// <summary>
		/// Handlers read the agent fields when each event fires, so agents created after
		/// construction still receive events.
		/// </summary>
		private ChartboostProvider() {
			ChartboostSDK.Chartboost.didInitialize += didInitialize;
			ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
			ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
			ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
			ChartboostSDK.Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
			ChartboostSDK.Chartboost.didFailToRecordClick += didFailToRecordClick;
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
			ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
			ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
			ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
			ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
			ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
			ChartboostSDK.Chartboost.willDisplayVideo += willDisplayVideo;
		}

		public static ChartboostProvider Create() {
			if (instance == null)
				return instance = new ChartboostProvider();

			return null;
		}

		public override string ToString() {
			return network;
		}

		public override void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families) {
			base.Init(info, listener, children_tagged, for_families);

			// The demo id selects placeholder credentials; any other string is parsed as JSON, and
			// missing fields then fail IsValid.
			ChartboostParams settings = info.settings.Equals(demo_id) ? new ChartboostParams(demo_app_id, demo_app_signature) :
				JsonUtility.FromJson<ChartboostParams>(info.settings);

			if (settings != null && settings.IsValid()) {
				// Success is not reported here; didInitialize reports it once the SDK finishes
				// starting.
				ChartboostSDK.Chartboost.CreateWithAppId(settings.AppID, settings.AppSignature);
			}
			else {
				OnInitialized(false, "Empty params");
			}
		}

		/// <summary>
		/// Before the SDK is initialized the flag is only kept in the base field; SetUpSDKSettings
		/// applies it after initialization.
		/// </summary>
		protected override void OnConsentUpdated() {
			if (ChartboostSDK.Chartboost.isInitialized()) {
				ChartboostSDK.Chartboost.setPIDataUseConsent(consent ? ChartboostSDK.CBPIDataUseConsent.YesBehavioral : ChartboostSDK.CBPIDataUseConsent.NoBehavioral);
			}
		}

		/// <summary>
		/// Runs on didInitialize, so these calls reach a started SDK; with first-session requests
		/// and auto-caching off, ads are cached only through LoadAd.
		/// </summary>
		private void SetUpSDKSettings() {
			OnConsentUpdated();
			ChartboostSDK.Chartboost.setShouldRequestInterstitialsInFirstSession(REQUEST_ON_FIRST_SESSION);
			ChartboostSDK.Chartboost.setAutoCacheAds(AUTO_CHACHE);
		}

		/// <summary>
		/// Returns the same fixed string for every ad type.
		/// </summary>
		public override string GetMediationName(AdType type) {
			return "7.3.0";
		}

		public override bool TrySetBannerListener(IBannerListener listener) {
			return false; // doesn't have banners yet
		}

		public override void SetNativeDebug(bool debug) {
			ChartboostSDK.CBSettings.enableLogging(debug);
		}

		/// <summary>
		/// Replaces any earlier agent; the event handlers cast this field to InterstitialAgent, so
		/// it must hold that type.
		/// </summary>
		public override bool TrySetInterListener(IInterstitialListener listener) {
			interstitial = new InterstitialAgent(listener, location);
			return interstitial != null;
		}

		public override bool TrySetRewardedListener(IRewardedListener listener) {
			rewarded = new RewardedAgent(listener, location);
			return rewarded != null;
		}

		private void didInitialize(bool status) {
			SetUpSDKSettings();
			OnInitialized(status, status ? string.Empty : "Internal Error");
		}

		/// <summary>
		/// A display error first closes the current show so the listener sees it end, then marks
		/// the ad not ready with the error name.
		/// </summary>
		private void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
			if (listener != null)
				listener.Warning(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
			if (interstitial != null) {
				if (error == ChartboostSDK.CBImpressionError.ErrorDisplayingView) {
					((InterstitialAgent)interstitial).OnAdClosed();
				}
				((InterstitialAgent)interstitial).OnAdReadyChanged(false, error.ToString(), -1);
			}
		}

		private void didDismissInterstitial(ChartboostSDK.CBLocation location) {
			if (interstitial != null) ((InterstitialAgent)interstitial).OnAdClosed();
		}

		private void didClickInterstitial(ChartboostSDK.CBLocation location) {
			if (interstitial != null) ((InterstitialAgent)interstitial).OnAdClosed();
		}

		private void didCacheInterstitial(ChartboostSDK.CBLocation location) {
			if (interstitial != null) {
				((InterstitialAgent)interstitial).OnAdReadyChanged(true, string.Empty, -1);
			}
		}

		/// <summary>
		/// Returning false cancels display, so OnAdShown is raised only for shows started through
		/// ShowAd.
		/// </summary>
		private bool shouldDisplayInterstitial(ChartboostSDK.CBLocation location) {
			var show = interstitial != null && ((InterstitialAgent)interstitial).IsShowing();
			if (show) ((InterstitialAgent)interstitial).OnAdShown();
			return show;
		}

		private void didFailToRecordClick(ChartboostSDK.CBLocation location, ChartboostSDK.CBClickError error) {
			if (listener != null) listener.Warning(string.Format("didFailToRecordClick: {0} at location: {1}", error, location));
		}

		/// <summary>
		/// Same order as the interstitial case: close on a display error, then report not ready.
		/// </summary>
		private void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
			if (rewarded != null) {
				if (error == ChartboostSDK.CBImpressionError.ErrorDisplayingView) {
					((RewardedAgent)rewarded).OnAdClosed();
				}
				((RewardedAgent)rewarded).OnAdReadyChanged(false, error.ToString(), -1);
			}
		}

		private void didDismissRewardedVideo(ChartboostSDK.CBLocation location) {
			if (rewarded != null) ((RewardedAgent)rewarded).OnAdClosed();
		}

		private void didClickRewardedVideo(ChartboostSDK.CBLocation location) {
			if (rewarded != null) ((RewardedAgent)rewarded).OnAdClicked();
		}

		private void didCacheRewardedVideo(ChartboostSDK.CBLocation location) {
			if (rewarded != null) ((RewardedAgent)rewarded).OnAdReadyChanged(true, string.Empty, -1);
		}

		private bool shouldDisplayRewardedVideo(ChartboostSDK.CBLocation location) {
			var show = rewarded != null && ((RewardedAgent)rewarded).IsShowing();
			if (show) ((RewardedAgent)rewarded).OnAdShown();
			return show;
		}

		/// <summary>
		/// The reward amount is not used; only completion is forwarded.
		/// </summary>
		private void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward) {
			if (rewarded != null) ((RewardedAgent)rewarded).AdCompleted();
		}

		private void willDisplayVideo(ChartboostSDK.CBLocation location) {
			if (listener != null) listener.Log("willDisplayVideo: " + location);
		}
	}
}
