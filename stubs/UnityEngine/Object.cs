// Stand-in for UnityEngine.Object, Component, Behaviour, MonoBehaviour, ScriptableObject and the yield
// instructions: plain objects run by the stand-in player loop (Engine.cs); nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        private string m_name;

        public string name
        {
            get => this is Component c && c.m_go != null ? c.m_go.name : m_name;
            set { if (this is Component c && c.m_go != null) c.m_go.name = value; else m_name = value; }
        }
        /// Unity's "fake null": a destroyed object compares equal to null.
        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Plain reference equality here, so a destroyed object's Equals(null) is false, unlike
        /// Unity, whose Equals gives true there just as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => m_id;
        /// <summary>
        /// Gives only the name here, unlike Unity, which adds the type name in parentheses after
        /// it.
        /// </summary>
        public override string ToString() => name;
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_id = ++s_nextId; return o; }

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroy(target);
        public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serializer.Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Serializer.Instantiate(original, parent, instantiateInWorldSpace);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        internal static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; Engine.EnabledChanged(this); }
        }
        /// For a MonoBehaviour: it has had OnEnable and is not disabled since (as Unity).
        internal bool isActiveAndEnabled => this is MonoBehaviour mb
            ? mb.m_onEnabled
            : m_enabled && Alive(this) && m_go.activeInHierarchy && Engine.IsLive(m_go);
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_onEnabled, m_started;
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutine(this, null);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        internal static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public class YieldInstruction { }
    /// A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_resumeFrame, m_endOfFrame;
        internal double m_resumeTime;
        internal bool m_done;
        internal Coroutine() { }
    }
    public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { Seconds = seconds; } internal float Seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() { progress = 1f; isDone = true; }
    }
}
