// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro): text components that
// keep their text and colour (colour comes from UnityEngine.UI.Graphic); nothing is rendered.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private bool m_enableAutoSizing;

        public string text { get => m_text; set => m_text = value; }

        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }

        public void SetText(string sourceText) => text = sourceText;

        /// Lays the text out at once; without rendering there is nothing to lay out.
        public void ForceMeshUpdate() { }
    }

    /// A text on a UI canvas.
    public class TextMeshProUGUI : TMP_Text { }

    /// A text in the world (a MeshRenderer's text).
    public class TextMeshPro : TMP_Text { }
}
