// Stand-in for UnityEngine.Resources and TextAsset: registered prefabs (Player.RegisterPrefab), data
// files under Player.ResourcesPath (JSON ScriptableObjects, text assets) and blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        internal TextAsset() : this(Array.Empty<byte>()) { }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => Encoding.UTF8.GetString(_bytes);
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Type[]> s_prefabs = new Dictionary<string, Type[]>();
        private static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

        internal static void Reset() { s_prefabs.Clear(); ClearCache(); }
        internal static void ClearCache() { s_cache.Clear(); Serializer.Reset(); }
        private static string File(string path, params string[] extensions) =>
            extensions.Select(e => Path.Combine(Player.ResourcesPath, path + e)).FirstOrDefault(System.IO.File.Exists);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var key = (path, type);
            if (s_cache.TryGetValue(key, out var cached) && Object.Alive(cached)) return cached;
            Object result = null;
            if (s_prefabs.TryGetValue(path, out var components) && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                var template = LoadPrefab(path, components);
                result = typeof(Component).IsAssignableFrom(type) ? template.GetComponent(type) : template;
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var file = File(path, ".json");
                if (file != null) result = Serializer.LoadAsset(Serializer.Concrete(type), System.IO.File.ReadAllText(file), Path.GetFileName(path));
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var file = File(path, ".json", ".txt", ".bytes");
                if (file != null) result = new TextAsset(System.IO.File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            else if (typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                result = Serializer.Placeholder(type, Path.GetFileName(path)); // art is blank
            // A type other than a prefab, a ScriptableObject or a text asset reaches this line
            // with a blank placeholder even when no file exists, whereas Unity's Load gives null
            // for a path that holds no asset.
            if (result != null) s_cache[key] = result;
            return result;
        }
        private static GameObject LoadPrefab(string path, Type[] components)
        {
            var key = (path, typeof(GameObject));
            if (s_cache.TryGetValue(key, out var cached) && Object.Alive(cached)) return (GameObject)cached;
            var go = Serializer.MakeTemplate(Path.GetFileName(path), components);
            s_cache[key] = go;
            return go;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects(typeof(T), true).Cast<T>().ToArray();
        /// <summary>
        /// Returns an operation that is already finished and frees nothing, unlike Unity, which
        /// unloads assets that are no longer referenced in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}
