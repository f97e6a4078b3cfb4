// J32 purchases (through the store stand-in AppStore), J33 analytics, J34 the hidden information window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using OBTAVEL;
using OBTAVEL.ADS;
using OBTAVEL.AnalyticsLog;
using OBTAVEL.IAP;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class BillingTests
    {
        /// <summary>
        /// Waits up to 30 s for both the Small ad and the interstitial to load, because later steps
        /// show the interstitial or expect those ads to vanish.
        /// </summary>
        static void BootLoaded()
        {
            Game.Boot();
            Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Small) && AdsInterop.manager.IsAdLoaded(AdType.Interstitial), 30f));
        }

        // Ads switched back on load again a moment later; the next test finds them loaded.
        static void AdsBack()
        {
            // Waits up to 10 s.
            Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Small) && AdsInterop.manager.IsAdLoaded(AdType.Interstitial), 10f));
        }

        static Button ButtonLabelled(string label)
        {
            // A button is found by the text of its child Text, and First throws when no button has
            // that label, so a missing button fails the test at once.
            return Object.FindObjectsOfType<Button>().First(b => b.GetComponentInChildren<Text>().text == label);
        }

        // The scene's part: a UI object with HiddenInformation; then eight taps on it.
        static InputField OpenAccessWindow()
        {
            GameObject hidden = null;
            // The scene builder runs while level1 loads, so the tappable object exists once
            // SwitchTo returns.
            Game.SwitchTo(Scenes.level1, () => hidden = new GameObject("Info", typeof(Image), typeof(HiddenInformation)));
            // Seven taps must not open anything; only the eighth does, and 0.6 s lets the window
            // appear.
            for (int i = 0; i < 7; i++) Host.Click(hidden);
            Assert.Null(Object.FindObjectOfType<InputField>());
            Host.Click(hidden);
            Host.Step(0.6f);
            return Object.FindObjectOfType<InputField>();
        }

        [Fact]
        public void J32_TheBuyButtonAsksTheStoreAndOnlyAPaidAnswerTurnsAdsOff()
        {
            BootLoaded();
            PlayerPrefs.SetInt("FullVersion", 0);
            GameObject buy = null;
            Game.SwitchTo(Scenes.PurchaseMeNew, () => buy = new GameObject("Buy", typeof(Image), typeof(Button), typeof(BuyScript)));
            int failed = 0;
            Action fail = () => failed++;
            // The failure handler is removed in finally, so purchases in later tests do not raise
            // this count.
            BillingManagerBase.OnPurchaseFailure += fail;
            try
            {
                Host.ClearRecord();
                // With AppStore.paid false the store refuses: one failure event, no product, and
                // the buy button stays visible.
                Host.Click(buy);
                Host.Step(0.1f);
                Assert.Contains("log: Store: buying sku_admob", Host.Record);
                Assert.Equal(1, failed);
                Assert.False(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
                Assert.True(buy.activeSelf);

                // With paid set, the same click grants SKU_ADMOB, hides the button and turns ads
                // off, so no Small ad is loaded and the interstitial is refused.
                AppStore.paid = true;
                Host.Click(buy);
                Host.Step(0.1f);
                Assert.True(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
                Assert.False(buy.activeSelf);
                Assert.False(AdsInterop.manager.IsAdLoaded(AdType.Small));
                Assert.False(AdsInterop.ShowInterstitialAd());
            }
            finally
            {
                // Clearing paid and restoring takes the product back, which turns ads on again;
                // AdsBack then waits for them to reload.
                BillingManagerBase.OnPurchaseFailure -= fail;
                AppStore.paid = false;
                BillingManager.RestoreProducts();
                Host.Step(0.1f);
            }
            Assert.False(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
            AdsBack();
        }

        [Fact]
        public void ARestoreGrantsWhatTheStoreHoldsPaidAndARefundCancelsItAndBringsAdsBack()
        {
            Game.Boot();
            var ads = new List<bool>();
            var restored = new List<bool>();
            int cancelled = 0;
            // ads records each OnAdsEnabled value in order and restored records each restore
            // result, so the asserts below check both the values and how many arrived.
            Action<bool> onAds = ads.Add, onRestored = restored.Add;
            PurchaseCallback onCancel = prop => cancelled++;
            ManagerGoogle.OnAdsEnabled += onAds;
            BillingManagerBase.OnResultProductsRestore += onRestored;
            BillingManagerBase.OnPurchaseCanceled += onCancel;
            try
            {
                // Nothing paid: the store's cancel for a product never bought is ignored.
                BillingManager.RestoreProducts();
                // A restore with nothing paid reports true but leaves the ads setting alone and
                // raises no cancel.
                Host.Step(0.1f);
                Assert.Equal(new[] { true }, restored);
                Assert.Empty(ads);
                Assert.Equal(0, cancelled);

                AppStore.paid = true;
                // A paid restore grants the product and sends a single false to the ads listener.
                BillingManager.RestoreProducts();
                Host.Step(0.1f);
                Assert.True(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
                Assert.Equal(new[] { false }, ads);

                // Refunded: the store no longer holds it paid.
                AppStore.paid = false;
                // The restore after the refund appends true to ads and raises one cancel for the
                // product that was held.
                BillingManager.RestoreProducts();
                Host.Step(0.1f);
                Assert.False(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
                Assert.Equal(new[] { false, true }, ads);
                Assert.Equal(1, cancelled);
                AdsBack();
            }
            finally
            {
                // Paid and every handler are reset even if an assert fails, so later tests see a
                // clean store.
                AppStore.paid = false;
                ManagerGoogle.OnAdsEnabled -= onAds;
                BillingManagerBase.OnResultProductsRestore -= onRestored;
                BillingManagerBase.OnPurchaseCanceled -= onCancel;
            }
        }

        [Fact]
        public void J33_ASceneChangeAndAnAdEventReachEveryListenerAndGoogleAnalytics()
        {
            // Requests reach the listener on another thread, so each access to hits takes its
            // lock.
            var hits = new List<System.Collections.Specialized.NameValueCollection>();
            // The local server answers for the analytics host; only /collect requests are
            // recorded, and each is answered with an empty body.
            HttpListener collector = Game.LocalServer("www.google-analytics.com", request =>
            {
                if (request.Url.AbsolutePath == "/collect") lock (hits) hits.Add(request.QueryString);
                return "";
            });
            try
            {
                BootLoaded();
                // The private static OnLogEvent delegate is read through reflection, and the
                // declaring type of each handler shows which loggers are subscribed.
                var listeners = ((Delegate)typeof(AnalyticsManager).GetField("OnLogEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .GetValue(null)).GetInvocationList().Select(d => d.Method.DeclaringType).ToArray();
                Assert.Contains(typeof(AnalyticsUnityLog), listeners);
                Assert.Contains(typeof(GoogleAnalytics), listeners);
                Assert.Contains(typeof(AnalyticsFirebase), listeners);

                Host.ClearRecord();
                // The scene change should log a LogScreen, and the interstitial that follows
                // should log an ad event.
                Game.SwitchTo(Scenes.level2, () => { });
                Assert.True(AdsInterop.ShowInterstitialAd());
                // interstitial_shown turns false when the ad closes; the extra 0.2 s lets the
                // logging finish.
                Assert.True(Host.StepUntil(() => !AdsInterop.interstitial_shown, 5f));
                Host.Step(0.2f);
                Assert.Contains("analytics: LogScreen", Host.Record);
                Assert.Contains("analytics: OBTAVEL_AdEvent", Host.Record);
                // A legacy message of plain text split by semicolons is logged whole.
#pragma warning disable CS0618
                AnalyticsManager.LogEvent("Note", "hello;world");
#pragma warning restore CS0618
                // 0.2 s gives the log calls time to reach the collector.
                Host.Step(0.2f);
                lock (hits)
                {
                    // The screen view carries the scene name after an underscore, the ad event
                    // carries the event name as category, and the legacy text arrives whole,
                    // semicolon included, after "message:".
                    Assert.Contains(hits, q => q["t"] == "appview" && q["cd"].EndsWith("_" + Scenes.level2));
                    Assert.Contains(hits, q => q["t"] == "event" && q["ec"] == "OBTAVEL_AdEvent" && q["ea"].Contains("action:Shown"));
                    Assert.Contains(hits, q => q["ec"] == "Note" && q["ea"] == "message:hello;world");
                }
            }
            finally
            {
                // The listener is stopped in finally, so it does not outlive the test.
                collector.Stop();
            }
        }

        [Fact]
        public void J34_EightTapsAndThePinOpenTheDebugWindowWhoseTogglesSwitchAProviderAndAProduct()
        {
            BootLoaded();
            InputField pin = OpenAccessWindow();
            // The accepted PIN closes the input field and opens the HiddenInfo window.
            pin.text = "1606";
            Host.Click(ButtonLabelled("Enter").gameObject);
            Host.Step(0.5f);
            Assert.Null(Object.FindObjectOfType<InputField>());
            Assert.NotNull(GameObject.Find("HiddenInfo"));

            // The banner providers are listed first; a tap on a row switches that provider's ignore mode.
            var status = AdsInterop.manager.GetStatus(AdType.Small)[0];
            // The first active row should belong to the first Small-ad status, so its text
            // contains that provider's identifier.
            PointerClickHandler row = Object.FindObjectsOfType<PointerClickHandler>().First(r => r.gameObject.activeInHierarchy);
            Assert.Contains(status.GetIdentifier(), row.GetComponentInChildren<Text>().text);
            var before = status.status;
            // A tap changes the status; a second tap changes it back for later tests.
            Host.Click(row.gameObject);
            Assert.NotEqual(before, status.status);
            Host.Click(row.gameObject);

            // Each product has a toggle labelled with its SKU; a tap marks it purchased, which
            // turns ads off.
            Toggle product = Object.FindObjectsOfType<Toggle>().First(t => t.GetComponentInChildren<Text>().text == Products.SKU_ADMOB);
            Host.Click(product.gameObject);
            Assert.True(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
            // Ads off: the next periodic refresh shows the interstitial no longer ready, on its own page.
            Host.Click(ButtonLabelled(">").gameObject);
            // 5.5 s covers the next periodic refresh of the interstitial page; it must show one
            // row per interstitial status, one of them carrying the colour tag and provider text
            // the assertion looks for.
            Host.Step(5.5f);
            var rows = Object.FindObjectsOfType<PointerClickHandler>().Where(r => r.gameObject.activeInHierarchy).Select(r => r.GetComponentInChildren<Text>().text).ToArray();
            Assert.Equal(AdsInterop.manager.GetStatus(AdType.Interstitial).Length, rows.Length);
            Assert.Contains(rows, t => t.StartsWith("<color=#ff0000ff>") && t.Contains(". AdMob"));
            // Tapping the toggle again takes the product back, so ads come back on and reload.
            Host.Click(product.gameObject);
            Assert.False(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
            AdsBack();

            // Close leads back to level1; the wait allows up to 10 s for the load.
            Host.Click(ButtonLabelled("Close").gameObject);
            Assert.True(Host.StepUntil(() => OBTAVEL.SceneManagement.SceneLoaderBase.GetCurrentSceneName() == Scenes.level1 && !OBTAVEL.SceneManagement.SceneLoaderBase.IsLoadingLevel(), 10f));
        }

        [Fact]
        public void AWrongPinKeepsTheWindowShutAndCancelGoesBack()
        {
            BootLoaded();
            InputField pin = OpenAccessWindow();
            // Any other PIN keeps the input field open and never creates HiddenInfo.
            pin.text = "1234";
            Host.Click(ButtonLabelled("Enter").gameObject);
            Host.Step(0.5f);
            Assert.NotNull(Object.FindObjectOfType<InputField>());
            Assert.Null(GameObject.Find("HiddenInfo"));

            // Cancel also returns to level1 and removes the input field.
            Host.Click(ButtonLabelled("Cancel").gameObject);
            Assert.True(Host.StepUntil(() => OBTAVEL.SceneManagement.SceneLoaderBase.GetCurrentSceneName() == Scenes.level1 && !OBTAVEL.SceneManagement.SceneLoaderBase.IsLoadingLevel(), 10f));
            Assert.Null(Object.FindObjectOfType<InputField>());
            // Cancel leaves the banner forced hidden (ShowAccessWindow's OverrideSettings(false)); handed back for the next tests.
            ManagerGoogle.small_banner_lifecycle.OverrideSettings(null);
        }
    }
}
