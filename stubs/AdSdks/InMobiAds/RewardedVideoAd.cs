// Plain stand-in of the InMobi RewardedVideoAd: a load answers on the next frame; a show displays, rewards, then dismisses on the next frame.
using System;
using UnityHost;

namespace InMobiAds.Api
{
    public class RewardedVideoAd
    {
        private bool ready;

        public event EventHandler<EventArgs> OnAdLoadSucceeded;
        public event EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;
        public event EventHandler<EventArgs> OnAdReceived;
        public event EventHandler<EventArgs> OnAdWillDisplay;
        public event EventHandler<EventArgs> OnAdDisplayFailed;
        public event EventHandler<EventArgs> OnAdDismissed;
        public event EventHandler<EventArgs> OnUserLeftApplication;
        public event EventHandler<AdRewardActionCompletedEventArgs> OnAdRewardActionCompleted;

        public RewardedVideoAd(string placementId) { }

        public void LoadAd()
        {
            Host.Later(() =>
            {
                if (AdSdkSwitches.LoadFails(InMobi.Sdk))
                {
                    OnAdLoadFailed?.Invoke(this, InMobi.NoFill());
                    return;
                }
                OnAdReceived?.Invoke(this, EventArgs.Empty);
                ready = true;
                OnAdLoadSucceeded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool isReady()
        {
            return ready;
        }

        public void Show()
        {
            if (!ready) return;
            ready = false;
            OnAdWillDisplay?.Invoke(this, EventArgs.Empty);
            AdSdkSwitches.Shown(InMobi.Sdk, "rewarded");
            Host.Later(() =>
            {
                OnAdRewardActionCompleted?.Invoke(this, new AdRewardActionCompletedEventArgs());
                OnAdDismissed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
