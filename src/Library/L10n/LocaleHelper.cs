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
            return key != null && _texts.TryGetValue(key, out var text) ? text : key;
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

        /// <summary>
        /// An unknown locale falls back to the default.
        /// </summary>
        public void SetLocale(string localeKey)
        {
            if (System.Array.IndexOf(Locales, localeKey) < 0) localeKey = Locales[0];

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

            var localeKey = PlayerPrefs.GetString(LOCALE_PREF, Locales[0]);
            if (System.Array.IndexOf(Locales, localeKey) < 0) localeKey = Locales[0];
            Load(localeKey);
        }

        private void Load(string localeKey)
        {
            var asset = Resources.Load<TextAsset>(LOCALE_FOLDER + localeKey);
            if (asset == null) Debug.LogWarning("[LocaleHelper] No texts for locale " + localeKey);
            _texts = asset == null
                ? new Dictionary<string, string>()
                : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            _currentLocale = localeKey;
        }
    }
}
