using UnityEngine;
using OBTAVEL.Localization;

namespace OBTAVEL
{
    /// <summary>
    /// Owns the language's voice clips (LocalizationResources) and text; the detected language is
    /// loaded at start.
    /// </summary>
    public static class LocalizationManager
    {
        const string text_folder = "Localization/";

        static readonly LocalizationStorage storage = new LocalizationResources();

        /// <summary>
        /// The loaded language's text from Resources/Localization/[language].json, null when there
        /// is none.
        /// </summary>
        public static LocalizationText text { get; private set; }

        [AwakeStatic]
        public static void StaticAwake()
        {
            AwakeStatic.Done(typeof(LocalizationManager));
            storage.InitLanguage();
        }

        public static string FileExtension(TextFormat format)
        {
            switch (format)
            {
                case TextFormat.JsonSingleRoot:
                case TextFormat.JsonSeveralRoot:
                    return ".json";
                case TextFormat.XmlSingleRoot:
                case TextFormat.XmlSeveralRoot:
                    return ".xml";
                case TextFormat.Obsolete:
                    return ".csv";
                default:
                    return string.Empty;
            }
        }

        public static void InitLanguageText(Languages.Language lang)
        {
            LocalizationText result = null;
            TextAsset asset = Resources.Load<TextAsset>(text_folder + lang.ToString().ToLower());
            if (asset != null && LocalizationText.TryParse(asset.text, TextFormat.JsonSingleRoot, out result, lang.ToString()) && result != null)
                result.loaded_lang = lang;
            text = result;
        }

        /// <summary>
        /// The language's clip, else the language-neutral one; a missing clip is logged and answered
        /// by an empty clip of that name, as callers read its length.
        /// </summary>
        public static AudioClip GetSound(string name)
        {
            AudioClip clip;
            if ((storage.TryGetSoundLang(name, out clip) || storage.TryGetSoundNonLang(name, out clip)) && clip != null)
                return clip;

            Debug.LogWarning("LocalizationManager: Sound not found [" + name + "]");
            return AudioClip.Create(name, 0, 1, 44100, false);
        }
    }
}
