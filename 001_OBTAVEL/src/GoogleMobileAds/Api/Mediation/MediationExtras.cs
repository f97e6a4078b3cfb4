using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>
    /// Base for per-network mediation settings. Subclasses name the native builder classes that
    /// receive Extras on Android and iOS.
    /// </summary>
    public abstract class MediationExtras
    {
        /// <summary>
        /// Key value pairs that can be set for mediation.
        /// </summary>
        public Dictionary<string, string> Extras { get; protected set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MediationExtras()
        {
            // Starts empty so subclasses can add pairs at once.
            this.Extras = new Dictionary<string, string>();
        }

        #region Utility method for bridging

        /// <summary>
        /// The fully qualified Java class name of the mediation extras builder for Android.
        /// </summary>
        /// <returns>The fully qualified Java class name of the builder.</returns>
        public abstract string AndroidMediationExtraBuilderClassName
        {
            get;
        }

        /// <summary>
        /// The fully qualified Objective-C class name of the mediation extras builder for iOS.
        /// </summary>
        /// <returns>The fully qualified Objective-C class name of the builder.</returns>
        public abstract string IOSMediationExtraBuilderClassName
        {
            get;
        }

        #endregion
    }
}
