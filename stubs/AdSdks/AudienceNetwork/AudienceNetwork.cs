// Plain stand-in of the Audience Network SDK's settings and helpers: AdSize, AdSettings, SdkVersion, AdUtility.
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }

    public static class AdSettings
    {
        /// <summary>
        /// Does nothing in this stub; the SDK passes the child-directed flag on to its native side.
        /// </summary>
        public static void SetIsChildDirected(bool childDirected) { }
    }

    public static class SdkVersion
    {
        public const string Build = "5.4.1";
    }

    internal static class Fan
    {
        public const string Sdk = "Facebook";
        public const string NoFill = "No fill";
    }
}

namespace AudienceNetwork.Utility
{
    public static class AdUtility
    {
        public static void Initialize() { }

        public static double Width()
        {
            return Screen.width;
        }

        public static double Height()
        {
            return Screen.height;
        }
    }
}
