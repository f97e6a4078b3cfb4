// J27-J30 mediation providers: the network's own agents as the ad managers drive them.
using System.Linq;
using OBTAVEL;
using OBTAVEL.ADS.Core;
using OBTAVEL.ADS.Core.Mediation;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    public class AdProviderTests
    {
        // Hears a provider's init, as ProviderStatus does.
        class InitListener : IAdProviderListener
        {
            public IAdAgentFactory factory;
            public void OnInitialized(bool success, IAdAgentFactory factory, string message) { this.factory = factory; }
            public void Log(string message) { }
            public void Warning(string message) { }
        }

        /// <summary>
        /// Only the newest record line of that kind counts, so earlier lines in the same run are
        /// passed over; null when there is none.
        /// </summary>
        static string Last(string kind)
        {
            return Host.Record.LastOrDefault(l => l.StartsWith(kind + ": "));
        }

        [Fact]
        public void AppLovinHearsTheLastConsentGivenInAFrame()
        {
            Game.Boot();
            var listener = new InitListener();
            var provider = AppLovinProvider.Create();
            provider.Init(new MediationInfo("AppLovin") { settings = "{\"inter_zoneID\":\"inter\"}" }, listener, true, true);
            // Consent is set only after init has reported a factory, within 5 s.
            Assert.True(Host.StepUntil(() => listener.factory != null, 5f));
            // As AdsManager.SetConsent hands it on: granted, then revoked in the same frame.
            provider.SetConsent(true);
            provider.SetConsent(false);
            // One step lets the frame's consent reach the network; only the later value, false,
            // may show.
            Host.Step(0.2f);
            Assert.Equal("consent: AppLovin false", Last("consent"));
        }

        [Fact]
        public void TheAdMobBannerIsPlacedWhereTheSceneAsks()
        {
            Game.Boot();
            Game.SwitchTo(Scenes.level1, () => new GameObject("BannerLoad", typeof(BannerLoad)));
            // Let the level1 banner settle first, so that after the clear only lines from level4
            // are seen.
            Host.Step(3);
            Host.ClearRecord();
            Game.SwitchTo(Scenes.level4, () => { });
            Assert.True(Host.StepUntil(() => Host.Saw("show: AdMob banner"), 8f));
            Assert.Equal("place: AdMob banner Top", Last("place"));
            Host.ClearRecord();
            // Back in level1, the same banner has to move from Top to Bottom.
            Game.SwitchTo(Scenes.level1, () => new GameObject("BannerLoad", typeof(BannerLoad)));
            Assert.True(Host.StepUntil(() => Host.Saw("show: AdMob banner"), 8f));
            Assert.Equal("place: AdMob banner Bottom", Last("place"));
        }
    }
}
