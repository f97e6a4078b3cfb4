// J1 the start program; J2 the main menu (Menu) as the start program builds it; J4 the recipe book.
using System;
using System.Diagnostics;
using System.Linq;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        // A fresh main menu, loaded through the game's own loader.
        internal static Menu ToMenu()
        {
            Game.Boot();
            SceneLoader.SwitchToScene(OBTAVEL.Scenes.main);
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == "main" && !SceneLoaderBase.IsLoadingLevel(), 30f));
            return GameObject.Find("Menu").GetComponent<Menu>();
        }

        [Fact]
        public void TheStartProgramReachesTheMenuAndGreets()
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "Example.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            using (Process program = Process.Start(start))
            {
                program.StandardInput.Write("wait 4\nquit\n");
                program.StandardInput.Close();
                string[] lines = program.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
                Assert.True(program.WaitForExit(60000));
                int splash = Array.IndexOf(lines, "scene: OBTAVEL_Splash"), main = Array.IndexOf(lines, "scene: main");
                Assert.True(Array.IndexOf(lines, "scene: InitScene") < splash && splash < main);
                Assert.True(Array.IndexOf(lines, "play: hp-1") > main);
            }
        }

        [Fact]
        public void ATappedDishAnswersAndOpensItsLevelAnEmptyTapDoesNothingAndADishPulses()
        {
            Menu menu = ToMenu();
            float opened = Time.time;
            Host.ClearRecord();
            Host.Tap(new Vector2(640f, 600f));
            Host.Step(1f);
            Assert.DoesNotContain("play: gm-3", Host.Record);
            Assert.False(SceneLoaderBase.IsLoadingLevel());

            GameObject[] dishes = { menu.menuBlin, menu.menuKeks, menu.menuTort, menu.menuZnakVoprosa };
            Assert.True(Host.StepUntil(() => dishes.Any(d => d.transform.localScale.x > 1.05f), 12f));
            Assert.True(Time.time - opened >= 10f);

            foreach (var (tag, level, reply) in new[] { ("blin", "level1", "gm-6"), ("keks", "level2", "gm-5"), ("tort", "level3", "gm-4"), ("znak", "level4", null) })
            {
                Host.RegisterScene(level, () => Game.Camera());
                ToMenu();
                Host.ClearRecord();
                Host.TapWorld(GameObject.FindWithTag(tag).transform.position);
                Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == level && !SceneLoaderBase.IsLoadingLevel(), 30f));
                string[] heard = Host.Record.SkipWhile(l => l != "play: gm-3").Where(l => l.StartsWith("play: ") || l.StartsWith("scene: ")).ToArray();
                string[] expected = reply == null ? new[] { "play: gm-3", "scene: " + level } : new[] { "play: gm-3", "play: " + reply, "scene: " + level };
                Assert.Equal(expected, heard);
            }
        }

        internal static Sprite Named(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        internal static GameObject Page(GameObject book, Sprite sprite)
        {
            var page = new GameObject(sprite.name, typeof(Image), typeof(Button));
            page.transform.parent = book.transform;
            page.GetComponent<Image>().sprite = sprite;
            page.AddComponent<BookPageController>().checkingImage = page.GetComponent<Image>();
            return page;
        }

        [Fact]
        public void TheBookOpensAPageOpensItsRecipeAndALockedPageUnlocksOnItsVideosReward()
        {
            GameObject open = null, book = null, cake = null, locked = null;
            Sprite biscuit = Named("бисквит");
            PlayerPrefs.DeleteKey("FullVersion");
            Host.RegisterScene("level3", () => Game.Camera());
            Game.SwitchTo("bookScene", () =>
            {
                book = new GameObject("book", typeof(Animator));
                cake = Page(book, Named("торт"));
                locked = Page(book, Named("lock"));
                Book pages = book.AddComponent<Book>();
                pages.lockedPages = new[] { locked.GetComponent<Image>() };
                pages.recipes = new[] { biscuit };
                book.SetActive(false);
                open = new GameObject("bookButton", typeof(Button));
                open.AddComponent<bookClick>().bookAnimator = book.GetComponent<Animator>();
            });
            Host.ClearRecord();
            Host.Click(open);
            Assert.True(book.activeSelf);
            Assert.False(open.activeSelf);
            Assert.True(Host.Saw("anim: book appear"));

            Host.Click(locked);
            Assert.True(Host.Saw("show: AdMob rewarded"));
            Assert.Equal(0, PlayerPrefs.GetInt("FullVersion"));
            Host.Frame();
            Assert.Equal(1, PlayerPrefs.GetInt("FullVersion"));
            Assert.Same(biscuit, locked.GetComponent<Image>().sprite);

            Host.Click(cake);
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == "level3" && !SceneLoaderBase.IsLoadingLevel(), 30f));
            PlayerPrefs.DeleteKey("FullVersion");
        }
    }
}
