/*
 * Static audio API over AudioControllerBase in which each StreamGroup enum value, cast to int,
 * selects a stream container. Group-level calls for volume, mute, stop, solo and playing checks
 * fetch that container and delegate to it. Each PlaySound overload builds an AudioHandler through
 * Play(...) with chained settings before Start. The obsolete region keeps older signatures working
 * by rerouting them to current calls. AudioHandlerExtensions lets callers pass a StreamGroup, and
 * use Set-prefixed setters, where AudioHandler expects an int group.
 */
using UnityEngine;
using System;
using OBTAVEL.Audio;
using UnityEngine.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// AudioMachine
	/// The main logic behind all audio. It creates new AudioSources and controls them based on groups.
	/// </summary>
	public class AudioController : AudioControllerBase
	{
		#region [DEPRECATED]
		[Obsolete]
		public static void SetStreamsVolume(float volume, StreamGroup group)
		{
			// Performs the same operation with the arguments swapped into the current order.
			SetStreamsVolume(group, volume);
		}

		[Obsolete("Is deprecated. Use MuteStreams for specific group.")]
		public static void EnableMusic(bool param)
		{
			// Enabling music means unmuting the MUSIC group, and the change is saved to settings.
			GetGroup(StreamGroup.MUSIC).Mute(!param, true);
		}

		[Obsolete("Renamed to GetGroupVolume")]
		public static float GetStreamVolume(StreamGroup group)
		{
			return GetGroupVolume(group);
		}

		[Obsolete("You can use SetSoundVolume or SetMusicVolume methods instead.")]
		protected static void SetStreamsVolume(float volume, bool is_music)
		{
			// Calls SetMusicVolume when is_music is true and SetSoundsVolume otherwise.
			if (is_music) SetMusicVolume(volume);
			else SetSoundsVolume(volume);
		}

		[Obsolete("Better use Play() method with AudioHandler")]
		public static float PlaySound(AudioClip clip, AudioSource custom_src, StreamGroup group, float volume_override = 1f, bool loop = false, float pitch = 1f, Action on_complete = null)
		{
			// The custom_src overloads return the float from Start(custom_src), while the newer
			// overloads below return a PlayingSound from Start().
			return Play(clip)
				.Group(group)
				.Volume(volume_override)
				.Loop(loop)
				.Pitch(pitch)
				.OnComplete(on_complete)
				.Start(custom_src);
		}

		[Obsolete("Better use Play() method with AudioHandler")]
		public static float PlaySound(string snd_name, AudioSource custom_src, StreamGroup group = StreamGroup.FX, float volume_override = 1f, bool loop = false, float pitch = 1f, Action on_complete = null)
		{
			return Play(snd_name)
				.Group(group)
				.Volume(volume_override)
				.Loop(loop)
				.Pitch(pitch)
				.OnComplete(on_complete)
				.Start(custom_src);
		}

		[Obsolete("Better use Play() method with AudioHandler")]
		public static float PlaySound(AudioClip[] clips, AudioSource custom_src, StreamGroup group = StreamGroup.FX, float[] intervals = null, float volume_override = 1f, bool loop = false, float pitch = 1f, Action on_complete = null)
		{
			return Play(clips)
				.Group(group)
				.Volume(volume_override)
				.Loop(loop)
				.Intervals(intervals)
				.Pitch(pitch)
				.OnComplete(on_complete)
				.Start(custom_src);
		}

		[Obsolete("Better use Play() method with AudioHandler")]
		public static float PlaySound(string[] snd_name, AudioSource custom_src, StreamGroup group = StreamGroup.FX, float interval = 0f, float volume_override = 1f, bool loop = false, float pitch = 1f, Action on_complete = null)
		{
			var handler = Play(snd_name)
				.Group(group)
				.Volume(volume_override)
				.Loop(loop)
				.Pitch(pitch)
				.OnComplete(on_complete);

			// A single interval is expanded to one entry per name; for example, 3 names with
			// interval 0.5 give {0.5, 0.5, 0.5}. A zero or negative interval adds no intervals.
			if(interval > 0f)
			{
				var intervals = new float[snd_name.Length];
				for (int i = 0; i < intervals.Length; i++) intervals[i] = interval;
				handler.AddIntervals(intervals);
            }			

            return handler.Start(custom_src);
		} 
		#endregion
		
		public static AudioStreamContainer GetGroup(StreamGroup group)
		{
			// The enum value is used directly as the index, so StreamGroup values have to match
			// the order of the groups collection.
			return groups[(int)group];
		}

		public static void SetStreamsVolume(StreamGroup group, float volume)
		{
			GetGroup(group).Volume = volume;
		}

		public static void MuteStreams(StreamGroup group, bool param, bool save_settings = false)
		{
			GetGroup(group).Mute(param, save_settings);
		}

		public static int StopSound(string snd_name, StreamGroup group)
		{
			return GetGroup(group).StopSound(snd_name);
		}

		public static void Release(StreamGroup group)
		{
			GetGroup(group).StopSounds();
		}

		public static float GetGroupVolume(StreamGroup group)
		{
			return GetGroup(group).Volume;
		}

		public static bool GetGroupSoloMode(StreamGroup group)
		{
			return GetGroup(group).Solo;
		}

		public static bool IsSoundPlaying(string snd_name, StreamGroup group)
		{
			return GetGroup(group).IsSoundPlaying(snd_name);
		}

		public static PlayingSound PlaySound(AudioClip clip, StreamGroup group = StreamGroup.FX, float volume_override = 1f, bool loop = false)
		{
			return Play(clip).Group(group).Volume(volume_override).Loop(loop).Start();
		}

		public static PlayingSound PlaySound(string snd_name, StreamGroup group = StreamGroup.FX, float volume_override = 1f, bool loop = false)
		{
			return Play(snd_name).Group(group).Volume(volume_override).Loop(loop).Start();
		}

		public static PlayingSound PlaySound(AudioClip[] clips, StreamGroup group = StreamGroup.FX, float[] intervals = null, float volume_override = 1f, bool loop = false)
		{
			return Play(clips).Group(group).Volume(volume_override).Loop(loop).Intervals(intervals).Start();
		}

		public static PlayingSound PlaySound(string[] snd_name, StreamGroup group = StreamGroup.FX, float interval = 0f, float volume_override = 1f, bool loop = false)
		{
			var handler = Play(snd_name).Group(group).Volume(volume_override).Loop(loop);

			// Same expansion as the obsolete string[] overload: the one interval is copied for
			// every name.
			if (interval > 0f)
			{
				var intervals = new float[snd_name.Length];
				for (int i = 0; i < intervals.Length; i++) intervals[i] = interval;
				handler.AddIntervals(intervals);
			}

			return handler.Start();
		}
	}

	public static class AudioHandlerExtensions
    {
		/// <summary>
		/// Goes through AudioControllerBase.GetGroup with the int index, reaching the same
		/// container as AudioController.GetGroup.
		/// </summary>
		public static AudioStreamContainer Container(this StreamGroup type) => AudioControllerBase.GetGroup((int)type);

		public static AudioHandler Group(this AudioHandler handler, StreamGroup group = StreamGroup.FX) => handler.Group((int)group);
		/// <summary>
		/// SetGroup and the other Set-prefixed methods are aliases that forward to the matching
		/// AudioHandler setter with the same defaults.
		/// </summary>
		public static AudioHandler SetGroup(this AudioHandler handler, StreamGroup group = StreamGroup.FX) => handler.Group((int)group);

		public static AudioHandler SetVolume(this AudioHandler handler, float volume = 1f) => handler.Volume(volume);

		public static AudioHandler SetLoop(this AudioHandler handler, bool loop = false) => handler.Loop(loop);

		public static AudioHandler SetPitch(this AudioHandler handler, float pitch = 1f) => handler.Pitch(pitch);

		public static AudioHandler SetIgnorePause(this AudioHandler handler, bool ignore_pause = false) => handler.IgnorePause(ignore_pause);

		public static AudioHandler SetIntervals(this AudioHandler handler, float[] intervals) => handler.Intervals(intervals);

		public static AudioHandler SetMixerGroup(this AudioHandler handler, AudioMixerGroup mixer_group) => handler.MixerGroup(mixer_group);
    }
}
