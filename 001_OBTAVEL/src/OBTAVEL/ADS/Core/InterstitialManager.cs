using UnityEngine;
using OBTAVEL.ADS.Core;
using OBTAVEL.ADS.Core.Mediation;

namespace OBTAVEL.ADS.Core {
    internal sealed class InterstitialManager : AdManagerBase {

        /// <summary>
        /// The minimum request interval goes to the base class. Passing source
        /// lets a new manager be built from an existing one.
        /// </summary>
        public InterstitialManager(int[] settings, ProviderStatus[] available_providers, InterstitialManager source = null) : base(AdType.interstitial, settings, available_providers, AdsManager.minumum_request_interval, source) {
        }

        /// <summary>
        /// Base handling runs before the host app is told, so internal state is updated when the
        /// app hears of the show or close.
        /// </summary>
        protected override void OnShown(StatusListener handler) {
            base.OnShown(handler);
            AdsInterop.InterstitialShown();
        }
        protected override void OnClosed(StatusListener handler) {
            base.OnClosed(handler);
            AdsInterop.InterstitialClosed();
        }
    }
}
