using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.View
{
    /// <summary>
    /// Writes a string to the TMP_Text or else the Text on an object.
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

            target.GetComponent<Text>().text = text;
        }
    }
}
