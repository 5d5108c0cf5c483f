// Stand-in for UnityEngine.GameObject: a list of components (a RectTransform first), active state,
// tag and layer; the lifecycle it drives lives in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly RectTransform m_transform;
        internal bool m_active = true;
        internal SceneManagement.SceneState m_owner; // read on roots only (see Owner)

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new RectTransform { m_go = this };
            m_components.Add(m_transform);
            m_owner = Engine.NewObjectOwner;
            Engine.Register(this);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        /// The scene (or DontDestroyOnLoad, or the asset state of a template) of this object's root.
        internal SceneManagement.SceneState Owner => m_transform.root.m_go.m_owner;
        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeInHierarchy => m_active && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            Engine.ActiveChanged(this, was);
        }
        /// <summary>
        /// The setter takes any string here, unlike Unity, which throws when the tag is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent needs a Component type: " + componentType);
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_transform;
            var type = Serializer.Concrete(componentType);
            if (type == null) { Debug.LogError("AddComponent: cannot add the abstract type " + componentType.Name); return null; }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && m_components.Any(c => c.GetType() == type))
            {
                Debug.LogWarning($"Can't add component '{type.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            Component comp;
            try { comp = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException?.ToString() ?? e.ToString()); return null; }
            comp.m_go = this;
            m_components.Add(comp);
            Engine.ComponentAdded(comp);
            return comp;
        }

        public T GetComponent<T>() { foreach (var c in m_components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => m_components.FirstOrDefault(type.IsInstanceOfType);
        /// <summary>
        /// Internal here, so game code cannot call it, unlike Unity, where GameObject.GetComponents
        /// is public.
        /// </summary>
        internal T[] GetComponents<T>() => m_components.OfType<T>().ToArray();

        /// This object and its descendants, depth first (inactive ones only if asked).
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in m_transform.m_children.ToArray())
                foreach (var g in child.m_go.Tree(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.m_go.activeInHierarchy) yield return t.m_go;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.m_components).OfType<T>().ToArray();
        internal T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public Component GetComponentInParent(Type type) => Ancestry(false).SelectMany(g => g.m_components).FirstOrDefault(type.IsInstanceOfType);
        internal T[] GetComponentsInParent<T>(bool includeInactive = false) => Ancestry(includeInactive).SelectMany(g => g.m_components).OfType<T>().ToArray();

        /// <summary>
        /// A tag that no active object carries, defined or not, gives null here, whereas Unity
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.LiveObjects(false).FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }
}
