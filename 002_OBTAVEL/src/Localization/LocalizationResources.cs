/*
 * Loads localized audio clips from Resources. Clips shared by all languages are loaded once in the
 * constructor. Per-language clips are reloaded into language_sounds when a language is
 * initialised, after which SetReadyLanguage marks that language as loaded.
 */
using UnityEngine;

namespace OBTAVEL.Localization
{
    public class LocalizationResources : LocalizationStorage
    {
        const string multilanguage_path = "Sounds/MultiLanguage/";
        const string nonlanguage_path = "Sounds/NonLanguage/";

        public LocalizationResources()
        {
            AudioClip[] clips = Resources.LoadAll<AudioClip>(nonlanguage_path);
            for (int i = 0; i < clips.Length; ++i)
            {
                AddSound(clips[i], nonlanguage_sounds);
            }
        }

        public override void InitLanguage()
        {
            InitLanguageSounds(Languages.DetectLanguage(true));
        }

        public override void InitLanguage(Languages.Language required_lang)
        {
            // Asking again for the language already loaded does nothing; the parameterless
            // overload has no such check and always reloads.
            if (loaded_lang == required_lang)
                return;

            if (!Languages.IsAvailable(required_lang))
            {
                Debug.LogError("LocalizationManager: Language are not available for project " + required_lang);
                return;
            }

            InitLanguageSounds(required_lang);
        }

        void InitLanguageSounds(Languages.Language required_lang)
        {
            // Clears the previous language's clips first so none remain after a switch; the folder
            // is named after the enum value, as in Sounds/MultiLanguage/<name>/.
            language_sounds.Clear();
            AudioClip[] clips = Resources.LoadAll<AudioClip>(multilanguage_path + required_lang + "/");
            if (Debug.isDebugBuild) Debug.Log("LocalizationManager: Initialization localization resources for " + required_lang);

            for (int i = 0; i < clips.Length; ++i)
            {
                AddSound(clips[i], language_sounds);
            }
            SetReadyLanguage(required_lang);
        }
    }
}
