// Stand-in for I2 Localization (I2.Loc): the current language, and terms that, with no language source here, translate to themselves.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static readonly List<string> _languages = new List<string> { "English", "Korean" };
        private static string _currentLanguage = "English";

        // Setting a language that is not among the languages leaves the current one.
        public static string CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                foreach (string language in _languages)
                    if (string.Equals(language, value, System.StringComparison.OrdinalIgnoreCase))
                    {
                        _currentLanguage = language;
                        return;
                    }
            }
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term) { return term; }

        public static class Lobby
        {
            public static string option_graphic_low { get { return Get("Lobby/option_graphic_low"); } }
            public static string option_graphic_mid { get { return Get("Lobby/option_graphic_mid"); } }
            public static string option_graphic_high { get { return Get("Lobby/option_graphic_high"); } }
            public static string option_sound_music { get { return Get("Lobby/option_sound_music"); } }
            public static string option_sound_sfx { get { return Get("Lobby/option_sound_sfx"); } }
        }
    }

    // The component that localizes a text; while it calls a text's callback, MainTranslation holds the text being set.
    public class Localize : MonoBehaviour
    {
        public static string MainTranslation;
    }
}
