// Stand-in for UnityEngine.Input, KeyCode, LayerMask, Ray, Physics2D, Collider2D, BoxCollider2D and
// RaycastHit2D: the only pointer is Player.Click's press, held over its target for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { R = 114 }

    public static class Input
    {
        private static GameObject s_target;
        private static int s_phase; // 0 none, 1 clicked (before the next frame), 2 pressed this frame, 3 released this frame
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && s_phase == 2;
        public static bool GetMouseButton(int button) => button == 0 && s_phase == 2;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_phase == 3;
        public static bool GetKeyDown(KeyCode key) => false;

        /// The object under the pointer while a click's press lasts (for the raycasts).
        internal static GameObject PressedTarget => s_phase != 0 && Object.Alive(s_target) && s_target.activeInHierarchy ? s_target : null;
        internal static void Press(GameObject target)
        {
            s_target = target;
            s_phase = 1;
            mousePosition = target.transform.position;
        }
        internal static void NextFrame()
        {
            if (s_phase == 1 || s_phase == 2) s_phase++;
            else { s_phase = 0; s_target = null; }
        }
        internal static void Reset() { s_phase = 0; s_target = null; mousePosition = default; }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>
        {
            [0] = "Default", [1] = "TransparentFX", [2] = "Ignore Raycast", [4] = "Water", [5] = "UI", [8] = "Tutorial", [9] = "UpperUi",
        };
        private int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        public static int NameToLayer(string layerName)
        {
            foreach (var p in s_names) if (p.Value == layerName) return p.Key;
            return -1;
        }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        internal Ray(Vector3 origin) { this.origin = origin; }
    }

    public abstract class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);
        /// Hits the enabled Collider2D of the object that a click is pressing, whatever the ray (the stand-in has no geometry).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var collider = PressedCollider();
            if (collider == null || (DefaultRaycastLayers & 1 << collider.gameObject.layer) == 0) return default;
            return new RaycastHit2D { collider = collider };
        }
        internal static Collider2D PressedCollider() => Input.PressedTarget?.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled);
    }
}
