/*
 * Simulates an ad network inside the Unity editor. Create builds it on a persistent GameObject,
 * but only in the editor. Init reports success at once, and the factory setters store the banner,
 * interstitial and rewarded listeners that RequestAd, ShowAd and OnGUI call later, so the setters
 * must run before those. Banner and rewarded requests succeed or fail at random after
 * request_delay, while interstitials load at once. The public flags are the shared state:
 * RequestAd sets ready flags, ShowAd and HideAd set visible flags, and OnGUI draws the visible ads
 * and turns button presses into click, completion and close callbacks.
 */
using UnityEngine;
using OBTAVEL.ADS;
using System;
using OBTAVEL;

namespace OBTAVEL.ADS.Core {

    [AdsProviderNetAttribute(Mediation.AdNetwork.Dummy)]
    [AddComponentMenu("")]
    public class DummyProvider : MonoBehaviour, IAdProvider, IAdAgentFactory {

        /// <summary>
        /// Delay handed to DelayedCallHandler.Invoke before a banner or rewarded request reports
        /// its result; interstitial requests do not use it.
        /// </summary>
        public float request_delay;
        /// <summary>
        /// Chance that a banner or rewarded request fails with No Fill, compared against
        /// UnityEngine.Random.value; the Range attribute only bounds the inspector slider, so a
        /// value such as 0 set in code never fails.
        /// </summary>
        [Range(0.1f,1f)]
        public float fail_percent;

        [Header("Banner")]
        public AdSize banner_size = AdSize.Standard_banner_320x50;
        public AdPosition banner_position = AdPosition.BOTTOM_LEFT;
        public bool banner_visible = false;
        /// <summary>
        /// Set only by a successful delayed banner request; OnGUI draws the banner only when both
        /// this and banner_visible are true.
        /// </summary>
        public bool banner_ready = false;

        [Header("Native Banner")]
        public AdSize native_size = AdSize.Native_banner_minimal_320x80;
        public AdPosition native_position = AdPosition.BOTTOM_LEFT;
        
        /// <summary>
        /// Native ads have no ready flag: IsAdReady reports true for them, and ShowAd alone makes
        /// OnGUI draw them.
        /// </summary>
        public bool native_visible = false;

        [Header("Interstitial")]
        public bool interstitial_ready = false;
        public bool interstitial_visible = false;

        [Header("Rewarded")]
        public bool rewarded_ready = false;
        public bool rewarded_visible = false;

        private IBannerListener bannerListener;
        private IInterstitialListener interstitialListener;
        private IRewardedListener rewardedListener;
        private IAdProviderListener listener;

        public string label;

        #region GUI Testing

        /// <summary>
        /// Returns at once outside the editor. Pressing an interstitial or rewarded button clears
        /// both its visible and ready flags before the callbacks fire, so another RequestAd is
        /// needed before the next show.
        /// </summary>
        public void OnGUI() {
            if (!Application.isEditor) {
                return;
            }
           
            
            if( banner_visible && banner_ready ) {
                AdUtils.DrawBannerRectGUI(banner_size, banner_position, 0,default, label+" BANNER_AD ");
            }

            if( native_visible) {
                AdUtils.DrawBannerRectGUI(native_size, native_position, 0,default, label + " NATIVE_AD ");
            }


            //Show interstitial
            if( interstitial_visible && GUI.Button( new Rect(0,0,Screen.width,Screen.height),label + "Close\n\ninterstitial" )) {
                // The full-screen press counts as a click followed by a close.
                interstitial_visible = false;
                interstitial_ready = false;
                interstitialListener.OnClick();
                interstitialListener.OnClosed();
            }

            //Show Rewarded
            if (rewarded_visible) {
                // The top half closes without a reward, so only OnClosed fires.
                if(GUI.Button(new Rect(0,0,Screen.width,Screen.height*0.5f), label + "Close\n\nrewarded")) {
                    rewarded_visible = false;
                    rewarded_ready = false;
                    rewardedListener.OnClosed();
                }

                // The bottom half simulates a finished view: click, completion and close fire in
                // that order.
                if (GUI.Button(new Rect(0, Screen.height*0.5f, Screen.width, Screen.height*0.5f), label + "Complete\n\nrewarded")) {
                    rewarded_visible = false;
                    rewarded_ready = false;
                    rewardedListener.OnClick();
                    rewardedListener.OnCompleted();
                    rewardedListener.OnClosed();
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns null outside the editor. DontDestroyOnLoad keeps the GameObject, and so the GUI,
        /// alive across scene loads.
        /// </summary>
        public static IAdProvider Create() {
            if(Application.isEditor) {
                GameObject go = new GameObject("[Editor] Ads Provider");
                DontDestroyOnLoad(go);
                return go.AddComponent<DummyProvider>();
            }

            return null;
        }

        /// <summary>
        /// The listener is told of success before the label is copied. A non-empty label is
        /// appended to the GameObject name, e.g. label A gives "[Editor] Ads Provider A".
        /// </summary>
        void IAdProvider.Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families) {
            this.listener = listener;
            listener.OnInitialized(true, this, "Dummy");
            label = info.label;
            if(!string.IsNullOrEmpty(label)) {
                name += " "+label;
            }
        }

        void IAdProvider.SetLocation(string location) {
            listener.Log("Dummy Update Location "+location);
        }

        void IAdProvider.SetConsent(bool consent) {
            listener.Log("Dummy Update consent " + consent);
        }

        #region Ad Factory Implementation

        /// <summary>
        /// Each setter replaces the previous listener without checks and always returns true.
        /// </summary>
        bool IAdAgentFactory.TrySetBannerListener(IBannerListener listener) {
            bannerListener = listener;
            return true;
        }

        bool IAdAgentFactory.TrySetInterListener(IInterstitialListener listener) {
            interstitialListener = listener;
            return true;
        }

        bool IAdAgentFactory.TrySetRewardedListener(IRewardedListener listener) {
            rewardedListener = listener;
            return true;
        }

        string IAdProvider.RequestAd(AdType type, bool position_changed, bool size_changed) {
            switch (type) {
                case AdType.banner:
                    // Position and size are read from the listener at request time; the
                    // position_changed and size_changed flags are not used.
                    banner_position = bannerListener.GetPosition();
                    banner_size = bannerListener.GetSize();
                    banner_ready = false;
                    // On success the combined delegate first sets banner_ready and then calls
                    // OnLoaded, so the listener already sees the ad as ready. On failure the
                    // delegate is replaced outright and banner_ready stays false. Example: with
                    // fail_percent 0.3, a roll of 0.25 reports No Fill after request_delay, while
                    // a roll of 0.6 marks the banner ready.
                    Action onReadyCall = () => banner_ready = true;
                    if (UnityEngine.Random.value < fail_percent) {
                        onReadyCall = () => { bannerListener.OnFailedToLoad("No Fill"); };
                    }
                    else {
                        onReadyCall += bannerListener.OnLoaded;
                    }
                    DelayedCallHandler.Invoke(this, onReadyCall, request_delay);
                    break;
                case AdType.interstitial:
                    // Interstitials load at once and never fail, whatever fail_percent is.
                    interstitial_ready = true;
                    interstitialListener.OnLoaded();
                    break;
                case AdType.rewarded:
                    // Same random outcome as the banner path, applied to the rewarded flag and
                    // listener.
                    rewarded_ready = false;
                    Action onLoadedRewarded = () => rewarded_ready = true;
                    if (UnityEngine.Random.value < fail_percent) {
                        onLoadedRewarded = () => { rewardedListener.OnFailedToLoad("No Fill"); };
                    }
                    else {
                        onLoadedRewarded += rewardedListener.OnLoaded;
                    }
                    DelayedCallHandler.Invoke(this, onLoadedRewarded, request_delay);
                    break;
                default:
                    // Native and any other type return an error message; null means the request
                    // was accepted.
                    return "Not found type";
            }

            return null;
        }

        void IAdProvider.SetNativeDebug(bool debug) {}

        /// <summary>
        /// Only banner and native ads are hidden; no ready flag changes.
        /// </summary>
        void IAdProvider.DisposeAd(AdType type) {
            switch (type) {
                case AdType.banner:
                    banner_visible = false;
                    break;
                case AdType.native:
                    native_visible = false;
                    break;
                default:
                    break;
            }
        }

        bool IAdProvider.IsAdReady(AdType type) {
            switch (type) {
                case AdType.banner:
                    return banner_ready;
                case AdType.interstitial:
                    return interstitial_ready;
                case AdType.rewarded:
                    return rewarded_ready;
                default:
                    // Native and any other type always report ready.
                    return true;
            }
        }

        /// <summary>
        /// Does not check the ready flags. Banner and native show without a callback, while
        /// interstitial and rewarded call OnShown and stay drawn until a GUI button is pressed.
        /// </summary>
        void IAdProvider.ShowAd(AdType type) {
            switch (type) {
                case AdType.banner:
                    banner_visible = true;
                    break;
                case AdType.interstitial:
                    interstitial_visible = true;
                    interstitialListener.OnShown();
                    break;
                case AdType.rewarded:
                    rewarded_visible = true;
                    rewardedListener.OnShown();
                    break;
                case AdType.native:
                    native_visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Interstitial and rewarded ads are closed only through the GUI buttons, not here.
        /// </summary>
        void IAdProvider.HideAd(AdType type) {
            switch (type) {
                case AdType.banner:
                    banner_visible = false;
                    break;
                case AdType.native:
                    native_visible = false;
                    break;
                default:
                    break;
            }
        }

        #endregion //IAdFactory

        /// <summary>
        /// No mediation name for any type.
        /// </summary>
        string IAdProvider.GetMediationName(AdType type) {
            return null;
        }
    }
}
