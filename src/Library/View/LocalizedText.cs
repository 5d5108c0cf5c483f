using System;
using System.Linq;
using Mafia.Library.Common;
using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// Shows a text of the current locale on the Text or TMP_Text of its object. The last text set
    /// from keys is rebuilt by ReloadText after the locale changes.
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        /// <summary>
        /// Shown at Start, unless a text was set before.
        /// </summary>
        [SerializeField]
        private string _key;

        private Func<string> _textSource;
        private bool _textSet;

        private void Start()
        {
            if (!_textSet && !string.IsNullOrEmpty(_key)) SetText(_key);
        }

        /// <summary>
        /// With arguments the locale text is formatted with string.Format.
        /// </summary>
        public void SetText(string key, params object[] args)
        {
            Show(() => Format(GetText(key), args));
        }

        /// <summary>
        /// Shows the string as it is; ReloadText leaves it unchanged.
        /// </summary>
        public void SetExactText(string text)
        {
            _textSource = null;
            _textSet = true;
            TextOutput.Write(gameObject, text);
        }

        public void SetMultiText(string delimiter, string[] keys)
        {
            Show(() => string.Join(delimiter, keys.Select(GetText)));
        }

        public void SetMultiText(string delimiter, params Tuple<string, object[]>[] data)
        {
            Show(() => string.Join(delimiter, data.Select(item => Format(GetText(item.Item1), item.Item2))));
        }

        public void ReloadText()
        {
            if (_textSource != null) TextOutput.Write(gameObject, _textSource());
        }

        private void Show(Func<string> textSource)
        {
            _textSource = textSource;
            _textSet = true;
            TextOutput.Write(gameObject, textSource());
        }

        /// <summary>
        /// Without a LocaleHelper (no Context yet) the key itself is shown.
        /// </summary>
        private static string GetText(string key)
        {
            return Context.LocaleHelper != null ? Context.LocaleHelper.GetText(key) : key;
        }

        private static string Format(string text, object[] args)
        {
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
