// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Image and Text: UI components that keep their
// colour, material, sprite and text (the host prints them); nothing is rendered.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;
        private static Material s_DefaultMaterial;

        /// The material used when none is set (Unity's default UI material).
        internal static Material defaultGraphicMaterial => s_DefaultMaterial ??= new Material { name = "Default UI Material" };
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_AlphaHitTestMinimumThreshold;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float alphaHitTestMinimumThreshold { get => m_AlphaHitTestMinimumThreshold; set => m_AlphaHitTestMinimumThreshold = value; }

        /// Sizes the image to its sprite; sprites here are blank and have no size of their own, so the size stays.
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
