/*
 * Settings toggle that shows and changes the sounds mute state or vibration. Music toggles, and
 * vibration toggles on platforms where vibration isn't allowed, deactivate their game object in
 * Awake. On enable the toggle is set from the current state with the active flag off, and user
 * changes then mute or enable with settings saved.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace OBTAVEL.Audio
{
	[AddComponentMenu("Audio/Audio Toggle", 100)]
	public class AudioToggle : ToggleButton
	{
		public Toggles ToggleType;

		/// <summary> Disable OnValueChanged callback when setting toggle by code </summary>
		private bool active;

		protected override void Awake()
		{
			if(ToggleType == Toggles.Music || (ToggleType == Toggles.Vibro &&
				!Vibration.IsAllowPlatform(Application.platform)))
			{
				gameObject.SetActive(false);
				return;
			}

			base.Awake();
		}

		void OnEnable() { SetValues(); }        

		private void SetValues()
		{
			active = false;
			var value = false;

			switch (ToggleType)
			{
				case Toggles.Music: value = AudioController.GetGroup(StreamGroup.MUSIC).IsMuted(); break;
				case Toggles.Sounds: value = AudioController.GetGroup(StreamGroup.FX).IsMuted(); break;
				// A checked toggle means muted or disabled, so vibration is inverted both when it
				// is read and when it is written.
				case Toggles.Vibro: value = !Vibration.IsEnabled(); break;
			}

			SetToggle(value);

			active = true;
		}

		protected override void OnValueChanged(bool param)
		{
			if(!active) return;


			switch (ToggleType)
			{
				case Toggles.Music: StreamGroup.MUSIC.Container().Mute(param, true); break;
				case Toggles.Sounds: AudioController.MuteAllStreams(param, true); break;
				case Toggles.Vibro: Vibration.SetEnabled(!param, true); break;
			}
		}

		public enum Toggles { Music, Sounds, Vibro }
	}
}
