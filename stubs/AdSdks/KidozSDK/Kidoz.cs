// Plain stand-in of the Kidoz SDK: init and loads answer on the next frame; a show opens, then closes on the next frame.
using System;
using UnityHost;

namespace KidozSDK
{
    public class Kidoz
    {
        public enum BANNER_POSITION
        {
            TOP,
            BOTTOM,
            TOP_LEFT,
            TOP_RIGHT,
            BOTTOM_LEFT,
            BOTTOM_RIGHT
        }

        private const string Sdk = "Kidoz";

        private static bool bannerLoaded, bannerVisible, interstitialLoaded, rewardedLoaded;

        public static Kidoz Instance { get; private set; }

        public static event Action<string> initSuccess;
        public static event Action<string> initError;
        public static event Action<string> bannerReady;
        public static event Action<string> bannerError;
        public static event Action<string> bannerNoOffers;
        public static event Action<string> bannerContentLoaded;
        public static event Action<string> bannerContentLoadFailed;
        public static event Action<string> interstitialOpen;
        public static event Action<string> interstitialClose;
        public static event Action<string> interstitialReady;
        public static event Action<string> interstitialOnLoadFail;
        public static event Action<string> interstitialOnNoOffers;
        public static event Action<string> onRewardedDone;
        public static event Action<string> rewardedOpen;
        public static event Action<string> rewardedClose;
        public static event Action<string> rewardedReady;
        public static event Action<string> rewardedOnLoadFail;
        public static event Action<string> rewardedOnNoOffers;

        private Kidoz() { }

        public static Kidoz Create()
        {
            if (Instance == null) Instance = new Kidoz();
            return Instance;
        }

        public static void SetiOSAppPauseOnBackground(bool pause) { }

        /// <summary>
        /// Publisher id and token are ignored; initSuccess is always raised through Host.Later and
        /// initError never is.
        /// </summary>
        public static void init(string publisherId, string securityToken)
        {
            Host.Later(() => initSuccess?.Invoke(string.Empty));
        }

        /// <summary>
        /// The position is ignored; a failed load raises only bannerError, and the no-offers and
        /// content events are never raised here.
        /// </summary>
        public static void loadBanner(bool autoShow, BANNER_POSITION position)
        {
            bannerVisible = autoShow;
            AdSdkSwitches.AnswerLoad(Sdk, () => bannerError?.Invoke("No offers"), () =>
            {
                bannerLoaded = true;
                if (bannerVisible) AdSdkSwitches.Shown(Sdk, "banner");
                bannerReady?.Invoke(string.Empty);
            });
        }

        /// <summary>
        /// Does nothing here, and hideBanner only clears a flag, so no banner is really moved or
        /// hidden.
        /// </summary>
        public static void setBannerPosition(BANNER_POSITION position) { }

        public static void showBanner()
        {
            if (bannerVisible) return;
            bannerVisible = true;
            if (bannerLoaded) AdSdkSwitches.Shown(Sdk, "banner");
        }

        public static void hideBanner()
        {
            bannerVisible = false;
        }

        public static void loadInterstitialAd(bool autoShow)
        {
            AdSdkSwitches.AnswerLoad(Sdk, () => interstitialOnLoadFail?.Invoke("No offers"), () =>
            {
                interstitialLoaded = true;
                interstitialReady?.Invoke(string.Empty);
                if (autoShow) showInterstitial();
            });
        }

        public static bool getIsInterstitialLoaded()
        {
            return interstitialLoaded;
        }

        public static void showInterstitial()
        {
            if (!interstitialLoaded) return;
            interstitialLoaded = false;
            AdSdkSwitches.Shown(Sdk, "interstitial");
            interstitialOpen?.Invoke(string.Empty);
            Host.Later(() => interstitialClose?.Invoke(string.Empty));
        }

        public static void loadRewardedAd(bool autoShow)
        {
            AdSdkSwitches.AnswerLoad(Sdk, () => rewardedOnLoadFail?.Invoke("No offers"), () =>
            {
                rewardedLoaded = true;
                rewardedReady?.Invoke(string.Empty);
                if (autoShow) showRewarded();
            });
        }

        public static bool getIsRewardedLoaded()
        {
            return rewardedLoaded;
        }

        public static void showRewarded()
        {
            if (!rewardedLoaded) return;
            rewardedLoaded = false;
            AdSdkSwitches.Shown(Sdk, "rewarded");
            rewardedOpen?.Invoke(string.Empty);
            // onRewardedDone always comes before close with no user action, so every shown
            // rewarded ad counts as watched.
            Host.Later(() =>
            {
                onRewardedDone?.Invoke(string.Empty);
                rewardedClose?.Invoke(string.Empty);
            });
        }
    }
}
