using System;
using OBTAVEL;
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;
using UnityEngine;

/// <summary>
/// The game's other name for the ad facade: every call hands on to AdsInterop. Interstitials
/// asked for here keep ads_interstitial_delay seconds apart unless the delay is ignored.
/// </summary>
public static class ManagerGoogle
{
    static float last_interstitial_time = float.NegativeInfinity;

    public static NativeBannerAdLifecycle native_banner_lifecycle;

    /// <summary>
    /// The lifecycle registered with ServiceFade at start.
    /// </summary>
    public static SmallBannerAdLifecycle small_banner_lifecycle
    {
        get { return ServiceFade.FindReceiver<SmallBannerAdLifecycle>(); }
    }

    public static event Action<bool> OnAdsEnabled
    {
        add { AdsInterop.OnAdsEnabled += value; }
        remove { AdsInterop.OnAdsEnabled -= value; }
    }

    public static event Action OnInterstitialClosed
    {
        add { AdsInterop.OnInterstitialClosed += value; }
        remove { AdsInterop.OnInterstitialClosed -= value; }
    }

    public static event Action OnRewardedClosed
    {
        add { AdsInterop.OnRewardedClosed += value; }
        remove { AdsInterop.OnRewardedClosed -= value; }
    }

    public static void ShowSmallBanner(bool not_used_arg)
    {
        AdsInterop.ShowBannerAd(not_used_arg);
    }

    public static void HideSmallBanner(bool not_used_arg)
    {
        AdsInterop.HideBannerAd();
    }

    public static void RefreshSmallBanner(AdPosition position)
    {
        AdsInterop.RefreshBannerAd(position, null);
    }

    public static AdPosition GetAdPos()
    {
        return small_banner_lifecycle.GetPosition();
    }

    public static Vector2 GetBannerSizeInPX()
    {
        return small_banner_lifecycle.GetSize().GetAdSizeForCurrentScreen();
    }

    /// <summary>
    /// Forgets the last interstitial, so the next one is not held back by the delay.
    /// </summary>
    public static void ResetLastInterstitialTime()
    {
        last_interstitial_time = float.NegativeInfinity;
    }

    public static bool ShowInterstitial(bool not_used_arg, bool ignore_delay)
    {
        if (!ignore_delay && Time.realtimeSinceStartup - last_interstitial_time < OBTAVELSettings.settings.ads_interstitial_delay)
            return false;
        if (!AdsInterop.ShowInterstitialAd())
            return false;
        last_interstitial_time = Time.realtimeSinceStartup;
        return true;
    }

    /// <summary>
    /// Answers whether the video is shown; on_success runs on close after the reward, on_fail on a
    /// close without one.
    /// </summary>
    public static bool TryShowRewardedVideoAd(Action on_success, Action on_fail, bool not_used_arg, bool not_used_arg2)
    {
        bool rewarded = false;
        Action completed = () => rewarded = true, closed = null;
        closed = () =>
        {
            AdsInterop.OnRewardedCompleted -= completed;
            AdsInterop.OnRewardedClosed -= closed;
            if (rewarded) on_success(); else on_fail();
        };
        AdsInterop.OnRewardedCompleted += completed;
        AdsInterop.OnRewardedClosed += closed;
        if (AdsInterop.ShowRewarded())
            return true;
        AdsInterop.OnRewardedCompleted -= completed;
        AdsInterop.OnRewardedClosed -= closed;
        return false;
    }
}
