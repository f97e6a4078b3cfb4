using OBTAVEL.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// Audio groups; a value is the group's index in AudioControllerBase's groups.
	/// </summary>
	public enum StreamGroup
	{
		FX = AudioGroupSettings.FX,
		VOICE = AudioGroupSettings.VOICE,
		MUSIC = AudioGroupSettings.MUSIC,
	}
}
