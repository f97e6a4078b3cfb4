// J35 framework services and J36 localised text, through the calls their callers make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBTAVEL;
using OBTAVEL.ADS;
using OBTAVEL.Localization;
using OBTAVEL.SceneManagement;
using OBTAVEL.Utility;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Exercises the framework's services the way callers use them: service messages, delayed calls
    /// and coroutines, ordered views and external links, application events, screenshots, path
    /// building, loadables queued for a scene switch, scene offers, localised text loading and
    /// parsing, and cached icons. The loader, the view manager and the event agent are static and
    /// shared between tests. Each test therefore removes the receivers, views, keys and offers it
    /// added before it ends. Time and input come from the host (Host.Step, Host.Frame,
    /// Host.PressKey), and side effects are read back from Host.Record.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// One double serves both view interfaces, with visible holding the last state it was told.
        /// </summary>
        sealed class View : IOrderedView, IExternalLinkView
        {
            public bool visible;
            public bool IsStatic { get; set; }
            public void OnVisibilityChanged(bool visible) { this.visible = visible; }
            public void Show(bool param) { visible = param; }
        }

        [InitializeSceneOffer]
        public sealed class RateOffer : SceneOfferBase
        {
            /// <summary>
            /// This offer redirects a switch from offerFrom into offerRate at priority 10.
            /// </summary>
            public override int priority => 10;
            public override string OfferScene() => "offerRate";
            public override HashSet<string> ScenesList() => new HashSet<string> { "offerFrom" };
        }

        public sealed class AdOffer : SceneOfferBase
        {
            public override int priority => 20;
            public override string OfferScene() => "adBox";
            public override HashSet<string> ScenesList() => new HashSet<string> { "adFrom" };
            /// <summary>
            /// The ad offer reports ShowWithAds only when an interstitial could be shown, and
            /// Skipped otherwise.
            /// </summary>
            public override OfferReply OnShow(string current_scene) => AdsInterop.ShowInterstitialAd() ? OfferReply.ShowWithAds : OfferReply.Skipped;
        }

        [Fact]
        public void J35_ServiceMessageShowsAndHidesWithAndWithoutItsPrefab()
        {
            Game.Boot();
            Host.ClearRecord();
            // With no prefab in resources, Show logs an error but still returns a usable instance.
            ServiceMessage bare = ServiceMessage.Show("first", 1f);
            Assert.Contains("error: OBTAVEL.ServiceMessage: Prefab not found to path ServiceMessage", Host.Record);
            // A second Show reuses that instance, and SetMessage returns the same object, so calls
            // can be chained.
            Assert.Same(bare, ServiceMessage.Show("second", 1f).SetMessage("third"));
            ServiceMessage.Hide();
            Host.Step(1.5f);
            Assert.True(ServiceContainer.gameObject.activeSelf);
            // The bare instance is destroyed and a frame passes, so the next Show builds from the
            // prefab added below.
            Object.Destroy(bare);
            Host.Frame();

            // The prefab the project ships: a RectTransform with the message component and its text child.
            Host.AddResource("ServiceMessage", Host.NewPrefab("ServiceMessage", go =>
            {
                go.AddComponent<RectTransform>();
                var text = new GameObject("Text").AddComponent<Text>();
                text.transform.SetParent(go.transform, false);
                // The message field is private, so the prefab's text child is wired into it by
                // reflection.
                typeof(ServiceMessage).GetField("message", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go.AddComponent<ServiceMessage>(), text);
            }));
            ServiceMessage shown = ServiceMessage.Show("Please wait", 1f);
            Assert.Equal("Please wait", shown.GetComponentInChildren<Text>().text);
            Assert.Same(ServiceContainer.canvas, shown.transform.parent);
            // After 1.2 seconds, past the 1-second duration, the message has deactivated itself.
            Host.Step(1.2f);
            Assert.False(shown.gameObject.activeSelf);
            // Showing again reactivates the same object, and Hide then deactivates it at once.
            ServiceMessage.Show("again");
            Assert.True(shown.gameObject.activeSelf);
            ServiceMessage.Hide();
            Assert.False(shown.gameObject.activeSelf);
        }

        [Fact]
        public void J35_DelayedCallsRunRepeatAndStopBoundToTheSceneOrSurvivingIt()
        {
            Game.SwitchTo("callsA", () => { });
            var log = new List<string>();
            int ticks = 0;
            // Repeats every 0.5 seconds and survives scene loads. After 1.2 seconds it has ticked
            // at 0.5 and 1.0, so ticks is 2.
            Coroutine repeat = this.InvokeRepeating(() => ticks++, 0.5f, undestroyable: true);
            this.Invoke(() => log.Add("bound"), 4f);
            CoroutineHandler.Start(new WaitForSeconds(4f), () => log.Add("coroutine on scene"));
            DelayedCallHandler.DelayedCall(() => log.Add("kept"), 4f);
            Host.Step(1.2f);
            Assert.Equal(2, ticks);

            // The scene switch cancels the Invoke bound to this scene and the coroutine started on
            // it. Only DelayedCall, due at 4 seconds, still runs.
            Game.SwitchTo("callsB", () => { });
            Host.Step(4f);
            Assert.Equal(new[] { "kept" }, log);
            Assert.True(ticks > 4);
            // After the handle is stopped, the repeating call no longer ticks.
            DelayedCallHandler.StopDelayedCall(repeat);
            int stopped = ticks;
            Host.Step(1f);
            Assert.Equal(stopped, ticks);
        }

        [Fact]
        public void J35_OrderedViewsShowOnlyTheTopOrderAndHideAllOnRequest()
        {
            var low = new View();
            var top = new View();
            var same = new View();
            low.AddView(-1);
            // Once one view is added with -1, the next free order reported is 2.
            Assert.Equal(2, OrderedViewsManager.GetNextOrder());
            // With no argument the view takes the next order, 2. That hides the view at the lower
            // order.
            top.AddView();
            Assert.False(low.visible);
            Assert.True(top.visible);
            // A view added at the current top order is shown alongside the view already there.
            same.AddView(2);
            Assert.True(same.visible && top.visible);

            OrderedViewsManager.SetVisibility(false);
            Assert.False(top.visible || same.visible);
            // Visibility is switched off and on globally without touching the stack, so the
            // removals below see the same order as before.
            OrderedViewsManager.SetVisibility(true);
            top.RemoveView();
            same.RemoveView();
            // Removing both views at order 2 makes order 1 the top again, so the low view shows.
            Assert.True(low.visible);
            low.RemoveView();
            Assert.False(OrderedViewsManager.IsVisibilityAny());

            // Three views at the top order all give way to a higher one.
            var trio = new[] { new View(), new View(), new View() };
            foreach (View v in trio) v.AddView(1);
            // The new view's default order lies above 1, so all three views give way to it.
            top.AddView();
            Assert.True(top.visible && trio.All(v => !v.visible));
            top.RemoveView();
            Assert.True(trio.All(v => v.visible));
            foreach (View v in trio) v.RemoveView();
        }

        [Fact]
        public void J35_ExternalLinksAddAndRemoveAboveTheStaticLink()
        {
            var banner = new View { IsStatic = true };
            var popup = new View();
            // With nothing else linked, the static link is visible.
            banner.AddLink();
            Assert.True(banner.visible);
            // A non-static link added on top of the static one hides it.
            popup.AddLink();
            Assert.True(popup.visible);
            Assert.False(banner.visible);
            popup.DeleteLink();
            Assert.True(banner.visible);
            banner.DeleteLink();
            Assert.False(OrderedViewsManager.IsVisibilityAny());
        }

        [Fact]
        public void J35_ApplicationEventsReachSubscribersAndQuitSavesPrefs()
        {
            Game.Boot();
            var seen = new List<string>();
            Action<bool> pause = p => seen.Add("pause " + p);
            Action<bool> focus = f => seen.Add("focus " + f);
            Action quit = () => seen.Add("quit");
            Action<bool> once = null;
            // This handler unsubscribes itself while it is being called. It was added first, so it
            // runs once, before the lasting pause handler.
            once = p => { seen.Add("once"); ApplicationEventAgent.OnPause -= once; };
            ApplicationEventAgent.OnPause += once;
            ApplicationEventAgent.OnPause += pause;
            ApplicationEventAgent.OnFocus += focus;
            ApplicationEventAgent.OnQuit += quit;
            Host.ClearRecord();

            Host.Pause(true);
            Host.Focus(false);
            // Quitting raises OnQuit and saves the player prefs, as the final assert checks.
            Application.Quit();
            Host.Pause(false);
            Host.Focus(true);
            ApplicationEventAgent.OnPause -= pause;
            ApplicationEventAgent.OnFocus -= focus;
            ApplicationEventAgent.OnQuit -= quit;

            Assert.Equal(new[] { "once", "pause True", "focus False", "quit", "pause False", "focus True" }, seen);
            Assert.True(Host.Saw("prefs: saved"));
        }

        [Fact]
        public void J35_ScreenShootTakerCapturesOnItsKeys()
        {
            Game.Boot();
            // F11 is set as the resized-capture hotkey before the keys are registered.
            OBTAVELSettings.settings.resized_capture_hotkey = KeyCode.F11;
            var taker = new ScreenShootTaker();
            var shutter = new List<bool>();
            taker.OnScreenShutter = s => shutter.Add(s);
            taker.InitKeys(KeyCode.F12);
            Host.ClearRecord();

            Host.PressKey(KeyCode.F12);
            // F12 takes one capture at the current 1280x720 screen size.
            Assert.Contains(Host.Record, l => l.StartsWith("show: screenshot Sccreenshot_") && l.EndsWith("(1280x720).png"));
            Host.PressKey(KeyCode.F11);
            // Half a second lets the resized series finish.
            Host.Step(0.5f);
            KeyListener.RemoveKey(KeyCode.F11);
            KeyListener.RemoveKey(KeyCode.F12);

            Assert.Equal(new[] { true, false }, shutter);
            var shots = Host.Record.Where(l => l.StartsWith("show: screenshot")).Select(l => l.Substring(l.IndexOf('('))).ToArray();
            // F11 captures at the current size and then at three more sizes. The screen is then
            // restored, which the width check below confirms.
            Assert.Equal(new[] { "(1280x720).png", "(1280x720).png", "(2208x1242).png", "(2732x2048).png", "(2688x1242).png" }, shots);
            Assert.Equal(1280, Screen.width);
        }

        [Fact]
        public void J35_PathInfoBuildsResourceBundleAndCachePaths()
        {
            // The leading slash of the name is dropped when paths are joined.
            var remote = new PathInfo("https://cdn.example/data/", "/menu");
            // With Language.None, the path has no language folder. It goes base, platform folder,
            // version, name.
            Assert.Equal("https://cdn.example/data/AndroidBundles/v2/menu", new PathInfo("https://cdn.example/data/", "menu").Path(Languages.Language.None, PathInfo.GetPlatformFolderName(), "v2"));
            // Given a language and no version, the path roots at streamingAssetsPath instead of
            // the base URL.
            Assert.Equal(Application.streamingAssetsPath + "/AndroidBundles/english/menu", remote.Path(Languages.Language.English));
            // By default BuildResource keeps only the base's last path segment before the language
            // and name. Passing false keeps the full base.
            Assert.Equal("data/english/menu", remote.BuildResource(Languages.Language.English));
            Assert.Equal("https://cdn.example/data/english/menu", remote.BuildResource(Languages.Language.English, false));
            // The cache file is named after the text's last segment, followed by the application
            // version and .t.
            Assert.Equal(Application.temporaryCachePath + "/CachedText/menu" + Application.version + ".t", LoadableLangText.GetCachePath("https://cdn.example/data/english/menu"));
        }

        [Fact]
        public void J35_LoadablesQueuedForTheNextSceneLoadDuringATweenSwitch()
        {
            Game.SwitchTo("loadFrom", () => { });
            var steps = new List<string>();
            IEnumerator Work(string name)
            {
                steps.Add(name + " start");
                yield return new WaitForSeconds(0.5f);
                steps.Add(name + " done");
            }
            // One work item is queued for the next scene load, and the other is marked as needed
            // by loadTarget.
            LoadableObject now = new LoadableObject.LoadableEnumerator(Work("now"), "now").LoadForNextScene();
            var later = new BackgroundProcess(Work("later"), "later").SetNecessaryFor(new[] { "loadTarget" });
            var progress = new List<float>();
            Action<float> onProgress = progress.Add;
            SceneLoaderBase.OnLoadProgressChange += onProgress;
            Game.SwitchTo("loadTarget", () => { }, TransitionMethod.Tween);
            SceneLoaderBase.OnLoadProgressChange -= onProgress;

            // Both pieces of work finish during the Tween switch, one after the other: the first
            // is done before the second starts.
            Assert.Equal(new[] { "now start", "now done", "later start", "later done" }, steps);
            Assert.True(now.isDone && later.loadable.isDone);
            // Progress reports open at 0.01, pass through values in between and close at 1.
            Assert.Equal(0.01f, progress.First());
            Assert.Contains(progress, p => p > 0.01f && p < 1f);
            Assert.Equal(1f, progress.Last());
        }

        [Fact]
        public void J35_AnOfferRedirectsASwitchFromItsSceneOnceInItsInterval()
        {
            Host.RegisterScene("offerRate", () => new GameObject("RateMe"));
            Game.SwitchTo("offerFrom", () => { });
            var offer = new RateOffer();
            SceneLoaderBase.AddOffer(offer);
            Host.RegisterScene("offerTo", () => { });

            // Leaving offerFrom triggers the offer, so the loader lands in offerRate and keeps
            // offerTo suspended.
            SceneLoader.SwitchToScene("offerTo");
            Assert.True(Host.StepUntil(() => !SceneLoaderBase.IsLoadingLevel()));
            Assert.Equal("offerRate", SceneLoaderBase.GetCurrentSceneName());
            Assert.Equal("offerTo", SceneLoaderBase.GetSuspendedSceneName());
            // The offer scene closes by going on to the suspended scene, and is never recorded as previous.
            Game.SwitchTo(SceneLoaderBase.GetSuspendedSceneName(), () => { });
            Assert.Equal("offerFrom", SceneLoaderBase.GetPreviousSceneName());

            Game.SwitchTo("offerFrom", () => { });
            Game.SwitchTo("offerTo", () => { });
            SceneLoaderBase.RemoveOffer(offer);
        }

        [Fact]
        public void J35_AnOfferWithAnAdHoldsTheSwitchAsSuspendedUntilTheAdCloses()
        {
            Host.RegisterScene("adBox", () => { });
            Game.SwitchTo("adFrom", () => { });
            // The wait allows up to 30 seconds for an interstitial to finish loading before the
            // offer is added.
            Assert.True(Host.StepUntil(() => AdsInterop.manager.IsAdLoaded(AdType.Interstitial), 30f));
            var offer = new AdOffer();
            SceneLoaderBase.AddOffer(offer);
            Host.RegisterScene("adTo", () => { });
            Host.ClearRecord();

            SceneLoader.SwitchToScene("adTo");
            // The interstitial shows while the switch is still counted as loading, with adTo held
            // as the suspended scene.
            Assert.True(Host.StepUntil(() => Host.Record.Any(l => l.EndsWith(" interstitial")), 5f));
            Assert.True(SceneLoaderBase.IsLoadingLevel());
            Assert.Equal("adTo", SceneLoaderBase.GetSuspendedSceneName());
            // Once the ad closes, loading completes into adTo.
            Assert.True(Host.StepUntil(() => !SceneLoaderBase.IsLoadingLevel(), 10f));
            SceneLoaderBase.RemoveOffer(offer);
            Assert.Equal("adTo", SceneLoaderBase.GetCurrentSceneName());
        }

        [Fact]
        public void J36_LangTextLoadsFromResourcesAndParsesCsvJsonAndXml()
        {
            Game.Boot();
            Host.AddResource("texts/english", new TextAsset("{\"data\":[{\"key\":\"hello\",\"text\":\"Hello!\"}]}"));
            LocalizationText loaded = null;
            // PathInfo with the texts/ base and no name, together with English, reads the resource
            // texts/english.
            var text = new LoadableLangText(new PathInfo("texts/", null), TextFormat.JsonSingleRoot, (t, ok, lang) => loaded = ok ? t : null, Languages.Language.English);
            text.LoadAsync();
            Assert.True(Host.StepUntil(() => text.isDone));
            Assert.Equal("Hello!", loaded["hello"]);
            // A key that is missing returns the supplied fallback.
            Assert.Equal("Hi", loaded["bye", "Hi"]);
            Host.ClearRecord();
            // Without a fallback, a missing key returns LocalizationText.empty and logs an error.
            Assert.Equal(LocalizationText.empty, loaded["bye"]);
            Assert.Contains(Host.Record, l => l.StartsWith("error: LocalizationManager: Text with key 'bye'"));

            string csv = "Keys,English,Russian\nhello,\"Hello, friend\",Привет\n";
            // The Obsolete format is CSV whose header names the columns. The quoted cell keeps its
            // comma.
            Assert.True(LocalizationText.TryParse(csv, TextFormat.Obsolete, out var fromCsv, "English"));
            Assert.Equal("Hello, friend", fromCsv["hello"]);
            // A language with no column in the header makes parsing fail.
            Assert.False(LocalizationText.TryParse(csv, TextFormat.Obsolete, out _, "German"));
            Assert.True(LocalizationText.TryParse("<LocalizationText><data><String key=\"hello\" text=\"Hallo\" /></data></LocalizationText>", TextFormat.XmlSingleRoot, out var fromXml));
            Assert.Equal("Hallo", fromXml["hello"]);
        }

        [Fact]
        public void J36_ABrokenCachedOrDownloadedTextIsReportedAsAFailure()
        {
            Game.Boot();
            var server = Game.LocalServer("texts.example", request => "<html>Not found</html>");
            string cache = LoadableLangText.GetCachePath("https://texts.example/menu");
            // The cache file holds truncated XML, and the server answers with a page that is not a
            // text.
            System.IO.File.WriteAllText(cache, "<LocalizationText><da");
            bool? ok = null;
            new LoadableLangText(new PathInfo("https://texts.example/", "menu"), TextFormat.XmlSingleRoot, (t, done, lang) => ok = done).LoadAsync();
            bool answered = Host.StepUntil(() => ok != null, 10f);
            server.Stop();
            Assert.True(answered);
            Assert.False(ok.Value);
            // The failure is reported through the callback with false, and the broken cache file
            // is deleted.
            Assert.False(System.IO.File.Exists(cache));
        }

        [Fact]
        public void J35_AnIconCachedForAnAliasLoadsBackAsASpriteOfItsSize()
        {
            Game.Boot();
            // A 4x3 texture cached under an alias loads back as a sprite of the same size.
            Texture2DUtils.CacheLikeIconFor("icon-test", new Texture2D(4, 3));

            Assert.True(Texture2DUtils.TryLoadIconFor("icon-test", out Sprite icon));
            Assert.Equal(4, icon.texture.width);
            Assert.Equal(3, icon.texture.height);
            Assert.False(Texture2DUtils.TryLoadIconFor("icon-missing", out _));

            string broken = ConstSettings.GetStorageIconPath("icon-broken");
            // A file that does not decode as an image fails to load and is deleted.
            System.IO.File.WriteAllText(broken, "not an image");
            Assert.False(Texture2DUtils.TryLoadIconFor("icon-broken", out _));
            Assert.False(System.IO.File.Exists(broken));
        }
    }
}
