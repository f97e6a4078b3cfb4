using System;

namespace OBTAVEL.Audio
{
    /// <summary>
    /// Audio group settings.
    /// </summary>
    [Serializable]
    public struct AudioGroupSettings
    {
        public
			const int FX = 0;
        public
			const int VOICE = 1;
        public
			const int MUSIC = 2;

		/// <summary>
		/// True fades volume changes; false sets them at once.
		/// </summary>
		public bool isMusicLike; // Volume smooth mode, if true - fading mode, if false overriding mode
		public bool isSoloGroup; // All other lower priority melodies stopped

        // customs audio settins
		public float volume_multiplier;

		public AudioGroupSettings(bool isMusicLike, bool isSoloGroup, float volume_multiplier)
		{
			this.isMusicLike = isMusicLike;
			this.isSoloGroup = isSoloGroup;
			this.volume_multiplier = volume_multiplier;
		}

		/// <summary>
		/// Return default name group of index
		/// </summary>
		/// <param name="index">Index.</param>
		public static string GetDefaultNameGroup(int index)
		{
			switch(index)
			{
			// Indexes beyond the three built-in groups get a generated label, e.g. 5 gives "Id 5".
			default: 
				return "Id " + index;

			case FX:
				return "FX";
			case VOICE:
				return "VOICE";
			case MUSIC:
				return "MUSIC";
			}
		}
    }
}
