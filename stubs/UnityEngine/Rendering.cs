// Stand-in for UnityEngine's rendering components and art assets: Renderer, SpriteRenderer, Sprite,
// Material, Camera, Canvas and RenderMode. They keep the values the game sets; nothing is drawn,
// and sprites and materials are blank placeholders.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        [SerializeField] private Vector2 m_MainTextureOffset;

        internal Material() { }
        /// A copy of the source material.
        internal Material(Material source) { name = source.name; m_MainTextureOffset = source.m_MainTextureOffset; }
        public Vector2 mainTextureOffset { get => m_MainTextureOffset; set => m_MainTextureOffset = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        private Material m_Instance;
        private object m_InstanceOwner; // not copied by Instantiate: a clone makes its own copy

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        /// This renderer's own copy of its material, made on first use, so changes leave other users untouched.
        public Material material
        {
            get
            {
                if (!ReferenceEquals(m_InstanceOwner, this) || !ReferenceEquals(m_Material, m_Instance))
                {
                    m_Instance = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material();
                    m_InstanceOwner = this;
                    m_Material = m_Instance;
                }
                return m_Instance;
            }
            set => m_Material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    /// Screen and world coordinates are the same here: the screen maps one to one onto the world.
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        /// The active camera tagged "MainCamera", else the first active camera.
        public static Camera main
        {
            get
            {
                var tagged = GameObject.FindWithTag("MainCamera");
                var camera = tagged != null ? tagged.GetComponent<Camera>() : null;
                return camera != null ? camera : FindObjectOfType<Camera>();
            }
        }

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(position);
    }

    public enum RenderMode { WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        /// Brings every canvas's layout up to date; nothing is laid out here.
        public static void ForceUpdateCanvases() { }
    }
}
