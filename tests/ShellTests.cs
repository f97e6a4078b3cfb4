// J5 the pause button and panel (PauseInit, PauseController, CanvasBlocker); J6 back and quit (Back_, KeyListener).
using System;
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace Tests
{
    public class ShellTests
    {
        [Fact]
        public void ThePauseShowsInALevelOnlyAndItsPanelStopsAndResumesTimeAndSound()
        {
            // Declared outside the setup lambda so it can fill them in and the assertions after
            // the scene switch can read them.
            GameObject root = null, mainPause = null, button = null, panel = null, blocker = null;
            Game.SwitchTo("level2", () =>
            {
                Game.Camera();
                root = new GameObject("PauseRoot");
                mainPause = new GameObject("MainPause");
                mainPause.transform.parent = root.transform;
                button = new GameObject("PauseButton", typeof(Button));
                panel = new GameObject("pannel", typeof(RectTransform));
                blocker = new GameObject("blocker", typeof(CanvasBlocker));
                // The button, panel and blocker sit under MainPause, so hiding MainPause also
                // hides all three.
                foreach (GameObject child in new[] { button, panel, blocker }) child.transform.parent = mainPause.transform;
                var pause = mainPause.AddComponent<PauseController>();
                pause.pannel = (RectTransform)panel.transform;
                pause.blocker = blocker;
                button.GetComponent<Button>().onClick.AddListener(pause.OpenSettingsPannel);
                root.AddComponent<PauseInit>().MainPause = mainPause;
            });
            // One frame gives PauseInit its turn; in a level, MainPause is expected to be shown
            // and the panel still hidden.
            Host.Frame();
            Assert.True(mainPause.activeSelf);
            Assert.False(panel.activeSelf);

            Host.Click(button);
            // Time.time is taken after the click, so it must stay unchanged over the half-second
            // step while timeScale is zero.
            float time = Time.time;
            Host.Step(0.5f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(time, Time.time);
            Assert.True(AudioListener.pause);
            // By then the opening panel is expected to have reached twice its size along x.
            Assert.Equal(2f, panel.transform.localScale.x);

            // Clicking the blocker behind the panel is expected to close it and restore both time
            // and sound.
            Host.Click(blocker);
            Host.Step(0.5f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
            Assert.False(panel.activeSelf);

            // Outside a level, MainPause is expected to be hidden; the extra frame lets Unity
            // carry out the deferred Destroy.
            MenuTests.ToMenu();
            Assert.False(mainPause.activeSelf);
            UnityEngine.Object.Destroy(root);
            Host.Frame();
        }

        [Fact]
        public void BackQuitsThroughTheAdFacadeAndTheBackKeyReachesTheSubscribers()
        {
            GameObject back = null;
            Game.SwitchTo("backScene", () =>
            {
                back = new GameObject("Back", typeof(Button));
                back.GetComponent<Button>().onClick.AddListener(back.AddComponent<Back_>().Onclick);
            });
            var pressed = new List<KeyCode>();
            Action<KeyCode> listener = key => pressed.Add(key);
            // The listener is subscribed only around the press, so later events do not land in
            // this list; exactly one Escape must arrive.
            KeyListener.OnKeyPressed += listener;
            Host.PressKey(KeyCode.Escape);
            KeyListener.OnKeyPressed -= listener;
            Assert.Equal(new[] { KeyCode.Escape }, pressed);

            // Clearing the record limits the Saw checks to what the click alone produced.
            Host.ClearRecord();
            Host.Click(back);
            Assert.True(Host.Saw("log: QUIET"));
            Assert.True(Host.Saw("scene: quit"));
        }

        [Fact]
        public void TheBackKeyIsIgnoredDuringASceneSwitch()
        {
            Game.SwitchTo("backScene", () => { });
            var pressed = new List<KeyCode>();
            Action<KeyCode> listener = key => pressed.Add(key);
            KeyListener.OnKeyPressed += listener;
            Host.RegisterScene("backScene2", () => { });
            // The switch is started but not settled, so the press happens mid-switch and must be
            // dropped; after Game.Settle the same key gets through.
            SceneLoader.SwitchToScene("backScene2");
            Host.PressKey(KeyCode.Escape);
            Assert.Empty(pressed);
            Game.Settle();
            Host.PressKey(KeyCode.Escape);
            KeyListener.OnKeyPressed -= listener;
            Assert.Equal(new[] { KeyCode.Escape }, pressed);
        }
    }
}
