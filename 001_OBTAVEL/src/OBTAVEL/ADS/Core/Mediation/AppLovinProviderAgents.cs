/*
 * Defines the AppLovin zone agents. Each registers itself under its zone ID in the shared agents
 * table when built and turns agent calls into SDK calls, while SDK events come back through
 * AppLovinProvider's static callbacks. The banner agent keeps an on-air state while shown, reloads
 * its zone on a timer, and re-renders when a reload succeeds. The interstitial and rewarded agents
 * ask the SDK directly whether an ad is ready and use the inherited loading flag to avoid
 * overlapping loads.
 */
using System;
using System.Collections;
using UnityEngine;
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;
using OBTAVEL.ADS.Core.Mediation;
using OBTAVEL;
using OBTAVEL.ADS.Core.Mediation.Common;
using OBTAVEL.ADS.Core.Mediation.Agents;

namespace OBTAVEL.ADS.Core.Mediation {

    public partial class AppLovinProvider {

        private sealed class BannerAgent : AdAgent, IAppLovinAgent {

            public readonly string zoneID;

            public BannerAgent(string zoneID, IBannerListener listener) : base(listener) {
                if (string.IsNullOrEmpty(zoneID)) {
                    throw new ArgumentNullException("Empty adZones");
                }
                // The duplicate check runs before registration, so a rejected agent leaves the
                // table unchanged and a zone never routes events to two agents.
                if (agents.ContainsKey(zoneID)) {
                    throw new ArgumentException("Zone " + zoneID + " already exist");
                }
                agents[zoneID] = this;
                this.zoneID = zoneID;

                // The subscription lasts for the agent's lifetime; DisposeAd does not remove it.
                DeviceOrientationMonitor.OnOrientationChanged += OnOrientationChanged;
            }

            /// <summary>
            /// A rotation hides the banner and reports not ready with message OrientationChanged
            /// and delay 2.
            /// </summary>
            public void OnOrientationChanged() {
                HideAd();
                OnAdReadyChanged(false, "OrientationChanged", 2);
            }

            public override void DisposeAd() {
                HideAd();
            }

            public override bool IsAdReady() {
                // Readiness also needs the last LoadAd to have accepted the size, so a rejected
                // size keeps the agent unready even if an ad loaded earlier.
                return size_ok && ad_ready;
            }

            private bool size_ok = false;

            public override string LoadAd(bool position_changed, bool size_changed) {
                var size = listener.GetSize();
                // Only the 320x50 standard banner is accepted; any other size disposes the current
                // banner and returns an error.
                if (AdSize.Standard_banner_320x50.Equals(size)) {
                    size_ok = true;
                }
                else {
                    size_ok = false;
                    DisposeAd();
                    return "NotSupportedSize";
                }

                // Any shown banner is hidden before it is moved.
                HideAd();

                // Each of the six positions maps to a fixed coordinate pair for SetAdPosition; any
                // other value returns NotSupportedPosition without a load.
                switch (listener.GetPosition()) {
                    case AdPosition.TOP_LEFT:
                        AppLovin.SetAdPosition(-10000, -40000);
                        break;
                    case AdPosition.TOP_CENTERED:
                        AppLovin.SetAdPosition(-20000, -40000);
                        break;
                    case AdPosition.TOP_RIGHT:
                        AppLovin.SetAdPosition(-30000, -40000);
                        break;
                    case AdPosition.BOTTOM_LEFT:
                        AppLovin.SetAdPosition(-10000, -50000);
                        break;
                    case AdPosition.BOTTOM_CENTERED:
                        AppLovin.SetAdPosition(-20000, -50000);
                        break;
                    case AdPosition.BOTTOM_RIGHT:
                        AppLovin.SetAdPosition(-30000, -50000);
                        break;
                    default:
                        return "NotSupportedPosition";
                }

                // An ad that is already loaded is reported again without an SDK request; otherwise
                // the result arrives later through the event listener.
                if (IsAdReady()) {
                    OnAdReadyChanged(true);
                }
                else {
                    AppLovin.LoadAd(zoneID);
                }

                return null;
            }

            public void OnAdShown() {
            }

            /// <summary>
            /// A close event while on air ends the on-air state and is reported as a failure with
            /// delay 2; a close while not shown is ignored.
            /// </summary>
            public void OnAdClosed() {
                if (on_air) {
                    SetOnAir(false);
                    OnAdReadyChanged(false, "Fail Renderer", 2);
                }
            }

            /// <summary>
            /// A successful load while on air, such as the reload started by DelayedRefresh, is
            /// shown at once without telling the listener again; every other result goes to the
            /// base handler.
            /// </summary>
            public override void OnAdReadyChanged(bool ready, string error = "", float delay = -1) {
                if (ready && on_air) {
                    RenderAd();
                }
                else {
                    base.OnAdReadyChanged(ready, error, delay);
                }
            }



            /// <summary>
            /// On-air seconds between content reloads.
            /// </summary>
            private const float banner_refresh_interval = 30f;
            /// <summary>
            /// Counts on-air seconds across show sessions and is reset only after a reload fires,
            /// so hiding and showing again resumes the count.
            /// </summary>
            private float on_air_time = 0f;
            private UnityEngine.Coroutine refresh_timer = null;

            IEnumerator DelayedRefresh() {
                WaitForSeconds waitForSecons = new WaitForSeconds(1f);

                // Ensures at least ten seconds before a reload. Example: resuming at 25 leaves 5,
                // under 10, so the count restarts at 20 and the reload comes after 10 ticks;
                // resuming at 12 waits 18 ticks.
                if (banner_refresh_interval - on_air_time < 10) {
                    on_air_time = 20;
                }

                do {
                    yield return waitForSecons;
                    on_air_time++;
                } while (on_air_time < banner_refresh_interval);

                on_air_time = 0;

                listener.Log(zoneID + "\tChange content after time passed");

                // If the banner is still on air when this load succeeds, OnAdReadyChanged renders
                // it again.
                AppLovin.LoadAd(zoneID); //Load next;

                yield break;
            }

            private bool on_air = false;

            private void SetOnAir(bool param) {
                listener.Log(zoneID + "\tSet onAir " + param);
                on_air = param;

                // Stopping the previous timer first keeps at most one refresh coroutine per
                // banner.
                CoroutineHandler.Stop(refresh_timer);

                if (on_air) {
                    refresh_timer = CoroutineHandler.Start(DelayedRefresh());
                }
            }

            public override void ShowAd() {
                listener.Log(zoneID + "\tShowAd with onAir " + on_air);
                // Ignored when not ready or already shown, so repeated calls do not restart the
                // refresh timer.
                if (IsAdReady() && !on_air) {
                    RenderAd();
                }
            }

            private void RenderAd() {
                // Going on air before the SDK show starts the refresh timer and makes a later
                // close event count as a failure.
                SetOnAir(true);

                AppLovin.ShowAd(zoneID);
            }

            public override void HideAd() {
                // Acts only while shown, so a second HideAd makes no SDK call.
                if (on_air) {
                    listener.Log(zoneID + "\tHideAd");
                    SetOnAir(false);
                    AppLovin.HideAd();
                }
            }
        }

        private class InterstitialAgent : InterstitialBaseAgent, IAppLovinAgent {

            public readonly string zoneID;

            public InterstitialAgent(string zoneID, IInterstitialListener listener) : base(listener) {
                if (string.IsNullOrEmpty(zoneID)) {
                    throw new ArgumentNullException("Empty adZones");
                }
                if (agents.ContainsKey(zoneID)) {
                    throw new ArgumentException("Zone " + zoneID + " already exist");
                }
                agents[zoneID] = this;
                this.zoneID = zoneID;
            }

            public sealed override void DisposeAd() {
            }

            /// <summary>
            /// Readiness comes from the SDK's preload state, not from the inherited flag.
            /// </summary>
            public override bool IsAdReady() {
                return AppLovin.HasPreloadedInterstitial(zoneID);
            }

            public override string LoadAd(bool position_changed, bool size_changed) {
                // The loading flag, cleared when OnAdReadyChanged reports a result, stops a second
                // preload while one is pending.
                if (!ad_loading) {
                    base.LoadAd(position_changed, size_changed);
                    AppLovin.PreloadInterstitial(zoneID);
                }

                return null;
            }

            public override void ShowAd() {
                if (string.IsNullOrEmpty(zoneID)) {
                    AppLovin.ShowInterstitial();
                }
                else {
                    AppLovin.ShowInterstitialForZoneId(zoneID);
                }
            }
        }

        private sealed class RewardedAgent : InterstitialAgent {

            public RewardedAgent(string zoneID, IRewardedListener listener) : base(zoneID, listener) {

            }

            /// <summary>
            /// Sets the flag itself instead of calling base.LoadAd, which would also preload an
            /// interstitial for this zone.
            /// </summary>
            public override string LoadAd(bool position_changed, bool size_changed) {
                if (!ad_loading) {
                    ad_loading = true;
                    AppLovin.LoadRewardedInterstitial(zoneID);
                }

                return null;
            }

            /// <summary>
            /// The cast holds because the constructor accepts only an IRewardedListener.
            /// </summary>
            public void OnAdCompleted() {
                ((IRewardedListener)listener).OnCompleted();
            }

            public override bool IsAdReady() {
                return AppLovin.IsIncentInterstitialReady(zoneID);
            }

            public override void ShowAd() {                         
                AppLovin.ShowRewardedInterstitialForZoneId(zoneID);
            }
        }
    }
}
