// J3: scene switching through SceneLoader (transitions, fade events, previous/target scene, refusals).
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives scene changes through Game.SwitchTo and SceneLoader and checks what each change
    /// leaves behind: which objects survive, the current and previous scene names, one obscured
    /// signal, and the fade events in dark-then-visible order. Further cases cover a second switch
    /// requested while one is still running, the none_scene request, and an unknown scene name.
    /// Most tests wait on Host.StepUntil for IsLoadingLevel to turn false before reading the scene
    /// names.
    /// </summary>
    public class SceneSwitchTests
    {
        /// <summary>
        /// Records the fade callbacks in the order they arrive, so the test can check it.
        /// </summary>
        sealed class FadeReceiver : IFadeCallbackReceiver
        {
            public readonly List<string> events = new List<string>();
            public void OnScreenBeganToGetDark() { events.Add("dark"); }
            public void OnScreenBecameFullyVisible() { events.Add("visible"); }
        }

        [Fact]
        public void SwitchLoadsTheSceneKeepsPersistentObjectsAndRaisesTheFadeEvents()
        {
            Game.SwitchTo("sceneA", () => new GameObject("OnlyInA"));
            var persistent = new GameObject("Persistent");
            Object.DontDestroyOnLoad(persistent);
            var receiver = new FadeReceiver();
            ServiceFade.AddReceiver(receiver);
            int obscured = 0;
            // This counts how often the screen is covered. Each switch must raise it exactly once.
            SceneLoaderBase.OnScreenObscured += () => obscured++;

            foreach (TransitionMethod method in new[] { TransitionMethod.Default, TransitionMethod.Tween, TransitionMethod.None })
            {
                string target = "scene" + method;
                receiver.events.Clear();
                obscured = 0;
                // The name is captured before the switch, so afterwards it should come back as the
                // previous scene.
                string before = SceneLoaderBase.GetCurrentSceneName();
                Game.SwitchTo(target, () => new GameObject("Built" + method), method);

                Assert.NotNull(GameObject.Find("Built" + method));
                Assert.Null(GameObject.Find("OnlyInA"));
                // Unity's overloaded null check reports a destroyed object as null, so this proves
                // the object survived the load.
                Assert.True(persistent != null);
                Assert.Equal(target, SceneLoaderBase.GetCurrentSceneName());
                Assert.Equal(before, SceneLoaderBase.GetPreviousSceneName());
                Assert.Equal(1, obscured);
                // Whatever the transition method, the screen goes dark first and becomes visible
                // second.
                Assert.Equal(new[] { "dark", "visible" }, receiver.events);
            }
            ServiceFade.RemoveReceiver(receiver);
            Object.Destroy(persistent);
        }

        [Fact]
        public void ASwitchDuringAnotherIsRefused()
        {
            Game.Boot();
            Host.RegisterScene("first", () => new GameObject("First"));
            Host.RegisterScene("second", () => new GameObject("Second"));
            TransitionHandler handler = SceneLoader.SwitchToScene("first");
            Host.ClearRecord();

            // A request made mid-transition hands back the running handler and logs an error
            // instead of starting a second switch.
            Assert.Same(handler, SceneLoader.SwitchToScene("second"));
            Assert.Contains(Host.Record, l => l.StartsWith("error: SceneLoader: There is still a transition"));
            // StepUntil returns true once the condition holds, so the first switch finishes on its
            // own.
            Assert.True(Host.StepUntil(() => !SceneLoaderBase.IsLoadingLevel()));
            Assert.Equal("first", SceneLoaderBase.GetCurrentSceneName());
            // Asking for none_scene yields no handler.
            Assert.Null(SceneLoader.SwitchToScene(SceneLoaderBase.none_scene));
        }

        [Fact]
        public void AnUnknownSceneFallsBackToTheFirstScene()
        {
            // An empty build callback still leaves a named scene to switch away from.
            Game.SwitchTo("elsewhere", () => { });
            SceneLoader.SwitchToScene("NoSuchScene");
            Assert.True(Host.StepUntil(() => !SceneLoaderBase.IsLoadingLevel()));
            // An unregistered name ends up in the scene called main.
            Assert.Equal("main", SceneLoaderBase.GetCurrentSceneName());
        }
    }
}
