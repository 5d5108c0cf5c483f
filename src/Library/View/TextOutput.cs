using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.View
{
    /// <summary>
    /// Writes a string to the TMP_Text or Text on an object, adding a Text if it has neither.
    /// </summary>
    internal static class TextOutput
    {
        public static void Write(GameObject target, string text)
        {
            var tmpText = target.GetComponent<TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = text;
                return;
            }

            var uiText = target.GetComponent<Text>();
            if (uiText == null) uiText = target.AddComponent<Text>();
            uiText.text = text;
        }
    }
}
