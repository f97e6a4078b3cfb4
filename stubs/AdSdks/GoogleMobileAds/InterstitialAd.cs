// Plain stand-in of Google Mobile Ads' InterstitialAd: a load answers on the next frame; a show opens, then closes on the next frame.
using System;
using UnityHost;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool loaded, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// The ad unit id is ignored, so every instance answers alike.
        /// </summary>
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            AdSdkSwitches.AnswerLoad(AdMob.Sdk, () => { if (!destroyed) OnAdFailedToLoad?.Invoke(this, AdMob.NoFill()); }, () =>
            {
                if (destroyed) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdSdkSwitches.Shown(AdMob.Sdk, "interstitial");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Host.Later(() =>
            {
                if (!destroyed) OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }

        /// <summary>
        /// Always names the AdMob adapter, whereas the SDK names the adapter of the network that
        /// actually served the ad.
        /// </summary>
        public string MediationAdapterClassName()
        {
            return AdMob.Adapter;
        }
    }
}
