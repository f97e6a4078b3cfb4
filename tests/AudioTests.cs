// J7 sound settings, J8 audio service, J9 language voice clips.
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace Tests
{
    public class AudioTests
    {
        [Fact]
        public void J8_PlaySoundPlaysOnFxAndReleaseStopsOnlyItsGroup()
        {
            Game.Boot();
            // Releasing FX first clears anything an earlier test left on that group, so the
            // StopSound count below can be exactly one.
            AudioController.Release(StreamGroup.FX);
            Host.ClearRecord();
            // PlaySound with only a name plays on FX, and it returns the clip's length, 0.5 s for
            // this clip.
            float length = AudioController.PlaySound("hp-1");
            AudioController.PlaySound("gm-1", StreamGroup.VOICE, 1f, true);

            Assert.True(Host.Saw("play: hp-1") && Host.Saw("play: gm-1"));
            Assert.Equal(0.5f, length, 3);
            // Clips play through AudioSource components on the AudioController object, and the FX
            // clip must be one of them and still playing.
            Assert.Contains(GameObject.Find("AudioController").GetComponents<AudioSource>(), s => s.clip.name == "hp-1" && s.isPlaying);
            // Releasing VOICE stops gm-1 but must leave hp-1 on FX running.
            AudioController.Release(StreamGroup.VOICE);
            Assert.False(AudioController.IsSoundPlaying("gm-1", StreamGroup.VOICE));
            Assert.True(AudioController.IsSoundPlaying("hp-1", StreamGroup.FX));
            // StopSound returns how many sources it stopped; only one hp-1 is on FX here, so the
            // count is 1.
            Assert.Equal(1, AudioController.StopSound("hp-1", StreamGroup.FX));
            Assert.False(AudioController.IsSoundPlaying("hp-1", StreamGroup.FX));
        }

        [Fact]
        public void AMutedGroupPlaysNothingButKeepsTheTime()
        {
            Game.Boot();
            AudioController.MuteStreams(StreamGroup.VOICE, true);
            Host.ClearRecord();
            bool done = false;
            // A muted group starts no source, yet Start still returns the clip length and
            // OnComplete still fires once that time has passed.
            float length = AudioController.Play("hp-4").Group(StreamGroup.VOICE).OnComplete(() => done = true).Start();

            Assert.DoesNotContain(Host.Record, line => line.StartsWith("play:"));
            Assert.False(AudioController.IsSoundPlaying("hp-4", StreamGroup.VOICE));
            Assert.Equal(0.5f, length, 3);
            // 0.6 s is just past the 0.5 s clip, so the completion callback has run by now.
            Host.Step(0.6f);
            Assert.True(done);
            // Unmuting puts VOICE back for the tests that follow.
            AudioController.MuteStreams(StreamGroup.VOICE, false);
        }

        [Fact]
        public void NamesPlayOneAfterAnotherWithTheirInterval()
        {
            Game.Boot();
            Host.ClearRecord();
            // Each name waits for the clip before it and the interval, so the second starts
            // between the 0.9 s and 1.1 s checks; the whole call is expected to take 2 s.
            float length = AudioController.PlaySound(new[] { "hp-125", "hp-126" }, StreamGroup.VOICE, 0.5f);

            Assert.Equal(2f, length, 3);
            Host.Step(0.9f);
            Assert.True(Host.Saw("play: hp-125"));
            Assert.False(Host.Saw("play: hp-126"));
            Host.Step(0.2f);
            Assert.True(Host.Saw("play: hp-126"));
            AudioController.Release(StreamGroup.VOICE);
        }

        [Fact]
        public void J7_SoundsToggleMutesEveryStreamSavesAndGatesVoices()
        {
            Game.Boot();
            var go = new GameObject("SoundsToggle");
            // The object stays inactive until both components exist and ToggleType is set, so
            // their setup runs on activation with the type already chosen.
            go.SetActive(false);
            go.AddComponent<Toggle>();
            go.AddComponent<AudioToggle>().ToggleType = AudioToggle.Toggles.Sounds;
            go.SetActive(true);

            // One click turns sounds off: the setting, the VOICE group's mute and the saved FX
            // mute key all follow it.
            Host.Click(go);
            Assert.False(GameSettings.IsSoundsEnabled());
            Assert.True(AudioController.GetGroup(StreamGroup.VOICE).IsMuted());
            Assert.Equal(1, PlayerPrefs.GetInt("AudioController:Mute:FX"));
            // A second click turns sounds on again and saves 0 for VOICE.
            Host.Click(go);
            Assert.True(GameSettings.IsSoundsEnabled());
            Assert.Equal(0, PlayerPrefs.GetInt("AudioController:Mute:VOICE"));
            Object.Destroy(go);
        }

        [Fact]
        public void J9_SystemLanguageLoadsItsClipsAndSwitchingReloadsThem()
        {
            Game.Boot();
            // With no saved language, InitLanguage takes the system language set on the next line.
            PlayerPrefs.DeleteKey("OBTAVEL:Language");
            Host.SetSystemLanguage(SystemLanguage.Russian);
            var resources = new LocalizationResources();
            resources.InitLanguage();

            Assert.Equal(Languages.Language.Russian, resources.GetLoadedLang());
            // The lookup does not depend on case: "HP-1" is found here and "hp-1" is found after
            // the switch.
            Assert.True(resources.TryGetSoundLang("HP-1", out AudioClip russian));
            Assert.True(resources.TryGetSoundNonLang("stove", out AudioClip stove) && stove != null);
            // Switching to English loads a different clip object under the same name and makes
            // English the current language.
            resources.InitLanguage(Languages.Language.English);
            Assert.True(resources.TryGetSoundLang("hp-1", out AudioClip english));
            Assert.NotSame(russian, english);
            Assert.Equal(Languages.Language.English, Languages.GetLanguage());

            // GetSoundByName searches the language clips by default and the other clips when
            // passed false; an unknown name gives a zero-length clip and logs a warning.
            Assert.Equal(0.5f, LanguageAudio.GetSoundByName("hp-1").length, 3);
            Assert.Equal(0.5f, LanguageAudio.GetSoundByName("stove", false).length, 3);
            Assert.Equal(0f, LanguageAudio.GetSoundByName("no-such-clip").length);
            Assert.True(Host.Saw("warning: LocalizationManager: Sound not found [no-such-clip]"));
            // The system language goes back to English so later tests start from it.
            Host.SetSystemLanguage(SystemLanguage.English);
        }
    }
}
