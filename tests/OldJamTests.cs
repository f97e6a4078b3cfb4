// J15-J17: the first jam (Jam, JamMoveOutBasket, ButtonBin, TarakanObj; JamStove, JamStoveCollision; JamInBank), by taps and swipes.
using System;
using System.Linq;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityHost;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Plays the three jam scenes through simulated taps, swipes and animation events, and checks
    /// the clips, sounds, tags and static state each step leaves behind. Each scene is built in
    /// code by BuildJam, StoveScene or JarsScene, either passed to Game.SwitchTo or registered with
    /// Host.RegisterScene to answer a switch the game makes itself. The builders store the objects
    /// the tests later tap and inspect in static fields. The tests step through each scene by
    /// polling the static Jam.Action and JamStove.Action with Wait, and by sending a clip's event
    /// names to an object directly with SendMessage.
    /// </summary>
    public class OldJamTests
    {
        /// <summary>
        /// Parents without keeping world position (worldPositionStays false) and then sets the
        /// local position. With no parent, x and y are world coordinates at z 0; with a parent they
        /// are offsets from it, so ("drop", 1.2, 1.6) under the table at (-0.6, -2.6) ends up at
        /// world (0.6, -1.0).
        /// </summary>
        static GameObject Obj(string name, float x, float y, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Both checks are needed: the name alone can already match while the load is still in
        /// progress, and a wait would then stop too early.
        /// </summary>
        static bool Scene(string name) { return SceneLoaderBase.GetCurrentSceneName() == name && !SceneLoaderBase.IsLoadingLevel(); }

        /// <summary>
        /// Taps at the object's pivot, not at the centre of its collider.
        /// </summary>
        static void Tap(GameObject go) { Host.TapWorld(go.transform.position); }

        /// <summary>
        /// Steps the host until the condition holds. The test fails if it has not held within the
        /// given simulated seconds, which default to 30.
        /// </summary>
        static void Wait(Func<bool> condition, float seconds = 30f) { Assert.True(Host.StepUntil(condition, seconds)); }

        // ---------- J15 sorting ----------
        static Jam BuildJam()
        {
            // This is assigned inside the builder callback, and the method returns whatever the
            // callback has set by the time SwitchTo returns.
            Jam jam = null;
            Game.SwitchTo("Jam", () =>
            {
                Game.Camera();
                // Prefabs: a fruit carries the AudioSource the jar turns on; the sprites are smaller than the junk's.
                GameObject fruit = Host.NewPrefab("apple", go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<AudioSource>().enabled = false; go.transform.localScale = Vector3.one * 0.8f; });
                GameObject junk = Host.NewPrefab("leaf", go => { go.AddComponent<SpriteRenderer>(); go.transform.localScale = Vector3.one * 0.3f; });
                // The dish sits at local (-0.143, 0.95) under the table, which puts it at world
                // (-0.743, -1.65). Its collider is a flat 3-by-0.2 bar offset 1.2 below that, so
                // the bar lies near world y -2.85 and spans x from about -2.24 to 0.76.
                Transform table = Obj("table", -0.6f, -2.6f).transform;
                GameObject dish = Obj("Dish", -0.143f, 0.95f, table, typeof(BoxCollider2D));
                dish.GetComponent<BoxCollider2D>().offset = new Vector2(0, -1.2f);
                dish.GetComponent<BoxCollider2D>().size = new Vector2(3, 0.2f);
                GameObject basket = Obj("basket", 1.986f, 0.985f, table, typeof(BoxCollider2D));
                basket.GetComponent<BoxCollider2D>().size = Vector2.one * 0.5f;
                // The jar is found again by its "bank" tag once the stove scene is up, and the J15
                // test counts the fruit colliders under it there.
                GameObject bank = Obj("банка", -4f, -1f);
                bank.tag = "bank";
                // The cockroach starts inactive. The J15 test taps it only when TapOne finds no
                // uncovered fruit.
                GameObject tarakan = Obj("tarakan", 0, 0, null, typeof(BoxCollider2D), typeof(TarakanObj));
                tarakan.GetComponent<BoxCollider2D>().size = Vector2.one * 0.3f;
                tarakan.SetActive(false);
                // The ButtonBin object keeps a default-sized collider at (3, -2.5). Jam.Bin is a
                // child placed on its pivot, so tapping jam.Bin lands on that collider.
                GameObject bin = Obj("bin", 3f, -2.5f, null, typeof(BoxCollider2D), typeof(ButtonBin));
                jam = new GameObject("Jam").AddComponent<Jam>();
                jam.FruitList.Add(fruit);
                jam.OtherList.Add(junk);
                // PointList is three points: two under the table and the last under the dish.
                // PointToBank steps down towards the jar, ending at "mouth" (-4, -0.5), which is
                // half a unit above the jar's pivot at (-4, -1).
                jam.PointList.AddRange(new[] { Obj("drop", 1.2f, 1.6f, table), Obj("hop", 0.6f, 1.4f, table), Obj("land", 0, 0.3f, dish.transform) });
                jam.PointToBank.AddRange(new[] { Obj("p0", -3f, 1f), Obj("p1", -3.5f, 0.5f), Obj("mouth", -4f, -0.5f) });
                jam.basket = basket;
                jam.Dish = dish;
                jam.Bank = bank;
                jam.Tarakan = tarakan;
                jam.Bin = Obj("bin sprite", 0, 0, bin.transform);
            });
            return jam;
        }

        static GameObject[] OnDish(Jam jam, string tag)
        {
            // This includes only active descendants plus the dish's own transform, and that
            // transform is dropped by the tag filter. An item stops counting as soon as it is
            // reparented away from the dish, deactivated or destroyed.
            return jam.Dish.GetComponentsInChildren<Transform>().Where(t => t.tag == tag).Select(t => t.gameObject).ToArray();
        }

        // Taps one item of the tag where it shows (not under another item or the cockroach); false if none shows.
        static bool TapOne(Jam jam, string tag)
        {
            // Each item's CircleCollider2D bounds are sampled on a grid at up to 80 percent of the
            // extents. A point is tapped only when OverlapPoint at that point reports a collider
            // with the wanted tag, so the tap does not land on a neighbouring item or the
            // cockroach.
            foreach (GameObject item in OnDish(jam, tag))
            {
                Bounds b = item.GetComponent<CircleCollider2D>().bounds;
                for (float dx = -0.8f; dx <= 0.8f; dx += 0.4f)
                    for (float dy = -0.8f; dy <= 0.8f; dy += 0.4f)
                    {
                        Vector3 p = b.center + new Vector3(b.extents.x * dx, b.extents.y * dy);
                        Collider2D top = Physics2D.OverlapPoint(p);
                        if (top != null && top.tag == tag)
                        {
                            Host.TapWorld(p);
                            // Half a second lets the tapped item leave the dish, so the next
                            // search does not find it again.
                            Host.Step(0.5f);
                            return true;
                        }
                    }
            }
            return false;
        }

        /// <summary>
        /// Repeats pour, sort and empty until the game moves to the stove scene, with a cap of ten
        /// pours. Each round taps the basket, taps fruit until none is left on the dish, and then
        /// taps the bin. The round ends when Jam.Action is back to Basket or the scene has
        /// switched, and by then the junk must be gone. At the end the kept jar must carry 25 fruit
        /// colliders.
        /// </summary>
        [Fact]
        public void J15_BasketPoursFruitGoesToTheJarJunkToTheBinAnd25FruitMoveOnWithTheJar()
        {
            Host.ClearRecord();
            // The stove scene is registered with only a camera, so the switch that ends the
            // sorting has something to load.
            Host.RegisterScene(Scenes.JamStove, () => Game.Camera());
            Jam jam = BuildJam();
            Host.Step(0.5f);
            Assert.True(Host.Saw("play: hp-125"));
            for (int pour = 0; pour < 10 && !Scene(Scenes.JamStove); pour++)
            {
                Tap(jam.basket);
                Host.Step(3f);                                  // the basket tips, the items drop and land, the camera zooms in
                if (pour == 0)
                {
                    Assert.True(Host.Saw("play: Fruit_fall") && Host.Saw("play: hp-128"));
                    // Only the first pour checks the count: ten items in all, fruit and junk
                    // together, landed on the dish.
                    Assert.Equal(10, OnDish(jam, "fruit").Length + OnDish(jam, "other").Length);
                }
                for (int taps = 0; OnDish(jam, "fruit").Length > 0; taps++)
                {
                    // Thirty taps is a cap, so a fruit that can never be reached fails the test
                    // instead of looping forever.
                    Assert.True(taps < 30);
                    if (!TapOne(jam, "fruit")) Tap(jam.Tarakan);   // the cockroach runs over the last fruit
                }
                Host.Step(1.2f);                                // the camera zooms back out
                Tap(jam.Bin);
                // The stove scene is accepted as well, because the final pour's bin tap leads
                // there instead of back to Basket.
                Wait(() => Jam.Action == Jam.Actions.Basket || Scene(Scenes.JamStove));
                Assert.Empty(OnDish(jam, "other"));
            }
            Wait(() => Scene(Scenes.JamStove));
            Assert.True(Host.Saw("play: hp-141"));
            GameObject kept = GameObject.FindWithTag("bank");
            Assert.Equal(25, kept.GetComponentsInChildren<JamStoveCollision>().Length);
            // Destroyed here so that the jar found by its "bank" tag does not carry over into
            // later tests. The frame that follows lets the deferred Destroy take effect.
            Object.Destroy(kept);
            Host.Frame();
        }

        [Fact]
        public void ThePourWaitsForTheSortingJunkOnlyAnswersAndTheBinTakesNoFruit()
        {
            // Seeding the random generator keeps the pour and its layout the same from run to run.
            UnityEngine.Random.InitState(3);
            Jam jam = BuildJam();
            Vector3 dishAt = jam.Dish.transform.position;
            Tap(jam.basket);
            Host.Step(3f);
            // The record is cleared after the first pour, so the checks below see only what the
            // second basket tap and the bin tap cause.
            Host.ClearRecord();
            Tap(jam.basket);      // the dish is not sorted yet
            Tap(jam.Bin);         // fruit is still on the dish
            Host.Step(2.5f);
            Assert.False(Host.Saw("play: Fruit_fall"));
            Assert.Equal(10, OnDish(jam, "fruit").Length + OnDish(jam, "other").Length);
            // The dish must not have moved, and no item may have left it.
            Assert.Equal(dishAt, jam.Dish.transform.position);
            int junk = OnDish(jam, "other").Length;
            Assert.True(TapOne(jam, "other"));
            // Any clip from hp-133 to hp-136 counts: the check takes the last character of a
            // recorded line that starts with "play: hp-13" and requires it to be 3, 4, 5 or 6.
            Assert.Contains(Host.Record, l => l.StartsWith("play: hp-13") && "3456".Contains(l[l.Length - 1]));
            Assert.Equal(junk, OnDish(jam, "other").Length);
            // Switches to a throwaway scene, so this test's objects do not remain in the scene the
            // next test starts from.
            Game.SwitchTo("elsewhere", () => Game.Camera());
        }

        // ---------- J16 stove ----------
        static JamStove stove;
        /// <summary>
        /// These fields are filled by StoveScene each time the scene loads. The J16 test taps them
        /// and sends them clip events.
        /// </summary>
        static GameObject bank, sugarSpoon, jug, glass;

        // The scene, with the jar the Jam scene kept (three fruit in it). No gravity here: the colander's and
        // the bowl's colliders reach up to where the tipped jar and the tipped colander carry the fruit.
        static void StoveScene()
        {
            // The scene needs a camera before the world positions it taps can be mapped to the
            // screen.
            Game.Camera();
            // Jug and glass get an Animator, a collider to be tapped, and an EventSoundController.
            // The test then plays out their clips by sending the event names with SendMessage.
            GameObject Animated(string name, float x, float y) { return Obj(name, x, y, null, typeof(Animator), typeof(BoxCollider2D), typeof(EventSoundController)); }
            GameObject water = Obj("water", 3f, 2f, null, typeof(AudioSource), typeof(ParticleSystem));
            water.SetActive(false);
            GameObject colander = Obj("дуршлаг", 2.426f, -0.258f, null, typeof(BoxCollider2D));
            colander.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 0.9f);
            GameObject bowl = Obj("кастрюля", -3.6f, 1.5f, null, typeof(BoxCollider2D));
            bowl.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2.6f);
            // The bubble prefab keeps its "Particle System" child inactive. The J16 test expects a
            // tap to turn that child on and the bubble to be gone soon after.
            GameObject bubble = Host.NewPrefab("bubble", go => { go.tag = "bubble"; go.AddComponent<BoxCollider2D>(); Obj("Particle System", 0, 0, go.transform).SetActive(false); });
            sugarSpoon = Obj("sugarSpoon", -1f, 3f, null, typeof(Animator), typeof(EventSoundController));
            jug = Animated("jug", -4.5f, 3.5f);
            glass = Animated("glass", -6f, 3.5f);
            glass.AddComponent<AudioSource>();
            bank = Obj("банка", -6f, -3f, null, typeof(BoxCollider2D));
            bank.tag = "bank";
            // Three fruit sit under the jar at local x -0.15, 0 and 0.15 and y 0.6. The J16 test
            // counts three of them in the colander and then three in the bowl.
            for (int i = -1; i <= 1; i++)
                Obj("apple", 0.15f * i, 0.6f, bank.transform, typeof(SpriteRenderer), typeof(AudioSource), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(JamStoveCollision)).tag = "fruit";
            foreach (CircleCollider2D c in bank.GetComponentsInChildren<CircleCollider2D>()) c.radius = 0.25f;
            // The stove's own object carries an AudioSource next to the JamStove component.
            stove = new GameObject("JamStove", typeof(AudioSource)).AddComponent<JamStove>();
            stove.Water = water;
            stove.Valve = Obj("valve", 3.5f, 3f, null, typeof(BoxCollider2D));
            stove.Colander = colander;
            stove.ColanderUp = Obj("up", 0, 0.3f, colander.transform);
            stove.ColanderUp.SetActive(false);
            stove.ColanderHelp = Obj("help", 0, -0.2f, colander.transform, typeof(PolygonCollider2D));
            stove.Sugar = Obj("sugar", -1f, 3.5f, null, typeof(BoxCollider2D));
            stove.Glass = glass;
            stove.Jug = jug;
            stove.WaterSizeBowl = Obj("water in bowl", 0, 0, bowl.transform, typeof(SpriteRenderer), typeof(Animator));
            stove.BubllesGameObject = bubble;
            stove.Spoon = Obj("spoon", 0, 1f, bowl.transform, typeof(Animator), typeof(PointEffector2D));
            stove.Fire = Obj("fire", -0.883f, -0.5f);
            stove.Fire.SetActive(false);
            stove.Bowl = bowl;
            stove.TimerHour = Obj("clock", 5f, 3f);
            stove.Hour = Obj("hour", 0, 0, stove.TimerHour.transform);
            stove.Minutes = Obj("minutes", 0, 0, stove.TimerHour.transform);
            stove.Secund = Obj("seconds", 0, 0, stove.TimerHour.transform);
            stove.BubblePop = Obj("bubble pop", 0, 0);
            stove.BubblePop.SetActive(false);
            stove.SugarSpoon = sugarSpoon.GetComponent<Animator>();
        }

        /// <summary>
        /// Walks the whole stove sequence step by step. Each tap or clip event must move
        /// JamStove.Action to the next state and play its clip. The test ends by reloading the
        /// scene to show that a second play starts again from the jar.
        /// </summary>
        [Fact]
        public void J16_JarValveColanderSugarWaterBowlStirringAndTimerRunInOrder()
        {
            Host.ClearRecord();
            // Jars scene registered with only a camera, so the timer's end has a scene to switch
            // to.
            Host.RegisterScene(Scenes.JamInBank, () => Game.Camera());
            Game.SwitchTo(Scenes.JamStove, StoveScene);
            // The jar is built at (-6, -3, 0), but once the scene is up it is expected at (0.665,
            // -0.085, -1).
            Assert.Equal(new Vector3(0.665f, -0.085f, -1), bank.transform.position);
            Tap(bank);                                          // the jar tips its fruit into the colander and goes back
            Wait(() => JamStove.Action == JamStove.Actions.Valve);
            Assert.True(Host.Saw("play: hp-144"));
            // Moved fruit count only when they have been retagged "fruitDurshlag" and sit under
            // the colander.
            Assert.Equal(3, stove.Colander.GetComponentsInChildren<Transform>().Count(t => t.tag == "fruitDurshlag"));

            Tap(stove.Valve);
            Wait(() => JamStove.Action == JamStove.Actions.Colander);
            Assert.True(stove.Water.activeSelf && Host.Saw("play: hp-145"));
            Host.Step(1f);
            Host.TapWorld(new Vector3(0, -3));                  // any tap shakes the colander
            Host.Step(0.3f);
            // The colander was built at y -0.258, so 0.3 seconds after the first shake its pivot
            // must be 0.526 higher, at 0.268, checked to three decimals.
            Assert.Equal(0.268f, stove.Colander.transform.position.y, 3);
            Host.TapWorld(new Vector3(0, -3));
            // The second shake has to bring the valve-end step within 11 simulated seconds.
            Wait(() => JamStove.Action == JamStove.Actions.ValveEnd, 11f);
            Assert.True(Host.Saw("play: hp-146"));
            Host.Step(1f);
            Tap(stove.Valve);
            Wait(() => JamStove.Action == JamStove.Actions.ColanderInBowl);
            Assert.True(Host.Saw("play: hp-147"));

            // The tap is half a unit left of and 0.3 below the colander's pivot, not on the pivot
            // itself.
            Host.TapWorld(stove.Colander.transform.position + new Vector3(-0.5f, -0.3f));   // it tips the fruit into the bowl
            Wait(() => JamStove.Action == JamStove.Actions.Sugar);
            Assert.Equal(3, JamStove.FruitList.Count);
            Assert.All(JamStove.FruitList, f => Assert.Same(stove.Bowl.transform, f.transform.parent));
            Assert.True(Host.Saw("play: hp-148"));

            Tap(stove.Sugar);
            Assert.True(Host.Saw("anim: sugarSpoon sugarinBowl"));
            // The first event alone must not end the sugar step. Only after the second one must
            // Action read WaterInBowl.
            sugarSpoon.SendMessage("SugarInBowl");              // the clip's event: one spoon, then another
            Assert.True(Host.Saw("play: hp-149"));
            sugarSpoon.SendMessage("SugarInBowl");
            Assert.Equal(JamStove.Actions.WaterInBowl, JamStove.Action);
            // Two rounds of jug then glass, each played out with its clip events. The jug's clip
            // name changes on the second round, and after the second glass Action must reach Fire.
            for (int pour = 0; pour < 2; pour++)
            {
                Tap(jug);
                Assert.True(Host.Saw(pour == 0 ? "anim: jug waterinGlass" : "anim: jug waterinGlass2"));
                jug.SendMessage("WaterGlass");
                jug.SendMessage("WaterInJag");
                Assert.Equal(JamStove.Actions.Water, JamStove.Action);
                Tap(glass);
                Assert.True(Host.Saw("anim: glass waterbowl"));
                glass.SendMessage("WaterInBowl");
                glass.SendMessage("WaterBowlSize");
            }
            Assert.Equal(JamStove.Actions.Fire, JamStove.Action);
            Assert.True(stove.Fire.activeSelf && Host.Saw("play: hp-153"));

            Tap(stove.Bowl);
            Assert.Equal(JamStove.Actions.Drag, JamStove.Action);
            Host.Step(2f);
            Host.ClearRecord();
            // With every other collider elsewhere, the swipe starts at (3, -3). For frame i, x is
            // 3 + (i mod 10) times 0.1 and y rises 0.01 per frame, so frame 60 is at (3.0, -2.4).
            // The frame after release is the one the spoon clip and the bubble pop are checked in.
            Host.MouseDown(Host.WorldToScreen(new Vector3(3, -3)));     // stirring: a swipe that starts off every object
            for (int i = 1; i <= 60; i++) { Host.MouseMove(Host.WorldToScreen(new Vector3(3 + (i % 10) * 0.1f, -3 + i * 0.01f))); Host.Frame(); }
            Host.MouseUp();
            Host.Frame();
            Assert.True(Host.Saw("anim: spoon dragspoon") && stove.BubblePop.activeSelf);
            GameObject bubbleUp = GameObject.FindGameObjectsWithTag("bubble").First();
            Tap(bubbleUp);
            Assert.True(bubbleUp.transform.Find("Particle System").gameObject.activeSelf);
            Host.Step(1.5f);
            // Unity's overloaded equality makes a destroyed object compare equal to null, which is
            // how this check and the FruitList check below detect destruction.
            Assert.True(bubbleUp == null);

            Wait(() => JamStove.Action == JamStove.Actions.Timer, 12f);
            Assert.All(JamStove.FruitList, f => Assert.True(f == null));
            Wait(() => Scene(Scenes.JamInBank), 20f);
            Assert.True(Host.Saw("play: Clock") && Host.Saw("play: hp-155"));

            Game.SwitchTo(Scenes.JamStove, StoveScene);         // played again: the jar is the first step once more
            // After a reload the sugar and water counters must be back at zero; otherwise the
            // second play would start partway through.
            Assert.Equal(0, JamStove.countSugar + JamStove.countWater);
            Tap(bank);
            Wait(() => JamStove.Action == JamStove.Actions.Valve);
        }

        // ---------- J17 jars ----------
        static JamInBank inBank;
        /// <summary>
        /// These fields are filled by JarsScene. jars and caps keep the same order, so jars[i] and
        /// caps[i] share an x position.
        /// </summary>
        static GameObject spoon;
        static GameObject[] jars, caps;

        // Four jars in a row, a cap above each (all caps are named alike), the spoon with its sprites, and
        // the jar the stove scene kept.
        static void JarsScene()
        {
            // The carried "bank" object is the only object tagged "bank" that the builder creates,
            // and the jars are not tagged. ToJars then requires that nothing tagged "bank" is left
            // once the scene is up.
            Game.Camera();
            GameObject carried = new GameObject("банка") { tag = "bank" };
            Object.DontDestroyOnLoad(carried);
            jars = new GameObject[4];
            caps = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // The jars are 3 units apart at x -4.5, -1.5, 1.5 and 4.5. They are named "банка"
                // and then "банка (1)" to "банка (3)", and Fill uses these names to check each
                // jar's own clip.
                jars[i] = Obj(i == 0 ? "банка" : "банка (" + i + ")", -4.5f + 3 * i, -2f, null, typeof(BoxCollider2D), typeof(Animator));
                caps[i] = Obj("крышка", -4.5f + 3 * i, 2f, null, typeof(BoxCollider2D), typeof(Animator));
            }
            spoon = Obj("spoon", 0, 3.5f, null, typeof(Animator), typeof(EventSoundController));
            // These two sprite children are the renderers whose sortingOrder the J17 test checks
            // after filling.
            Obj("water (2)", 0, 0, spoon.transform, typeof(SpriteRenderer));
            Obj("handle", 0, 0, spoon.transform, typeof(SpriteRenderer));
            inBank = new GameObject("JamInBank").AddComponent<JamInBank>();
            inBank.spoonAnimator = spoon.GetComponent<Animator>();
            inBank.Bank.AddRange(jars);
        }

        static void ToJars()
        {
            Host.ClearRecord();
            // Eating is registered with only a camera, because capping the fourth jar switches
            // there.
            Host.RegisterScene(Scenes.Eating, () => Game.Camera());
            Game.SwitchTo(Scenes.JamInBank, JarsScene);
            Assert.Null(GameObject.FindWithTag("bank"));
        }

        static void Fill(int jar, string clip)
        {
            // After the tap, the spoon must play the jar's own clip. The two spoon events then
            // stand in for the clip: the first must start the jar's jamSize clip, and the second
            // ends the fill.
            Tap(jars[jar]);
            Assert.True(Host.Saw("anim: spoon " + clip));
            spoon.SendMessage("JamInBankSize");                 // the spoon clip's events
            Assert.True(Host.Saw("anim: " + jars[jar].name + " jamSize"));
            spoon.SendMessage("JamInBankSizeEnd");
        }

        [Fact]
        public void J17_FourJarsFilledAndCappedLetEatingFollowWithJam()
        {
            ToJars();
            Assert.True(Host.Saw("play: hp-156"));
            for (int i = 0; i < 4; i++)
                Fill(i, i == 0 ? "spoonJam" : "spoonJam" + i);
            Assert.True(Host.Saw("play: hp-157") && Host.Saw("play: hp-158"));
            // Both spoon sprites must end at sortingOrder 0.
            Assert.Equal(new[] { 0, 0 }, spoon.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder));
            foreach (GameObject cap in caps)
            {
                Tap(cap);
                // Each cap must lose its collider as soon as it is tapped, so it cannot be tapped
                // twice.
                Assert.False(cap.GetComponent<BoxCollider2D>().enabled);
            }
            // All caps share one name, so these recorded lines show that a cap played upBank but
            // not which one.
            Assert.True(Host.Saw("anim: крышка upBank") && Host.Saw("play: hp-149"));
            Wait(() => Scene(Scenes.Eating));
            Assert.True(EatingController.jam && Host.Saw("play: hp-162"));
            EatingController.jam = false;
        }

        [Fact]
        public void JarTapsWaitForTheSpoonAndCapsForFourFullJars()
        {
            ToJars();
            // Checks the guards: a jar tap while the spoon is busy is ignored, caps do nothing
            // until all four jars are full, and a full jar is not filled again.
            Tap(jars[1]);
            Tap(jars[2]);                                       // the spoon is still filling jar 1
            Assert.False(Host.Saw("anim: spoon spoonJam2"));
            spoon.SendMessage("JamInBankSize");
            spoon.SendMessage("JamInBankSizeEnd");
            Tap(caps[0]);                                       // three jars are still empty
            Assert.False(Host.Saw("anim: крышка upBank"));
            Assert.True(caps[0].GetComponent<BoxCollider2D>().enabled);
            Tap(jars[1]);                                       // a full jar is not filled again
            // Exactly one spoonJam1 in the record shows the second tap on jar 1 started no new
            // fill.
            Assert.Single(Host.Record, l => l == "anim: spoon spoonJam1");
            Tap(jars[2]);
            Assert.True(Host.Saw("anim: spoon spoonJam2"));
            // Switches to a throwaway scene, so the jars do not remain for the next test.
            Game.SwitchTo("elsewhere", () => Game.Camera());
        }
    }
}
