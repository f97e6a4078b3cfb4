/*
 * Serves rewarded video through the Google Mobile Ads SDK's single shared RewardBasedVideoAd.
 * Create hands out the provider only once and Init requires a rewarded ad unit.
 * TrySetRewardedListener builds the one agent type offered, while banner and interstitial requests
 * are declined. The agent wires its SDK event handlers in its constructor, loads with the
 * configured ad unit on each LoadAd, and maps close, open, reward, failure and load events to
 * listener and base-class calls.
 */
using OBTAVEL.ADS.Core.Mediation.Common;
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace OBTAVEL.ADS.Core.Mediation
{
    [AdsProviderNet(network)]
    public class GoogleRewardedProvider : GoogleBaseProvider
    {
        protected class RewardedAgent : GoogleAdAgent
        {
            private GoogleMobileAds.Api.RewardBasedVideoAd rewarded;

            public RewardedAgent(IRewardedListener listener, string ad_unit, AdContentSettings settings) : base(listener, ad_unit, settings)
            {
                // The SDK object is shared rather than made per load, so handlers are attached
                // here and the agent keeps the same reference for its lifetime.
                rewarded = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
                if (rewarded != null)
                {
                    rewarded.OnAdClosed += OnAdClosed;
                    rewarded.OnAdFailedToLoad += OnAdFailedToLoad;
                    rewarded.OnAdLeavingApplication += OnAdClicked;
                    rewarded.OnAdLoaded += OnAdLoaded;
                    rewarded.OnAdRewarded += OnAdCompleted;
                    rewarded.OnAdOpening += OnAdShown;
                }
            }
            #region Events
            /// <summary>
            /// The listener given to this agent must also implement IInterstitialListener, because
            /// close and show go through that cast; otherwise an InvalidCastException is thrown.
            /// </summary>
            public void OnAdClosed(object sender, EventArgs e)
            {
                ad_ready = false;
                ((IInterstitialListener)listener).OnClosed();
            }

            public void OnAdShown(object sender, EventArgs e)
            {
                ((IInterstitialListener)listener).OnShown();
            }

            public void OnAdCompleted(object sender, EventArgs e)
            {
                ((IRewardedListener)listener).OnCompleted();
            }
            #endregion

            #region override AdAgent
            public override bool IsAdReady()
            {
                // Readiness comes from the SDK's IsLoaded, not from ad_ready.
                return rewarded != null && rewarded.IsLoaded();
            }

            public override string LoadAd(bool position_changed, bool size_changed)
            {
                // On refusal, if ad_loading is false the only failed condition is a null rewarded
                // object, which is what the log message reports.
                if (rewarded != null && !ad_loading)
                {
                    base.LoadAd(position_changed, size_changed);

                    rewarded.LoadAd(GoogleAdsRequest.Build(ad_content_settings, consent), ad_unit);
                }
                else Debug.LogError("Can't load rewardedAd: " + (!ad_loading ? "rewarded is Null" : (" another load is in  progress")));

                return null;
            }

            public override void ShowAd()
            {
                if (rewarded != null) rewarded.Show();
            }

            /// <summary>
            /// Nothing is destroyed; the shared SDK object stays in place for the next load.
            /// </summary>
            public override void DisposeAd()
            {
            }

            public override string GetMediation()
            {
                return rewarded ==  null ? string.Empty : rewarded.MediationAdapterClassName();
            }

            private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
            {
                OnAdReadyChanged(false, e.Message);
            }

            public override void HideAd()
            {
            }
            #endregion
        }
        public const string network = AdNetwork.AdmobRewarded;
        private static GoogleRewardedProvider instance;

        protected const string demo_rewarded_ad_unit = "ca-app-pub-3940256099942544/5224354917";

        private GoogleRewardedProvider()
        {
        }

        public static GoogleRewardedProvider Create()
        {
            // The first call creates and keeps the instance and every later call returns null;
            // with the private constructor this allows at most one provider of this kind.
            return instance == null ? (instance = new GoogleRewardedProvider()) : null;
        }

        public override void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families)
        {
            base.Init(info, listener, children_tagged, for_families);
            // Only the rewarded ad unit counts here; if it is empty Init fails at once.
            if (string.IsNullOrEmpty(settings.reward_AdUnit)) OnInitialized(false, "Empty ad units");
            else OnInitialized(true);
        }
        protected override GoogleAdsParams GetDemoParams()
        {
            return new GoogleAdsParams(string.Empty, string.Empty, string.Empty, demo_rewarded_ad_unit);
        }

        public override string ToString()
        {
            return network;
        }

        public override bool TrySetRewardedListener(IRewardedListener listener)
        {
            rewarded = new RewardedAgent(listener, settings.reward_AdUnit, ad_content_settings);
            return true;
        }

        public override bool TrySetBannerListener(IBannerListener listener)
        {
            return false;
        }

        public override bool TrySetInterListener(IInterstitialListener listener)
        {
            return false;
        }
    }
}
