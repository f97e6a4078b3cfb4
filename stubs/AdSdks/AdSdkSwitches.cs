// Plain switches shared by the ad SDK stand-ins: a test makes ad loads fail here.
using System;
using System.Collections.Generic;

namespace UnityHost
{
    public static class AdSdkSwitches
    {
        // Every load of every SDK answers "failed" while this is true.
        public static bool FailLoads;

        // Loads fail for the SDKs named here: "AdMob", "Chartboost", "Facebook", "Kidoz", "InMobi", "AppLovin".
        public static readonly HashSet<string> FailingSdks = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // A load answers on the next frame: failed while the switches say so, else loaded.
        internal static void AnswerLoad(string sdk, Action failed, Action loaded)
        {
            Host.Later(() =>
            {
                if (FailLoads || FailingSdks.Contains(sdk)) failed();
                else loaded();
            });
        }

        // Records an ad on screen, e.g. "show: AdMob interstitial".
        internal static void Shown(string sdk, string what)
        {
            Host.Write("show", sdk + " " + what);
        }
    }
}
