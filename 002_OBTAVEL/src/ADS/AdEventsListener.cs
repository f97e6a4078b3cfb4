using System;

namespace OBTAVEL.ADS
{
    /// <summary>
    /// AdsInterop.OnStatusChanged with the identifier first: (identifier, type, available).
    /// </summary>
    public static class AdEventsListener
    {
        public static event Action<string, AdType, bool> OnAdEvent;

        static AdEventsListener()
        {
            AdsInterop.OnStatusChanged += (type, label, available) =>
            {
                if (OnAdEvent != null) OnAdEvent(label, type, available);
            };
        }
    }
}
