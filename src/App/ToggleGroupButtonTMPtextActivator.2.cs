using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App
{
    /// <summary>
    /// Shows this text only while the Toggle in its parents is on.
    /// </summary>
    public class ToggleGroupButtonTMPtextActivator : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        private Toggle _toggle;

        private void Start()
        {
            _text = GetComponent<TextMeshProUGUI>();
            _toggle = (Toggle) gameObject.GetComponentInParent(typeof(Toggle));

            // Applies the current state at once, because the listener only reacts to later
            // changes.
            ToggleValueChanged();
            _toggle.onValueChanged.AddListener(a => { ToggleValueChanged(); });
        }

        private void ToggleValueChanged()
        {
            _text.gameObject.SetActive(_toggle.isOn);
        }
    }
}
