using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data for a granted ad reward.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// The reward type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The reward amount.
        /// </summary>
        public double Amount { get; set; }
    }
}
