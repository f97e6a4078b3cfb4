/*
 * Serves banners and interstitials through the Google Mobile Ads SDK on top of GoogleBaseProvider,
 * which supplies the settings, consent and content settings used here. Each agent builds a new SDK
 * ad object per load and subscribes its own handlers. It sends requests that GoogleAdsRequest
 * builds from the content settings and consent, and the SDK events come back as OnAdLoaded,
 * OnAdReadyChanged, click and close calls. Init succeeds as soon as any ad unit is set, the
 * TrySet…Listener methods then create the agents, and rewarded ads are declined.
 */
using OBTAVEL.ADS.Core.Mediation.Common;
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace OBTAVEL.ADS.Core.Mediation
{
    [AdsProviderNet(network)]
    public class GoogleAdsProvider : GoogleBaseProvider
    {
        /// <summary>
        /// Banner agent that leaves placement to the SDK by passing a converted anchor position,
        /// and keeps at most one banner view per agent.
        /// </summary>
        protected class BannerAgent : GoogleAdAgent
        {
            private GoogleMobileAds.Api.BannerView banner;
            public BannerAgent(IBannerListener listener, string ad_unit, AdContentSettings settings) :
                base(listener, ad_unit, settings)
            {
                DeviceOrientationMonitor.OnOrientationChanged += OnOrientationChanged;
            }
            public override bool IsAdReady()
            {
                return banner != null && ad_ready;
            }

            public override string LoadAd(bool position_changed, bool size_changed)
            {
                // Size and position are read from the listener on every call, even when the
                // existing banner is kept.
                AdSize _size = ConvertAdSize(listener.GetSize());
                GoogleMobileAds.Api.AdPosition _position = ConvertAdPosition(listener.GetPosition());

                // Reloads on a size or position change or when there is neither a ready ad nor a
                // load in progress; otherwise the existing banner is kept.
                if (size_changed || position_changed || (!IsAdReady() && !ad_loading))
                {
                    DisposeAd();

                    // A new banner view for every load, placed where the listener asks.
                    base.LoadAd(position_changed, size_changed);
                    banner = new BannerView(ad_unit, new GoogleMobileAds.Api.AdSize(_size.w, _size.h), _position);
                    banner.OnAdFailedToLoad += Banner_OnAdFailedToLoad;
                    // Leaving the application is what this agent reports as a click.
                    banner.OnAdLeavingApplication += OnAdClicked;
                    banner.OnAdLoaded += OnAdLoaded;
                    banner.LoadAd(GoogleAdsRequest.Build(ad_content_settings, consent));

                    // The new banner is hidden at once, so it appears only when ShowAd is called.
                    HideAd();
                }
                else
                {
                    // A banner that is already ready is reported again, as after a fresh load; a
                    // load still in progress reports nothing here.
                    if (IsAdReady()) OnAdReadyChanged(true);
                }
                return null;
            }

            public void OnOrientationChanged()
            {
                // The test groups as (smart banner and loading) or ready: a loading fixed-size
                // banner is left to finish, while a ready banner or a loading smart banner is
                // destroyed and reported not ready with "Orientation changed".
                if (listener.GetSize().Equals(AdSize.Smart_banner) && ad_loading || IsAdReady())
                {
                    DisposeAd();
                    OnAdReadyChanged(false, "Orientation changed", 2f);
                }
            }

            public override void ShowAd()
            {
                if (banner != null) banner.Show();
            }

            public override void HideAd()
            {
                if (banner != null) banner.Hide();
            }

            public override void DisposeAd()
            {
                if (banner != null)
                {
                    // Flags are cleared before Destroy, so even if Destroy throws, IsAdReady is
                    // false and a new LoadAd can start.
                    ad_loading = ad_ready = false;
                    try
                    {
                        banner.Destroy();
                    }
                    catch (Exception x)
                    {
                        // Errors from Destroy are logged and not rethrown.
                        Debug.LogError("banner.Destroy() exception caught: " + x.Message);
                    }
                }
            }

            public override string GetMediation()
            {
                // Empty until a banner exists; otherwise the adapter class name the SDK reports.
                return banner == null ? string.Empty : banner.MediationAdapterClassName();
            }

            private GoogleMobileAds.Api.AdPosition ConvertAdPosition(AdPosition pos)
            {
                switch (pos)
                {
                    case AdPosition.TopCenter: break;
                    case AdPosition.TopLeft: return GoogleMobileAds.Api.AdPosition.TopLeft;
                    case AdPosition.TopRight: return GoogleMobileAds.Api.AdPosition.TopRight;
                    case AdPosition.BottomCenter: return GoogleMobileAds.Api.AdPosition.Bottom;
                    case AdPosition.BottomLeft: return GoogleMobileAds.Api.AdPosition.BottomLeft;
                    case AdPosition.BottomRight: return GoogleMobileAds.Api.AdPosition.BottomRight;
                    case AdPosition.MidCenter:
                    case AdPosition.MidLeft:
                    case AdPosition.MidRight:
                        // All three middle positions share the SDK's Center, so the left and right
                        // sides are not kept for them.
                        return GoogleMobileAds.Api.AdPosition.Center;
                    default: break;
                }

                // TopCenter and any position the SDK has no place for go to the top.
                return GoogleMobileAds.Api.AdPosition.Top;
            }

            private AdSize ConvertAdSize(AdSize ad_size)
            {
                // Both branches return a new AdSize with the same width and height, so
                // Smart_banner is passed on by its own numbers.
                if (ad_size == AdSize.Smart_banner)
                    return new AdSize(ad_size.w, ad_size.h);
                else return new AdSize(ad_size.w, ad_size.h);
            }

            private void Banner_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
            {
                OnAdReadyChanged(false, e.Message);
            }
        }

        /// <summary>
        /// Interstitial agent whose readiness comes straight from the SDK's IsLoaded rather than
        /// from ad_ready.
        /// </summary>
        protected class InterstitialAgent : GoogleAdAgent
        {
            private GoogleMobileAds.Api.InterstitialAd interstitial;

            public InterstitialAgent(IInterstitialListener listener, string ad_unit, AdContentSettings settings) : base(listener, ad_unit, settings) { }

            #region Events
            public void OnAdClosed(object sender, EventArgs args)
            {
                // The SDK object is kept after close until the next LoadAd replaces it or
                // DisposeAd destroys it.
                ad_ready = false;
                ((IInterstitialListener)listener).OnClosed();
            }

            public void OnAdShown(object sender, EventArgs args)
            {
                ((IInterstitialListener)listener).OnShown();
            }
            #endregion
            #region override: AdAgent
            public override bool IsAdReady()
            {
                return interstitial != null && interstitial.IsLoaded();
            }

            public override string LoadAd(bool position_changed, bool size_changed)
            {
                // Only one load at a time: while ad_loading is set, the call logs an error and
                // still returns null, so the caller gets no error string.
                if (!ad_loading)
                {
                    base.LoadAd(position_changed, size_changed);
                    interstitial = new GoogleMobileAds.Api.InterstitialAd(ad_unit);

                    interstitial.OnAdClosed += OnAdClosed;
                    interstitial.OnAdFailedToLoad += OnAdFailedToLoad;
                    interstitial.OnAdLeavingApplication += OnAdClicked;
                    interstitial.OnAdLoaded += OnAdLoaded;
                    // The SDK's opening event is what tells the listener the interstitial was
                    // shown.
                    interstitial.OnAdOpening += OnAdShown;
                    interstitial.LoadAd(GoogleAdsRequest.Build(ad_content_settings, consent));
                }
                else Debug.LogError("Can't load interstitial: another load is in  progress");
                return null;
            }

            public override void ShowAd()
            {
                if (interstitial != null) interstitial.Show();
            }

            public override void HideAd()
            {
            }

            public override void DisposeAd()
            {
                if (interstitial != null)
                {
                    ad_loading = ad_ready = false;
                    try
                    {
                        interstitial.Destroy();
                    }
                    catch (Exception x)
                    {
                        Debug.LogError("interstitial.Destroy() exception caught: " + x.Message);
                    }
                }
            }

            public override string GetMediation()
            {
                return interstitial == null ? string.Empty : interstitial.MediationAdapterClassName();
            }

            private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
            {
                OnAdReadyChanged(false, e.Message);
            }
            #endregion
        }

        protected const string demo_banner_ad_unit = "ca-app-pub-3940256099942544/6300978111";
        protected const string demo_interstitial_ad_unit = "ca-app-pub-3940256099942544/1033173712";

        public static GoogleAdsProvider Create()
        {
            return new GoogleAdsProvider();
        }

        protected override GoogleAdsParams GetDemoParams()
        {
            // Supplies the two demo units declared above and empty strings for the other two
            // fields.
            return new GoogleAdsParams(string.Empty, demo_banner_ad_unit, demo_interstitial_ad_unit, string.Empty);
        }

        public override void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families)
        {
            base.Init(info, listener, children_tagged, for_families);
            // Fails only when all three ad unit strings are empty; otherwise it succeeds at once
            // without waiting for any SDK callback.
            if (string.IsNullOrEmpty(settings.banner_AdUnit) &&
                string.IsNullOrEmpty(settings.inter_AdUnit) &&
                string.IsNullOrEmpty(settings.reward_AdUnit)) OnInitialized(false, "Empty ad units");
            else OnInitialized(true);
        }

        public override bool TrySetBannerListener(IBannerListener listener)
        {
            banner = new BannerAgent(listener, settings.banner_AdUnit, ad_content_settings);
            return true;
        }

        public override bool TrySetInterListener(IInterstitialListener listener)
        {
            interstitial = new InterstitialAgent(listener, settings.inter_AdUnit, ad_content_settings);
            return true;
        }

        private const string network = AdNetwork.Admob;

        public override string ToString()
        {
            return network;
        }

        public override bool TrySetRewardedListener(IRewardedListener listener)
        {
            // This provider makes no rewarded agent and reports that by returning false.
            return false;
        }
    }
}
