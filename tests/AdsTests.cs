// J27-J31: ads start and mediation waterfall, interstitial, rewarded video, banners, ads off.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using OBTAVEL;
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    public class AdsTests
    {
        /// <summary>
        /// Chartboost comes ahead of AdMob for interstitials here, so J27 can see the order change
        /// and the waterfall fall through to AdMob when Chartboost fails.
        /// </summary>
        const string Rules = "{\"Banner\":[{\"net\":\"AdMob\",\"label\":\"High\"}]," +
            "\"Interstitial\":[{\"net\":\"Chartboost\",\"settings\":\"DEMO\"},{\"net\":\"AdMob\",\"label\":\"High\"}]," +
            "\"Rewarded\":[{\"net\":\"AdMobRewarded\"}],\"Location\":\"NL\"}";

        /// <summary>
        /// Each test starts only once an interstitial and a rewarded video are both loaded, waiting
        /// at most 30 s.
        /// </summary>
        static void BootLoaded()
        {
            Game.Boot();
            Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Interstitial) && AdsInterop.manager.IsAdLoaded(AdType.Rewarded), 30f));
        }

        /// <summary>
        /// Identifiers in waterfall order, net then label, as in "AdMob/High".
        /// </summary>
        static string[] Order(AdType type)
        {
            return AdsInterop.manager.GetStatus(type).Select(s => s.GetIdentifier()).ToArray();
        }

        // A stand-in rules server on this machine: answers the signed request only.
        static HttpListener RulesServer(List<string> asked)
        {
            // Only a request with this lowercase hex MD5 as its hash, platform 0 and bundle wtf
            // gets the rules; any other request gets null from the handler.
            string hash = System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("wtf0MEDIATION_HASH_SALT"))).ToLowerInvariant();
            return Game.LocalServer("promo.example", request =>
            {
                // The handler may run off the test thread, so the list is locked.
                lock (asked) asked.Add(request.Url.PathAndQuery);
                bool signed = request.Url.AbsolutePath == "/Scr/getmediationrules.php" && request.QueryString["platform"] == "0"
                    && request.QueryString["bundle"] == "wtf" && request.QueryString["hash"] == hash;
                return signed ? Rules : null;
            });
        }

        [Fact]
        public void J27_StartLoadsTheBundledProvidersThenTheRemoteRulesWhereAFailingProviderGivesWay()
        {
            BootLoaded();
            Assert.Equal(new[] { "AdMob/High" }, Order(AdType.Interstitial));
            Assert.Equal(new[] { "AdMobRewarded" }, Order(AdType.Rewarded));
            Assert.Equal(AdStatus.Ready, AdsInterop.manager.GetStatus(AdType.Interstitial)[0].status);

            // The fetched rules are written here, so the file appearing marks that the server's
            // answer has arrived.
            string cache = Path.Combine(Application.temporaryCachePath, "AdsRemoteOrder");
            var asked = new List<string>();
            // Set before the server starts, so that Chartboost's first load under the new rules
            // already fails.
            AdSdkSwitches.FailingSdks.Add("Chartboost");
            HttpListener server = RulesServer(asked);
            try
            {
                // The code retries the rules every 20 s until an answer comes.
                Assert.True(Host.StepUntil(() => File.Exists(cache), 30f));
                Assert.Equal(Rules, File.ReadAllText(cache));
                // One request only: the retries stop once an answer has arrived.
                Assert.Single(asked);
                // The request has to match what GetRemoteUrl builds for Android, hash included.
                Assert.Equal(new System.Uri(AdsSettings.GetRemoteUrl(null, RuntimePlatform.Android)).PathAndQuery, asked[0]);
                Assert.Equal(new[] { "Chartboost", "AdMob/High" }, Order(AdType.Interstitial));

                // Chartboost fails to load, AdMob behind it serves the interstitial.
                Assert.True(Host.StepUntil(() => AdsInterop.manager.GetStatus(AdType.Interstitial)[0].status == AdStatus.Error, 5f));
                Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Interstitial), 5f));
                Host.ClearRecord();
                Assert.True(AdsInterop.ShowInterstitialAd());
                Assert.Contains("show: AdMob interstitial", Host.Record);
                // After the show, the next interstitial loads again within 5 s.
                Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Interstitial), 5f));

                // A fresh cache is read again without asking the server.
                AdsSettingsData loaded = null;
                AdsSettings.Load(data => loaded = data);
                Assert.NotNull(loaded);
                Assert.Equal("NL", loaded.Location);
                // Still one request: the cached rules were used instead.
                Assert.Single(asked);

                // Rules with every list empty are read too, and give no orders; then the rules are put back.
                File.WriteAllText(cache, "{\"Banner\":[],\"Interstitial\":[],\"Rewarded\":[]}");
                loaded = null;
                AdsSettings.Load(data => loaded = data);
                Assert.Empty(loaded.Interstitial);
                File.WriteAllText(cache, Rules);
                AdsSettings.Load(data => loaded = data);
            }
            finally
            {
                // Both are static state, so they are reset even when an assert fails, or later
                // tests would inherit them.
                server.Stop();
                AdSdkSwitches.FailingSdks.Clear();
            }
        }

        [Fact]
        public void J28_AnInterstitialHoldsTheTransitionUntilItCloses()
        {
            BootLoaded();
            var events = new List<string>();
            System.Action shown = () => events.Add("shown"), closed = () => events.Add("closed");
            AdsInterop.OnInterstitialShown += shown;
            AdsInterop.OnInterstitialClosed += closed;
            Host.ClearRecord();
            // As EatingController asks for it, here while the screen is dark.
            SceneLoaderBase.SimulateTransition(() => events.Add("screen"), () => SochoSdk.Instance.ShowInterstitial());
            Assert.True(Host.StepUntil(() => Host.Record.Any(l => l.StartsWith("show: ") && l.EndsWith(" interstitial")), 5f));
            Assert.True(Host.StepUntil(() => events.Contains("shown"), 5f));
            // The transition is still loading while the ad is up, and its screen callback has not
            // run yet.
            Assert.True(SceneLoaderBase.IsLoadingLevel());
            Assert.DoesNotContain("screen", events);
            Assert.True(Host.StepUntil(() => !SceneLoaderBase.IsLoadingLevel(), 5f));
            AdsInterop.OnInterstitialShown -= shown;
            AdsInterop.OnInterstitialClosed -= closed;
            // Sorted, so this only checks that each event came exactly once; the order that
            // matters was checked above.
            Assert.Equal(new[] { "closed", "screen", "shown" }, events.OrderBy(e => e));
            Game.Settle();
        }

        [Fact]
        public void J29_PlayVideoRunsTheCallbackOnlyAfterTheReward()
        {
            BootLoaded();
            // Starting from 0 shows whether the callback's write of 1 really happened.
            PlayerPrefs.SetInt("FullVersion", 0);
            var events = new List<string>();
            System.Action reward = () => events.Add("reward"), closed = () => events.Add("closed");
            AdsInterop.OnRewardedCompleted += reward;
            AdsInterop.OnRewardedClosed += closed;
            // As the book calls it.
            SochoSdk.PlayVideo(() => { events.Add("callback"); PlayerPrefs.SetInt("FullVersion", 1); });
            // Nothing runs inside PlayVideo itself; every event comes in later frames.
            Assert.Empty(events);
            Assert.True(Host.StepUntil(() => events.Contains("closed"), 5f));
            AdsInterop.OnRewardedCompleted -= reward;
            AdsInterop.OnRewardedClosed -= closed;
            // Exact order: the reward first, then the callback, then the close.
            Assert.Equal(new[] { "reward", "callback", "closed" }, events);
            Assert.Equal(1, PlayerPrefs.GetInt("FullVersion", 0));
        }

        [Fact]
        public void J30_TheBannerFollowsTheSceneRules()
        {
            BootLoaded();
            int hidden = 0;
            System.Action hide = () => hidden++;
            AdsInterop.OnHideBannerAd += hide;
            Game.SwitchTo(Scenes.MainMenu, () => { });
            // The main menu hides the banner at least once.
            Assert.True(hidden > 0);
            hidden = 0;
            Host.ClearRecord();
            Game.SwitchTo(Scenes.level1, () => new GameObject("BannerLoad", typeof(BannerLoad)));
            Assert.True(Host.StepUntil(() => Host.Saw("show: AdMob banner"), 8f));
            Assert.Equal(AdPosition.Bottom, ManagerGoogle.GetAdPos());
            // Entering a banner scene must not hide the banner.
            Assert.Equal(0, hidden);

            Host.ClearRecord();
            Game.SwitchTo(Scenes.level4, () => { });
            Assert.True(Host.StepUntil(() => Host.Saw("show: AdMob banner"), 8f));
            Assert.Equal(AdPosition.TOP, ManagerGoogle.GetAdPos());
            AdsInterop.OnHideBannerAd -= hide;

            // A scene that closes the small banner in its Start for the big native one keeps it closed until its close button.
            Host.ClearRecord();
            Game.SwitchTo(Scenes.level1, () => new GameObject("Big banner", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(BigbannerManager)));
            // 8 s with no banner shown: the big banner keeps the small one closed.
            Host.Step(8);
            Assert.False(Host.Saw("show: AdMob banner"));
            // Clicking the close button is what lets the small banner come back.
            Host.Click(GameObject.Find("Big banner"));
            Assert.True(Host.StepUntil(() => Host.Saw("show: AdMob banner"), 8f));
        }

        [Fact]
        public void J31_AdsOffStopsBannersAndInterstitialsButNotRewardedVideo()
        {
            BootLoaded();
            // Ads go off while a banner scene is showing, before the next switch.
            Game.SwitchTo(Scenes.level1, () => { });
            AdsInterop.EnableAds(false);
            try
            {
                Host.ClearRecord();
                Game.SwitchTo(Scenes.level4, () => { });
                // Enough time for the level4 banner to appear if ads were still on.
                Host.Step(6);
                SochoSdk.Instance.ShowInterstitial();
                bool rewarded = false;
                SochoSdk.PlayVideo(() => rewarded = true);
                Assert.True(Host.StepUntil(() => rewarded, 5f));
                // Rewarded video still paid out, yet no banner or interstitial was shown.
                Assert.DoesNotContain(Host.Record, l => l.StartsWith("show: ") && (l.EndsWith(" banner") || l.EndsWith(" interstitial")));
            }
            finally
            {
                AdsInterop.EnableAds(true);
            }
            // After ads come back on, interstitials load again within 5 s.
            Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Interstitial), 5f));
        }

        [Fact]
        public void AFailedLoadIsRetriedAfterTheRequestInterval()
        {
            BootLoaded();
            // Every network now fails, so the reload after the next show ends in Error.
            AdSdkSwitches.FailLoads = true;
            try
            {
                Assert.True(AdsInterop.ShowInterstitialAd());
                // Every provider in the waterfall failed, not only the first one.
                Assert.True(Host.StepUntil(() => AdsInterop.manager.GetStatus(AdType.Interstitial).All(s => s.status == AdStatus.Error), 5f));
            }
            finally
            {
                AdSdkSwitches.FailLoads = false;
            }
            // Ads off and on again meanwhile do not lose the retry.
            AdsInterop.EnableAds(false);
            AdsInterop.EnableAds(true);
            // An interstitial waits 20 s before its next request.
            Host.Step(15);
            Assert.False(AdsInterop.manager.IsAdLoaded(AdType.Interstitial));
            Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Interstitial), 10f));
        }

        [Fact]
        public void PlayVideoWithNoVideoLoadedNeverRunsItsCallback()
        {
            BootLoaded();
            int closed = 0;
            System.Action count = () => closed++;
            AdsInterop.OnRewardedClosed += count;
            AdSdkSwitches.FailLoads = true;
            bool called = false;
            try
            {
                // The loaded video is shown and closed, and its reload then fails, so none is
                // loaded by the PlayVideo below.
                Assert.True(AdsInterop.ShowRewarded());
                Assert.True(Host.StepUntil(() => closed == 1, 5f));
                // One more second so the failed reload has settled before PlayVideo.
                Host.Step(1);
                SochoSdk.PlayVideo(() => called = true);
            }
            finally
            {
                AdSdkSwitches.FailLoads = false;
            }
            // Not even when the next video, loaded later, gives its reward.
            Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Rewarded), 50f));
            Assert.True(AdsInterop.ShowRewarded());
            Assert.True(Host.StepUntil(() => closed == 2, 5f));
            AdsInterop.OnRewardedClosed -= count;
            // The callback given while no video was loaded was dropped, not kept for the next
            // reward.
            Assert.False(called);
        }
    }
}
