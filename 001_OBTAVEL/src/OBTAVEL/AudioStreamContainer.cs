using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// One audio group: its settings, saved mute and volume, and the sounds playing on it.
	/// </summary>
	public class AudioStreamContainer
	{
		const string mute_pref = "AudioController:Mute:";
		const string volume_pref = "AudioController:Volume:";

		readonly string name;
		readonly AudioGroupSettings settings;
		readonly List<PlayingSound> sounds = new List<PlayingSound>();
		bool muted;
		float volume;

		internal AudioStreamContainer(int index, AudioGroupSettings settings)
		{
			name = AudioGroupSettings.GetDefaultNameGroup(index);
			this.settings = settings;
			muted = PlayerPrefs.GetInt(mute_pref + name, 0) == 1;
			volume = PlayerPrefs.GetFloat(volume_pref + name, 1f);
		}

		public bool Solo { get { return settings.isSoloGroup; } }

		/// <summary>
		/// The group's volume, saved; playing sounds follow it.
		/// </summary>
		public float Volume
		{
			get { return volume; }
			set
			{
				volume = value;
				foreach (var sound in sounds) sound.source.volume = SourceVolume(sound.handler);
				PlayerPrefs.SetFloat(volume_pref + name, value);
				PlayerPrefs.Save();
			}
		}

		public bool IsMuted() { return muted; }

		public bool IsMusicLike() { return settings.isMusicLike; }

		public void Mute(bool param, bool save)
		{
			muted = param;
			foreach (var sound in sounds) sound.source.mute = param;
			if (!save) return;
			PlayerPrefs.SetInt(mute_pref + name, param ? 1 : 0);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Stops the sounds whose current clip has this name; returns how many.
		/// </summary>
		public int StopSound(string snd_name)
		{
			var found = sounds.FindAll(sound => sound.Is(snd_name));
			found.ForEach(Stop);
			return found.Count;
		}

		public void StopSounds()
		{
			new List<PlayingSound>(sounds).ForEach(Stop);
		}

		public bool IsSoundPlaying(string snd_name)
		{
			return sounds.Exists(sound => sound.source.isPlaying && sound.Is(snd_name));
		}

		float SourceVolume(AudioHandler handler)
		{
			return handler.volume * volume * settings.volume_multiplier;
		}

		internal PlayingSound Start(AudioHandler handler, AudioSource custom_src)
		{
			if (Solo) StopSounds();
			var sound = new PlayingSound(handler, custom_src ?? AudioControllerBase.Sources.Take(), custom_src == null);
			var source = sound.source;
			source.volume = SourceVolume(handler);
			source.pitch = handler.pitch;
			source.mute = muted;
			source.ignoreListenerPause = handler.ignore_pause;
			source.outputAudioMixerGroup = handler.mixer_group;
			sounds.Add(sound);
			sound.routine = AudioControllerBase.Sources.StartCoroutine(Run(sound));
			return sound;
		}

		/// <summary>
		/// Plays the clips one after another, each followed by its interval, again and again while
		/// looping. A muted group plays nothing but keeps the time, so OnComplete still comes.
		/// </summary>
		IEnumerator Run(PlayingSound sound)
		{
			var handler = sound.handler;
			do
			{
				for (int i = 0; i < handler.clips.Length; i++)
				{
					sound.source.clip = handler.clips[i];
					if (!muted) sound.source.Play();
					float wait = handler.clips[i].length / Mathf.Abs(handler.pitch) + handler.Interval(i);
					yield return handler.ignore_pause ? (object)new WaitForSecondsRealtime(wait) : new WaitForSeconds(wait);
				}
			} while (handler.loop);

			Release(sound);
			if (handler.on_complete != null) handler.on_complete();
		}

		void Stop(PlayingSound sound)
		{
			AudioControllerBase.Sources.StopCoroutine(sound.routine);
			Release(sound);
		}

		void Release(PlayingSound sound)
		{
			sounds.Remove(sound);
			if (sound.pooled) AudioControllerBase.Sources.Return(sound.source);
			else sound.source.Stop();
		}
	}
}
