/*
 * Android ad loader client that keeps the loader's custom native template click handlers and
 * reports load failures by raising OnAdFailedToLoad.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Android
{
    public class AdLoaderClient : IAdLoaderClient
    {
        private Dictionary<string, Action<CustomNativeTemplateAd, string>> CustomNativeTemplateCallbacks { get; set; }
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        public AdLoaderClient(AdLoader unityAdLoader)
        {
            // Keeps the AdLoader's handler dictionary, keyed by string.
            this.CustomNativeTemplateCallbacks = unityAdLoader.CustomNativeTemplateClickHandlers;

            if (unityAdLoader.AdTypes.Contains(NativeAdType.CustomTemplate))
            {
                foreach (string str in unityAdLoader.TemplateIds)
                {
                }
            }
        }


        public void LoadAd(AdRequest request)
        {
        }

        /// <summary>
        /// Wraps the failure reason into AdFailedToLoadEventArgs.Message and raises
        /// OnAdFailedToLoad with this client as sender.
        /// </summary>
        private void onAdFailedToLoad(string errorReason)
        {
            AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs()
            {
                Message = errorReason
            };
            this.OnAdFailedToLoad(this, args);
        }
    }
}
