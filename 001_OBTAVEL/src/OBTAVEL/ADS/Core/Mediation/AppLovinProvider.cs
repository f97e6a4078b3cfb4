/*
 * Adapts the AppLovin SDK to the provider interface. Init reads the zone settings, or demo values,
 * starts the SDK once per process, and creates the GameObject that receives SDK events. The
 * factory setters then create one agent per zone. Agents register in a static table so that the
 * static callbacks, fed by AppLovinEventListener, can find the agent for a zone ID. The SDK key,
 * agent table and consent flag are static and shared by all instances, so every instance must use
 * the same SDK key.
 */
using UnityEngine;
using OBTAVEL.ADS.Core.Mediation;
using System.Collections.Generic;
using System;
using OBTAVEL.ADS.Core.Mediation.Common;
using OBTAVEL.ADS.Core.Mediation.Agents;
using OBTAVEL;

namespace OBTAVEL.ADS.Core.Mediation {

    [AdsProviderNetAttribute(AdNetwork.Applovin)]
    public sealed partial class AppLovinProvider : AdProviderBase {

        private const string network = AdNetwork.Applovin;
        /// <summary>
        /// Empty until the first valid Init starts the SDK; later Inits only compare their key
        /// against it.
        /// </summary>
        private static string SDK_KEY = string.Empty;
        /// <summary>
        /// Coalesces several consent updates in one frame into a single SDK call, made on the next
        /// frame with the last value.
        /// </summary>
        private static bool consent_changed = false;

        const string demo_SDK_KEY = "YOUR_APPLOVIN_DEMO_SDK_KEY";
        const string demo_banner_zone = "YOUR_DEMO_BANNER_ZONE_ID";
        const string demo_interstitial_zone = "YOUR_DEMO_INTERSTITIAL_ZONE_ID";
        const string demo_rewarded_zone = "YOUR_DEMO_REWARDED_ZONE_ID";

        /// <summary>
        /// Maps zone ID to agent. Agent constructors add entries and reject a zone already present;
        /// these types never remove one.
        /// </summary>
        private static Dictionary<string, AdAgent> agents = new Dictionary<string, AdAgent>();

        const string event_listener_name = "[Applovin]EventLisntener";

        #region INIT

        /// <summary>
        /// Filled by JsonUtility.FromJson, so field names must match the JSON keys; zones missing
        /// from the JSON keep their empty defaults.
        /// </summary>
        [Serializable]
        public class AppLovinParams {
            public string SDK_KEY;
            public string banner_zoneID = string.Empty;
            public string inter_zoneID = string.Empty;
            public string reward_zoneID = string.Empty;

            public AppLovinParams() {

            }

            public AppLovinParams(string SDK_KEY, string banner_zoneID = "", string inter_zoneID = "", string reward_zoneID = "") {
                this.SDK_KEY = SDK_KEY;
                this.banner_zoneID = banner_zoneID;
                this.inter_zoneID = inter_zoneID;
                this.reward_zoneID = reward_zoneID;
            }

            /// <summary>
            /// Valid when at least one zone ID is set; the SDK key is not checked because GetSDKKey
            /// falls back to the app-wide setting.
            /// </summary>
            public bool IsValid() {
                return !string.IsNullOrEmpty(banner_zoneID) || !string.IsNullOrEmpty(inter_zoneID) || !string.IsNullOrEmpty(reward_zoneID);
            }

            public string GetSDKKey() {
                if (string.IsNullOrEmpty(SDK_KEY)) {
                    return AdsSettings.settings.applovin_app_id;
                }
                else {
                    return SDK_KEY;
                }
            }
        }

        private AppLovinParams settings = null;

        public static AppLovinProvider Create() {
            return new AppLovinProvider();
        }

        public override void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families) {
            base.Init(info, listener, children_tagged, for_families);

            // A settings string equal to the inherited demo_id swaps in the demo key and zones and
            // turns on test ads.
            bool is_test = info.settings.Equals(demo_id);

            settings = is_test ?
                new AppLovinParams(demo_SDK_KEY, demo_banner_zone, demo_interstitial_zone, demo_rewarded_zone) :
                JsonUtility.FromJson<AppLovinParams>(info.settings);

            // FromJson can give null or settings with every zone empty; both fail with Empty ID
            // zones.
            if (settings != null && settings.IsValid()) {
                if (string.IsNullOrEmpty(SDK_KEY)) {
                    SDK_KEY = settings.GetSDKKey();
                    // The event receiver is created and registered only on the first start, so
                    // repeated Inits add no duplicate receivers.
                    GameObject.DontDestroyOnLoad(new GameObject(event_listener_name, typeof(AppLovinEventListener)));
                    AppLovin.SetUnityAdListener(event_listener_name);
                    AppLovin.SetSdkKey(SDK_KEY);
					AppLovin.InitializeSdk();
                    AppLovin.SetTestAdsEnabled(is_test ? "true" : "false");
                }
                else {
                    // A key that differs from the running one fails this provider and leaves the
                    // SDK unchanged.
                    if (!SDK_KEY.Equals(settings.GetSDKKey())) {
                        OnInitialized(false, "Current SDK key [" + SDK_KEY + "] but trying [" + settings.GetSDKKey() + "]");
                        return;
                    }
                }

                // Completion is reported after a 1.5 delay, both on a first start and when a
                // matching key is reused.
                DelayedCallHandler.DelayedCall(OnInitializedDone, 1.5f);
            }
            else {
                OnInitialized(false, "Empty ID zones");
            }
        }

        public override void SetNativeDebug(bool debug) {
            AppLovin.SetVerboseLoggingOn(debug ? "true" : "false");
        }

        /// <summary>
        /// Schedules SendConsent only if none is already pending.
        /// </summary>
        protected override void OnConsentUpdated() {
            if (!consent_changed) {
                consent_changed = true;
                NextFrameCall.Add(SendConsent);
            }
        }

        private void SendConsent() {
            // Cleared before the SDK call, so a consent change that arrives later schedules a new
            // send.
            consent_changed = false;
            AppLovin.SetHasUserConsent(GetConsentString());
        }

        #endregion

        #region Ads Agen Factory Implementation

        public override string ToString() {
            return network;
        }

        /// <summary>
        /// Throws if Init produced no settings; the agent constructor throws if the banner zone is
        /// empty or already registered.
        /// </summary>
        public override bool TrySetBannerListener(IBannerListener listener) {
            if (settings == null) {
                throw new NullReferenceException("Settings empty");
            }

            banner = new BannerAgent(settings.banner_zoneID, listener);
            return true;
        }

        public override bool TrySetInterListener(IInterstitialListener listener) {
            if (settings == null) {
                throw new NullReferenceException("Settings empty");
            }

            interstitial = new InterstitialAgent(settings.inter_zoneID, listener);
            return true;
        }

        /// <summary>
        /// Rewarded ads are not offered by this provider.
        /// </summary>
        public override bool TrySetRewardedListener(IRewardedListener listener) {
            return false;
        }

        #endregion

        /// <summary>
        /// Same fixed string for every ad type.
        /// </summary>
        public override string GetMediationName(AdType type) {
            return "9.6.0";
        }

        #region Helpers

        private interface IAppLovinAgent {
            void OnAdShown();
            void OnAdClosed();
        }

        /// <summary>
        /// Unknown zone IDs give null, so each static callback below ignores events for zones
        /// without an agent.
        /// </summary>
        private static AdAgent GetAgent(string zoneID) {
            if(agents.TryGetValue(zoneID,out AdAgent agent)) {
                return agent;
            }
            return null;
        }

        public static void OnAdReadyChanged(string zoneID, bool ready) {
            var agent = GetAgent(zoneID);
            // Failure is reported as No Fill with delay -1, the same default that
            // AdAgent.OnAdReadyChanged uses.
            agent?.OnAdReadyChanged(ready,ready ? string.Empty : "No Fill",-1);
        }

        public static void OnAdClicked(string zoneID) {
            var agent = GetAgent(zoneID);
            agent?.OnAdClicked();
        }

        public static void OnAdShown(string zoneID) {
            // Only agents that implement IAppLovinAgent handle shown and closed events.
            var agent = GetAgent(zoneID) as IAppLovinAgent;
            agent?.OnAdShown();
        }

        public static void OnAdClosed(string zoneID) {
            var agent = GetAgent(zoneID) as IAppLovinAgent;
            agent?.OnAdClosed();
        }

        public static void OnAdCompleted(string zoneID) {
            // Acts only when the zone's agent is a RewardedAgent.
            var agent = GetAgent(zoneID) as RewardedAgent;
            agent?.OnAdCompleted();
        }

        #endregion
    }
}
