/*
 * Static hub between game code and an IAdsManager. Game code calls the Init, Show and Hide
 * methods, which forward to manager and raise the matching events only when manager reports
 * success. The ad backend calls the callback methods, such as InterstitialShown and
 * RewardedClosed, to flag ad state and notify subscribers. Every call that needs manager does
 * nothing, or returns false, while manager is null, so it must be assigned before ads work.
 * Interstitial and rewarded shows hide OrderedViewsManager views, and the matching Closed callback
 * makes them visible again. Exceptions thrown by plain event handlers are logged and kept from
 * reaching the caller.
 */
using System;
using UnityEngine;

namespace OBTAVEL.ADS
{
    public static class AdsInterop
    {
        public static event Action<bool> OnShowBannerAd;
        public static event Action<bool> OnShowNativeAd;
        /// <summary>
        /// Refresh, enable and status notifications go through SafeEvent wrappers created at
        /// start-up rather than plain events, and they are invoked here with no try/catch.
        /// </summary>
        public static SafeEvent<Action<AdPosition, AdSize>> OnRefreshBannerAd = new SafeEvent<Action<AdPosition, AdSize>>();
        public static SafeEvent<Action<AdPosition, AdSize>> OnRefreshNativeAd = new SafeEvent<Action<AdPosition, AdSize>>();

        public static event Action OnHideBannerAd;
        public static event Action OnHideNativeAd;
        public static event Action OnInterstitialShown;
        public static event Action OnInterstitialClosed;

        public static event Action OnRewardedShown;
        public static event Action OnRewardedCompleted;
        public static event Action OnRewardedClosed;

        public static SafeEvent<Action<bool>> OnAdsEnabled = new SafeEvent<Action<bool>>();

        public delegate void AdStatusChanged(AdType type, string label, bool available);
        public static SafeEvent<AdStatusChanged> OnStatusChanged = new SafeEvent<AdStatusChanged>();

        /// <summary>
        /// Set true by InterstitialShown and cleared only at the end of InterstitialClosed, so it
        /// stays true while the closing handlers run.
        /// </summary>
        public static bool interstitial_shown;
        public static bool rewarded_shown;

        /// <summary>
        /// Backend that does the real work; it is assigned from outside, and every forwarding
        /// method below checks it for null first.
        /// </summary>
        public static IAdsManager manager;

        #region Call resource manger methods
        #region Ad availility methods
        public static void InitialiseAds(bool ads_enabled)
        {
            if (manager != null) manager.InitAds(ads_enabled);
        }

        /// <summary>
        /// The bool is not used here except to be forwarded to OnShowBannerAd subscribers; a banner
        /// maps to AdType.Small.
        /// </summary>
        public static void ShowBannerAd(bool not_used_arg = false)
        {
            // The event is raised only when manager.ShowAd returns true, so subscribers never hear
            // of a banner the manager declined to show.
            if (manager != null && manager.ShowAd(AdType.Small))
            {
                if (OnShowBannerAd != null)
                {
                    try
                    {
                        OnShowBannerAd(not_used_arg);
                    }
                    catch (Exception exc)
                    {
                        Utils.LogException(exc, "AdsInterop");
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as ShowBannerAd: OnHideBannerAd fires only if manager.HideAd(AdType.Small)
        /// reports success.
        /// </summary>
        public static void HideBannerAd()
        {
            if (manager != null && manager.HideAd(AdType.Small))
            {
                if (OnHideBannerAd != null)
                {
                    try
                    {
                        OnHideBannerAd();
                    }
                    catch (Exception exc)
                    {
                        Utils.LogException(exc, "AdsInterop");
                    }
                }
            }
        }

        /// <summary>
        /// Does not touch manager; it only passes the new position and size on to OnRefreshBannerAd
        /// subscribers.
        /// </summary>
        public static void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size)
        {
            if (OnRefreshBannerAd != null)
                OnRefreshBannerAd.Invoke(ad_pos, ad_size);
        }

        public static void ShowNativeAd(bool not_used_arg = false)
        {
            if (manager != null && manager.ShowAd(AdType.Native))
            {
                if (OnShowNativeAd != null)
                {
                    try
                    {
                        OnShowNativeAd(not_used_arg);
                    }
                    catch (Exception exc)
                    {
                        Utils.LogException(exc, "AdsInterop");
                    }
                }
            }
        }

        public static void HideNativeAd()
        {
            if (manager != null && manager.HideAd(AdType.Native))
            {
                if (OnHideNativeAd != null)
                {
                    try
                    {
                        OnHideNativeAd();
                    }
                    catch (Exception exc)
                    {
                        Utils.LogException(exc, "AdsInterop");
                    }
                }
            }
        }

        public static void RefreshNativeAd(AdPosition ad_pos, AdSize ad_size)
        {
            if (OnRefreshNativeAd != null)
                OnRefreshNativeAd.Invoke(ad_pos, ad_size);
        }

        /// <summary>
        /// Returns true only when manager accepted the interstitial, and in that case
        /// OrderedViewsManager views stay hidden until InterstitialClosed restores them. A null
        /// manager or a refused show returns false and leaves the views alone.
        /// </summary>
        public static bool ShowInterstitialAd()
        {
            if (manager == null)
                return false;

            if (manager.ShowAd(AdType.Interstitial))
            {
                OrderedViewsManager.SetVisibility(false);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same as ShowInterstitialAd but for AdType.Rewarded; visibility is restored by
        /// RewardedClosed.
        /// </summary>
        public static bool ShowRewarded()
        {
            if (manager == null)
                return false;

            if (manager.ShowAd(AdType.Rewarded))
            {
                OrderedViewsManager.SetVisibility(false);
                return true;
            }
            else
                return false;
        }
        #endregion
        #endregion

        #region Callbacks
        /// <summary>
        /// Broadcasts the enabled state to OnAdsEnabled. BillingManagerBase calls it with false
        /// when an ads-related product is bought, and with true when a cancellation leaves no
        /// ads-related product owned.
        /// </summary>
        public static void EnableAds(bool enabled)
        {
            if (OnAdsEnabled != null) OnAdsEnabled.Invoke(enabled);
        }

        #region Consent Operations
        public static void SetConsent(bool consent)
        {
            if (manager != null) manager.SetConsent(consent);
        }
        #endregion

        #region Interstitial Ad Operations
        /// <summary>
        /// The flag is set before the handlers run, so subscribers already see interstitial_shown
        /// as true.
        /// </summary>
        public static void InterstitialShown()
        {
            interstitial_shown = true;

            if (OnInterstitialShown != null)
            {
                try
                {
                    OnInterstitialShown();
                }
                catch (Exception exc)
                {
                    Utils.LogException(exc, "AdsInterop");
                }
            }
        }

        /// <summary>
        /// Handlers run first, then views are made visible and the flag is cleared, so closing
        /// handlers still see interstitial_shown true and the views still hidden.
        /// </summary>
        public static void InterstitialClosed()
        {
            if (OnInterstitialClosed != null)
            {
                try
                {
                    OnInterstitialClosed();
                }
                catch (Exception exc)
                {
                    Utils.LogException(exc, "AdsInterop");
                }
            }

            OrderedViewsManager.SetVisibility(true);
            interstitial_shown = false;
        }
        #endregion

        #region Rewarded Ad Operations
        /// <summary>
        /// Mirrors InterstitialShown for rewarded ads: rewarded_shown is true before the
        /// OnRewardedShown handlers run.
        /// </summary>
        public static void RewardedShown()
        {
            rewarded_shown = true;

            if (OnRewardedShown != null)
            {
                try
                {
                    OnRewardedShown();
                }
                catch (Exception exc)
                {
                    Utils.LogException(exc, "AdsInterop");
                }
            }
        }

        /// <summary>
        /// Raises OnRewardedCompleted without touching rewarded_shown or view visibility; those
        /// change only in RewardedClosed.
        /// </summary>
        public static void RewardedCompleted()
        {
            if (OnRewardedCompleted != null)
            {
                try
                {
                    OnRewardedCompleted();
                }
                catch (Exception exc)
                {
                    Utils.LogException(exc, "AdsInterop");
                }
            }
        }

        /// <summary>
        /// Same order as InterstitialClosed: handlers first, then views visible, then
        /// rewarded_shown cleared.
        /// </summary>
        public static void RewardedClosed()
        {
            if (OnRewardedClosed != null)
            {
                try
                {
                    OnRewardedClosed();
                }
                catch (Exception exc)
                {
                    Utils.LogException(exc, "AdsInterop");
                }
            }

            OrderedViewsManager.SetVisibility(true);
            rewarded_shown = false;
        }
        #endregion
        #endregion

        /// <summary>
        /// Forwards an availability report for an ad type and label to OnStatusChanged subscribers.
        /// </summary>
        public static void SetStatus(AdType type, string label, bool available)
        {
            if (OnStatusChanged != null)
                OnStatusChanged.Invoke(type, label, available);
        }
    }
}
