/*
 * Connects the mediation layer to the Audience Network SDK for banner, interstitial and rewarded
 * ads. Init reads three placement IDs from JSON settings, or fixed demo IDs, and creates one
 * shared handler GameObject the first time it runs. It then reports success two seconds later
 * through a delayed call. The TrySet…Listener methods build one agent per ad type from those IDs.
 * Each agent creates a new SDK ad object on every LoadAd, registers it with the shared handler,
 * and turns SDK callbacks into the base class's ready, click, show, close and completion events,
 * so Init must run before any agent loads.
 */
using AudienceNetwork;
using AudienceNetwork.Utility;
using OBTAVEL;
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core.Mediation.Agents;
using OBTAVEL.ADS.Core.Mediation.Common;
using System;
using UnityEngine;

namespace OBTAVEL.ADS.Core.Mediation
{
    /// <summary>
    /// Registered for AdNetwork.Facebook through the attribute; one instance holds the parsed
    /// settings and the agents it creates from them.
    /// </summary>
    [AdsProviderNet(AdNetwork.Facebook)]
    public sealed class FacebookProvider : AdProviderBase
    {
        /// <summary>
        /// Banner agent that keeps one AdView at a time and places it itself in screen pixels
        /// rather than at an SDK anchor; it accepts only heights 50, 90 and 250.
        /// </summary>
        private class BannerAgent : AdAgent
        {
            private AdView ad_view;
            private string placementID;
            /// <summary>
            /// True from ShowAd until the next HideAd or DisposeAd; the orientation handler and
            /// UpdateAd use it to decide whether to show the banner again.
            /// </summary>
            private bool ad_visible;
            /// <summary>
            /// Set by LoadAd from the requested height and required by IsAdReady, so a size the SDK
            /// cannot serve never reports ready.
            /// </summary>
            private bool size_ok;

            public BannerAgent(string placementID, IBannerListener listener) : base(listener)
            {
                // An empty ID is rejected here, so an agent is never built without a placement.
                if (string.IsNullOrEmpty(placementID)) throw new ArgumentException("Empty placement id");
                this.placementID = placementID;

                // The subscription lets rotation reposition a banner that is on screen.
                DeviceOrientationMonitor.OnOrientationChanged += OnOrientationChanged;
            }

            public void OnOrientationChanged()
            {
                // A visible banner is first pushed off-screen so it is not seen at its old
                // coordinates, then shown again after 1.5 seconds, when ShowAd recomputes its
                // place from the current screen width and height.
                if (ad_visible)
                {
                    MoveAdOutOfScreen();
                    DelayedCallHandler.DelayedCall(UpdateAd, 1.5f);
                }
            }

            private void UpdateAd()
            {
                // Checks ad_visible again because a HideAd or DisposeAd during the delay clears
                // it, and the banner must then stay hidden.
                if (ad_visible) ShowAd();
            }

            public override string LoadAd(bool position_changed, bool size_changed)
            {
                var size = listener.GetSize();
                size_ok = IsSupportedSize(size);
                AudienceNetwork.AdSize ad_size;
                // Only the height picks the SDK size and the width is ignored here: a 320×90
                // request gives BANNER_HEIGHT_90, while a height of 60 returns "NotSupportedSize"
                // with size_ok false and no load started.
                switch (size.h)
                {
                    case 50:
                        ad_size = AudienceNetwork.AdSize.BANNER_HEIGHT_50;
                        break;
                    case 90:
                        ad_size = AudienceNetwork.AdSize.BANNER_HEIGHT_90;
                        break;
                    case 250:
                        ad_size = AudienceNetwork.AdSize.RECTANGLE_HEIGHT_250;
                        break;
                    default:
                        size_ok = false;
                        return "NotSupportedSize";
                }
                size_ok = true;

                // When only the position changed and the current ad is still ready, no new request
                // is made: ready is reported again and the next ShowAd places the same view at the
                // new position.
                if (!size_changed && position_changed && IsAdReady())
                {
                    OnAdReadyChanged(true);
                    return null;
                }

                // Any earlier view is destroyed before the base LoadAd and the new view are
                // created, so each agent holds one AdView at most.
                DisposeAd();

                base.LoadAd(position_changed, size_changed);

                ad_view = new AdView(placementID, ad_size);
                // Registration uses the static ad_handler, which exists only after Init has run.
                ad_view.Register(ad_handler);

                ad_view.AdViewDidLoad = delegate ()
                {
                    // A load can finish with a view the SDK does not consider valid; that case is
                    // reported as not ready with "NotValidAd", otherwise as ready with an empty
                    // reason.
                    var valid_ad = ad_view.IsValid();
                    OnAdReadyChanged(valid_ad, !valid_ad ? "NotValidAd": string.Empty);
                };

                ad_view.AdViewDidFailWithError = delegate (string error)
                {
                    OnAdReadyChanged(false, error);
                };
                ad_view.AdViewDidClick = delegate () { OnAdClicked(); };
                ad_view.LoadAd();
                // Null means the request was started; the result arrives later through the
                // delegates above.
                return null;
            }

            public override void DisposeAd()
            {
                // Cleared first so a pending orientation re-show does nothing once the view is
                // gone.
                ad_visible = false;
                if (ad_view != null)
                {
                    ad_view.Dispose();
                    ad_view = null;
                }

            }

            public override void HideAd()
            {
                ad_visible = false;
                MoveAdOutOfScreen();
            }

            private void MoveAdOutOfScreen()
            {
                // Showing at float.MinValue coordinates keeps the view loaded but off the screen,
                // so hiding and rotation need no reload.
                if (ad_view != null)
                    ad_view.Show(float.MinValue, float.MinValue);
            }

            public override bool IsAdReady()
            {
                // All four must hold: a supported size, the base ready flag set through
                // OnAdReadyChanged, a live view, and the SDK still reporting it valid.
                return size_ok && ad_ready && ad_view != null && ad_view.IsValid();
            }

            public override void ShowAd()
            {
                // Does nothing before the first LoadAd; size and position are read again on every
                // call, so a change takes effect the next time ShowAd runs.
                if (ad_view != null)
                {

                    var size = listener.GetSize();
                    double ad_xpos = 0, ad_ypos = 0;
                    var not_top = false;
                    var pos = listener.GetPosition();

                    // The switch only records a horizontal side (-1 left, 0 center, 1 right) and
                    // whether the banner sits below the top; TopCenter and any other value keep
                    // the defaults, top and centered.
                    switch (pos)
                    {
                        case AdPosition.BottomCenter:
                        case AdPosition.MidCenter:
                            not_top = true;
                            break;

                        case AdPosition.BottomLeft:
                        case AdPosition.MidLeft:
                            not_top = true;
                            ad_xpos = -1;
                            break;

                        case AdPosition.BottomRight:
                        case AdPosition.MidRight:
                            not_top = true;
                            ad_xpos = 1;
                            break;

                        case AdPosition.TopLeft:
                            ad_xpos = -1;
                            break;

                        case AdPosition.TopRight:
                            ad_xpos = 1;
                            break;
                    }

                    var d_height = AdUtility.Height();
                    var d_width = AdUtility.Width();
                    // Bottom positions sit at the bottom edge and Mid ones halfway; for example a
                    // screen 1920 high with a 50 banner gives y = 1870 or 935.
                    ad_ypos = (!not_top) ? 0 : (d_height - size.h);
                    if (pos == AdPosition.MidCenter || pos == AdPosition.MidLeft || pos == AdPosition.MidRight) ad_ypos *= 0.5d;

                    var xw = size.w;
                    // The side marker becomes a pixel x: left is 0, right is screen width minus
                    // banner width, center half of that; for a 1080-wide screen and a 320-wide
                    // banner that is 0, 760 or 380.
                    ad_xpos = (ad_xpos == 0) ? (d_width - xw) * 0.5d : ((ad_xpos > 0) ? (d_width - xw) : 0);

                    ad_view.Show(ad_xpos, ad_ypos, size.w, size.h);
                    // Marked visible only after a real Show call, so rotation handling acts only
                    // on banners that were actually placed.
                    ad_visible = true;
                }

            }

            private bool IsSupportedSize(AdSize size)
            {
                // Must accept the same heights as the switch in LoadAd.
                return (size.h == 50) || (size.h == 90) || (size.h == 250);
            }
        }

        /// <summary>
        /// Interstitial agent that makes a new InterstitialAd on each LoadAd and disposes it when
        /// the ad closes, so every show needs a new load.
        /// </summary>
        private class InterstitialAgent : InterstitialBaseAgent
        {
            private InterstitialAd interstitialAd;
            private string placementID;
            public InterstitialAgent(string placementID, IInterstitialListener listener) : base(listener)
            {
                if (string.IsNullOrEmpty(placementID)) throw new ArgumentException("Empty placement id");
                this.placementID = placementID;
            }

            public override void DisposeAd()
            {
                if (interstitialAd != null)
                {
                    interstitialAd.Dispose();
                    interstitialAd = null;
                }
            }

            public override string LoadAd(bool position_changed, bool size_changed)
            {
                // Base bookkeeping runs first, then a new SDK object replaces the field.
                base.LoadAd(position_changed, size_changed);
                interstitialAd = new InterstitialAd(placementID);
                interstitialAd.Register(ad_handler);

                // Set delegates to get notified on changes or when the user interacts with the ad.
                interstitialAd.InterstitialAdDidLoad = delegate ()
                {
                    OnInterstitialAdDidLoad();
                };
                interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
                {
                    OnInterstitialAdDidFail(error);
                };
                interstitialAd.InterstitialAdDidClick = delegate ()
                {
                    OnAdClicked();
                };
                interstitialAd.InterstitialAdDidClose = delegate ()
                {
                    OnAdClosed();
                };
                interstitialAd.interstitialAdActivityDestroyed = delegate ()
                {
                    InterstitialAdActivityDestroyed();
                };

                // Initiate a request to load an ad.
                interstitialAd.LoadAd();
                return null;
            }

            private static void InterstitialAdActivityDestroyed()
            {
                // Only logged; no ready or closed event is raised for this case.
                Debug.LogError("Interstitial activity destroyed without being closed first.");
            }

            private void OnInterstitialAdDidFail(string error)
            {
                OnAdReadyChanged(false, error);
            }

            private void OnInterstitialAdDidLoad()
            {
                // The load callback alone is not enough: an ad the SDK reports as invalid is
                // passed on as a failure with its own message.
                if (interstitialAd.IsValid())
                {
                    OnAdReadyChanged(true);
                }
                else
                {
                    OnAdReadyChanged(false, "Interstitial is invalid");
                }
            }

            public override bool IsAdReady()
            {
                // ad_ready comes from OnAdReadyChanged, and IsValid is asked again on each call so
                // an ad the SDK no longer accepts is not reported ready.
                return ((interstitialAd != null) && interstitialAd.IsValid() && ad_ready);
            }

            public override void ShowAd()
            {
                if (interstitialAd != null)
                {
                    interstitialAd.Show();
                    // OnAdShown is raised right after Show is requested, not from an SDK callback.
                    OnAdShown();
                }
            }

            public override void OnAdClosed()
            {
                // Disposing before the base close event means IsAdReady is already false when the
                // listener hears of the close.
                DisposeAd();
                base.OnAdClosed();
            }
        }
        /// <summary>
        /// Rewarded agent built like the interstitial one, with one more SDK callback for
        /// completion.
        /// </summary>
        private class RewardedAgent : RewardedBaseAgent
        {
            private RewardedVideoAd rewardedVideoAd;
            private string placementID;
            public RewardedAgent(string placementID, IRewardedListener listener) : base(listener)
            {
                if (string.IsNullOrEmpty(placementID)) throw new ArgumentException("Empty placement id");
                this.placementID = placementID;
            }

            public override string LoadAd(bool position_changed, bool size_changed)
            {
                base.LoadAd(position_changed, size_changed);
                rewardedVideoAd = new RewardedVideoAd(placementID);
                rewardedVideoAd.Register(ad_handler);

                // Set delegates to get notified on changes or when the user interacts with the ad.
                rewardedVideoAd.RewardedVideoAdDidLoad = delegate ()
                {
                    OnRewardedAdDidLoad();
                };
                rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error)
                {
                    OnRewardedAdDidFail(error);
                };
                rewardedVideoAd.RewardedVideoAdDidClick = delegate () { OnAdClicked(); };
                // Completion is raised only from the SDK's complete callback, apart from the close
                // callback.
                rewardedVideoAd.RewardedVideoAdComplete = delegate () { OnAdCompleted(); };
                rewardedVideoAd.RewardedVideoAdDidClose = delegate ()
                {
                    OnAdClosed();
                };
                rewardedVideoAd.RewardedVideoAdActivityDestroyed = delegate ()
                {
                    OnRewardedAdDestroyed();
                };

                // Initiate a request to load an ad.
                rewardedVideoAd.LoadAd();
                return null;
            }

            private static void OnRewardedAdDestroyed()
            {
                // Only logged, as for interstitials.
                Debug.LogError("Rewarded video activity destroyed without being closed first.");
            }

            private void OnRewardedAdDidFail(string error)
            {
                OnAdReadyChanged(false, error);
            }

            private void OnRewardedAdDidLoad()
            {
                if (rewardedVideoAd.IsValid())
                {
                    OnAdReadyChanged(true);
                }
                else
                {
                    OnAdReadyChanged(false, "Rawarded is invalid");
                }
            }

            public override void DisposeAd()
            {
                if (rewardedVideoAd != null)
                {
                    rewardedVideoAd.Dispose();
                    rewardedVideoAd = null;
                }
            }

            public override bool IsAdReady()
            {
                return (rewardedVideoAd != null && rewardedVideoAd.IsValid() && ad_ready);
            }

            public override void ShowAd()
            {
                if (rewardedVideoAd != null)
                {
                    rewardedVideoAd.Show();
                    OnAdShown();
                }
            }

            public override void OnAdClosed()
            {
                // Same order as the interstitial: dispose first, then report the close.
                DisposeAd();
                base.OnAdClosed();
            }
        }

        private const string network = AdNetwork.Facebook;
        /// <summary>
        /// Static, so every provider instance shares one handler object; Init creates it once and
        /// keeps it across scene loads.
        /// </summary>
        private static GameObject ad_handler;
        /// <summary>
        /// Filled in Init; the TrySet…Listener methods read it, so they need Init to have run
        /// first.
        /// </summary>
        private FacebookParams settings;
        public FacebookProvider() {}

        public static AdProviderBase Create()
        {
            return new FacebookProvider();
        }

        [Serializable]
        public class FacebookParams
        {
            public string banner_PlacementID = string.Empty;
            public string inter_PlacementID = string.Empty;
            public string reward_PlacementID = string.Empty;
            public FacebookParams() { }
            public FacebookParams(string banner_PlacementID, string inter_PlacementID, string reward_PlacementID)
            {
                this.banner_PlacementID = banner_PlacementID;
                this.inter_PlacementID = inter_PlacementID;
                this.reward_PlacementID = reward_PlacementID;

            }
            /// <summary>
            /// True when at least one ID is set; an agent built for an empty ID still throws in its
            /// constructor, so a valid settings object may still reject one ad type.
            /// </summary>
            public bool IsValid()
            {
                return !string.IsNullOrEmpty(banner_PlacementID) ||
                    !string.IsNullOrEmpty(inter_PlacementID) ||
                    !string.IsNullOrEmpty(reward_PlacementID);
            }
        }

        /// <summary>
        /// Used instead of the JSON settings when info.settings equals demo_id; Init passes the
        /// banner value and demo_placement for the other two.
        /// </summary>
        const string demo_placement = "YOUR_PLACEMENT_ID";
        const string demo_banner_placement = "IMG_16_9_APP_INSTALL#YOUR_PLACEMENT_ID";
        const string demo_interstitial_placement = "YOUR_PLACEMENT_ID";
        const string demo_rewarded_placement = "YOUR_PLACEMENT_ID";

        public override void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families)
        {
            base.Init(info, listener, children_tagged, for_families);

            if (info.settings.Equals(demo_id))
                settings = new FacebookParams(demo_banner_placement, demo_placement, demo_placement);
            else settings = UnityEngine.JsonUtility.FromJson<FacebookParams>(info.settings);

            // Fails when the JSON yields no object or no placement ID at all; OnInitialized is
            // then called at once and nothing else is set up.
            if (settings == null || !settings.IsValid())
            {
                OnInitialized(false, "Empty placement"); return;
            }

            // Only the first Init in the process creates the handler, initializes the SDK and sets
            // the child-directed flag from ad_content_settings; later Inits reuse all three as
            // they are.
            if (ad_handler == null)
            {
                ad_handler = new GameObject("FacebookAdHandler");
               UnityEngine.Object.DontDestroyOnLoad(ad_handler);

                AdUtility.Initialize();
                AdSettings.SetIsChildDirected(ad_content_settings.tagged_for_children);
            }

            // Due to the fact that Facebook SDK doesn't notify about init-complete,
            // we use delayed init instead:
            DelayedCallHandler.DelayedCall(OnInitializedDone, 2);
        }

        public override void SetNativeDebug(bool debug)
        {
        }

        protected override void OnConsentUpdated()
        {
        }

        public override string ToString()
        {
            return network;
        }

        public override string GetMediationName(AdType type)
        {
            // Returns the SDK build string for every ad type; type is not used.
            return AudienceNetwork.SdkVersion.Build;
        }

        public override bool TrySetBannerListener(IBannerListener listener)
        {
            // Each call replaces the agent; an empty banner ID makes the BannerAgent constructor
            // throw ArgumentException here.
            banner = new BannerAgent(settings.banner_PlacementID, listener);
            return true;
        }
        public override bool TrySetInterListener(IInterstitialListener listener)
        {
            interstitial = new InterstitialAgent(settings.inter_PlacementID, listener);
            return true;
        }
        public override bool TrySetRewardedListener(IRewardedListener listener)
        {
            rewarded = new RewardedAgent(settings.reward_PlacementID, listener);
            return true;
        }
    }
}
