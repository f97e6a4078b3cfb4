using System;
using UnityEngine;
using UnityEngine.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// Fluent play request made by AudioControllerBase.Play: set what differs from the defaults
	/// (FX group, volume 1, pitch 1, no loop, no intervals), then Start.
	/// </summary>
	public class AudioHandler
	{
		internal readonly AudioClip[] clips;
		internal int group;
		internal float volume = 1f;
		internal float pitch = 1f;
		internal bool loop;
		internal bool ignore_pause;
		internal float[] intervals;
		internal Action on_complete;
		internal AudioMixerGroup mixer_group;

		internal AudioHandler(AudioClip[] clips)
		{
			this.clips = clips;
		}

		public AudioHandler Group(int group) { this.group = group; return this; }

		public AudioHandler Volume(float volume) { this.volume = volume; return this; }

		public AudioHandler Loop(bool loop) { this.loop = loop; return this; }

		public AudioHandler Pitch(float pitch) { this.pitch = pitch; return this; }

		public AudioHandler OnComplete(Action on_complete) { this.on_complete = on_complete; return this; }

		public AudioHandler IgnorePause(bool ignore_pause) { this.ignore_pause = ignore_pause; return this; }

		public AudioHandler MixerGroup(AudioMixerGroup mixer_group) { this.mixer_group = mixer_group; return this; }

		/// <summary>
		/// The pause after each clip, by the clip's index; null means none.
		/// </summary>
		public AudioHandler Intervals(float[] intervals) { this.intervals = intervals; return this; }

		/// <summary>
		/// Adds to the pauses already set, clip by clip.
		/// </summary>
		public AudioHandler AddIntervals(float[] intervals)
		{
			if (this.intervals == null) this.intervals = new float[clips.Length];
			for (int i = 0; i < intervals.Length && i < this.intervals.Length; i++) this.intervals[i] += intervals[i];
			return this;
		}

		internal float Interval(int index)
		{
			return intervals != null && index < intervals.Length ? intervals[index] : 0f;
		}

		public PlayingSound Start()
		{
			return AudioControllerBase.GetGroup(group).Start(this, null);
		}

		/// <summary>
		/// Plays on custom_src (a pooled source when null); returns the length in seconds.
		/// </summary>
		public float Start(AudioSource custom_src)
		{
			return AudioControllerBase.GetGroup(group).Start(this, custom_src);
		}
	}

	/// <summary>
	/// A started sound. As a float it is its length in seconds: every clip at its pitch plus the
	/// intervals, once through.
	/// </summary>
	public class PlayingSound
	{
		internal readonly AudioHandler handler;
		internal readonly AudioSource source;
		internal readonly bool pooled;
		internal Coroutine routine;
		readonly float length;

		internal PlayingSound(AudioHandler handler, AudioSource source, bool pooled)
		{
			this.handler = handler;
			this.source = source;
			this.pooled = pooled;
			for (int i = 0; i < handler.clips.Length; i++)
				length += handler.clips[i].length / Mathf.Abs(handler.pitch) + handler.Interval(i);
		}

		/// <summary>
		/// Whether the clip now playing, or last played, has this name (any case).
		/// </summary>
		internal bool Is(string snd_name)
		{
			return source.clip != null && string.Equals(source.clip.name, snd_name, StringComparison.OrdinalIgnoreCase);
		}

		public static implicit operator float(PlayingSound sound)
		{
			return sound.length;
		}
	}
}
