// Plain stand-in of Google Mobile Ads' RewardBasedVideoAd: one shared instance; a show opens, rewards, then closes on the next frame.
using System;
using UnityHost;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        // The real handler takes the game's Reward (EventArgs); that type lives in the game, so plain EventArgs here.
        public event EventHandler<EventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdSdkSwitches.AnswerLoad(AdMob.Sdk, () => OnAdFailedToLoad?.Invoke(this, AdMob.NoFill()), () =>
            {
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
            AdSdkSwitches.Shown(AdMob.Sdk, "rewarded");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Host.Later(() =>
            {
                OnAdRewarded?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public string MediationAdapterClassName()
        {
            return AdMob.Adapter;
        }
    }
}
