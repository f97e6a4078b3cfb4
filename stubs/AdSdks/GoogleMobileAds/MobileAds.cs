// Plain stand-in of Google Mobile Ads' MobileAds, AdRequest, AdSize, AdPosition and AdFailedToLoadEventArgs.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }

        public static void SetiOSAppPauseOnBackground(bool pause) { }
    }

    public class AdRequest
    {
        internal AdRequest() { }

        public class Builder
        {
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            /// <summary>
            /// The builder keeps none of its settings: the child-directed tag and extras are
            /// dropped, so every built request is empty.
            /// </summary>
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public AdSize(int width, int height) { }
    }

    public enum AdPosition
    {
        Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    internal static class AdMob
    {
        public const string Sdk = "AdMob";
        public const string Adapter = "com.google.ads.mediation.admob.AdMobAdapter";

        public static AdFailedToLoadEventArgs NoFill()
        {
            return new AdFailedToLoadEventArgs { Message = "No fill" };
        }
    }
}
