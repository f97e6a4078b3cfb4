// Plain stand-in of the Audience Network InterstitialAd: a load answers on the next frame; a show closes on the next frame.
using System;
using UnityEngine;
using UnityHost;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        private bool loaded, disposed;

        public Action InterstitialAdDidLoad { get; set; }
        public Action<string> InterstitialAdDidFailWithError { get; set; }
        public Action InterstitialAdDidClick { get; set; }
        public Action InterstitialAdDidClose { get; set; }
        public Action interstitialAdActivityDestroyed { get; set; }

        /// <summary>
        /// The placement id is ignored, so every instance behaves alike.
        /// </summary>
        public InterstitialAd(string placementId) { }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            AdSdkSwitches.AnswerLoad(Fan.Sdk, () => { if (!disposed) InterstitialAdDidFailWithError?.Invoke(Fan.NoFill); }, () =>
            {
                if (disposed) return;
                loaded = true;
                InterstitialAdDidLoad?.Invoke();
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
            AdSdkSwitches.Shown(Fan.Sdk, "interstitial");
            // Close follows with no user action; the click and activity-destroyed callbacks are
            // never raised here.
            Host.Later(() =>
            {
                if (!disposed) InterstitialAdDidClose?.Invoke();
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
