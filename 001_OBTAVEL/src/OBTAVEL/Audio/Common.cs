/*
 * Obsolete static helpers, each reading one property of the AudioController group for a
 * StreamGroup.
 */
using System;
using UnityEngine;
using OBTAVEL.Audio;

namespace OBTAVEL.Audio
{
	[Obsolete("Deprecated")]
	public static class Common
	{
		[Obsolete("Use AudioController.GetGroup().IsMusicLike() instead")]
		public static bool IsMusicLikeGroup(StreamGroup group)
		{
			return AudioController.GetGroup(group).IsMusicLike();
		}
        
		[Obsolete("Better use AudioController.GetGroup(group).isMuted() instead")]
		public static bool IsGroupSettingsMuted(StreamGroup group)
		{
			// Mute state is shared: a music-like group reports the MUSIC group's mute flag and
			// every other group reports the FX group's.
			return IsMusicLikeGroup(group) ?
				AudioController.GetGroup(StreamGroup.MUSIC).IsMuted() : AudioController.GetGroup(StreamGroup.FX).IsMuted();
		}
		
		[Obsolete("Use AudioController.GetGroup().Volume instead")]
		public static float GetGroupVolume(StreamGroup group)
		{
			return AudioController.GetGroup(group).Volume;
		}
		
		[Obsolete("Use AudioController.GetGroup().Solo instead")]
		public static bool IsSoloGroup(StreamGroup group)
		{
			return AudioController.GetGroup(group).Solo;
		}
	}
}
