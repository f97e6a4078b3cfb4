// Plain stand-in of the AppLovin Unity plugin: records the consent it is given; results come back on the next frame as text events ("LOADEDINTER|zone") sent to the SetUnityAdListener object.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityHost;

public static class AppLovin
{
    private const string Sdk = "AppLovin";

    private static string listenerName;
    private static bool bannerVisible;
    private static readonly HashSet<string> banners = new HashSet<string>();
    private static readonly HashSet<string> interstitials = new HashSet<string>();
    private static readonly HashSet<string> rewarded = new HashSet<string>();

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    /// <summary>
    /// Key, initialisation, test-ad and verbose-log calls do nothing in this stub, and loads
    /// succeed without them, where the AppLovin SDK sets these up.
    /// </summary>
    public static void SetSdkKey(string sdkKey) { }

    public static void InitializeSdk() { }

    public static void SetTestAdsEnabled(string enabled) { }

    public static void SetVerboseLoggingOn(string verbose) { }

    public static void SetHasUserConsent(string hasUserConsent)
    {
        Host.Write("consent", Sdk + " " + hasUserConsent);
    }

    /// <summary>
    /// The position is ignored here, where the plugin places the banner there.
    /// </summary>
    public static void SetAdPosition(float x, float y) { }

    public static void LoadAd(string zoneId)
    {
        Load(banners, zoneId, "LOADEDBANNER", "LOADBANNERFAILED");
    }

    public static void ShowAd(string zoneId)
    {
        if (!banners.Contains(zoneId)) return;
        if (!bannerVisible) AdSdkSwitches.Shown(Sdk, "banner");
        bannerVisible = true;
        Send("DISPLAYEDBANNER", zoneId);
    }

    public static void HideAd()
    {
        bannerVisible = false;
    }

    public static void PreloadInterstitial(string zoneId)
    {
        Load(interstitials, zoneId, "LOADEDINTER", "LOADINTERFAILED");
    }

    public static bool HasPreloadedInterstitial(string zoneId)
    {
        return interstitials.Contains(zoneId);
    }

    public static void ShowInterstitial()
    {
        ShowInterstitialForZoneId(string.Empty);
    }

    public static void ShowInterstitialForZoneId(string zoneId)
    {
        Show(interstitials, zoneId, "interstitial", "INTER");
    }

    public static void LoadRewardedInterstitial(string zoneId)
    {
        Load(rewarded, zoneId, "LOADEDREWARDED", "LOADREWARDEDFAILED");
    }

    public static bool IsIncentInterstitialReady(string zoneId)
    {
        return rewarded.Contains(zoneId);
    }

    public static void ShowRewardedInterstitialForZoneId(string zoneId)
    {
        Show(rewarded, zoneId, "rewarded", "REWARDED");
    }

    private static void Load(HashSet<string> loaded, string zoneId, string okEvent, string failEvent)
    {
        AdSdkSwitches.AnswerLoad(Sdk, () => Send(failEvent, zoneId), () =>
        {
            loaded.Add(zoneId);
            Send(okEvent, zoneId);
        });
    }

    private static void Show(HashSet<string> loaded, string zoneId, string what, string suffix)
    {
        if (!loaded.Remove(zoneId)) return;
        AdSdkSwitches.Shown(Sdk, what);
        Send("DISPLAYED" + suffix, zoneId);
        // Each show closes itself on the next frame, a rewarded one always granting its reward
        // first, where a real ad waits for the user.
        Host.Later(() =>
        {
            if (suffix == "REWARDED") Send("REWARDAPPROVEDINFO", zoneId);
            Send("HIDDEN" + suffix, zoneId);
        });
    }

    // Calls onAppLovinEventReceived(string) on the listener object's scripts, like Unity's UnitySendMessage.
    private static void Send(string ev, string zoneId)
    {
        GameObject target = listenerName == null ? null : GameObject.Find(listenerName);
        if (target == null) return;
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethod("onAppLovinEventReceived",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
            if (method != null) method.Invoke(script, new object[] { ev + "|" + zoneId });
        }
    }
}
