/*
 * Base for language storages. Subclasses load a language and then call SetReadyLanguage, which
 * records it, sets up texts through LocalizationManager, saves the choice and raises
 * OnLanguageLoaded. It also keeps two sound tables, for language-specific and language-independent
 * clips, keyed by lower-cased clip name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.Localization
{
    public abstract class LocalizationStorage
    {
        protected const string log_prefix = "LocalizationManager: ";

        internal static SafeEvent<Action<Languages.Language>> OnLanguageLoaded;

        protected Languages.Language loaded_lang;

        protected internal Dictionary<string, AudioClip> language_sounds = new Dictionary<string, AudioClip>();
        protected internal Dictionary<string, AudioClip> nonlanguage_sounds = new Dictionary<string, AudioClip>();

        public abstract void InitLanguage();

        public abstract void InitLanguage(Languages.Language required_lang);

        /// <summary>
        /// Until a language is ready, returns the detected language instead of Unknown.
        /// </summary>
        public virtual Languages.Language GetLoadedLang()
        {
            if (this.loaded_lang == Languages.Language.Unknown)
                return Languages.DetectLanguage();

            return this.loaded_lang;
        }

        /// <summary>
        /// Caching set language function
        /// </summary>
        /// <param name="lang"></param>
        protected void SetReadyLanguage(Languages.Language lang)
        {
            // Stored first, so code run by the following calls already sees the new language as
            // loaded.
            this.loaded_lang = lang;
            LocalizationManager.InitLanguageText(lang);

            Languages.SaveSetting(lang);

            OnLanguageLoaded?.Invoke(lang);
        }

        /// <summary>
        /// Метод преобразовывает аудиоклипы в ассоциативный список,которые находится на в директории Resources
        /// </summary>
        /// <param name="clip">аудиоклипы полученные в ходе обработки локализации <see cref="LocalizationStorage"/></param>
        protected internal void AddSound(AudioClip clip, Dictionary<string, AudioClip> list)
        {
            try
            {
                // Keys are lower-cased, so "Click" and "click" collide. Dictionary.Add throws on
                // the duplicate, the error is logged, and the first clip stays.
                list.Add(clip.name.ToLower(), clip);
            }
            catch (ArgumentException e)
            {
                Utils.LogException(e, "LocalizationManager: Can't add sound [" + clip.name + "]");
            }
        }

        #region Sound

        public virtual bool TryGetSoundLang(string name, out AudioClip result)
        {
            // Lower-cased to match the keys written by AddSound.
            name = name.ToLower();
            return this.language_sounds.TryGetValue(name, out result);
        }

        public virtual bool TryGetSoundNonLang(string name, out AudioClip result)
        {
            if (this.nonlanguage_sounds.Count == 0)
            {
                result = null;
                return true;
            } 

            name = name.ToLower();
            return this.nonlanguage_sounds.TryGetValue(name, out result);
        }

        #endregion

        public virtual bool IsLanguageReady() => this.loaded_lang != Languages.Language.Unknown;
    }
}
