/*
 * Base classes for ad agents. AdAgent tracks whether an ad is loading or ready and forwards SDK
 * callbacks to a single listener. InterstitialBaseAgent adds shown and closed callbacks for
 * full-screen ads, and RewardedBaseAgent adds completion. Subclasses implement show, hide and
 * dispose, call LoadAd to mark loading, and report results through OnAdReadyChanged, which clears
 * the loading flag. Callbacks come both in an (object, EventArgs) form for event handlers and in a
 * parameterless form.
 */
using System;
using UnityEngine;

namespace OBTAVEL.ADS.Core.Mediation.Agents {

    /// <summary>
    /// Adds nothing to AdAgent and is marked obsolete.
    /// </summary>
    [System.Obsolete("Use AdAgent")]
    public abstract class BannerBaseAgent : AdAgent {

        public BannerBaseAgent(IBannerListener listener) : base(listener) {

        }
    }

    public abstract class AdAgent: IAdAgent {
        
        protected bool ad_ready = false;
        protected bool ad_loading = false;

        /// <summary>
        /// Declared as IBannerListener, but the interstitial and rewarded constructors accept only
        /// their own listener types, so the casts in those classes hold.
        /// </summary>
        protected IBannerListener listener;

        public AdAgent(IBannerListener listener) {
            // Rejected at construction because every callback dereferences the listener.
            if (listener == null) {
                throw new ArgumentNullException("Listener is null");
            }
            this.listener = listener;
        }

        public abstract void ShowAd();
        public abstract void HideAd();
        public abstract void DisposeAd();

        public virtual void OnAdReadyChanged(bool ready, string message = "", float delay = -1f) {
            ad_ready = ready;
            ad_loading = false; //Load finished

            if (ready) {
                listener.OnLoaded();
            }
            else {
                listener.OnFailedToLoad(message, delay);
            }
        }

        public void OnAdLoaded(object sender = null, EventArgs args = null) {
            OnAdReadyChanged(true);
        }

        public void OnAdLoaded() {
            OnAdReadyChanged(true);
        }

        public void OnAdClicked(object sender, EventArgs args) {
            listener.OnClick();
        }

        public void OnAdClicked() {
            listener.OnClick();
        }

        public virtual string LoadAd(bool position_changed, bool size_changed) {
            ad_loading = true;
            return null;
        }

        public virtual bool IsAdReady() {
            return ad_ready;
        }
    }

    public abstract class InterstitialBaseAgent : AdAgent {

        public InterstitialBaseAgent(IInterstitialListener listener) : base(listener) {

        }

        public virtual void OnAdClosed(object sender, EventArgs args) {
            // Readiness is re-read through the possibly overridden IsAdReady before the close is
            // reported.
            ad_ready = IsAdReady();
            ((IInterstitialListener)listener).OnClosed();

        }

        public virtual void OnAdShown(object sender, EventArgs args) {
            ((IInterstitialListener)listener).OnShown();
        }

        public virtual void OnAdClosed() {
            ad_ready = IsAdReady();
            ((IInterstitialListener)listener).OnClosed();
        }

        public virtual void OnAdShown() {
            ((IInterstitialListener)listener).OnShown();
        }

        /// <summary>
        /// Sealed as a no-op: callers cannot hide a full-screen ad.
        /// </summary>
        public sealed override void HideAd() {

        }
    }

    public abstract class RewardedBaseAgent : InterstitialBaseAgent {

        public RewardedBaseAgent(IRewardedListener listener) : base(listener) {
        }

        public void OnAdCompleted() {
            ((IRewardedListener)listener).OnCompleted();
        }
    }
}
