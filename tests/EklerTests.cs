// J22 eclair (Ekler with its Action() half, lookat, ColliderEnterPan, knife slicing), J23 eclair glaze and decoration (EklerDecoration, DragIngridientInEkler).
using System.Linq;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace Tests
{
    public class EklerTests
    {
        static GameObject Obj(string name, float x, float y, Transform parent = null, string tag = "Untagged")
        {
            // The tag is set when the object is made; callers pass tags the game searches for,
            // such as bootter or egs.
            var g = new GameObject(name) { tag = tag };
            // The parent is set before the position, so x and y are always world coordinates,
            // whatever the parent.
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.position = new Vector3(x, y, 0);
            return g;
        }

        // A tappable object whose clips raise their animation events through an EventSoundController.
        static Animator Animated(string name, float x, float y, bool tappable = true)
        {
            // A collider is added only for objects the player taps; EventSoundController sits
            // beside the Animator that raises the events.
            var g = Obj(name, x, y);
            if (tappable) g.AddComponent<BoxCollider2D>();
            g.AddComponent<EventSoundController>();
            return g.AddComponent<Animator>();
        }

        /// <summary>
        /// Hidden objects sit at y 20, away from every tap, and start inactive until the game shows
        /// them.
        /// </summary>
        static GameObject Hidden(string name) { var g = Obj(name, 0, 20); g.SetActive(false); return g; }

        // The animation event a clip raises on its object.
        static void Event(Component animated, string method) { animated.SendMessage(method); Host.Frame(); }

        /// <summary>
        /// The default limit is 30 s.
        /// </summary>
        static void WaitFor(System.Func<bool> condition, float seconds = 30f) { Assert.True(Host.StepUntil(condition, seconds)); }

        static void ToScene(string scene) { WaitFor(() => SceneLoaderBase.GetCurrentSceneName() == scene && !SceneLoaderBase.IsLoadingLevel()); }

        /// <summary>
        /// Drags between two world points; the knife cuts follow such drags.
        /// </summary>
        static void Cut(Vector3 from, Vector3 to) { Host.DragWorld(from, to); }

        // Stirring: the pointer goes to and fro away from everything until the condition holds.
        static void Stir(System.Func<bool> until)
        {
            // (40,40) and (70,70) are screen points away from every object, so only the stirring
            // reacts; the loop stops after 600 frames or as soon as the condition holds.
            Host.MouseDown(new Vector2(40, 40));
            for (int i = 0; i < 600 && !until(); i++)
            {
                Host.MouseMove(i % 2 == 0 ? new Vector2(70, 70) : new Vector2(40, 40));
                Host.Frame();
            }
            Host.MouseUp();
            Host.Frame();
            Assert.True(until());
        }

        // ---------- J22: Ekler ----------
        static Ekler BuildKitchen()
        {
            // Taps use world points, so each position here is what a tap below must hit: jug
            // (-8,2), glass (-6,2), board (0,3), salt (3,3), switch (3,-3), flour (6,3), syringe
            // (-8,-3), tray (-6,-3).
            Game.Camera();
            var e = Obj("Ekler", 0, 20).AddComponent<Ekler>();
            e.JugAnimator = Animated("кувшин", -8, 2);
            e.WaterAnimator = Animated("water", -6, 2);
            var board = Animated("доска", 0, 3, false);
            e.ButterAnimator = board;
            // The butter is a child of the board and covers 3 by 1 around (0,3), which the three
            // cuts below cross.
            var butter = Obj("масло", 0, 3, board.transform, "bootter");
            butter.AddComponent<SpriteRenderer>();
            butter.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
            butter.AddComponent<Rigidbody2D>();
            var stove = Obj("плита", 0, -3);
            var pan = Obj("кастрюля", 0, -3, stove.transform);
            // The pan's trigger is 2 by 1.5 around (0,-3), where the butter pieces are dropped
            // later.
            var panCollider = pan.AddComponent<BoxCollider2D>();
            panCollider.size = new Vector2(2, 1.5f);
            panCollider.isTrigger = true;
            e.WaterPan = Obj("вода", 0, -3, pan.transform);
            e.WaterPan.AddComponent<SpriteRenderer>();
            e.SaltAnimator = Animated("солонка", 3, 3);
            e.SwitchGameObject = Obj("выключатель", 3, -3);
            e.SwitchGameObject.AddComponent<BoxCollider2D>();
            e.SwitchGameObject.AddComponent<SpriteRenderer>();
            e.FireGameObject = Hidden("огонь");
            e.BubbleGameObject = Hidden("пузыри");
            e.Smoke = Hidden("пар");
            // Each spawned bubble carries the bubble tag and an inactive Particle System child,
            // which a tap on the bubble turns on.
            e.BubllesGameObject = Host.NewPrefab("пузырь", g =>
            {
                g.tag = "bubble";
                g.AddComponent<CircleCollider2D>().radius = 0.2f;
                Obj("Particle System", 0, 0, g.transform).SetActive(false);
            });
            e.FlourAnimator = Animated("muka", 6, 3);
            e.SpoonGameObject = Animated("ложка", 0, 8, false).gameObject;
            e.ProteinMixAnimator = Animated("белок", 0, 8, false);
            // The five proteins start with their sprites off; the eggs stand in a row at x 4, 5.2,
            // 6.4, 7.6 and 8.8, y 1.
            for (int i = 0; i < 5; i++)
            {
                var protein = Obj("белок" + i, 0, 8);
                protein.AddComponent<SpriteRenderer>().enabled = false;
                e.ProteinList.Add(protein);
                var egg = Animated("яйцо" + i, 4 + 1.2f * i, 1, false);
                egg.tag = "egs";
                egg.gameObject.AddComponent<CircleCollider2D>().radius = 0.4f;
                Obj("egs1", 0, 0, egg.transform).AddComponent<SpriteRenderer>();
                Obj("egs2", 0, 0, egg.transform).AddComponent<SpriteRenderer>();
            }
            e.SyringeAnimator = Animated("шприц", -8, -3);
            e.OvenTrayAnimator = Animated("протвень", -6, -3);
            e.OvenDoorAnimator = Animated("духовка", -6, -5, false);
            // These names are the Animator names that appear in the records, such as "DoughEler
            // (2)".
            foreach (string dough in new[] { "DoughEler", "DoughEler (1)", "DoughEler (2)" })
                e.DoughEkler.Add(Animated(dough, -6, -3, false).gameObject);
            // Three hidden eclairs are shown when the oven timer runs out.
            for (int i = 0; i < 3; i++) e.OvenEkler.Add(Hidden("эклер"));
            e.TimerInOven = Obj("таймер", 0, 6);
            // Plus at (2,6), Minus at (-2,6) and Enter at (0,7) are the timer's tap targets.
            e.Plus = Obj("plus", 2, 6, e.TimerInOven.transform);
            e.Minus = Obj("minus", -2, 6, e.TimerInOven.transform);
            e.Enter = Obj("start", 0, 7, e.TimerInOven.transform);
            foreach (GameObject button in new[] { e.Plus, e.Minus, e.Enter }) button.AddComponent<BoxCollider2D>();
            e.Enter.AddComponent<SpriteRenderer>();
            e.Minutes = Obj("минуты", 0, 6, e.TimerInOven.transform).AddComponent<TextMesh>();
            e.Secund = Obj("секунды", 0, 6, e.TimerInOven.transform).AddComponent<TextMesh>();
            e.Dot = Obj("точка", 0, 6, e.TimerInOven.transform).AddComponent<TextMesh>();
            e.Pena = Hidden("пена");
            e.Pena1 = Hidden("пена1");
            e.Pena2 = Hidden("пена2");
            e.Knife = Obj("нож", 5, 5).AddComponent<SpriteRenderer>();
            // lookat makes the knife follow the pointer while knife mode is on.
            e.Knife.gameObject.AddComponent<lookat>();
            var line = Hidden("линия");
            line.AddComponent<LineRenderer>();
            e.LinePart = line.AddComponent<LineParticle>();
            return e;
        }

        [Fact]
        public void J22_WaterButterCutIntoThePanSaltFireFlourStirEggsPipingOvenTimerCreamThenTheGlazeScene()
        {
            Game.SwitchTo(Scenes.Ekler, () => BuildKitchen());
            Ekler e = Ekler.Instance;
            // After 3 s the opening camera move has settled at size 1.7.
            Host.Step(3f);
            Assert.Equal(1.7f, Camera.main.orthographicSize, 2);
            Host.ClearRecord();

            // Water: jug, then the measuring glass into the pan.
            Host.TapWorld(new Vector3(-6, 2));
            // Tapping the glass before the jug only plays the hint line hp-79.
            Assert.True(Host.Saw("play: hp-79"));
            Host.TapWorld(new Vector3(-8, 2));
            Assert.True(Host.Saw("anim: кувшин water"));
            Event(e.JugAnimator, "WaterEnd");
            Event(e.JugAnimator, "Glass");
            Host.TapWorld(new Vector3(-6, 2));
            Assert.True(Host.Saw("anim: water waterEkler"));
            Event(e.WaterAnimator, "PanStart");
            Event(e.WaterAnimator, "GlassEnd");
            Assert.True(Host.Saw("play: hp-80"));

            // Butter: the knife follows the pointer, three cuts make six pieces, three of them fall into the pan.
            Host.TapWorld(new Vector3(0, 3));
            Assert.True(Host.Saw("anim: доска botter"));
            Host.Step(2.5f);
            // While the knife follows the pointer, it moves onto the pointer's world point (2,5)
            // within 0.01.
            Host.MouseMove(Host.WorldToScreen(new Vector3(2, 5)));
            Host.Frame();
            Assert.True(Vector2.Distance(new Vector2(2, 5), e.Knife.transform.position) < 0.01f);
            // Two vertical cuts at x -0.5 and 0.5 leave three bootter pieces, and knife mode stays
            // on.
            Cut(new Vector3(-0.5f, 1.5f), new Vector3(-0.5f, 4.5f));
            Cut(new Vector3(0.5f, 1.5f), new Vector3(0.5f, 4.5f));
            Assert.Equal(3, GameObject.FindGameObjectsWithTag("bootter").Length);
            Assert.True(lookat.IsKnife);
            // The horizontal cut across y 3 turns the three into six butterCol pieces, all moved
            // under the stove, and ends knife mode.
            Cut(new Vector3(-2, 3), new Vector3(2, 3));
            Assert.True(Host.Saw("play: knife") && Host.Saw("anim: доска butterRotate"));
            Assert.False(lookat.IsKnife);
            GameObject[] pieces = GameObject.FindGameObjectsWithTag("butterCol");
            Assert.Equal(6, pieces.Length);
            Assert.All(pieces, p => Assert.Equal("плита", p.transform.parent.name));
            // Only the third piece put into the pan starts butterInPosition, so it must not have
            // played before each drop.
            for (int i = 0; i < 3; i++)
            {
                Assert.False(Host.Saw("anim: доска butterInPosition"));
                pieces[i].transform.position = new Vector3(0, -3);
                Host.Frame();
            }
            Host.Frame();
            Assert.True(Host.Saw("anim: доска butterInPosition"));
            Event(e.ButterAnimator, "SlicerEnd");
            Assert.True(Host.Saw("play: hp-68"));
            Host.Step(2.5f);

            // Salt, then the switch pulses until the stove is lit; the water boils and bubbles rise.
            Host.TapWorld(new Vector3(3, 3));
            Assert.True(Host.Saw("anim: солонка salt"));
            Event(e.SaltAnimator, "SaltEnd");
            Host.Step(0.2f);
            // After the salt the switch blinks, so its colour is no longer white until it is
            // tapped.
            Assert.True(e.SwitchGameObject.GetComponent<SpriteRenderer>().color != Color.white);
            Host.TapWorld(new Vector3(3, -3));
            Assert.True(Host.Saw("play: gas stove") && e.FireGameObject.activeSelf);
            // Bubbles appear only after the stove is lit; the wait allows up to 30 s.
            WaitFor(() => GameObject.FindWithTag("bubble") != null);
            GameObject bubble = GameObject.FindWithTag("bubble");
            Host.TapWorld(bubble.transform.position);
            Assert.True(bubble.transform.Find("Particle System").gameObject.activeSelf);

            // Flour, then ten seconds of stirring; the switch pulses again and the stove goes off.
            Host.TapWorld(new Vector3(6, 3));
            Assert.True(Host.Saw("anim: muka flour"));
            // Flour comes in two pours, four and then three Flour events, each closed by FlourEnd;
            // hp-84 then calls for stirring, and hp-85 marks its end.
            for (int i = 0; i < 4; i++) Event(e.FlourAnimator, "Flour");
            Event(e.FlourAnimator, "FlourEnd");
            for (int i = 0; i < 3; i++) Event(e.FlourAnimator, "Flour");
            Event(e.FlourAnimator, "FlourEnd");
            Assert.True(Host.Saw("play: hp-84"));
            Stir(() => Host.Saw("play: hp-85"));
            Assert.True(Host.Saw("anim: ложка sppon"));
            Host.Step(1f);
            // The second tap on the switch turns the stove off.
            Host.TapWorld(new Vector3(3, -3));
            Assert.True(Host.Saw("play: gasoff"));
            Assert.False(e.FireGameObject.activeSelf);

            // Five eggs, one at a time, then the mix is stirred.
            for (int i = 0; i < 5; i++)
            {
                // Each egg plays the clip with its own name; after all five, every protein sprite
                // is shown.
                Animator egg = GameObject.Find("яйцо" + i).GetComponent<Animator>();
                Host.TapWorld(egg.transform.position);
                Assert.True(Host.Saw("anim: яйцо" + i + " яйцо" + i));
                Event(egg, "Egs");
                Event(egg, "EndEgs");
            }
            Assert.True(e.ProteinList.All(p => p.GetComponent<SpriteRenderer>().enabled));
            Stir(() => Host.Saw("anim: белок protein_mix"));
            Event(e.ProteinMixAnimator, "EndMixProtein");

            // Piping the eclairs, the tray into the oven, the timer (only 25 minutes starts it), the baked eclairs out.
            Host.TapWorld(new Vector3(-8, -3));
            Assert.True(Host.Saw("anim: шприц syringe"));
            // Each piping event fills the next dough piece; the third goes to "DoughEler (2)".
            foreach (string piped in new[] { "DoughEkler1", "DoughEkler2", "DoughEkler3" }) Event(e.SyringeAnimator, piped);
            Assert.True(Host.Saw("anim: DoughEler (2) DoughEkler2"));
            Event(e.SyringeAnimator, "EndSuringe");
            Assert.True(Host.Saw("anim: духовка openoven"));
            Host.TapWorld(new Vector3(-6, -3));
            Assert.True(Host.Saw("anim: протвень OvenTray"));
            Event(e.OvenTrayAnimator, "OvenTrayEnd");
            Assert.True(Host.Saw("anim: духовка closeoven"));
            // After four Plus taps, Enter still does not start the timer; a fifth Plus shows 25
            // minutes, and only then does Enter start it with hp-49.
            for (int i = 0; i < 4; i++) Host.TapWorld(new Vector3(2, 6));
            Host.TapWorld(new Vector3(0, 7));
            Assert.False(Host.Saw("play: timer"));
            Host.TapWorld(new Vector3(2, 6));
            Assert.Equal("25", e.Minutes.text);
            Host.TapWorld(new Vector3(0, 7));
            Assert.True(Host.Saw("play: timer") && Host.Saw("play: hp-49"));
            // When the timer runs out it shows 00, the baked eclairs appear and the dough pieces
            // are hidden.
            WaitFor(() => e.OvenEkler.All(k => k.activeSelf));
            Assert.Equal("00", e.Minutes.text);
            Assert.True(e.DoughEkler.All(d => !d.activeSelf));
            Host.TapWorld(new Vector3(-6, -3));
            Assert.True(Host.Saw("anim: протвень OvenTabble"));
            Event(e.OvenTrayAnimator, "CloseDoor");

            // The cream on each eclair, then the glaze scene.
            Host.TapWorld(new Vector3(-8, -3));
            Assert.True(Host.Saw("anim: шприц cream"));
            Event(e.SyringeAnimator, "Pena");
            Assert.True(Host.Saw("play: hp-94") && e.Pena.activeSelf);
            Event(e.SyringeAnimator, "Pena1");
            Assert.True(e.Pena1.activeSelf && !e.Pena2.activeSelf);
            // The decoration scene is registered before Pena2, because that event starts the load.
            Host.RegisterScene(Scenes.EklerDecoration, () => Game.Camera());
            Event(e.SyringeAnimator, "Pena2");
            Assert.True(e.Pena2.activeSelf);
            ToScene(Scenes.EklerDecoration);
            Game.Settle();
        }

        [Fact]
        public void AButterPieceCountsOnceInThePanAndNothingElseCounts()
        {
            Game.Boot();
            // EnterCollider is a static count, so it is set to 0 before this test.
            Ekler.EnterCollider = 0;
            var pan = Obj("кастрюля", 50, 50);
            pan.AddComponent<BoxCollider2D>().isTrigger = true;
            var board = Obj("доска", 50, 53);
            board.AddComponent<BoxCollider2D>().isTrigger = true;
            var piece = Obj("масло", 50, 56);
            piece.AddComponent<BoxCollider2D>();
            piece.AddComponent<Rigidbody2D>();
            piece.AddComponent<ColliderEnterPan>();
            // The piece visits the board (y 53), the pan (y 50), open space (y 56) and the pan
            // again: the board never counts, and going back into the pan does not count a second
            // time.
            foreach (float y in new[] { 53f, 50f, 56f, 50f })
            {
                piece.transform.position = new Vector3(50, y);
                Host.Frame();
            }
            Assert.Equal(1, Ekler.EnterCollider);
            // The objects are destroyed and one more frame passes, so they are gone before the
            // next test.
            Object.Destroy(pan);
            Object.Destroy(board);
            Object.Destroy(piece);
            Host.Frame();
        }

        // ---------- J23: EklerDecoration, DragIngridientInEkler ----------
        [Fact]
        public void J23_ThreeGlazesBringTheToppingsThreeToppingsOnTheEclairsShowTheButtonThenEating()
        {
            EklerDecoration stage = null;
            DragIngridientInEkler toppings = null;
            Animator sugar = null, chocolate = null;
            Game.SwitchTo(Scenes.EklerDecoration, () =>
            {
                Game.Camera();
                // Three eclairs on the dish at x -2, 0 and 2, y 1, each with sugar and chocolate
                // layers that start fully clear.
                var dish = Obj("Блюдо", 0, 1);
                stage = Obj("EklerDecoration", 0, 20).AddComponent<EklerDecoration>();
                for (int i = 0; i < 3; i++)
                {
                    var ekler = Obj("эклер" + i, -2 + 2 * i, 1, dish.transform);
                    ekler.AddComponent<PolygonCollider2D>();
                    foreach (string glaze in new[] { "сахар", "шоколад" })
                        Obj(glaze, 0, 0, ekler.transform).AddComponent<SpriteRenderer>().color = Color.clear;
                    stage.Ekler.Add(ekler);
                }
                sugar = Animated("сахарница", -3, -2);
                // The pots are told apart by their sugar and shocolate tags.
                sugar.tag = "sugar";
                chocolate = Animated("шоколадница", 3, -2);
                chocolate.tag = "shocolate";
                stage.sugar = sugar;
                stage.shocolate = chocolate;
                stage.ingridient = Obj("ингредиенты", 0, -4);
                toppings = stage.ingridient.AddComponent<DragIngridientInEkler>();
                for (int i = 0; i < 3; i++)
                {
                    // The toppings sit below the eclairs at the same x values, y -4, each with a
                    // 0.5 by 0.5 collider.
                    var item = Obj("украшение" + i, -2 + 2 * i, -4, stage.ingridient.transform);
                    item.AddComponent<SpriteRenderer>();
                    item.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                }
                toppings.ListEkler.AddRange(stage.Ekler);
                toppings.Button = Obj("Button", 0, 20);
                toppings.Button.AddComponent<Image>();
                // The button calls nextscene and stays hidden until the toppings are all placed.
                toppings.Button.AddComponent<Button>().onClick.AddListener(toppings.nextscene);
                toppings.Button.SetActive(false);
                // The topping tray starts inactive and appears after the third glaze.
                stage.ingridient.SetActive(false);
            });
            // hp-95 plays when the scene starts.
            Assert.True(Host.Saw("play: hp-95"));
            Host.ClearRecord();

            // One glaze at a time: a tap while one runs does nothing.
            Host.TapWorld(new Vector3(-3, -2));
            // The clip number counts the glazes: sugar_1, shoco_2, sugar_3; a chocolate tap while
            // the sugar runs starts nothing.
            Assert.True(Host.Saw("anim: сахарница sugar_1"));
            Host.TapWorld(new Vector3(3, -2));
            Assert.False(Host.Saw("anim: шоколадница shoco_2"));
            Event(sugar, "EndGlaze");
            Host.TapWorld(new Vector3(3, -2));
            Assert.True(Host.Saw("anim: шоколадница shoco_2"));
            Event(chocolate, "EndGlaze");
            Host.TapWorld(new Vector3(-3, -2));
            Assert.True(Host.Saw("anim: сахарница sugar_3"));
            Assert.False(stage.ingridient.activeSelf);
            Event(sugar, "EndGlaze");
            Host.Frame();
            // After the third glaze and one frame, the toppings appear, both pots are hidden and
            // hp-63 plays.
            Assert.True(stage.ingridient.activeSelf && !sugar.gameObject.activeSelf && !chocolate.gameObject.activeSelf);
            Assert.True(Host.Saw("play: hp-63"));
            Host.Step(3.5f);
            // The second glaze, chocolate, went onto the second eclair, whose chocolate layer is
            // fully white 3.5 s later.
            Assert.True(stage.Ekler[1].transform.Find("шоколад").GetComponent<SpriteRenderer>().color == Color.white);

            for (int i = 0; i < 3; i++)
            {
                Assert.False(toppings.Button.activeSelf);
                // Each topping dragged up to y 1.1 lands on the eclair above it and is moved under
                // that eclair; the button stays hidden until all three are placed.
                Host.DragWorld(new Vector3(-2 + 2 * i, -4), new Vector3(-2 + 2 * i, 1.1f));
                Assert.Equal("эклер" + i, GameObject.Find("украшение" + i).transform.parent.name);
            }
            // decor plays once per topping placed, and the button appears one frame after the
            // last.
            Assert.Equal(3, Host.Record.Count(l => l == "play: decor"));
            Host.Frame();
            Assert.True(toppings.Button.activeSelf);

            // The Eating scene is registered before the click, because nextscene starts the load.
            Host.RegisterScene(Scenes.Eating, () => Game.Camera());
            Host.Click(toppings.Button);
            ToScene(Scenes.Eating);
            // The dish reaches Eating with ekler set and all three toppings still on it; the dish
            // and the flag are cleared for later tests.
            Assert.True(EatingController.ekler);
            GameObject carried = GameObject.Find("Блюдо");
            Assert.Equal(3, carried.GetComponentsInChildren<SpriteRenderer>().Count(r => r.name.StartsWith("украшение")));
            Object.Destroy(carried);
            EatingController.ekler = false;
            Game.Settle();
        }
    }
}
