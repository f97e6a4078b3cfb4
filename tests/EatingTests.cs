// J14 eating (EatingController, CakeController): the dish carried from a level is eaten, then the interstitial and the menu.
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    public class EatingTests
    {
        /// <summary>
        /// Static so the scene builder and the tests share the same objects; each new Eating scene
        /// replaces them.
        /// </summary>
        static GameObject tort, peppa;

        // The eating scene: the character (Animator, CakeController) and the spots for the dish.
        static void Eating()
        {
            // plate_in and банка (1) are the spots the controller removes, depending on which dish
            // arrives.
            Game.Camera();
            tort = new GameObject("tort");
            new GameObject("plate_in");
            new GameObject("банка (1)");
            peppa = new GameObject("peppa", typeof(Animator), typeof(CakeController));
            EatingController eating = new GameObject("EatingController").AddComponent<EatingController>();
            eating.tort = tort;
            eating.tortInTarelka = new GameObject("tortInTarelka");
            eating.peppa = peppa.GetComponent<Animator>();
        }

        static void ToEating()
        {
            // The builder is registered before the switch so the scene is built while it loads.
            Host.RegisterScene(Scenes.Eating, Eating);
            SceneLoader.SwitchToScene(Scenes.Eating);
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == Scenes.Eating && !SceneLoaderBase.IsLoadingLevel(), 30f));
        }

        [Fact]
        public void TheCarriedDishIsEatenThenTheInterstitialAndTheMenu()
        {
            GameObject egg = null;
            // The egg has the DontDestroy tag and is kept across the load, and egs marks that a
            // dish is being carried.
            Game.SwitchTo(Scenes.level4, () => egg = new GameObject("яйцо 1", typeof(SpriteRenderer)) { tag = "DontDestroy" });
            Object.DontDestroyOnLoad(egg);
            EatingController.egs = true;
            ToEating();
            // On arrival the carried egg is hidden and a copy, Instans, sits under tortInTarelka.
            Assert.False(egg.activeSelf);
            GameObject onPlate = EatingController.Instance.Instans;
            Assert.Same(EatingController.Instance.tortInTarelka.transform, onPlate.transform.parent);

            Host.ClearRecord();
            // By the eating_cake animation the egg is shown again, under tort.
            Assert.True(Host.StepUntil(() => Host.Saw("anim: peppa eating_cake"), 4f));
            Assert.True(egg.activeSelf);
            Assert.Same(tort.transform, egg.transform.parent);

            peppa.SendMessage("CakeEat");
            Host.Frame();
            // The copy on the plate is destroyed by the next frame; == null uses Unity's check for
            // destroyed objects.
            Assert.True(onPlate == null);
            peppa.SendMessage("EndEat");
            // EndEat shows an interstitial and loads main; the egg is gone, egs is cleared and
            // IsEating stays true, and hp-35 plays a frame after arrival.
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == Scenes.main && !SceneLoaderBase.IsLoadingLevel(), 30f));
            Assert.Contains(Host.Record, l => l.StartsWith("show: ") && l.EndsWith(" interstitial"));
            Assert.True(egg == null);
            Assert.True(EatingController.IsEating);
            Assert.False(EatingController.egs);
            Host.Frame();
            Assert.True(Host.Saw("play: hp-35"));
            // IsEating is static and is reset here for the tests that follow.
            EatingController.IsEating = false;
        }

        [Fact]
        public void JamComesWithoutADishAndWaitsForItsLineBeforeTheMenu()
        {
            Game.Boot();
            EatingController.jam = true;
            ToEating();
            // With jam set, no plate spot is kept, and the jar spot is gone once eatingJam plays.
            Assert.Null(GameObject.Find("plate_in"));
            Assert.True(Host.StepUntil(() => Host.Saw("anim: peppa eatingJam"), 4f));
            Assert.Null(GameObject.Find("банка (1)"));

            Host.ClearRecord();
            peppa.SendMessage("EndEat");
            Host.Frame();
            Assert.True(Host.Saw("play: hp-163"));
            float line = OBTAVEL.Audio.LanguageAudio.GetSoundByName("hp-163").length;
            // The switch waits for the hp-163 line, so 0.2 s before it ends no load has started.
            Host.Step(line - 0.2f);
            Assert.False(SceneLoaderBase.IsLoadingLevel());
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == Scenes.main && !SceneLoaderBase.IsLoadingLevel(), 30f));
            // Reaching main clears jam.
            Assert.False(EatingController.jam);
            EatingController.IsEating = false;
        }
    }
}
