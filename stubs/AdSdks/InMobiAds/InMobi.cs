// Plain stand-in of the InMobi plugin's shared types: InMobiPlugin, positions and event args.
using System;

namespace InMobiAds.Api
{
    public class InMobiPlugin
    {
        /// <summary>
        /// Account id and consent are ignored here; the SDK initialises with them.
        /// </summary>
        public InMobiPlugin(string accountId, bool consent) { }

        public void SetLogLevel(string logLevel) { }
    }

    public enum InMobiAdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public class AdLoadFailedEventArgs : EventArgs
    {
        public string Error { get; set; }
    }

    public class AdRewardActionCompletedEventArgs : EventArgs
    {
    }

    internal static class InMobi
    {
        public const string Sdk = "InMobi";

        public static AdLoadFailedEventArgs NoFill()
        {
            return new AdLoadFailedEventArgs { Error = "No fill" };
        }
    }
}
