// Plain stand-in of the InMobi RewardedVideoAd: as its InterstitialAd, with the reward raised before the dismiss.
using System;

namespace InMobiAds.Api
{
    public class RewardedVideoAd : InterstitialAd
    {
        public event EventHandler<AdRewardActionCompletedEventArgs> OnAdRewardActionCompleted;

        public RewardedVideoAd(string placementId) : base(placementId) { }

        protected override string Kind { get { return "rewarded"; } }

        protected override void Dismiss()
        {
            OnAdRewardActionCompleted?.Invoke(this, new AdRewardActionCompletedEventArgs());
            base.Dismiss();
        }
    }
}
