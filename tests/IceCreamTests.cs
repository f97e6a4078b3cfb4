// J21 ice cream, J24 biscuit mixing and oven, J25 biscuit decoration, J26 the EventSoundController events these scenes' clips raise.
using System.Linq;
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its scene through Game.SwitchTo, then drives it with world taps and direct
    /// calls to EventSoundController methods. It checks results through Host.Record lines ("play:
    /// ", "anim: ", "scene: ", "exception") and through controller fields. Statics such as
    /// IceCream.Actions, Biscuit.ActiveTap and the EatingController flags outlive a test. Later
    /// tests therefore either set them directly or clear them on the way out.
    /// </summary>
    public class IceCreamTests
    {
        // A scene object at a world point, with a 1x1 BoxCollider2D when tapped.
        static GameObject Obj(string name, float x, float y, string tag = "Untagged", bool collider = true, Transform parent = null)
        {
            // SetParent with worldPositionStays false comes first; the world position is assigned
            // afterwards, so a child still lands at (x, y, 0) wherever its parent sits.
            var g = new GameObject(name) { tag = tag };
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.position = new Vector3(x, y, 0);
            // Objects built with collider: false can't be hit by Host.TapWorld, so the tests reach
            // them only through event calls or as parents and markers.
            if (collider) g.AddComponent<BoxCollider2D>();
            return g;
        }

        /// <summary>
        /// Returning the Animator lets the builders assign it straight to controller fields typed
        /// Animator; callers use .gameObject where a GameObject field is needed.
        /// </summary>
        static Animator Anim(string name, float x, float y, string tag = "Untagged", bool collider = true)
        {
            return Obj(name, x, y, tag, collider).AddComponent<Animator>();
        }

        /// <summary>
        /// Hidden objects start inactive at (0, -5) without a collider, so the tests can read
        /// activeSelf to learn when the scene code shows them (bisc2, bisc3, par, SodaEffect).
        /// </summary>
        static GameObject Hidden(string name)
        {
            var g = Obj(name, 0, -5, collider: false);
            g.SetActive(false);
            return g;
        }

        /// <summary>
        /// Text objects are parked at (20, 20), away from every tap target used here, and the tests
        /// read the clock only through their text.
        /// </summary>
        static TextMesh Text(string name)
        {
            var g = Obj(name, 20, 20, collider: false);
            g.AddComponent<MeshRenderer>();
            return g.AddComponent<TextMesh>();
        }

        /// <summary>
        /// Tapping an object taps its centre, which lies inside the object's own 1x1 collider.
        /// </summary>
        static void Tap(GameObject g) { Tap(g.transform.position); }

        // A tap, then time for the camera tween it may start to settle.
        static void Tap(Vector3 world)
        {
            Host.TapWorld(world);
            // Every Tap costs 1.1 s of game time, so a loop of eight taps advances the scene by
            // 8.8 s before any later step.
            Host.Step(1.1f);
        }

        /// <summary>
        /// Looks for the record line made of "play: " followed by the clip name, so one play
        /// anywhere since the last ClearRecord counts.
        /// </summary>
        static bool Played(string clip) { return Host.Saw("play: " + clip); }

        static void ToScene(string scene)
        {
            // Fails the test if the named scene isn't current with no load running within 30 s of
            // stepped time.
            Assert.True(Host.StepUntil(() => SceneLoaderBase.GetCurrentSceneName() == scene && !SceneLoaderBase.IsLoadingLevel(), 30f));
        }

        // The dish carried into Eating, and the flag, are the Eating scene's to clear; an empty Eating is built here.
        static void LeaveEating(GameObject dish)
        {
            // Object here is UnityEngine.Object, since the file imports no System namespace that
            // would clash with it; the destroy is deferred, and Settle's stepping lets it happen.
            Object.Destroy(dish);
            // Resetting both static flags in one chained assignment keeps a later trip into Eating
            // from starting with either flag set.
            EatingController.iceCream = EatingController.biscuit = false;
            Game.Settle();
        }

        /// <summary>
        /// The lambda can't capture an out parameter, so the controllers are collected in locals
        /// and copied out after SwitchTo returns.
        /// </summary>
        static IceCream BuildIceCream(out EventSoundController esc)
        {
            IceCream ice = null;
            EventSoundController e = null;
            // SwitchTo asserts the scene is shown before returning, so the build action has run
            // and ice and e are set by then.
            Game.SwitchTo(Scenes.IceCream, () =>
            {
                Game.Camera();
                // The dish has no collider and is found again by its DontDestroyFull tag; J21
                // checks that it survives into Eating with three children.
                var dish = Obj("IceCream", 0, 8, "DontDestroyFull", false);
                ice = Obj("Controller", 0, 9, collider: false).AddComponent<IceCream>();
                ice.QiwiAnimator = Anim("qiwi", -6, 0, "qiwi");
                ice.SugarAnimator = Anim("sugar", -4, 0, "sugar");
                ice.OpenBleneder = Anim("blender", -2, 0, "blender");
                ice.StrawberryAnimator = Anim("strawberry", 0, 0, "strawberry");
                ice.BananaAnimator = Anim("banana", 2, 0, "banana");
                // The icebox collider spans x 3.0–4.0 and y 1.0–2.0, so the taps at (3.5, 1.1) in
                // J21 still land on it.
                ice.IceBoxAnimator = Anim("icebox", 3.5f, 1.5f, "icebox");
                // The three in-blender fruit objects share one spot and have no collider; they are
                // only shown or hidden, never tapped.
                ice.QiwiInBlender = Obj("qiwiIn", -2, -1.5f, collider: false);
                ice.StrawberryInBlender = Obj("strawberryIn", -2, -1.5f, collider: false);
                ice.BananaInBlender = Obj("bananaIn", -2, -1.5f, collider: false);
                // Three drop sprites are parented to the blender; J21 reads the sortingOrder of
                // "капля" after the pours.
                foreach (string drop in new[] { "капля", "капля (1)", "капля (2)" })
                    Obj(drop, -2, 0, collider: false, parent: ice.OpenBleneder.transform).AddComponent<SpriteRenderer>();
                // The blender carries the EventSoundController whose methods the tests call in
                // place of waiting for clip events.
                e = ice.OpenBleneder.gameObject.AddComponent<EventSoundController>();
                ice.glass = new GameObject[6];
                ice.iceCream = new GameObject[3];
                for (int i = 0; i < 6; i++)
                {
                    // Glasses sit at x = -5 + 2i, that is -5, -3, -1, 1, 3, 5, all at y -3; the
                    // first three carry the tag "glass" and the last three "ice".
                    GameObject glass = ice.glass[i] = Obj("glass" + i, -5 + 2 * i, -3, i < 3 ? "glass" : "ice");
                    // Each glass gets the same four named sprite children; J21 reads the scale of
                    // "смузи_1 (2)" and uses "лолл_6" as the expected parent of a stick.
                    foreach (string layer in new[] { "смузи_1", "смузи_1 (1)", "смузи_1 (2)", "лолл_6" })
                        Obj(layer, glass.transform.position.x, -3, collider: false, parent: glass.transform).AddComponent<SpriteRenderer>();
                    // The index 5 - i maps glass 3 to iceCream[2], glass 4 to [1] and glass 5 to
                    // [0]; each starts with its renderer off, so J21 can see when it is shown.
                    if (i >= 3)
                        (ice.iceCream[5 - i] = Obj("iceCream" + i, glass.transform.position.x, -3, collider: false, parent: glass.transform))
                            .AddComponent<SpriteRenderer>().enabled = false;
                }
                ice.ducts = new GameObject[3];
                ice.stics = new GameObject[3];
                // Ducts sit at x -6, -4, -2 and sticks at x 2, 4, 6, all at y -6, below the
                // glasses.
                for (int i = 0; i < 3; i++)
                {
                    (ice.ducts[i] = Obj("duct" + i, -6 + 2 * i, -6, "ducts")).AddComponent<SpriteRenderer>();
                    (ice.stics[i] = Obj("stick" + i, 2 + 2 * i, -6, "stics")).AddComponent<SpriteRenderer>();
                }
                ice.Plus = Obj("plus", -6, 3);
                ice.Minus = Obj("minus", -4, 3);
                ice.Enter = Obj("enter", -2, 3);
                // Enter's renderer starts disabled, so the button begins hidden.
                ice.Enter.AddComponent<SpriteRenderer>().enabled = false;
                ice.TimerIce = Obj("timer", -6, -9, collider: false);
                ice.Minutes = Text("minutes");
                ice.Secund = Text("secund");
                ice.Dot = Text("dot");
            });
            // This copy is what reaches the caller's out parameter.
            esc = e;
            return ice;
        }

        [Fact]
        public void J21_KiwiStrawberryBananaIntoGlassesFridgeTimerThenEating()
        {
            // Clearing the record first means Played and Saw see only this test's lines and not
            // those of an earlier test.
            Host.ClearRecord();
            IceCream ice = BuildIceCream(out EventSoundController esc);
            // The dish is fetched before any scene change so the same reference can be checked
            // after the move to Eating.
            GameObject dish = GameObject.FindWithTag("DontDestroyFull");

            // Three rounds: the fruit, sugar, blender, pour; each clip raises the events named.
            var fruits = new[] { ice.QiwiAnimator, ice.StrawberryAnimator, ice.BananaAnimator };
            // The method groups convert to Action, so each round can raise its fruit's visibility
            // event by index.
            var shown = new System.Action[] { esc.VisibleQiwiBlender, esc.VisibleStrawberryBlender, esc.VisibleBananaBlender };
            var pourLine = new[] { "hp-113", "hp-115", "hp-116" };
            for (int round = 0; round < 3; round++)
            {
                // Each round taps, then calls the clip events in clip order, with ActiveTap after
                // each step, so the flow doesn't depend on clip timing.
                Tap(fruits[round].gameObject);
                shown[round]();
                esc.ActiveTap();
                Tap(ice.SugarAnimator.gameObject);
                esc.EndSugarIceCream();
                esc.ActiveTap();
                Tap(ice.OpenBleneder.gameObject);
                esc.mixer();
                esc.EndBlender();
                esc.ActiveTap();
                Tap(ice.OpenBleneder.gameObject);
                esc.sortingdrop();
                // qiwiGlassScale runs six times per round, eighteen in all, between two
                // sortingdrop calls.
                for (int i = 0; i < 6; i++) esc.qiwiGlassScale();
                esc.sortingdrop();
                esc.EndPour();
                esc.ActiveTap();
                Assert.True(Played(pourLine[round]));
            }
            Assert.True(Host.Saw("anim: blender bananaPour"));
            Assert.True(Played("hp-4") && Played("hp-111") && Played("hp-112") && Played("mixer"));
            // After all three rounds the controller should be waiting on the ducts step.
            Assert.Equal(IceCream.Action.ducts, IceCream.Actions);
            Host.Step(1f);
            // The layer's y scale is compared to three decimal places after a further second of
            // stepping.
            Assert.Equal(0.7456106f, ice.glass[5].transform.Find("смузи_1 (2)").localScale.y, 3);
            // After six sortingdrop calls (two per round) the drop's sortingOrder is expected to
            // be 351.
            Assert.Equal(351, ice.OpenBleneder.transform.Find("капля").GetComponent<SpriteRenderer>().sortingOrder);

            // Ducts into the smoothies, sticks into the ice-cream glasses, then the fridge.
            Tap(ice.ducts[0]);
            Host.Step(1f);
            Assert.True(Played("hp-117"));
            Tap(ice.stics[1]);
            Host.Step(1f);
            // Even so, ducts[2] is expected under glass 2 and stics[1] under glass 4's лолл_6, and
            // the stage has reached icebox.
            Assert.Same(ice.glass[2].transform, ice.ducts[2].transform.parent);
            Assert.Same(ice.glass[4].transform.Find("лолл_6"), ice.stics[1].transform.parent);
            Assert.Equal(IceCream.Action.icebox, IceCream.Actions);
            Assert.True(Played("hp-119"));
            Tap(new Vector3(3.5f, 1.1f));
            Assert.True(Host.Saw("anim: icebox icedooropen"));
            // StepUntil runs here with its default limit until the stage reaches timers; the extra
            // 1.1 s then lets the door-close animation and hp-122 be recorded.
            Tap(ice.glass[3]);
            Assert.True(Host.StepUntil(() => IceCream.Actions == IceCream.Action.timers));
            Host.Step(1.1f);
            Assert.True(Host.Saw("anim: icebox icedoorclose") && Played("hp-122"));

            // The timer: plus to 2:00, plus refused there, minus and plus back, enter runs it down.
            for (int i = 0; i < 9; i++) Tap(ice.Plus);
            // Minus from 02:00 gives 01:45, so one step is 15 s; eight plus taps give 8 × 15 = 120
            // s = 02:00, and the ninth is refused.
            Assert.Equal("02:00", ice.Minutes.text + ":" + ice.Secund.text);
            Tap(ice.Minus);
            Assert.Equal("01:45", ice.Minutes.text + ":" + ice.Secund.text);
            // Plus brings the clock back to 02:00 before Enter starts it.
            Tap(ice.Plus);
            Tap(ice.Enter);
            Assert.True(Played("timer") && Played("hp-49"));
            // The clock runs on stepped game time, and the stage moves to icecreambox once it
            // reaches 00:00.
            Assert.True(Host.StepUntil(() => IceCream.Actions == IceCream.Action.icecreambox));
            Assert.Equal("00:00", ice.Minutes.text + ":" + ice.Secund.text);
            Assert.True(Played("hp-123"));

            // The fridge opens, the ice creams come out and the game moves on to Eating.
            Tap(new Vector3(3.5f, 1.1f));
            Assert.Equal(IceCream.Action.icecream, IceCream.Actions);
            Assert.True(ice.iceCream[0].GetComponent<SpriteRenderer>().enabled);
            // Eating must be registered before the tap that can trigger the switch, or the loader
            // would find no scene to build.
            Host.RegisterScene(Scenes.Eating, () => Game.Camera());
            // TapWorld without Tap's 1.1 s step lets the flag be checked right after this tap.
            Host.TapWorld(ice.glass[3].transform.position);
            Assert.True(EatingController.iceCream);
            Host.Step(3f);
            Tap(ice.glass[3]);
            ToScene(Scenes.Eating);
            Host.Step(4f);
            // Assert.Single with an expected value requires exactly one "scene: Eating" line, so
            // the scene was entered once and not twice.
            Assert.Single(Host.Record, "scene: Eating");
            Assert.True(dish != null);
            // The dish must survive the scene change and hold three children.
            Assert.Equal(3, dish.transform.childCount);
            Assert.DoesNotContain(Host.Record, l => l.StartsWith("exception"));
            LeaveEating(dish);
        }

        /// <summary>
        /// A tap on the sugar before the kiwi must play hint hp-110 and leave the stage at qiwi.
        /// </summary>
        [Fact]
        public void IceCreamWrongFirstTapGivesTheKiwiHintAndStopsTheLaterPrompt()
        {
            Host.ClearRecord();
            IceCream ice = BuildIceCream(out _);
            Tap(ice.SugarAnimator.gameObject);
            Assert.True(Played("hp-110"));
            Assert.Equal(IceCream.Action.qiwi, IceCream.Actions);
            Assert.True(Host.StepUntil(() => Played("hp-108"), 30f));
            // After hp-108 the test waits its clip length plus a second, so hp-109 would have had
            // time to play if it were still scheduled.
            Host.Step(LanguageAudio.GetSoundByName("hp-108").length + 1f);
            Assert.False(Played("hp-109"));
        }

        [Fact]
        public void IceCreamClockWrapsAroundTwelveAndEnterWaitsForTwoOClock()
        {
            // No ClearRecord here; the record is cleared at 311, just before the Enter check that
            // reads it.
            IceCream ice = BuildIceCream(out _);
            // Actions is static, so the test can jump straight to the timer stage without playing
            // the earlier steps.
            IceCream.Actions = IceCream.Action.timers;
            Tap(ice.Minus);
            // Minus from 00:00 wraps to 12:45, and the expected minutes text carries a leading
            // space.
            Assert.Equal(" 12:45", ice.Minutes.text + ":" + ice.Secund.text);
            Tap(ice.Plus);
            Assert.Equal("00:00", ice.Minutes.text + ":" + ice.Secund.text);
            Host.ClearRecord();
            // Enter at 00:00 must play no timer sound and leave the stage at timers.
            Tap(ice.Enter);
            Assert.False(Played("timer"));
            Assert.Equal(IceCream.Action.timers, IceCream.Actions);
            // Minus at 0:15 while the clock runs down from 2:00 changes nothing.
            for (int i = 0; i < 8; i++) Tap(ice.Plus);
            Tap(ice.Enter);
            Host.Step(2.5f);
            // The seconds text is trimmed because it may carry padding; 3.6 s of stepping after
            // the press (1.1 + 2.5) already shows 00:15, so the display doesn't track real
            // seconds.
            Assert.Equal("00:15", ice.Minutes.text + ":" + ice.Secund.text.Trim());
            // The raw tap on minus while the clock runs must not change the countdown, which still
            // ends at 00:00 within 5 s.
            Host.TapWorld(ice.Minus.transform.position);
            Assert.True(Host.StepUntil(() => IceCream.Actions == IceCream.Action.icecreambox, 5f));
            Assert.Equal("00:00", ice.Minutes.text + ":" + ice.Secund.text);
        }

        /// <summary>
        /// Same out-through-locals pattern as BuildIceCream; the scene name is given as the literal
        /// "duhovka".
        /// </summary>
        static BiscuitOven BuildOven(out EventSoundController esc)
        {
            BiscuitOven oven = null;
            EventSoundController e = null;
            Game.SwitchTo("duhovka", () =>
            {
                Game.Camera();
                oven = Obj("Oven", 0, 9, collider: false).AddComponent<BiscuitOven>();
                oven.miska = Anim("miska", -6, 0, "miska");
                oven.forms = Anim("forms", -4, 0, "forms");
                oven.biscuit = Anim("biscuit", -2, 0).gameObject;
                oven.biscuit.SetActive(false);
                oven.oven1 = Anim("противень", 0, 0);
                oven.oven2 = Anim("противень1", 2, 0);
                oven.bisc1 = Hidden("bisc1");
                oven.bisc2 = Hidden("bisc2");
                oven.bisc3 = Hidden("bisc3");
                oven.bisc4 = Hidden("bisc4");
                oven.par = Hidden("par");
                oven.timerOven = Obj("timerOven", 6, -4, collider: false);
                oven.plus = Obj("plus", -6, 3);
                oven.minus = Obj("minus", -4, 3);
                oven.enter = Obj("enter", -2, 3);
                oven.enter.AddComponent<SpriteRenderer>().enabled = false;
                // The oven's clock fields are GameObjects, so the TextMesh objects are stored by
                // their gameObject.
                oven.minute = Text("minute").gameObject;
                oven.secund = Text("secund").gameObject;
                oven.dot = Text("dot").gameObject;
                // "плита" isn't stored in any field; the test sees it only through its "anim:
                // плита" record lines.
                Anim("плита", 4, 6, collider: false);
                // The machine is tagged MachineDough and has no collider; its child машинка_9
                // starts inactive.
                Transform machine = Anim("machine", 6, 6, "MachineDough", false).transform;
                Obj("машинка_9", 6, 6, collider: false, parent: machine).SetActive(false);
                // The board holds two inactive children; J24 checks that машинка_8 is still
                // inactive after Forms.
                Transform board = Anim("доска_0", 8, 6, collider: false).transform;
                Obj("вырезаное тесто", 8, 6, collider: false, parent: board).SetActive(false);
                Obj("машинка_8", 8, 6, collider: false, parent: board).SetActive(false);
                e = board.gameObject.AddComponent<EventSoundController>();
            });
            esc = e;
            return oven;
        }

        [Fact]
        public void J24_DoughTwiceIntoFormsTraysIntoTheOvenTimerThenDecoration()
        {
            Host.ClearRecord();
            BiscuitOven oven = BuildOven(out EventSoundController esc);
            GameObject board = esc.gameObject;
            // hp-102 must already have played when the scene opened, before any tap.
            Assert.True(Played("hp-102"));

            // The dough runs twice; the first pass expects clip "biscuit" and hp-105, the second
            // "biscuit1" and hp-106.
            for (int pass = 1; pass <= 2; pass++)
            {
                Tap(oven.miska.gameObject);
                esc.dough();
                esc.DoughMachineStart();
                esc.DoughMachineEnd();
                esc.ActiveTap();
                Assert.True(Host.Saw("anim: machine machine _dough") && Played("hp-103"));
                Tap(oven.forms.gameObject);
                esc.form();
                esc.Forms();
                Host.Step(0.2f);
                // Within 0.2 s of Forms the biscuit object must be active.
                Assert.True(oven.biscuit.activeSelf);
                Assert.False(board.transform.Find("машинка_8").gameObject.activeSelf);
                esc.FoermsEnd();
                esc.Testomiska();
                esc.ActiveTap();
                Assert.True(Host.Saw("anim: доска_0 testovmiske") && Played("hp-104"));
                Tap(oven.biscuit);
                Assert.True(Host.Saw(pass == 1 ? "anim: biscuit biscuit" : "anim: biscuit biscuit1"));
                esc.bisc1();
                Assert.True(Played(pass == 1 ? "hp-105" : "hp-106"));
            }
            Assert.Equal(BiscuitOven.Action.oven, oven.Actions);
            Assert.True(oven.bisc2.activeSelf && Host.Saw("anim: плита openoven"));

            // The first tray takes the tap, the owen and EndOven events, and ActiveTap.
            Tap(oven.oven1.gameObject);
            esc.owen();
            esc.EndOven();
            esc.ActiveTap();
            Assert.True(Played("hp-5") && Played("owen"));
            // A second tap on the same tray must leave ovencount at 1.
            Tap(oven.oven1.gameObject);
            Assert.Equal(1, oven.ovencount);
            // Only the second tray's tap, EndOven and ActiveTap close the oven and move the stage
            // to timer.
            Tap(oven.oven2.gameObject);
            esc.EndOven();
            esc.ActiveTap();
            Assert.True(Played("hp-60") && Host.Saw("anim: плита closeoven"));
            Assert.Equal(BiscuitOven.Action.timer, oven.Actions);

            // A tap is one held frame: the polled Tap1 and the EasyTouch tap each add 5.
            for (int i = 0; i < 3; i++) Tap(oven.plus);
            // Three taps at 10 each give 30.
            Assert.Equal("30", oven.minute.GetComponent<TextMesh>().text);
            Tap(oven.minus);
            // Minus takes 10 the same way, leaving 20; the next plus brings it back to 30.
            Assert.Equal("20", oven.minute.GetComponent<TextMesh>().text);
            Tap(oven.plus);
            // BiscuitDecoration is registered before Enter, since the finished countdown switches
            // to it.
            Host.RegisterScene(Scenes.BiscuitDecoration, () => Game.Camera());
            Host.TapWorld(oven.enter.transform.position);
            Assert.True(Played("timer") && Played("hp-49"));
            // StepUntil waits for resultTime to reach 0, after which the baked biscuit and steam
            // show and the raw one hides.
            Assert.True(Host.StepUntil(() => oven.resultTime == 0));
            Assert.True(oven.bisc3.activeSelf && oven.par.activeSelf && !oven.bisc1.activeSelf);
            ToScene(Scenes.BiscuitDecoration);
            Assert.DoesNotContain(Host.Record, l => l.StartsWith("exception"));
        }

        [Fact]
        public void BiscuitOvenHeldPlusOrMinusStepsOncePerPress()
        {
            BiscuitOven oven = BuildOven(out _);
            // Actions is an instance field here, set directly to the timer stage.
            oven.Actions = BiscuitOven.Action.timer;
            Host.Step(2.1f);
            // The press is held for a full second, with a single Frame after release so the
            // release is seen.
            Host.MouseDown(Host.WorldToScreen(oven.plus.transform.position));
            Host.Step(1f);
            Host.MouseUp();
            Host.Frame();
            // A press is one step of Tap1 and one of the EasyTouch tap, however long it is held.
            Assert.Equal(10, oven.resultTime);
            Host.MouseDown(Host.WorldToScreen(oven.minus.transform.position));
            Host.Step(1f);
            Host.MouseUp();
            Host.Frame();
            // A held minus gives 10 - 10 = 0, shown as "00".
            Assert.Equal(0, oven.resultTime);
            Assert.Equal("00", oven.minute.GetComponent<TextMesh>().text);
            Host.ClearRecord();
            // Enter at zero must not start the timer.
            Tap(oven.enter);
            Assert.False(Played("timer"));
        }

        [Fact]
        public void J25_PowderOnTheBiscuitThenEating()
        {
            Host.ClearRecord();
            BiscuitDecoration deco = null;
            Game.SwitchTo(Scenes.BiscuitDecoration, () =>
            {
                Game.Camera();
                // The dish tagged DontDestroyFull is the object expected to survive into Eating.
                Obj("biscuits", 0, 8, "DontDestroyFull", false);
                deco = Obj("Decoration", 0, 9, collider: false).AddComponent<BiscuitDecoration>();
                deco.pudra = Anim("pudra", 1, 1).gameObject;
            });
            GameObject dish = GameObject.FindWithTag("DontDestroyFull");
            Assert.True(Played("hp-107"));
            // Eating is registered before the taps that end the scene.
            Host.RegisterScene(Scenes.Eating, () => Game.Camera());
            Tap(deco.pudra);
            Assert.True(Host.Saw("anim: pudra pudra"));
            Host.Step(2f);
            Tap(deco.pudra);
            Host.Step(2f);
            // 3.1 s after the second tap (1.1 + 2) the scene is still BiscuitDecoration; ToScene
            // then allows up to 30 s for the switch.
            Assert.Equal(Scenes.BiscuitDecoration, SceneLoaderBase.GetCurrentSceneName());
            ToScene(Scenes.Eating);
            Host.Step(4f);
            Assert.Single(Host.Record, "scene: Eating");
            Assert.True(EatingController.biscuit && dish != null);
            LeaveEating(dish);
        }

        [Fact]
        public void J24_BiscuitPageIngredientsInTurnFridgeTimerThenTheOven()
        {
            Biscuit mixing = null;
            GameObject page = null, sugar = null, salt = null, soda = null, lime = null;
            EventSoundController esc = null, flour = null, egg1 = null, egg2 = null;
            // The book scene holds one page from MenuTests.Page for the бисквит entry; clicking it
            // at 503 leads to Biscuit.
            Game.SwitchTo("bookScene", () => page = MenuTests.Page(new GameObject("book"), MenuTests.Named("бисквит")));
            // Biscuit is registered before the click, so the loader can build it when the page
            // asks for it.
            Host.RegisterScene(Scenes.Biscuit, () =>
            {
                Game.Camera();
                mixing = Obj("Biscuit", 0, 9, collider: false).AddComponent<Biscuit>();
                mixing.SodaEffect = Hidden("effect");
                mixing.Mixer = Anim("mixer", 0, 0, "mixer");
                mixing.Miska = Anim("miska", 0, 3, collider: false);
                mixing.Icebox = Anim("icebox", 4, 0, "icebox");
                // Timer has a collider and the tag "timer" because the test taps it at 545 to
                // leave for the oven.
                mixing.Timer = Obj("timer", -4, 0, "timer");
                // "sax" has no collider; it shows up only as "sax saxar" in the expected animation
                // list.
                Anim("sax", 2, 3, collider: false);
                egg1 = Anim("egg1", -6, -4, "egs").gameObject.AddComponent<EventSoundController>();
                egg2 = Anim("egg2", -4, -4, "egs").gameObject.AddComponent<EventSoundController>();
                sugar = Anim("sugar", -2, -4, "sugar").gameObject;
                salt = Anim("salt", 0, -4, "salt").gameObject;
                flour = Anim("flour", 2, -4, "flour").gameObject.AddComponent<EventSoundController>();
                soda = Anim("soda", 4, -4, "soda").gameObject;
                lime = Anim("lime", 6, -4, "lime").gameObject;
                esc = mixing.gameObject.AddComponent<EventSoundController>();
            });
            Host.Click(page);
            ToScene(Scenes.Biscuit);
            // The record is cleared after arrival, so the animation list at 548 starts with the
            // eggs.
            Host.ClearRecord();

            // Each tap, then the events its clip raises; the salt tapped before the sugar does nothing.
            foreach (EventSoundController egg in new[] { egg1, egg2 })
            {
                Tap(egg.gameObject);
                egg.EndEgsBiscuit();
                esc.ActiveTap();
            }
            // This salt tap produces nothing: the expected list has no salt entry before "sugar
            // sugar".
            Tap(salt);
            Tap(sugar);
            esc.DropSugar();
            esc.EndSugar();
            esc.ActiveTap();
            Tap(salt);
            esc.EndSalt();
            esc.ActiveTap();
            Tap(mixing.Mixer.gameObject);
            esc.EndMixer();
            esc.ActiveTap();
            // flourBiscuit is raised twice, 0.6 s apart, which puts "flour idle" between the two
            // flourBiscuit entries.
            Tap(flour.gameObject);
            flour.flourBiscuit();
            Host.Step(0.6f);
            flour.flourBiscuit();
            Tap(soda);
            esc.Soda();
            esc.EndSoda();
            esc.ActiveTap();
            Tap(lime);
            esc.EndLime();
            // No ActiveTap follows EndLime; J26 shows EndUpgradeMixer itself sets
            // Biscuit.ActiveTap.
            esc.EndUpgradeMixer();
            Tap(mixing.Mixer.gameObject);
            esc.DoughMix();
            esc.EndMixing();
            esc.ActiveTap();
            Tap(mixing.Icebox.gameObject);
            esc.IceBoxCloseDoor();
            esc.ActiveTap();
            // The 3 s pause lets the door close and the timer set up, as J26 checks after 3.2 s.
            Host.Step(3f);
            Host.RegisterScene(Scenes.duhovka, () => Game.Camera());
            Host.TapWorld(mixing.Timer.transform.position);
            Assert.True(Played("timer"));
            ToScene(Scenes.duhovka);
            // Substring(6) strips the six characters of "anim: ", leaving "object clip" pairs in
            // recorded order.
            Assert.Equal(new[] { "egg1 egs", "egg2 egs", "sugar sugar", "sax saxar", "salt salt", "mixer mixer", "flour flourBiscuit", "flour idle",
                "flour flourBiscuit", "soda soda", "lime lime", "mixer upgrademixer", "mixer mixingdough", "miska miskamixing", "icebox icebox", "icebox icedoorclose" },
                Host.Record.Where(l => l.StartsWith("anim: ")).Select(l => l.Substring(6)));
            Assert.True(Played("hp-5") && Played("hp-4"));
            Assert.DoesNotContain(Host.Record, l => l.StartsWith("exception"));
        }

        [Fact]
        public void J26_BiscuitMixingEventsMoveTheMixingScene()
        {
            Host.ClearRecord();
            Biscuit mixing = null;
            EventSoundController esc = null, flour = null;
            Game.SwitchTo(Scenes.Biscuit, () =>
            {
                Game.Camera();
                mixing = Obj("Biscuit", 0, 9, collider: false).AddComponent<Biscuit>();
                mixing.SodaEffect = Hidden("soda");
                // Everything sits at the origin without a collider except where needed, because
                // this test raises events only and never taps.
                mixing.Mixer = Anim("mixer", 0, 0, collider: false);
                mixing.Miska = Anim("miska", 0, 0, collider: false);
                mixing.Icebox = Anim("icebox", 0, 0, collider: false);
                mixing.Timer = Obj("timer", 0, 0, collider: false);
                esc = Anim("egg", 0, 0, collider: false).gameObject.AddComponent<EventSoundController>();
                flour = Anim("flourbag", 0, 0, "flour", false).gameObject.AddComponent<EventSoundController>();
            });
            // egsnum is set to 2 before EndEgsBiscuit, and afterwards the egg's animator must be
            // disabled and hp-4 played.
            mixing.egsnum = 2;
            esc.EndEgsBiscuit();
            Assert.False(esc.GetComponent<Animator>().enabled);
            Assert.True(Played("hp-4"));
            // Clearing ActiveTap first shows that the first flourBiscuit leaves it false and the
            // second sets it.
            Biscuit.ActiveTap = false;
            flour.flourBiscuit();
            Host.Step(0.6f);
            Assert.True(Host.Saw("anim: flourbag idle") && Host.Saw("anim: flourbag flourBiscuit") && !Biscuit.ActiveTap);
            flour.flourBiscuit();
            // The second flourBiscuit must set both Biscuit.ActiveTap and IceCream.ActiveTap, and
            // play hp-37.
            Assert.True(Biscuit.ActiveTap && IceCream.ActiveTap && Played("hp-37"));
            esc.Soda();
            esc.EndSoda();
            Assert.True(mixing.SodaEffect.activeSelf && Played("hp-38"));
            esc.EndLime();
            // ActiveTap is reset again so the check at 589 proves that EndUpgradeMixer set it.
            Biscuit.ActiveTap = false;
            esc.EndUpgradeMixer();
            Assert.True(Host.Saw("anim: mixer upgrademixer") && Played("hp-98") && Biscuit.ActiveTap);
            Assert.Equal(Biscuit.Stage.mixingdough, mixing.Action);
            esc.DoughMix();
            esc.EndMixing();
            // Destroy is deferred to the end of the frame, so one Frame is stepped before checking
            // that the flour-tagged object is gone.
            Host.Frame();
            Assert.Null(GameObject.FindWithTag("flour"));
            Assert.True(Host.Saw("anim: miska miskamixing") && Played("hp-99"));
            esc.IceBoxCloseDoor();
            // After 3.2 s the icebox animator must be disabled, and the timer's x scale is
            // compared to 0.65 to three decimal places.
            Host.Step(3.2f);
            Assert.True(Host.Saw("anim: icebox icedoorclose") && Played("hp-92") && !mixing.Icebox.enabled);
            Assert.Equal(0.65f, mixing.Timer.transform.localScale.x, 3);
        }
    }
}
