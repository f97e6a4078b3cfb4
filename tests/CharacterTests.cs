// J26 the characters: Hippo walks and talks to the end; PepaAnimatorController's random trigger every 7 s;
// the animation-event receiver and the camera that follows the pancake.
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityHost;
using Xunit;

namespace Tests
{
    public class CharacterTests
    {
        [Fact]
        public void HippoWalksAndTalksToTheEndAndPeppaFiresARandomTriggerEvery7Seconds()
        {
            Hippo hippo = null;
            Game.SwitchTo("characters", () =>
            {
                // The Animator and SortingGroup are added in the constructor, so both are in place
                // when Hippo is added.
                hippo = new GameObject("hippo", typeof(Animator), typeof(SortingGroup)).AddComponent<Hippo>();
                var peppa = new GameObject("peppa", typeof(Animator));
                peppa.AddComponent<PepaAnimatorController>().pepaAnim = peppa.GetComponent<Animator>();
            });
            var animator = hippo.GetComponent<Animator>();
            Host.ClearRecord();

            // A 1 s walk to (3,1,0) with Left as the last direction: after 1.1 s the hippo stands
            // exactly on the target, has played walk_joy then idle, and has turned to 180° about
            // y.
            hippo.Move(new Vector3(3f, 1f, 0f), 1f, Hippo.Direction.None, Hippo.Direction.Left);
            hippo.Talk("hp-1");
            // talk stays true while the line plays, and the wait below lets it clear before the
            // next part.
            Assert.True(animator.GetBool("talk"));
            Host.Step(1.1f);
            Assert.Equal(new Vector3(3f, 1f, 0f), hippo.transform.position);
            Assert.Equal(new[] { "anim: hippo walk_joy", "anim: hippo idle" }, Host.Record.Where(l => l.StartsWith("anim: hippo")));
            Assert.Equal(180f, hippo.transform.eulerAngles.y, 3);
            Assert.True(Host.StepUntil(() => !animator.GetBool("talk"), 30f));

            // A new walk replaces the one under way; a stopped walk stays where it stopped.
            hippo.Move(new Vector3(-3f, 1f, 0f), 2f);
            // After 0.5 s a new Move starts; the hippo ends at (0,4,0) and not at (-3,1,0), so the
            // first walk was dropped.
            Host.Step(0.5f);
            hippo.Move(new Vector3(0f, 4f, 0f), 0.5f);
            Host.Step(2f);
            Assert.Equal(new Vector3(0f, 4f, 0f), hippo.transform.position);
            hippo.Move(new Vector3(3f, 4f, 0f), 1f);
            Host.Step(0.5f);
            // After StopMove, a further second of stepping leaves the position unchanged.
            hippo.StopMove();
            Vector3 stopped = hippo.transform.position;
            Host.Step(1f);
            Assert.Equal(stopped, hippo.transform.position);

            Host.ClearRecord();
            // Peppa's idle marks each cycle; the time between two idles must be 7 s, give or take
            // 0.05 s.
            Assert.True(Host.StepUntil(() => Host.Saw("anim: peppa idle"), 8f));
            float first = Time.time;
            Host.ClearRecord();
            Assert.True(Host.StepUntil(() => Host.Saw("anim: peppa idle"), 8f));
            Assert.InRange(Time.time - first, 6.95f, 7.05f);
            string[] triggers = { "peppa_interested", "peppa_interested_kake", "peppa_help_pankake", "joy_peppa_spoon" };
            // Exactly one other Peppa animation appears in that cycle, and it must be one of the
            // four triggers.
            Assert.Contains(Host.Record.Single(l => l.StartsWith("anim: peppa ") && l != "anim: peppa idle").Substring("anim: peppa ".Length), triggers);
        }

        [Fact]
        public void AnimationEventsFireTheInspectorEventAndSoundAndTheCameraFollowsThePancake()
        {
            GameObject character = null, cam = null, blin = null;
            Game.SwitchTo("animated", () =>
            {
                character = new GameObject("character", typeof(AnimationEventHandler));
                cam = Game.Camera();
                blin = new GameObject("blin");
                Cameras follow = cam.AddComponent<Cameras>();
                follow.camerass = cam;
                follow.blin = blin;
            });
            int fired = 0;
            var handler = character.GetComponent<AnimationEventHandler>();
            // animationEvent and sound are private, so the test reaches them through reflection: a
            // counting listener and the "tap" clip.
            var animationEvent = (UnityEngine.Events.UnityEvent)typeof(AnimationEventHandler).GetField("animationEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(handler);
            animationEvent.AddListener(() => fired++);
            typeof(AnimationEventHandler).GetField("sound", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(handler, OBTAVEL.Audio.LanguageAudio.GetSoundByName("tap"));
            Host.ClearRecord();

            // SendMessage calls the handler methods the way an animation event would.
            character.SendMessage("InvokeEvent");
            character.SendMessage("PlaySound");
            Assert.Equal(1, fired);
            Assert.True(Host.Saw("play: tap"));

            blin.transform.position = new Vector3(2f, -3f, 0f);
            Host.Frame();
            // With the pancake at (2,-3) the camera moves to (0,-3,-10): it takes only the y, and
            // keeps x at 0 and z at -10.
            Assert.Equal(new Vector3(0f, -3f, -10f), cam.transform.position);
        }
    }
}
