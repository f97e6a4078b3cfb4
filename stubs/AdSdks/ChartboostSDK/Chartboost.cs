// Plain stand-in of the Chartboost SDK: init and caching answer on the next frame; a show asks shouldDisplay, then dismisses on the next frame.
using System;
using System.Collections.Generic;
using UnityHost;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        NoAdFound,
        ErrorDisplayingView
    }

    public enum CBClickError
    {
    }

    public enum CBPIDataUseConsent
    {
        NoBehavioral,
        YesBehavioral
    }

    public static class CBSettings
    {
        public static void enableLogging(bool enabled) { }
    }

    public static class Chartboost
    {
        private const string Sdk = "Chartboost";

        private static bool initialized;
        private static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        private static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation> willDisplayVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;

        public static void CreateWithAppId(string appId, string appSignature)
        {
            // Both ids are ignored and didInitialize always gets true; the SDK reports false when
            // it fails to start.
            Host.Later(() =>
            {
                initialized = true;
                didInitialize?.Invoke(true);
            });
        }

        public static bool isInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// This and the two setters below do nothing here; in particular nothing is cached again
        /// after a show, whatever setAutoCacheAds asks.
        /// </summary>
        public static void setPIDataUseConsent(CBPIDataUseConsent consent) { }

        public static void setShouldRequestInterstitialsInFirstSession(bool shouldRequest) { }

        public static void setAutoCacheAds(bool autoCacheAds) { }

        public static void cacheInterstitial(CBLocation location)
        {
            AdSdkSwitches.AnswerLoad(Sdk, () => didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound), () =>
            {
                interstitials.Add(location);
                didCacheInterstitial?.Invoke(location);
            });
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return interstitials.Contains(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!interstitials.Contains(location)) return;
            if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;
            interstitials.Remove(location);
            AdSdkSwitches.Shown(Sdk, "interstitial");
            Host.Later(() => didDismissInterstitial?.Invoke(location));
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            AdSdkSwitches.AnswerLoad(Sdk, () => didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound), () =>
            {
                rewardedVideos.Add(location);
                didCacheRewardedVideo?.Invoke(location);
            });
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return rewardedVideos.Contains(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!rewardedVideos.Contains(location)) return;
            if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location)) return;
            rewardedVideos.Remove(location);
            willDisplayVideo?.Invoke(location);
            AdSdkSwitches.Shown(Sdk, "rewarded");
            Host.Later(() =>
            {
                // The reward is always 1 and dismissal follows with no user action; the SDK passes
                // the reward set for the ad, and the click events are never raised here.
                didCompleteRewardedVideo?.Invoke(location, 1);
                didDismissRewardedVideo?.Invoke(location);
            });
        }
    }
}
