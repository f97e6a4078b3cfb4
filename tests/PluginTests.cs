// J37: the plugin pieces and demo scripts in the tree (Spine bone matrix, UnityConstraints, Gamelogic generators, DOTween helper, MoveTargetDemo, blinup).
using System.Collections.Generic;
using DG.Tweening;
using Gamelogic;
using OBTAVEL;
using PathologicalGames;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks the plugin and demo components against worked values: a Spine bone's setup world
    /// matrix, per-frame constraints, a batch generator, a type helper, and the timed demo scripts.
    /// Tests that need frames start from Game.Boot or Game.SwitchTo, advance time with Host.Frame
    /// or Host.Step, and read results from transforms, the slider or the host's record. Static
    /// state these components share, such as the blinup flags, is set before a run and restored
    /// after it. Near and NearVector give float and vector equality within 1e-4.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void SetupWorldMatrixOfATwoBoneChainFollowsTheParent()
        {
            // The root is rotated 90 degrees with scaleX 2, so its matrix is a=0, b=-1, c=2, d=0.
            // The child's local (5,0) then maps to x = 0*5 + 10 = 10 and y = 2*5 + 20 = 30.
            var root = new BoneData { x = 10, y = 20, rotation = 90, scaleX = 2 };
            var child = new BoneData { parent = root, x = 5, rotation = 30 };
            var loose = new BoneData { parent = root, x = 5, rotation = 30, transformMode = TransformMode.OnlyTranslation };

            // The child's local rotation of 30 degrees gives cos30 = h and sin30 = 0.5. World a =
            // 0*h + (-1)*0.5 = -0.5, b = -h, c = 2h and d = 2*(-0.5) = -1.
            BoneMatrix m = BoneMatrix.CalculateSetupWorld(child);
            float h = Mathf.Sqrt(3) / 2;
            Assert.Equal(new[] { -0.5f, -h, 2 * h, -1f, 10f, 30f }, new[] { m.a, m.b, m.c, m.d, m.x, m.y }, new Near());
            // With OnlyTranslation the bone keeps only its own 30-degree rotation, giving h, -0.5,
            // 0.5, h. Its position still goes through the parent, so it is again (10, 30).
            m = BoneMatrix.CalculateSetupWorld(loose);
            Assert.Equal(new[] { h, -0.5f, 0.5f, h, 10f, 30f }, new[] { m.a, m.b, m.c, m.d, m.x, m.y }, new Near());
        }

        [Fact]
        public void TurntableTurnsEveryFrameUntilDisabled()
        {
            Game.Boot();
            var table = new GameObject("Turntable").AddComponent<TurntableConstraint>();
            table.speed = 5f;
            // The first frame lets the component start before the starting angle is read.
            Host.Frame();
            float start = table.transform.eulerAngles.y;
            for (int i = 0; i < 10; i++) Host.Frame();
            // Ten frames at speed 5 must add 50 degrees, so speed counts degrees per frame here.
            Assert.Equal(start + 50f, table.transform.eulerAngles.y, 2);
            table.enabled = false;
            // A disabled component gets no update, so the angle stays put.
            Host.Frame();
            Assert.Equal(start + 50f, table.transform.eulerAngles.y, 2);
            Object.Destroy(table.gameObject);
        }

        [Fact]
        public void BillboardFacesTheCameraThatRendersItsLayer()
        {
            Quaternion view = Quaternion.Euler(20, 30, 0);
            // The camera is turned inside the scene's build callback, so it is already in place
            // when the billboard first updates.
            Game.SwitchTo("pluginsBillboard", () =>
            {
                Game.Camera().transform.rotation = view;
                new GameObject("Billboard").AddComponent<BillboardConstraint>();
            });
            Host.Frame();

            Transform board = GameObject.Find("Billboard").transform;
            // Facing the camera means the board's forward is the camera's back, and its up matches
            // the camera's up.
            Assert.Equal(view * Vector3.back, board.forward, new NearVector());
            Assert.Equal(view * Vector3.up, board.up, new NearVector());
        }

        [Fact]
        public void BatchGeneratorHandsOutItsLiveTemplate()
        {
            var source = new List<string> { "a", "b" };
            var generator = new BatchGenerator<string>(source);
            // This item never shows up in the batch, so the generator holds its own copy of the
            // list taken at construction.
            source.Add("x");
            IEnumerable<string> batch = generator.Next();
            // The batch obtained before this Add and Remove still reflects both changes, so Next
            // hands out the live template rather than a snapshot.
            generator.Add("c");
            generator.Remove("a");

            Assert.Equal(new[] { "b", "c" }, batch);
            // Through the non-generic interface, Next returns the very same object.
            Assert.Same(batch, ((IGenerator)generator).Next());
        }

        [Fact]
        public void IsSameOrSubclassOfTakesTheTypeItselfAndItsSubclasses()
        {
            // Camera derives from Behaviour, so this holds. The reverse direction at the third
            // assert is false.
            Assert.True(typeof(Camera).IsSameOrSubclassOf(typeof(Behaviour)));
            Assert.True(typeof(Camera).IsSameOrSubclassOf(typeof(Camera)));
            Assert.False(typeof(Behaviour).IsSameOrSubclassOf(typeof(Camera)));
        }

        [Fact]
        public void MoveTargetDemoWaitsThenMovesAlongItsForwardAndBack()
        {
            Game.Boot();
            var target = new GameObject("MoveTarget");
            // A 90-degree yaw points the object's forward along +x, so all motion shows up in x
            // while z stays 0.
            target.transform.rotation = Quaternion.Euler(0, 90, 0);
            target.AddComponent<MoveTargetDemo>();
            // At 2.9 seconds the object has not moved yet.
            Host.Step(2.9f);
            Assert.Equal(0f, target.transform.position.x, 3);
            Host.Step(1f);
            // One second later it is roughly 12 units out along its forward.
            Assert.InRange(target.transform.position.x, 11f, 13f);
            Host.Step(3.7f);
            // By 7.6 seconds in total it is back near the origin.
            Assert.InRange(target.transform.position.x, -1.4f, 1.4f);
            Assert.Equal(0f, target.transform.position.z, 3);
            Object.Destroy(target);
        }

        [Fact]
        public void BlinupSwingsTheSliderThroughItsZonesOnceReleased()
        {
            Slider slider = null;
            Game.SwitchTo("pluginsBlinup", () =>
            {
                slider = new GameObject("Slider").AddComponent<Slider>();
                slider.maxValue = 100;
                var swing = new GameObject("Swing").AddComponent<blinup>();
                swing.slider = slider;
                swing.auds = swing.gameObject.AddComponent<AudioSource>();
                swing.auds.clip = AudioClip.Create("swing", 44100, 1, 44100, false);
            });
            // FX is unmuted so that the swing sound gets played and recorded.
            AudioController.MuteStreams(StreamGroup.FX, false);
            Host.ClearRecord();
            Host.Frame();
            // Until the static stop flag is cleared, the slider stays hidden at 0.
            Assert.False(slider.gameObject.activeSelf);
            Assert.Equal(0f, slider.value);

            // The run is started through a static flag, so the value carries across instances
            // until it is set back at the end.
            blinup.stop = false;
            var seen = new List<string>();
            // Sixty frames are sampled every fifth frame, giving twelve readings.
            for (int frame = 1; frame <= 60; frame++)
            {
                Host.Frame();
                if (frame % 5 == 0)
                    seen.Add(slider.value + (blinup.nedobros ? " low" : "") + (blinup.norm ? " norm" : "") + (blinup.perebros ? " high" : ""));
            }
            blinup.stop = true;
            // The value climbs by 10 per reading up to maxValue 100 and then falls back. At 10
            // nedobros is set, from 20 to 80 norm is set, and at 90 and 100 perebros is set.
            Assert.Equal(new[] { "10 low", "20 norm", "30 norm", "40 norm", "50 norm", "60 norm", "70 norm", "80 norm", "90 high", "100 high", "90 high", "80 norm" }, seen);
            // The clip plays just once across the whole swing.
            Assert.Single(Host.Record, "play: swing");
        }

        sealed class Near : IEqualityComparer<float>
        {
            /// <summary>
            /// A tolerance of 1e-4 absorbs the rounding in the trigonometry.
            /// </summary>
            public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 1e-4f; }
            /// <summary>
            /// Every value hashes to 0, so equality is always decided by Equals with the tolerance.
            /// </summary>
            public int GetHashCode(float f) { return 0; }
        }

        sealed class NearVector : IEqualityComparer<Vector3>
        {
            public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-4f; }
            public int GetHashCode(Vector3 v) { return 0; }
        }
    }
}
