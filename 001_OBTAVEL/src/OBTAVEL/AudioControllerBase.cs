using System;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// The audio engine behind AudioController: one AudioStreamContainer per group, AudioSources on
	/// an object that survives scene loads, clips by name through LocalizationManager.
	/// </summary>
	public class AudioControllerBase
	{
		/// <summary>
		/// Indexed by StreamGroup. Only the music group is music-like and solo.
		/// </summary>
		protected static readonly AudioStreamContainer[] groups =
		{
			new AudioStreamContainer(AudioGroupSettings.FX, new AudioGroupSettings(false, false, 1f)),
			new AudioStreamContainer(AudioGroupSettings.VOICE, new AudioGroupSettings(false, false, 1f)),
			new AudioStreamContainer(AudioGroupSettings.MUSIC, new AudioGroupSettings(true, true, 1f)),
		};

		static AudioSources sources;

		/// <summary>
		/// The object that holds the AudioSources and runs the playing sounds.
		/// </summary>
		internal static AudioSources Sources
		{
			get
			{
				if (sources == null)
				{
					var go = new GameObject("AudioController");
					UnityEngine.Object.DontDestroyOnLoad(go);
					sources = go.AddComponent<AudioSources>();
				}
				return sources;
			}
		}

		public static AudioStreamContainer GetGroup(int group)
		{
			return groups[group];
		}

		public static AudioHandler Play(AudioClip clip)
		{
			return new AudioHandler(new[] { clip });
		}

		public static AudioHandler Play(string snd_name)
		{
			return Play(LocalizationManager.GetSound(snd_name));
		}

		public static AudioHandler Play(AudioClip[] clips)
		{
			return new AudioHandler(clips);
		}

		public static AudioHandler Play(string[] snd_names)
		{
			return Play(Array.ConvertAll(snd_names, LocalizationManager.GetSound));
		}

		public static PlayingSound PlayVoice(string snd_name, float volume, bool loop)
		{
			return Play(snd_name).Group(AudioGroupSettings.VOICE).Volume(volume).Loop(loop).Start();
		}

		public static void MuteAllStreams(bool param, bool save)
		{
			foreach (var group in groups) group.Mute(param, save);
		}

		public static void SetMusicVolume(float volume)
		{
			foreach (var group in groups) if (group.IsMusicLike()) group.Volume = volume;
		}

		public static void SetSoundsVolume(float volume)
		{
			foreach (var group in groups) if (!group.IsMusicLike()) group.Volume = volume;
		}
	}

	/// <summary>
	/// Holds the pooled AudioSources and runs the playing sounds' coroutines.
	/// </summary>
	internal class AudioSources : MonoBehaviour
	{
		readonly Stack<AudioSource> free = new Stack<AudioSource>();

		public AudioSource Take()
		{
			return free.Count > 0 ? free.Pop() : gameObject.AddComponent<AudioSource>();
		}

		public void Return(AudioSource source)
		{
			source.Stop();
			free.Push(source);
		}
	}
}
