using System;
using System.Linq;
using OBTAVEL;
using OBTAVEL.ADS;
using UnityEngine;
using UnityHost;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class AdsTests
    {
        readonly ITestOutputHelper output;
        public AdsTests(ITestOutputHelper o) { output = o; }

        [Fact]
        public void Explore()
        {
            OBTAVELSettings.settings.ads_manager_debug = true;
            Game.Boot();
            Host.Step(5);
            foreach (var l in Host.Record) output.WriteLine(l);
            output.WriteLine("----");
            Host.ClearRecord();
            SochoSdk.Instance.ShowInterstitial();
            Host.Step(1);
            PlayerPrefs.SetInt("FullVersion", 0);
            SochoSdk.PlayVideo(() => Debug.Log("REWARD CB"));
            Host.Step(1);
            foreach (var l in Host.Record) output.WriteLine(l);
        }
    }
}
