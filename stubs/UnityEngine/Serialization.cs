// The stand-in's serialization (no Unity counterpart of its own): what a scene or prefab file would
// fill into serialized fields, the data assets read from JSON, and Instantiate's copy of an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
#pragma warning disable SYSLIB0050 // the Serializable flag is what Unity reads too

namespace UnityEngine
{
    internal static class Serializer
    {
        private enum Kind { Scene, Template, Asset }
        private sealed class Ctx { public Kind Kind; public GameObject Go; public GameObject Root; public HashSet<GameObject> Placed; public int Depth; }
        /// <summary>
        /// Nested serializable classes are filled and copied at most 8 levels deep, while Unity's
        /// serializer stops at a depth of 10.
        /// </summary>
        private const int MaxDepth = 8;
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, ScriptableObject> s_assets = new Dictionary<Type, ScriptableObject>();
        private static Type[] s_types;
        private static int s_assemblyCount;

        internal static void Reset() => s_assets.Clear();

        // ---- types ----
        private static bool IsCore(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        private static bool IsEvent(Type t)
        {
            if (!t.IsClass || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            for (var b = t; b != null; b = b.BaseType) if (b.Namespace == "UnityEngine.Events") return true;
            return false;
        }
        internal static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && !t.IsArray && (t.Attributes & TypeAttributes.Serializable) != 0
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !IsList(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && !(t.Namespace ?? "").StartsWith("Newtonsoft");
        /// Whether Unity would serialize a field of this type.
        private static bool Serializable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType())
            || IsList(t) && Serializable(t.GetGenericArguments()[0]) || IsSerializableClass(t) || IsEvent(t);
        /// <summary>
        /// Any value type passes, and so does an array or list whose elements are themselves arrays
        /// or lists, so plain structs not marked [Serializable] and nested collections are kept,
        /// where Unity skips such fields.
        /// </summary>
        private static bool IsSerializedField(FieldInfo f) => !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
        /// Serialized fields (public or [SerializeField]) of the type and its bases, up to the engine's base classes.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsCore(t); t = t.BaseType)
                list.InsertRange(0, t.GetFields(Declared).Where(IsSerializedField));
            return s_fields[type] = list.ToArray();
        }
        private static IEnumerable<Type> AllTypes()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_types == null || assemblies.Length != s_assemblyCount)
            {
                s_assemblyCount = assemblies.Length;
                s_types = assemblies.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } }).ToArray();
            }
            return s_types;
        }
        /// The type itself, or for an abstract one a concrete subclass (Renderer → SpriteRenderer, Collider2D → BoxCollider2D).
        internal static Type Concrete(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface) return type;
            var subs = AllTypes().Where(t => !t.IsAbstract && !t.IsInterface && type.IsAssignableFrom(t)).ToArray();
            return subs.FirstOrDefault(t => t.FullName == "UnityEngine.SpriteRenderer" || t == typeof(BoxCollider2D)) ?? subs.FirstOrDefault();
        }
        private static object Create(Type t)
        {
            try { return typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Activator.CreateInstance(t, true); }
            catch (Exception e) { Debug.LogError($"[Serializer] cannot create {t.Name}: {(e.InnerException ?? e).Message}"); return null; }
        }
        /// A blank asset (Sprite, AudioClip, Material …) named as given.
        internal static Object Placeholder(Type type, string name)
        {
            var t = Concrete(type);
            if (t == null) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(t, true); }
            catch (Exception) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); o.m_id = new Object().m_id; }
            o.name = name;
            return o;
        }
        private static string FieldObjectName(string field)
        {
            if (field.StartsWith("<")) field = field.Substring(1, field.IndexOf('>') - 1);
            return field.StartsWith("_") ? field.Substring(1) : field;
        }

        // ---- filling ----
        internal static void FillScene(List<GameObject> placed)
        {
            var set = new HashSet<GameObject>(placed);
            foreach (var go in placed.ToArray())
                if (!go.m_destroyed)
                    foreach (var c in go.m_components.ToArray())
                        Fill(c, new Ctx { Kind = Kind.Scene, Go = go, Placed = set });
        }
        private static void FillTemplate(GameObject root)
        {
            Engine.s_templateDepth++;
            try
            {
                foreach (var go in root.Tree(true).ToArray())
                    foreach (var c in go.m_components.ToArray())
                        Fill(c, new Ctx { Kind = Kind.Template, Go = go, Root = root });
            }
            finally { Engine.s_templateDepth--; }
        }
        private static void FillAsset(ScriptableObject so)
        {
            Engine.s_templateDepth++;
            try { Fill(so, new Ctx { Kind = Kind.Asset }); }
            finally { Engine.s_templateDepth--; }
        }
        private static void Fill(object target, Ctx ctx)
        {
            foreach (var f in Fields(target.GetType()))
            {
                try
                {
                    var v = f.GetValue(target);
                    var nv = FillValue(v, f.FieldType, f.Name, ctx);
                    if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
                }
                catch (Exception e) { Debug.LogError($"[Serializer] {target.GetType().Name}.{f.Name}: {e.Message}"); }
            }
        }
        private static object FillValue(object v, Type type, string field, Ctx ctx)
        {
            if (type == typeof(string)) return v ?? "";
            if (type.IsArray || IsList(type))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)v ?? (type.IsArray ? Array.CreateInstance(et, 0) : (IList)Activator.CreateInstance(type));
                if (et == typeof(string) || IsSerializableClass(et))
                    for (int i = 0; i < list.Count; i++)
                    {
                        var e = FillValue(list[i], et, field, ctx);
                        if (!ReferenceEquals(e, list[i])) list[i] = e;
                    }
                return list;
            }
            if (IsEvent(type)) return v ?? Create(type);
            if (IsSerializableClass(type))
            {
                var o = v ?? Create(type);
                if (o != null && ctx.Depth < MaxDepth) Fill(o, new Ctx { Kind = ctx.Kind, Go = ctx.Go, Root = ctx.Root, Placed = ctx.Placed, Depth = ctx.Depth + 1 });
                return o;
            }
            if (v != null || !typeof(Object).IsAssignableFrom(type)) return v;
            // Unlike Unity, which leaves an unassigned reference null, a null field of an
            // engine-object type gets an object here: the shared data asset, a blank placeholder,
            // a new template, a component found nearby or a new child object.
            return Resolve(type, field, ctx);
        }
        /// What a scene or prefab file would hold in a null field of an engine-object type.
        private static Object Resolve(Type type, string field, Ctx ctx)
        {
            var name = FieldObjectName(field);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return DataAsset(type);
            bool isObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (!isObject)
            {
                return Placeholder(type, name);
            }
            // An asset has no object to search from, and a field whose name contains "prefab" in
            // any case is treated as a prefab, so each of these gets a new template named after
            // the field; for example, _enemyPrefab gives a template named enemyPrefab.
            if (ctx.Go == null || field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return TemplateFor(name, type);
            if (ctx.Depth >= MaxDepth) return null;
            if (!IsPerField(type))
            {
                // A shared piece is looked up on the field's own object, then on its parents, then
                // on the placed and DontDestroyOnLoad objects, or on the template's tree when
                // filling a template; only when none of these has one is a new child made.
                var found = ctx.Go.GetComponent(type)
                    ?? ctx.Go.Ancestry(true).Skip(1).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null)
                    ?? Candidates(ctx).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
                if (found != null) return found;
            }
            return NewChild(type, name, ctx);
        }
        /// Engine pieces that a scene gives each field its own object: UI, TextMeshPro, Spine, the library's widgets, renderers, colliders, audio.
        private static bool IsPerField(Type t)
        {
            if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t)) return true;
            var ns = t.Namespace ?? "";
            if (ns.StartsWith("UnityEngine.UI") || ns.StartsWith("TMPro") || ns.StartsWith("Spine") || ns == "Mafia.Library.View") return true;
            for (var b = t; b != null; b = b.BaseType)
                if (b.FullName == "UnityEngine.Renderer" || b.FullName == "UnityEngine.SpriteRenderer" || b.FullName == "UnityEngine.Collider2D"
                    || b.FullName == "UnityEngine.AudioSource" || b.FullName == "UnityEngine.Animation") return true;
            return false;
        }
        /// The library's text widgets: a scene file puts each on an object with a Text, which it writes.
        private static bool ShowsText(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (b.FullName == "Mafia.Library.View.LocalizedText" || b.FullName == "Mafia.Library.View.DoubleCounterText"
                    || b.FullName == "Mafia.Library.View.CountdownTimer") return true;
            return false;
        }
        /// Where else a component for a field may be found: the objects the host placed (and DontDestroyOnLoad ones), or the same template.
        private static IEnumerable<GameObject> Candidates(Ctx ctx)
        {
            if (ctx.Kind == Kind.Template) return ctx.Root.Tree(true);
            var ddol = Engine.s_objects.Where(g => !g.m_destroyed && g.Owner == SceneState.DontDestroy);
            return Engine.s_objects.Where(g => !g.m_destroyed && ctx.Placed.Contains(g)).Concat(ddol).ToArray();
        }
        private static Object NewChild(Type type, string name, Ctx ctx)
        {
            var child = new GameObject(name);
            Engine.SetParent(child.transform, ctx.Go.transform, false);
            Component comp = child.transform;
            if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type))
            {
                var t = Concrete(type);
                if (t == null) return null;
                if (ShowsText(t)) child.AddComponent<UI.Text>();
                comp = child.AddComponent(t);
            }
            var childCtx = new Ctx { Kind = ctx.Kind, Go = child, Root = ctx.Root, Placed = ctx.Placed, Depth = ctx.Depth + 1 };
            foreach (var c in child.m_components.ToArray()) Fill(c, childCtx);
            return type == typeof(GameObject) ? child : (Object)comp;
        }
        /// A template (prefab): an object outside every scene that never wakes, carrying the components, filled as a prefab file would be.
        internal static GameObject MakeTemplate(string name, params Type[] components)
        {
            Engine.s_templateDepth++;
            try
            {
                var go = new GameObject(name);
                foreach (var t in components)
                    if (t != typeof(GameObject) && typeof(Component).IsAssignableFrom(t)) go.AddComponent(t);
                FillTemplate(go);
                return go;
            }
            finally { Engine.s_templateDepth--; }
        }
        private static Object TemplateFor(string name, Type type)
        {
            if (Engine.s_templateDepth > 3 * MaxDepth) return null; // prefabs that hold each other
            var go = MakeTemplate(name, type);
            return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
        }

        // ---- data assets ----
        /// The shared data asset of a ScriptableObject type: Resources/Data/<Type>.json of it or a subclass, else a blank instance.
        internal static ScriptableObject DataAsset(Type type)
        {
            // Every field of one ScriptableObject type gets this one shared asset, read from
            // Resources/Data or made blank, where Unity leaves such a field null unless an asset
            // was assigned.
            if (s_assets.TryGetValue(type, out var so)) return so;
            var candidates = new[] { type }.Concat(AllTypes().Where(t => t != type && type.IsAssignableFrom(t))).Where(t => !t.IsAbstract);
            foreach (var t in candidates)
            {
                if (s_assets.TryGetValue(t, out so) && so.GetType() == t) return s_assets[type] = so;
                var path = Path.Combine(Player.ResourcesPath, "Data", t.Name + ".json");
                if (File.Exists(path)) return LoadAsset(t, File.ReadAllText(path), t.Name, a => s_assets[type] = s_assets[t] = a);
            }
            var concrete = Concrete(type);
            if (concrete == null) return null;
            so = ScriptableObject.CreateInstance(concrete);
            so.name = concrete.Name;
            s_assets[type] = so;
            FillAsset(so);
            return so;
        }
        /// A ScriptableObject read from JSON (keys = field names), then filled as an asset.
        internal static ScriptableObject LoadAsset(Type type, string json, string name, Action<ScriptableObject> register = null)
        {
            var so = ScriptableObject.CreateInstance(type);
            so.name = name;
            register?.Invoke(so);
            try { Populate(so, JObject.Parse(json)); }
            catch (Exception e) { Debug.LogError($"[Resources] {name}: {e.Message}"); }
            FillAsset(so);
            return so;
        }
        private static void Populate(object target, JObject json)
        {
            foreach (var f in Fields(target.GetType()))
            {
                var token = json[f.Name];
                if (token == null)
                    foreach (var a in f.GetCustomAttributes(true).Where(a => a.GetType().Name == "FormerlySerializedAsAttribute"))
                        token ??= json[a.GetType().GetProperty("oldName")?.GetValue(a) as string ?? ""];
                if (token == null) continue;
                try { f.SetValue(target, FromJson(token, f.FieldType, f.Name)); }
                catch (Exception e) { Debug.LogError($"[Resources] {target.GetType().Name}.{f.Name}: {e.Message}"); }
            }
        }
        private static object FromJson(JToken token, Type type, string field)
        {
            if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsArray || IsList(type))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (token as JArray ?? new JArray()).Select(t => FromJson(t, et, field)).ToArray();
                var list = type.IsArray ? Array.CreateInstance(et, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++) if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return token is JObject jo ? LoadAsset(Concrete(type), jo.ToString(), FieldObjectName(field)) : DataAsset(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                var name = token.Type == JTokenType.String ? (string)token : FieldObjectName(field);
                if (Resources.s_prefabs.ContainsKey(name)) return Resources.Load(name, type); // a registered prefab
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return TemplateFor(name, type);
                return Placeholder(type, name);
            }
            if ((IsSerializableClass(type) || IsEvent(type)) && token is JObject obj)
            {
                var o = Create(type);
                if (o != null) Populate(o, obj);
                return o;
            }
            if (type.IsEnum && token.Type == JTokenType.String) return Enum.Parse(type, (string)token, true);
            return token.ToObject(type);
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.m_go;
            if (source == null)
            {
                var copy = original.ShallowCopy();
                copy.m_destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.s_suspend++;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                var t = clone.m_transform;
                t.localPosition = worldStays || parent == null ? source.m_transform.position : source.m_transform.localPosition;
                if (parent != null)
                {
                    var scale = source.m_transform.lossyScale;
                    Engine.SetParent(t, parent, worldStays);
                    if (worldStays) t.localScale = Transform.Divide(scale, parent.lossyScale);
                }
            }
            finally { Engine.s_suspend--; }
            if (Engine.s_suspend == 0 && Engine.IsLive(clone) && clone.activeInHierarchy) Engine.Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }
        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.m_active = source.m_active;
            map[source] = go;
            CopyTransform(source.m_transform, go.m_transform);
            map[source.m_transform] = go.m_transform;
            foreach (var c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = Create(c.GetType()) as Component;
                if (copy == null) continue;
                copy.m_go = go;
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.m_transform.m_children.ToArray())
            {
                if (child.m_go.m_destroyed) continue;
                var cc = CloneTree(child.m_go, map);
                cc.m_transform.m_parent = go.m_transform;
                go.m_transform.m_children.Add(cc.m_transform);
            }
            return go;
        }
        private static void CopyTransform(RectTransform from, RectTransform to)
        {
            to.localPosition = from.localPosition; to.localScale = from.localScale;
            to.rotation = from.rotation; to.sizeDelta = from.sizeDelta;
        }
        /// Copies the serialized fields (for the engine's own classes, every field Unity would keep), pointing references into the clone.
        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (var t = from.GetType(); t != null && !IsCore(t); t = t.BaseType)
            {
                bool engineClass = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || !Serializable(f.FieldType) || !engineClass && !IsSerializedField(f)) continue;
                    try { f.SetValue(to, CopyValue(f.GetValue(from), map, depth)); }
                    catch (Exception e) { Debug.LogError($"[Instantiate] {t.Name}.{f.Name}: {e.Message}"); }
                }
            }
        }
        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (IsList(type))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth));
                return nl;
            }
            if (IsEvent(type)) return Create(type); // runtime listeners are not copied (as Unity)
            var copy = Create(type);
            if (copy != null && depth < MaxDepth) CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
