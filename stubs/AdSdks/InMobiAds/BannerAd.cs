// Plain stand-in of the InMobi BannerAd: a load answers on the next frame; show/hide record state.
using System;
using UnityHost;

namespace InMobiAds.Api
{
    public class BannerAd
    {
        private bool loaded, destroyed;
        private bool visible = true; // a banner appears on load unless hidden

        public event EventHandler<EventArgs> OnAdLoadSucceeded;
        public event EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;
        public event EventHandler<EventArgs> OnUserLeftApplication;

        /// <summary>
        /// Placement id, size and position are all ignored, so the banner is placed nowhere; only
        /// the visible and loaded flags model it.
        /// </summary>
        public BannerAd(string placementId, int width, int height, int position) { }

        public void LoadAd()
        {
            AdSdkSwitches.AnswerLoad(InMobi.Sdk, () => OnAdLoadFailed?.Invoke(this, InMobi.NoFill()), () =>
            {
                if (destroyed) return;
                loaded = true;
                if (visible) AdSdkSwitches.Shown(InMobi.Sdk, "banner");
                OnAdLoadSucceeded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void ShowAd()
        {
            if (visible || destroyed) return;
            visible = true;
            if (loaded) AdSdkSwitches.Shown(InMobi.Sdk, "banner");
        }

        public void HideAd()
        {
            visible = false;
        }

        public void DestroyAd()
        {
            destroyed = true;
            loaded = visible = false;
        }
    }
}
