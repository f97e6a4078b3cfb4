// Plain stand-in of Google Mobile Ads' BannerView: records where it is placed; a load answers on the next frame; show/hide record state.
using System;
using UnityHost;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private bool loaded, destroyed;
        private bool visible = true; // a banner appears on load unless hidden

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// The ad unit id and size are ignored in this stub, unlike Google Mobile Ads, where the
        /// banner serves that ad unit at that size.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Host.Write("place", AdMob.Sdk + " banner " + position);
        }

        public void LoadAd(AdRequest request)
        {
            AdSdkSwitches.AnswerLoad(AdMob.Sdk, () => OnAdFailedToLoad?.Invoke(this, AdMob.NoFill()), () =>
            {
                if (destroyed) return;
                loaded = true;
                if (visible) AdSdkSwitches.Shown(AdMob.Sdk, "banner");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (visible || destroyed) return;
            visible = true;
            if (loaded) AdSdkSwitches.Shown(AdMob.Sdk, "banner");
        }

        public void Hide()
        {
            visible = false;
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = visible = false;
        }

        public string MediationAdapterClassName()
        {
            return AdMob.Adapter;
        }
    }
}
