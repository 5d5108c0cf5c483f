// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject:
// plain objects run by the stand-in player loop (Player.cs); nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public int GetInstanceID() => throw new NotImplementedException();
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => throw new NotImplementedException();
        public static void DestroyImmediate(Object obj) => throw new NotImplementedException();
        public static void DontDestroyOnLoad(Object target) => throw new NotImplementedException();
        public static Object Instantiate(Object original) => throw new NotImplementedException();
        public static T Instantiate<T>(T original) where T : Object => throw new NotImplementedException();
        public static T Instantiate<T>(T original, Transform parent) where T : Object => throw new NotImplementedException();
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => throw new NotImplementedException();
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => throw new NotImplementedException();
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => throw new NotImplementedException();
        public static T FindObjectOfType<T>() where T : Object => throw new NotImplementedException();
        public static Object FindObjectOfType(Type type) => throw new NotImplementedException();
        public static T[] FindObjectsOfType<T>() where T : Object => throw new NotImplementedException();
        public static Object[] FindObjectsOfType(Type type) => throw new NotImplementedException();
    }

    public sealed class GameObject : Object
    {
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { this.name = name; }
        public GameObject(string name, params Type[] components) : this(name) { }
        public Transform transform => throw new NotImplementedException();
        public GameObject gameObject => this;
        public bool activeSelf => throw new NotImplementedException();
        public bool activeInHierarchy => throw new NotImplementedException();
        public void SetActive(bool value) => throw new NotImplementedException();
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;
        public SceneManagement.Scene scene => throw new NotImplementedException();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => throw new NotImplementedException();
        public T GetComponent<T>() => throw new NotImplementedException();
        public Component GetComponent(Type type) => throw new NotImplementedException();
        public T[] GetComponents<T>() => throw new NotImplementedException();
        public T GetComponentInChildren<T>(bool includeInactive = false) => throw new NotImplementedException();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => throw new NotImplementedException();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => throw new NotImplementedException();
        public T GetComponentInParent<T>() => throw new NotImplementedException();
        public Component GetComponentInParent(Type type) => throw new NotImplementedException();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => throw new NotImplementedException();
        public static GameObject Find(string name) => throw new NotImplementedException();
        public static GameObject FindWithTag(string tag) => throw new NotImplementedException();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => throw new NotImplementedException();
    }

    public class Component : Object
    {
        public GameObject gameObject => throw new NotImplementedException();
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool isActiveAndEnabled => throw new NotImplementedException();
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => throw new NotImplementedException();
        public void InvokeRepeating(string methodName, float time, float repeatRate) => throw new NotImplementedException();
        public void CancelInvoke() => throw new NotImplementedException();
        public void CancelInvoke(string methodName) => throw new NotImplementedException();
        public bool IsInvoking(string methodName) => throw new NotImplementedException();
        public Coroutine StartCoroutine(IEnumerator routine) => throw new NotImplementedException();
        public void StopCoroutine(Coroutine routine) => throw new NotImplementedException();
        public void StopCoroutine(IEnumerator routine) => throw new NotImplementedException();
        public void StopAllCoroutines() => throw new NotImplementedException();
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => throw new NotImplementedException();
    }

    public sealed class Coroutine : YieldInstruction { }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { Seconds = seconds; } internal float Seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public WaitForSecondsRealtime(float time) => throw new NotImplementedException();
        public override bool keepWaiting => throw new NotImplementedException();
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void RaiseCompleted() => completed?.Invoke(this);
    }
}
