// J10 pancake transfer (blinsl), J11 pancake filling, syrup and toppings (stolblin), J12 cake decoration (dragtorting), J13 egg and ketchup (stolegs).
using System.Linq;
using System.Reflection;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the pancake transfer, pancake topping, cake decoration and egg stages through
    /// simulated taps, drags and button clicks. Each scene is built in code, and the outcome is
    /// read from UI text, tags, parents, recorded clips and static flags. Builders wire each stage
    /// component to the objects and prefabs it uses, and are either passed to Game.SwitchTo or
    /// registered to answer a switch the game makes. countblin.count carries the number of cooked
    /// pancakes from the toss stage into the transfer stage. Stages that end in Eating must set
    /// their static flag and keep their DontDestroy-tagged dish through the load; LeaveEating then
    /// removes both.
    /// </summary>
    public class PancakeTests
    {
        static GameObject Obj(string name, float x, float y, string tag = "Untagged", Transform parent = null)
        {
            // The tag is set before parenting. Unlike the jam tests, the world position is set
            // after parenting, so x and y here are always world coordinates.
            var g = new GameObject(name) { tag = tag };
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.position = new Vector3(x, y, 0);
            return g;
        }

        // A UI button whose onClick the scene wires to the controller.
        static GameObject UiButton(string name, UnityAction onClick, bool active = true)
        {
            // Buttons are placed at (0, 20), away from the items the tests tap. With active false
            // the button starts hidden, and the stage is expected to show it later, as the pancake
            // arrow and the cake's knopka button are.
            var g = Obj(name, 0, 20);
            g.AddComponent<Image>();
            g.AddComponent<Button>().onClick.AddListener(onClick);
            g.SetActive(active);
            return g;
        }

        static GameObject Hidden(GameObject g) { g.SetActive(false); return g; }

        /// <summary>
        /// Counts every exact match, so a clip played three times gives 3. Host.Saw only tells
        /// whether a clip was seen at all.
        /// </summary>
        static int Plays(string clip) { return Host.Record.Count(l => l == "play: " + clip); }

        static void WaitFor(System.Func<bool> condition) { Assert.True(Host.StepUntil(condition, 30f)); }

        static void ToScene(string scene)
        {
            // Waits until the named scene is current and no load is still in progress.
            WaitFor(() => SceneLoaderBase.GetCurrentSceneName() == scene && !SceneLoaderBase.IsLoadingLevel());
        }

        // The player presses on an item, holds it a moment, then carries it and lets go.
        static void Carry(Vector3 from, Vector3 to)
        {
            // The 0.1-second hold comes before any movement. The path then goes in six equal
            // screen-space steps with one frame each, for example passing the midpoint of a and b
            // on the third step. One more frame follows the release so the drop is handled before
            // the caller checks.
            Vector2 a = Host.WorldToScreen(from), b = Host.WorldToScreen(to);
            Host.MouseDown(a);
            Host.Step(0.1f);
            for (int i = 1; i <= 6; i++) { Host.MouseMove(Vector2.Lerp(a, b, i / 6f)); Host.Frame(); }
            Host.MouseUp();
            Host.Frame();
        }

        // The dish carried into Eating and the flags are the Eating scene's to clear; an empty Eating is built here.
        static void LeaveEating(params GameObject[] carried)
        {
            // The flags are cleared as well as the objects destroyed, so a later test sees no
            // leftover pancake, cake or egg from this one.
            foreach (GameObject g in carried) Object.Destroy(g);
            EatingController.blin = EatingController.torts = EatingController.egs = false;
            Game.Settle();
        }

        // ---------- J10: blinsl ----------
        static void BuildTransfer()
        {
            // The pan's rim is a 2-by-0.2 bar 0.6 below its pivot, at world y -0.6 across x -4 to
            // -2. The table covers x -5 to 5 and y -4.5 to -3.5, and the floor covers x -10 to 10
            // and y -5.5 to -4.5. The drops at (-3, -3.6) and (-8, -5) in the tests below rely on
            // these bounds.
            Game.Camera();
            var pan = Obj("сковорода", -3, 0);
            var rim = pan.AddComponent<BoxCollider2D>();
            rim.size = new Vector2(2, 0.2f);
            rim.offset = new Vector2(0, -0.6f);
            var table = Obj("стол", 0, -4);
            table.AddComponent<BoxCollider2D>().size = new Vector2(10, 1);
            table.AddComponent<StolBlinCollider>();
            var floor = Obj("пол", 0, -5);
            floor.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
            floor.AddComponent<dropblin>();
            var stage = Obj("blinsl", 0, 9).AddComponent<blinsl>();
            stage.scovoroda = pan.AddComponent<Animator>();
            // The pancake prefab has a 2D collider and a Rigidbody2D, and its position is (-3, 0)
            // on the pan, which is where the tests start every drag.
            stage.prefabblin = Host.NewPrefab("блин", g =>
            {
                g.tag = "blin";
                g.transform.position = new Vector3(-3, 0, 0);
                g.AddComponent<BoxCollider2D>();
                g.AddComponent<Rigidbody2D>();
            });
            stage.btnnext = UiButton("next", stage.btn);
            stage.PanelLoseGameObject = Obj("lose", 0, 20);
            stage.tblin = Obj("count", 0, 20).AddComponent<Text>();
            stage.LosserText = Obj("lose text", 0, 20).AddComponent<Text>();
        }

        static blinsl ToTransfer(int pancakes)
        {
            // The count is set only after Boot, so the reset the existing comment mentions cannot
            // overwrite it.
            Game.Boot();                                 // the menu's Start resets the count
            countblin.count = pancakes;
            Game.SwitchTo(Scenes.blinsl, BuildTransfer);
            return GameObject.Find("blinsl").GetComponent<blinsl>();
        }

        [Fact]
        public void J10_EachPancakeDraggedFromPanToPlateCountsDownThenNextLeadsToStolblin()
        {
            // Two pancakes: each drag from the pan to the plate side lowers the counter by one.
            // While pancakes remain, the next button stays hidden until a new pancake shows up.
            // After the last one, both plated pancakes are tagged "blinintarelka" right of x 2.9,
            // the button shows, and clicking it loads stolblin.
            blinsl stage = ToTransfer(2);
            Host.Frame();
            Assert.Equal("2", stage.tblin.text);

            Host.DragWorld(new Vector3(-3, 0), new Vector3(3, 0));
            Host.Frame();
            Assert.Equal("1", stage.tblin.text);
            // Right after the drop, nothing is tagged "blin" any more; the test then waits for the
            // next pancake to appear.
            Assert.Null(GameObject.FindWithTag("blin"));
            Assert.False(stage.btnnext.activeSelf);
            WaitFor(() => GameObject.FindWithTag("blin") != null);

            Host.DragWorld(new Vector3(-3, 0), new Vector3(3, 0.2f));
            // After the second drop the test waits 1.2 seconds before checking the count and the
            // button.
            Host.Step(1.2f);
            Assert.Equal("0", stage.tblin.text);
            Assert.Null(GameObject.FindWithTag("blin"));
            Assert.All(GameObject.FindGameObjectsWithTag("blinintarelka"), p => Assert.True(p.transform.position.x > 2.9f));
            Assert.Equal(2, GameObject.FindGameObjectsWithTag("blinintarelka").Length);
            Assert.True(stage.btnnext.activeSelf);
            Assert.False(stage.PanelLoseGameObject.activeSelf);

            Host.RegisterScene(Scenes.stolblin, () => Game.Camera());
            Host.Click(stage.btnnext);
            ToScene(Scenes.stolblin);
        }

        [Fact]
        public void J10_APancakeThatTouchesTheTableLosesAndTheButtonReloadsTheStage()
        {
            // English is set before the scene loads, and the loss text is then compared with its
            // English wording.
            Host.SetSystemLanguage(SystemLanguage.English);
            blinsl stage = ToTransfer(3);
            // (-3, -3.6) is inside the table's collider but above the floor's. The drop must clear
            // StolBlinCollider.active, show the lose panel, and leave the counter at 3.
            Host.DragWorld(new Vector3(-3, 0), new Vector3(-3, -3.6f));
            Assert.False(StolBlinCollider.active);
            Assert.True(stage.PanelLoseGameObject.activeSelf);
            Assert.Equal("Oops! Try again", stage.LosserText.text);
            Assert.Equal("3", stage.tblin.text);

            Host.Click(stage.btnnext);
            // The wait is for a new blinsl instance, different from the old one, rather than for
            // the scene name. That name is already current, so it alone would not show that the
            // stage was reloaded.
            WaitFor(() => GameObject.Find("blinsl") != null && GameObject.Find("blinsl").GetComponent<blinsl>() != stage && !SceneLoaderBase.IsLoadingLevel());
            Assert.Equal(Scenes.blinsl, SceneLoaderBase.GetCurrentSceneName());
            // After the reload the flag is set again.
            Assert.True(StolBlinCollider.active);
            Assert.False(GameObject.Find("blinsl").GetComponent<blinsl>().PanelLoseGameObject.activeSelf);
        }

        [Fact]
        public void J10_FromTheMenuTwoGoodTossesAndALowOneCookTwoPancakesAndTheFloorLosesInTheTransfer()
        {
            // Starts from the menu. The registered level1 builder creates the toss stage with a
            // slider capped at 100 and a 3D collider on the pan. Three tosses follow: two end with
            // the norm flag and one with the nedobros flag, and countblin.count must come out as
            // 2. The game then moves on to the transfer.
            podbros stage = null;
            Host.RegisterScene(Scenes.level1, () =>
            {
                Game.Camera();
                Obj("сковорода", 0, -1).AddComponent<BoxCollider>();
                var slider = Obj("Slider", 0, 3).AddComponent<Slider>();
                slider.maxValue = 100;
                var swing = Obj("blinup", 0, 9).AddComponent<blinup>();
                swing.slider = slider;
                swing.auds = swing.gameObject.AddComponent<AudioSource>();
                stage = Obj("podbros", 0, 9).AddComponent<podbros>();
                stage.slider = slider.gameObject;
                stage.btnnext = UiButton("next", stage.btn);
            });
            MenuTests.ToMenu();
            Host.TapWorld(GameObject.FindWithTag("blin").transform.position);
            ToScene(Scenes.level1);
            Assert.False(stage.slider.activeSelf);

            // Each round taps the pan once to show the slider, waits until the given flag is set,
            // then taps again. For example, the third round waits on nedobros, and that toss is
            // not counted.
            foreach (System.Func<bool> zone in new System.Func<bool>[] { () => blinup.norm, () => blinup.norm, () => blinup.nedobros })
            {
                Host.TapWorld(new Vector3(0, -1));
                Assert.True(stage.slider.activeSelf);
                WaitFor(zone);
                Host.TapWorld(new Vector3(0, -1));
            }
            Assert.Equal(2, countblin.count);

            Host.RegisterScene(Scenes.blinsl, BuildTransfer);
            Host.Click(stage.btnnext);
            ToScene(Scenes.blinsl);
            Host.Frame();
            blinsl transfer = GameObject.Find("blinsl").GetComponent<blinsl>();
            Assert.Equal("2", transfer.tblin.text);
            // (-8, -5) is left of the table's collider (x from -5 to 5) but inside the floor's.
            // The loss shown here must leave StolBlinCollider.active set.
            Host.DragWorld(new Vector3(-3, 0), new Vector3(-8, -5));
            Assert.True(StolBlinCollider.active);
            Assert.True(transfer.PanelLoseGameObject.activeSelf);
        }

        // ---------- J11: stolblin ----------
        static readonly string[] Plates = { "тарелка с клубникой", "тарелка с колбасой", "тарелка с малиной", "тарелка с яблоками", "тарелка с бананом", "тарелка с творогом" };
        /// <summary>
        /// The plates and syrups stand in rows: plates at x -5, -3, -1, 1, 3 and 5 along y -3, and
        /// syrups at x -4, -2.4, -0.8, 0.8, 2.4 and 4 along y 2. The J11 test taps the first plate
        /// at (-5, -3) and the third syrup at (-0.8, 2).
        /// </summary>
        static readonly string[] Syrups = { "сгущеное молоко", "кленовый сироп", "мед", "ваниль", "ягодный сироп", "шоколадный сироп" };

        static void BuildPancakeTable()
        {
            Game.Camera();
            var stage = Obj("stolblin", 0, 9).AddComponent<stolblin>();
            var pan = Obj("сковорода", -3, 1.5f);
            pan.AddComponent<BoxCollider>();
            stage.skovoroda = pan.AddComponent<Animator>();
            // The dish is tagged DontDestroy, and the J11 test finds it again by that tag after
            // the switch to Eating.
            var dish = Obj("блюдо", 0, 0, "DontDestroy");
            stage.blin = Hidden(Obj("блин", 0, 0, parent: dish.transform));
            stage.blin.AddComponent<BoxCollider>();
            stage.blindobavka = Obj("начинка", 0, 0, parent: dish.transform).AddComponent<Animator>();
            var blin2 = Obj("блин2", 0, 0, parent: dish.transform);
            blin2.AddComponent<BoxCollider>();
            stage.blinnext = blin2.AddComponent<SpriteRenderer>();
            Hidden(blin2);
            stage.ruka = Obj("рука", 3, 3).AddComponent<Animator>();
            // Each plate gets a 3D BoxCollider. The syrups get one too but start hidden, and the
            // J11 test expects them to appear after the pancake is tapped.
            stage.ingridient = Plates.Select((n, i) => Obj(n, -5 + 2 * i, -3)).ToArray();
            foreach (GameObject plate in stage.ingridient) plate.AddComponent<BoxCollider>();
            stage.sirop = Syrups.Select((n, i) => Obj(n, -4 + 1.6f * i, 2)).ToArray();
            foreach (GameObject syrup in stage.sirop) Hidden(syrup).AddComponent<BoxCollider>();
            stage.arrow = UiButton("arrow", stage.nextbutton, false);
            stage.ing = Obj("ing", 0, 0);
            // The four toppings wait under the hidden "ing" holder at x -3, -1.5, 1.5 and 3 along
            // y -2, and each has a 2D collider so it can be dragged.
            foreach (float x in new[] { -3f, -1.5f, 1.5f, 3f })
            {
                var topping = Obj("topping", x, -2, parent: stage.ing.transform);
                topping.AddComponent<SpriteRenderer>();
                topping.AddComponent<BoxCollider2D>();
            }
            var drag = stage.ing.AddComponent<DragAndDropIngridient>();
            // The drag component's private _blin field is set through reflection to the second
            // pancake's SpriteRenderer.
            typeof(DragAndDropIngridient).GetField("_blin", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(drag, stage.blinnext);
            Hidden(stage.ing);
            var sirop = Obj("сиропы", 0, 9).AddComponent<GetSirop>();
            // GetSirop's prefab is a LineParticle object. The J11 test finds the drawn line by
            // that type and checks it is parented under "блин2".
            sirop.InstGameObject = Host.NewPrefab("линия", g => g.AddComponent<LineParticle>());
            sirop.AudioLangSource = sirop.gameObject.AddComponent<AudioSource>();
            sirop.blin = blin2;
            Obj("рисунок", 0, 9).AddComponent<Drawline>().blin2 = blin2;
        }

        [Fact]
        public void J11_PanFillingPancakeSyrupLineToppingsThenTheArrowCarriesTheDishToEating()
        {
            Game.SwitchTo(Scenes.stolblin, BuildPancakeTable);
            stolblin stage = GameObject.Find("stolblin").GetComponent<stolblin>();
            Host.ClearRecord();

            Host.TapWorld(new Vector3(-3, 1.5f));
            Assert.True(Host.Saw("anim: сковорода skovorodatarelka"));
            WaitFor(() => Host.Saw("play: hp-16"));
            Assert.True(stage.blin.activeSelf);

            Host.TapWorld(new Vector3(-5, -3));
            Assert.True(Host.Saw("play: hp-17") && Host.Saw("anim: начинка klubnika") && Host.Saw("play: filling"));
            WaitFor(() => Host.Saw("play: hp-24"));
            Assert.True(Host.Saw("play: hp-19"));

            Host.TapWorld(Vector3.zero);
            WaitFor(() => stage.arrow.activeSelf);
            Host.Step(1.1f);
            Assert.True(Host.Saw("play: hp-25") && Host.Saw("anim: рука ryka2"));
            // The camera must have zoomed to an orthographic size of 2.5, checked to two decimals.
            Assert.Equal(2.5f, Camera.main.orthographicSize, 2);
            Assert.True(stage.sirop.All(s => s.activeSelf));
            Assert.Null(GameObject.Find("тарелка с клубникой"));

            // No syrup chosen yet: a stroke on the pancake draws nothing.
            Host.DragWorld(new Vector3(-0.3f, 0), new Vector3(0.3f, 0));
            Assert.Null(Object.FindObjectOfType<LineParticle>());
            Host.TapWorld(new Vector3(-0.8f, 2));
            Assert.True(Host.Saw("play: topping"));
            Host.DragWorld(new Vector3(-0.3f, 0.1f), new Vector3(0.3f, -0.1f));
            var line = Object.FindObjectOfType<LineParticle>();
            Assert.Equal("блин2", line.transform.parent.name);
            LineRenderer drawn = line.GetComponent<LineRenderer>();
            Assert.True(drawn.positionCount > 2);
            // The check takes the line's start color as bytes, so a color that is off by a
            // fraction fails it.
            Assert.Equal(new Color32(255, 215, 0, 255), (Color32)drawn.startColor);

            Host.Click(stage.arrow);
            Assert.True(Host.Saw("play: hp-33") && Host.Saw("anim: рука rykaing"));
            Host.Frame();
            Assert.False(stage.arrow.activeSelf);
            Assert.True(stage.ing.activeSelf);
            // Clicking the arrow must also remove the syrup tapped earlier.
            Assert.Null(GameObject.Find("мед"));

            GameObject[] toppings = Enumerable.Range(0, 4).Select(i => stage.ing.transform.GetChild(i).gameObject).ToArray();
            for (int i = 0; i < 3; i++)
            {
                Assert.False(stage.arrow.activeSelf);
                // Toppings go to (0, 0), (0.1, 0) and (0.2, 0) on the pancake. Three of the four
                // are enough to show the arrow again.
                Host.DragWorld(toppings[i].transform.position, new Vector3(0.1f * i, 0));
                Assert.Equal("блин2", toppings[i].transform.parent.name);
            }
            Assert.Equal(3, Plays("decor"));
            Host.Frame();
            Assert.True(stage.arrow.activeSelf);

            Host.RegisterScene(Scenes.Eating, () => Game.Camera());
            Host.Click(stage.arrow);
            Assert.True(Host.Saw("play: hp-34"));
            ToScene(Scenes.Eating);
            Assert.True(EatingController.blin);
            GameObject dish = GameObject.FindWithTag("DontDestroy");
            // GetComponentsInChildren also returns the second pancake's own renderer; the line is
            // a LineRenderer and is not counted. Four sprite renderers minus that one leaves the
            // three toppings.
            Assert.Equal(3, dish.transform.Find("блин2").GetComponentsInChildren<SpriteRenderer>().Length - 1);
            LeaveEating(dish);
        }

        // ---------- J12: dragtorting ----------
        [Fact]
        public void J12_DecorationsDroppedOnTheCakeStayOnItsPiecesOthersReturnThenTheButtonLeadsToEating()
        {
            // The cake's pieces sit around its centre, and the four decorations lie at x -4, -2, 2
            // and 4 along y -3. A decoration carried onto a piece must become its child and play
            // "decor". The button appears after three of them, and clicking it takes the cake and
            // plate to Eating.
            dragtorting stage = null;
            GameObject[] items = null;
            Game.SwitchTo(Scenes.level3, () =>
            {
                Game.Camera();
                var cake = Obj("торт", 0, 0, "DontDestroy");
                Obj("verh", 0, 0, parent: cake.transform);
                var pieces = new[] { new Vector2(0, 0.3f), new Vector2(0.5f, 0), new Vector2(-0.5f, 0), new Vector2(0.3f, -0.4f), new Vector2(-0.3f, -0.4f) };
                for (int i = 0; i < 5; i++) Obj("kusok" + (i + 1), pieces[i].x, pieces[i].y, parent: cake.transform);
                Obj("тарелка", 0, -1, "DontDestroyFull");
                stage = Obj("dragtorting", 0, 9).AddComponent<dragtorting>();
                stage.AudioLangSource = stage.gameObject.AddComponent<AudioSource>();
                stage.knopka = UiButton("Button (2)", stage.nexting1, false);
                items = new[] { -4f, -2f, 2f, 4f }.Select(x => Obj("украшение", x, -3)).ToArray();
                foreach (GameObject item in items)
                {
                    item.AddComponent<SpriteRenderer>();
                    item.AddComponent<BoxCollider2D>();
                }
            });
            Host.ClearRecord();

            // Dragged off at once, or only tapped after a drop on the cake, an item goes back where it lay.
            Host.DragWorld(items[0].transform.position, new Vector3(4, 3));
            // A plain drag that ends away from the cake must put the item straight back at (-4,
            // -3, 0).
            Assert.Equal(new Vector3(-4, -3, 0), items[0].transform.position);
            Carry(items[0].transform.position, new Vector3(4, 3));
            Assert.Equal(new Vector3(-4, -3, 0), items[0].transform.position);
            // The press-and-hold carry to the same point must also return the item and leave it
            // without a parent.
            Assert.Null(items[0].transform.parent);

            string[] pieceNames = { "kusok1", "kusok2", "kusok3" };
            for (int i = 0; i < 3; i++)
            {
                Assert.False(stage.knopka.activeSelf);
                Carry(items[i + 1].transform.position, GameObject.Find(pieceNames[i]).transform.position);
                Assert.Equal(pieceNames[i], items[i + 1].transform.parent.name);
                Assert.Equal(i + 1, Plays("decor"));
            }
            Host.Frame();
            Assert.True(stage.knopka.activeSelf);
            // Tapping the item that went back must not move it.
            Host.TapWorld(items[0].transform.position);
            Assert.Equal(new Vector3(-4, -3, 0), items[0].transform.position);

            Host.RegisterScene(Scenes.Eating, () => Game.Camera());
            Host.Click(stage.knopka);
            Assert.True(Host.Saw("play: hp-64"));
            ToScene(Scenes.Eating);
            Assert.True(EatingController.torts);
            GameObject cake2 = GameObject.FindWithTag("DontDestroy"), plate = GameObject.FindWithTag("DontDestroyFull");
            // The pieces and the top have no sprite renderers, so the three counted here are the
            // three decorations left on the cake.
            Assert.Equal(3, cake2.GetComponentsInChildren<SpriteRenderer>().Length);
            LeaveEating(cake2, plate);
        }

        // ---------- J13: stolegs ----------
        [Fact]
        public void J13_SqueezingTheKetchupOnTheEggSpawnsDotsNotOnTheRimThenTheButtonLeadsToEating()
        {
            // The egg's collider spans x -1.5 to 1.5 and y -1 to 1. The rim, tagged "gran", spans
            // x -3 to 3 and y 1.5 to 2.5, and the bottle is at (5, 0). Tapping the bottle and then
            // stroking across the egg must leave ketchup drops as the egg's children and show the
            // button, and clicking it takes the egg to Eating.
            stolegs stage = null;
            Game.SwitchTo(Scenes.level4, () =>
            {
                Game.Camera();
                stage = Obj("stolegs", 0, 9).AddComponent<stolegs>();
                var egg = Obj("яйцо 1", 0, 0, "DontDestroy");
                egg.AddComponent<BoxCollider>().size = new Vector3(3, 2, 1);
                Obj("край", 0, 2, "gran").AddComponent<BoxCollider>().size = new Vector3(6, 1, 1);
                var bottle = Obj("л", 5, 0);
                bottle.AddComponent<BoxCollider>();
                stage.ketc = bottle.AddComponent<Animator>();
                stage.ket = Obj("кетчуп", 5, 0);
                stage.stol = Obj("стол", 0, -4).AddComponent<Animator>();
                stage.objket = Host.NewPrefab("капля", g => { g.tag = "ketch"; g.AddComponent<SpriteRenderer>(); });
                stage.btn = UiButton("btn", stage.NextScene);
            });
            GameObject egg1 = GameObject.Find("яйцо 1");
            Assert.False(stage.btn.activeSelf);
            Assert.True(Host.Saw("anim: стол stol") && Host.Saw("play: hp-70"));

            Host.ClearRecord();
            Host.TapWorld(new Vector3(5, 0));
            Assert.True(Host.Saw("anim: л ketchup"));
            // This stroke runs along y 2, inside the rim only, so it must leave the egg with no
            // drops and the button hidden.
            Host.DragWorld(new Vector3(-2, 2), new Vector3(2, 2));
            Assert.Equal(0, egg1.transform.childCount);
            Assert.False(stage.btn.activeSelf);

            // This stroke stays inside the egg. It must play the ketchup sound once, attach more
            // than five drops, and put the bottle's ketchup object back at (5, 0, 0).
            Host.DragWorld(new Vector3(-1, 0), new Vector3(1, 0.5f));
            Assert.Equal(1, Plays("ketchup"));
            Assert.True(egg1.transform.childCount > 5);
            Assert.True(stage.btn.activeSelf);
            Assert.Equal(new Vector3(5, 0, 0), stage.ket.transform.position);

            Host.RegisterScene(Scenes.Eating, () => Game.Camera());
            Host.Click(stage.btn);
            Assert.True(Host.Saw("play: hp-71"));
            ToScene(Scenes.Eating);
            Assert.True(EatingController.egs);
            // The egg and its drops must survive the scene load before LeaveEating destroys them.
            Assert.True(egg1 != null && egg1.transform.childCount > 5);
            LeaveEating(egg1);
        }
    }
}
