// Plain stand-in of the InMobi InterstitialAd (and the base of its RewardedVideoAd): a load answers on the next frame; a show displays, then dismisses on the next frame.
using System;
using UnityHost;

namespace InMobiAds.Api
{
    public class InterstitialAd
    {
        private bool ready;

        public event EventHandler<EventArgs> OnAdLoadSucceeded;
        public event EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;
        public event EventHandler<EventArgs> OnAdReceived;
        public event EventHandler<EventArgs> OnAdWillDisplay;
        public event EventHandler<EventArgs> OnAdDisplayFailed;
        public event EventHandler<EventArgs> OnAdDismissed;
        public event EventHandler<EventArgs> OnUserLeftApplication;

        /// <summary>
        /// The placement id is ignored.
        /// </summary>
        public InterstitialAd(string placementId) { }

        protected virtual string Kind { get { return "interstitial"; } }

        protected virtual void Dismiss()
        {
            OnAdDismissed?.Invoke(this, EventArgs.Empty);
        }

        public void LoadAd()
        {
            AdSdkSwitches.AnswerLoad(InMobi.Sdk, () => OnAdLoadFailed?.Invoke(this, InMobi.NoFill()), () =>
            {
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
            AdSdkSwitches.Shown(InMobi.Sdk, Kind);
            // Dismissal follows with no user action, and OnAdDisplayFailed and
            // OnUserLeftApplication are never raised here.
            Host.Later(Dismiss);
        }
    }
}
