/*
 * Obsolete wrapper that fetches a clip by name through LocalizationManager.GetSound; the
 * multilanguage argument is not passed on.
 */
using System;
using UnityEngine;
using OBTAVEL;

namespace OBTAVEL.Audio
{
    [Obsolete("This logic move to LocalizationManager.")]
	public static class LanguageAudio
	{
        public static AudioClip GetSoundByName(string name, bool multilanguage = true)
        {
            return LocalizationManager.GetSound(name);
        }
	}
}
