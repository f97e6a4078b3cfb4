// Test support: one started game per test run (the engine is global state), and scene switches as the game makes them.
using System;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        static bool booted;

        // Starts the game as the player does: InitScene, the start-up pass, the splash scene, then the first scene.
        public static void Boot()
        {
            if (booted) { Settle(); return; }
            booted = true;
            Example.Scenes.Register();
            Host.Start();
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == "main" && !SceneLoaderBase.IsLoadingLevel(), 30f));
        }

        // Lets a transition another test left running finish, and gives time and input back.
        public static void Settle()
        {
            Time.timeScale = 1f;
            Host.MouseUp();
            AudioController.Release(StreamGroup.FX);
            Host.StepUntil(() => !SceneLoaderBase.IsLoadingLevel(), 30f);
        }

        // Switches to a scene built by the test, through the game's own loader, and waits until it is shown.
        public static void SwitchTo(string scene, Action build, TransitionMethod method = TransitionMethod.Default)
        {
            Boot();
            Host.RegisterScene(scene, build);
            SceneLoader.SwitchToScene(scene, method);
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == scene && !SceneLoaderBase.IsLoadingLevel(), 30f));
        }

        public static GameObject Camera()
        {
            var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            return cam;
        }
    }
}
