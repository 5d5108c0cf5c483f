/*
 * Shows this text only while the enclosing Toggle is on. The state is synced once at Start and
 * again on every value change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App
{
    public class ToggleGroupButtonTMPtextActivator : MonoBehaviour
    {
        private TextMeshProUGUI _text;

        private Toggle _toggle;
        // Start is called before the first frame update
        void Start()
        {
            _text = GetComponent<TextMeshProUGUI>();
            // GetComponentInParent also checks this object itself. A Toggle must exist here or on
            // an ancestor, or Start throws.
            _toggle = gameObject.GetComponentInParent(typeof(Toggle)) as Toggle;
            ToggleValueChanged();
            _toggle.onValueChanged.AddListener(a => { ToggleValueChanged(); });
        }

        private void ToggleValueChanged()
        {
            _text.gameObject.SetActive(_toggle.isOn);
        }
        
    }
}
