using System;
using OBTAVEL.ADS;
using UnityEngine;

/// <summary>
/// The game's name for the ad facade: every call hands on to AdsInterop.
/// </summary>
public class SochoSdk
{
    public static readonly SochoSdk Instance = new SochoSdk();

    public void ShowBannerBottom()
    {
        AdsInterop.ShowBannerAd();
    }

    public void CloseBanner()
    {
        AdsInterop.HideBannerAd();
    }

    public void ShowInterstitial()
    {
        AdsInterop.ShowInterstitialAd();
    }

    public void LoadBigNativeNormal()
    {
        AdsInterop.RefreshNativeAd(AdPosition.Bottom_Centered, AdSize.Native_banner_minimal_320x80);
    }

    public void ShowBigNativeBottom()
    {
        AdsInterop.ShowNativeAd();
    }

    public void CloseBigNative()
    {
        AdsInterop.HideNativeAd();
    }

    public void OnQuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Shows a rewarded video; on_reward runs only once the video's reward is given.
    /// </summary>
    public static void PlayVideo(Action on_reward)
    {
        Action rewarded = null, closed = null;
        rewarded = () => { on_reward(); };
        closed = () =>
        {
            AdsInterop.OnRewardedCompleted -= rewarded;
            AdsInterop.OnRewardedClosed -= closed;
        };
        AdsInterop.OnRewardedCompleted += rewarded;
        AdsInterop.OnRewardedClosed += closed;
        if (!AdsInterop.ShowRewarded())
            closed();
    }
}
