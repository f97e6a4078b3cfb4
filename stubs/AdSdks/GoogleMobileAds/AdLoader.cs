// Plain stand-in of Google Mobile Ads' native-ad loader types, as far as the tree's AdLoaderClient uses them.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }

    public class CustomNativeTemplateAd
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class AdLoader
    {
        public HashSet<NativeAdType> AdTypes { get; } = new HashSet<NativeAdType>();
        public HashSet<string> TemplateIds { get; } = new HashSet<string>();
        public Dictionary<string, Action<CustomNativeTemplateAd, string>> CustomNativeTemplateClickHandlers { get; } =
            new Dictionary<string, Action<CustomNativeTemplateAd, string>>();
    }
}

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
    }
}
