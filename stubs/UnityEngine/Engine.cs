// The stand-in's player loop (no Unity counterpart of its own): the live objects, the lifecycle
// messages sent by reflection, frames, coroutines, Invoke timers, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class SceneInfo { public string Name; public int BuildIndex; public Action Build; }
        private sealed class InvokeEntry { public MonoBehaviour Target; public string Method; public double At; }

        internal static readonly List<GameObject> s_objects = new List<GameObject>(); // every undestroyed object, templates too
        internal static SceneState s_active = new SceneState("", -1);
        internal static readonly List<SceneInfo> s_scenes = new List<SceneInfo>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>(); // awoken, in order
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static readonly List<(Object obj, double at)> s_timedDestroy = new List<(Object, double)>();
        private static readonly List<SceneInfo> s_syncLoads = new List<SceneInfo>();
        private static readonly List<(SceneInfo info, AsyncOperation op)> s_asyncLoads = new List<(SceneInfo, AsyncOperation)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int s_suspend;        // > 0: no lifecycle messages (a scene build and fill, a clone being made)
        internal static int s_templateDepth;  // > 0: new objects are templates (assets)
        internal static List<GameObject> s_building; // objects the host creates in a scene build
        private static bool s_inFrame, s_inEndOfFrame;

        // ---- objects ----
        internal static SceneState NewObjectOwner => s_templateDepth > 0 ? SceneState.Asset : s_active;
        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            if (s_templateDepth == 0) s_building?.Add(go);
        }
        internal static bool IsLive(GameObject go) => Object.Alive(go) && go.Owner != SceneState.Asset;
        private static bool CanRun(GameObject go) => s_suspend == 0 && IsLive(go);
        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive) =>
            s_objects.ToArray().Where(g => IsLive(g) && (includeInactive || g.activeInHierarchy));
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in LiveObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- lifecycle ----
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = Method(mb.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                if (m.Invoke(mb, args) is IEnumerator e && message == "Start") StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }
        internal static void LogException(Exception e) => Debug.LogError(e.ToString());
        /// A method by name on the type or its bases (private ones included), below MonoBehaviour.
        internal static MethodInfo Method(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            return s_methods[key] = m;
        }
        /// Script execution order (Player.SetExecutionOrder): lower runs first; the rest keep their order (0).
        internal static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();
        private static int Order(MonoBehaviour mb)
        {
            for (var t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                if (s_order.TryGetValue(t, out var o)) return o;
            return 0;
        }
        private static IEnumerable<MonoBehaviour> Ordered(IEnumerable<MonoBehaviour> list) => s_order.Count == 0 ? list : list.OrderBy(Order);
        /// The objects became active in the hierarchy: Awake and OnEnable of their components, parents before
        /// children, in execution order.
        internal static void Activate(params GameObject[] roots)
        {
            var list = roots.SelectMany(r => r.Tree(false)).SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToArray();
            foreach (var mb in Ordered(list))
                if (!mb.m_destroyed && mb.m_go.activeInHierarchy) Wake(mb);
        }
        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken) { mb.m_awoken = true; s_behaviours.Add(mb); Send(mb, "Awake"); }
            if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.m_go.activeInHierarchy)
            {
                mb.m_onEnabled = true;
                Send(mb, "OnEnable");
            }
        }
        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_onEnabled) return;
            mb.m_onEnabled = false;
            Send(mb, "OnDisable");
        }
        /// The object went inactive in the hierarchy: OnDisable, and its coroutines stop (as Unity).
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutine(mb, null); }
            foreach (var child in go.m_transform.m_children.ToArray())
                if (child.m_go.m_active) Deactivate(child.m_go);
        }
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!CanRun(go) || was == go.activeInHierarchy) return;
            if (was) Deactivate(go); else Activate(go);
        }
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && CanRun(c.m_go) && c.m_go.activeInHierarchy) Wake(mb);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !Object.Alive(mb) || !CanRun(mb.m_go) || !mb.m_go.activeInHierarchy) return;
            if (mb.m_enabled) Wake(mb); else Disable(mb);
        }
        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, t.m_parent)) return;
            if (p != null && p.IsChildOf(t)) { Debug.LogError($"Cannot make {p.name} the parent of its ancestor {t.name}"); return; }
            var go = t.m_go;
            bool was = go.activeInHierarchy, wasRunning = CanRun(go);
            var owner = go.Owner;
            Vector3 world = t.position, scale = t.lossyScale;
            t.m_parent?.m_children.Remove(t);
            t.m_parent = p;
            if (p != null) p.m_children.Add(t); else go.m_owner = owner;
            if (worldPositionStays)
            {
                t.position = world;
                t.localScale = p == null ? scale : Transform.Divide(scale, p.lossyScale);
            }
            bool now = go.activeInHierarchy;
            if (wasRunning && CanRun(go) && was != now) { if (now) Activate(go); else Deactivate(go); }
            else if (!wasRunning && CanRun(go) && now) Activate(go);
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            if (t > 0) s_timedDestroy.Add((obj, Time.s_time + t));
            else if (!s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj);
        }
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (CanRun(go) && go.activeInHierarchy) Deactivate(go);
                    bool run = CanRun(go);
                    go.m_transform.m_parent?.m_children.Remove(go.m_transform);
                    DestroyTree(go, run);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (CanRun(c.m_go)) Disable(mb);
                        Forget(mb, CanRun(c.m_go));
                    }
                    c.m_destroyed = true;
                    c.m_go.m_components.Remove(c);
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }
        private static void DestroyTree(GameObject go, bool run)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb) Forget(mb, run);
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (var child in go.m_transform.m_children.ToArray()) DestroyTree(child.m_go, run);
        }
        private static void Forget(MonoBehaviour mb, bool sendOnDestroy)
        {
            mb.m_onEnabled = false;
            StopCoroutine(mb, null);
            CancelInvoke(mb, null);
            if (sendOnDestroy && mb.m_awoken && !mb.m_destroyed) Send(mb, "OnDestroy");
        }
        private static void FlushDestroyed()
        {
            for (int i = s_timedDestroy.Count - 1; i >= 0; i--)
                if (s_timedDestroy[i].at <= Time.s_time + 1e-5) { Destroy(s_timedDestroy[i].obj, 0); s_timedDestroy.RemoveAt(i); }
            while (s_pendingDestroy.Count > 0)
            {
                var batch = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }
        internal static void DontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_go;
            if (!Object.Alive(go) || go.Owner == SceneState.Asset) return;
            if (go.m_transform.m_parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_owner = SceneState.DontDestroy;
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            if (Method(mb.GetType(), method, 0) == null) { Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{method} couldn't be called."); return; }
            s_invokes.Add(new InvokeEntry { Target = mb, Method = method, At = Time.s_time + Math.Max(0, time) });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            s_invokes.RemoveAll(e => e.Target == (object)mb && (method == null || e.Method == method));
        private static void RunInvokes()
        {
            foreach (var e in s_invokes.Where(e => e.At <= Time.s_time + 1e-5).OrderBy(e => e.At).ToArray())
            {
                if (!s_invokes.Contains(e)) continue; // cancelled by an earlier one
                if (!Object.Alive(e.Target)) { s_invokes.Remove(e); continue; }
                s_invokes.Remove(e);
                try { Method(e.Target.GetType(), e.Method, 0).Invoke(e.Target, null); }
                catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (!IsLive(mb.m_go) || !mb.m_go.activeInHierarchy || mb.m_destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = mb };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutine(MonoBehaviour mb, Coroutine co)
        {
            foreach (var c in s_coroutines)
                if (c.m_owner == (object)mb && (co == null || c == co)) c.m_done = true;
            s_coroutines.RemoveAll(c => c.m_done);
        }
        /// Runs the coroutine until it yields something to wait for (nested IEnumerators run inside it).
        private static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                var top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.m_done = true; return; }
                if (co.m_done) return;
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                if (y is Coroutine started && started.m_done) continue;
                co.m_wait = y;
                co.m_resumeFrame = Time.s_frameCount + 1;
                co.m_endOfFrame = s_inFrame && !s_inEndOfFrame ? Time.s_frameCount : Time.s_frameCount + 1;
                if (y is WaitForSeconds w) co.m_resumeTime = Time.s_time + w.Seconds;
                return;
            }
        }
        private static void Finish(Coroutine co)
        {
            co.m_done = true;
            foreach (var waiter in s_coroutines.ToArray())
                if (!waiter.m_done && waiter.m_wait == co && Object.Alive(waiter.m_owner)) { waiter.m_wait = null; Step(waiter); }
        }
        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame && Time.s_frameCount >= co.m_endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.s_frameCount >= co.m_resumeFrame && Time.s_time + 1e-5 >= co.m_resumeTime;
                case Coroutine c: return !endOfFrame && c.m_done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.s_frameCount >= co.m_resumeFrame;
            }
        }
        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (!Object.Alive(co.m_owner) || !co.m_owner.m_go.activeInHierarchy) co.m_done = true;
                else if (Ready(co, endOfFrame)) Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- frames ----
        internal static void Frame()
        {
            Time.s_frameCount++;
            double dt = Player.FrameDuration;
            Time.s_unscaledTime += dt;
            Time.s_delta = dt * Time.timeScale;
            Time.s_time += Time.s_delta;
            s_inFrame = true;
            try
            {
                Input.NextFrame();
                ProcessSceneLoads();
                // Each frame sends Start, Update and LateUpdate but never FixedUpdate, which Unity
                // calls on its fixed time step.
                foreach (var mb in Ordered(s_behaviours).ToArray())
                    if (!mb.m_started && mb.m_onEnabled && !mb.m_destroyed) { mb.m_started = true; Send(mb, "Start"); }
                foreach (var mb in Ordered(s_behaviours).ToArray())
                    if (mb.m_started && mb.m_onEnabled && !mb.m_destroyed) Send(mb, "Update");
                RunCoroutines(false);
                RunInvokes();
                try { Player.RaiseTick(); } catch (Exception e) { LogException(e); }
                foreach (var mb in Ordered(s_behaviours).ToArray())
                    if (mb.m_started && mb.m_onEnabled && !mb.m_destroyed) Send(mb, "LateUpdate");
                s_inEndOfFrame = true;
                RunCoroutines(true);
                FlushDestroyed();
            }
            finally { s_inFrame = s_inEndOfFrame = false; }
        }
        internal static void Pause(bool paused)
        {
            var targets = s_behaviours.Where(b => b.m_onEnabled && !b.m_destroyed).ToArray();
            foreach (var mb in targets) if (mb.m_onEnabled) Send(mb, "OnApplicationPause", paused);
            foreach (var mb in targets) if (mb.m_onEnabled) Send(mb, "OnApplicationFocus", !paused);
        }

        // ---- scenes ----
        internal static SceneInfo SceneByName(string name) => s_scenes.LastOrDefault(s => s.Name == name) ?? Missing(name);
        internal static SceneInfo SceneByIndex(int index) => s_scenes.LastOrDefault(s => s.BuildIndex == index) ?? Missing("#" + index);
        private static SceneInfo Missing(string name)
        {
            Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings (Player.RegisterScene).");
            return null;
        }
        internal static AsyncOperation RequestLoad(SceneInfo info, AsyncOperation op)
        {
            if (info == null) return null;
            if (op == null) s_syncLoads.Add(info); else s_asyncLoads.Add((info, op));
            return op;
        }
        /// LoadScene requests load now; the first LoadSceneAsync advances to 0.9, then loads once its activation is allowed.
        private static void ProcessSceneLoads()
        {
            foreach (var info in s_syncLoads.ToArray()) { s_syncLoads.Remove(info); Load(info); }
            if (s_asyncLoads.Count == 0) return;
            var (next, op) = s_asyncLoads[0];
            // Progress climbs by a fixed 0.3 a frame (0, 0.3, 0.6, then held at 0.9), unlike
            // Unity, where it follows the real loading work.
            if (op.progress < 0.9f - 1e-4f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
            else if (op.allowSceneActivation)
            {
                s_asyncLoads.RemoveAt(0);
                Load(next);
                try { op.Finish(); } catch (Exception e) { LogException(e); }
            }
        }
        /// Unloads the active scene (all but DontDestroyOnLoad objects), builds the new one, fills it and wakes it.
        internal static void Load(SceneInfo info)
        {
            var old = s_active;
            foreach (var go in s_objects.ToArray())
                if (!go.m_destroyed && go.m_transform.m_parent == null && go.m_owner == old) DestroyNow(go);

            var scene = new SceneState(info.Name, info.BuildIndex);
            s_active = scene;
            s_suspend++;
            try
            {
                s_building = new List<GameObject>();
                try { info.Build?.Invoke(); } catch (Exception e) { LogException(e); }
                var placed = s_building;
                s_building = null;
                Serializer.FillScene(placed);
            }
            finally { s_building = null; s_suspend--; }
            Activate(s_objects.Where(r => !r.m_destroyed && r.m_transform.m_parent == null && r.m_owner == scene).ToArray());
            try { SceneManager.RaiseSceneLoaded(new Scene { m_state = scene }); } catch (Exception e) { LogException(e); }
        }

        internal static void Reset()
        {
            s_syncLoads.Clear();
            s_asyncLoads.Clear();
            foreach (var go in s_objects.ToArray())
                if (!go.m_destroyed && go.m_transform.m_parent == null) DestroyNow(go);
            foreach (var go in s_objects) { go.m_destroyed = true; foreach (var c in go.m_components) c.m_destroyed = true; }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingDestroy.Clear();
            s_timedDestroy.Clear();
            s_scenes.Clear();
            s_order.Clear();
            s_active = new SceneState("", -1);
            s_suspend = s_templateDepth = 0;
            s_building = null;
            Time.Reset();
            Input.Reset();
            SceneManager.ClearHandlers();
            Application.ClearHandlers();
        }
    }
}
