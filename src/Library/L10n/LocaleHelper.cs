using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Mafia.Library.L10n
{
    /// <summary>
    /// Gives the texts of the current locale, read from Resources/Locale/&lt;locale&gt;.json (one flat
    /// object, key to text). The chosen locale is kept in PlayerPrefs.
    /// </summary>
    [DisallowMultipleComponent]
    public class LocaleHelper : MonoBehaviour
    {
        private const string LOCALE_PREF = "LocaleHelper_locale";
        private const string LOCALE_FOLDER = "Locale/";

        /// <summary>
        /// The available locales, in the order the next and previous arrows cycle through them;
        /// the first is the default.
        /// </summary>
        private static readonly string[] Locales = { "en", "ru" };

        private string _currentLocale;
        private Dictionary<string, string> _texts;

        /// <summary>
        /// An unknown key gives the key itself.
        /// </summary>
        public string GetText(string key)
        {
            EnsureLoaded();
            return _texts.TryGetValue(key, out var text) ? text : key;
        }

        public string GetCurrentLocaleKey()
        {
            EnsureLoaded();
            return _currentLocale;
        }

        public string GetNextLocaleKey()
        {
            return Locales[(GetLocaleIndex() + 1) % Locales.Length];
        }

        public string GetPrevLocaleKey()
        {
            return Locales[(GetLocaleIndex() + Locales.Length - 1) % Locales.Length];
        }

        public void SetLocale(string localeKey)
        {
            PlayerPrefs.SetString(LOCALE_PREF, localeKey);
            PlayerPrefs.Save();
            Load(localeKey);
        }

        private int GetLocaleIndex()
        {
            return System.Array.IndexOf(Locales, GetCurrentLocaleKey());
        }

        private void EnsureLoaded()
        {
            if (_texts != null) return;

            Load(PlayerPrefs.GetString(LOCALE_PREF, Locales[0]));
        }

        private void Load(string localeKey)
        {
            _texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>(LOCALE_FOLDER + localeKey).text);
            _currentLocale = localeKey;
        }
    }
}
