// Plain stand-in of the Audience Network RewardedVideoAd: a load answers on the next frame; a show completes, then closes on the next frame.
using System;
using UnityEngine;
using UnityHost;

namespace AudienceNetwork
{
    public class RewardedVideoAd
    {
        private bool loaded, disposed;

        public Action RewardedVideoAdDidLoad { get; set; }
        public Action<string> RewardedVideoAdDidFailWithError { get; set; }
        public Action RewardedVideoAdDidClick { get; set; }
        public Action RewardedVideoAdComplete { get; set; }
        public Action RewardedVideoAdDidClose { get; set; }
        public Action RewardedVideoAdActivityDestroyed { get; set; }

        /// <summary>
        /// The placement id is ignored.
        /// </summary>
        public RewardedVideoAd(string placementId) { }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            AdSdkSwitches.AnswerLoad(Fan.Sdk, () => { if (!disposed) RewardedVideoAdDidFailWithError?.Invoke(Fan.NoFill); }, () =>
            {
                if (disposed) return;
                loaded = true;
                RewardedVideoAdDidLoad?.Invoke();
            });
        }

        public bool IsValid()
        {
            return loaded && !disposed;
        }

        public bool Show()
        {
            if (!IsValid()) return false;
            loaded = false;
            AdSdkSwitches.Shown(Fan.Sdk, "rewarded");
            // Complete and then close follow with no user action; the click and activity-destroyed
            // callbacks are never raised here.
            Host.Later(() =>
            {
                if (disposed) return;
                RewardedVideoAdComplete?.Invoke();
                RewardedVideoAdDidClose?.Invoke();
            });
            return true;
        }

        public void Dispose()
        {
            disposed = true;
            loaded = false;
        }
    }
}
