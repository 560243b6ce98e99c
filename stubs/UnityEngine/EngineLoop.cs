// Stand-in for the Unity player loop (not a Unity type): the hosting API that runs frames, scenes, lifecycle messages, coroutines, invokes and end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int deferDepth, assetDepth;
        internal static string activeScene = "", loadingScene;

        /// <summary>Fixed time step added to Time.time each frame.</summary>
        public static float DeltaTime { get; set; } = 1f / 30f;
        /// <summary>Real milliseconds slept after each frame (lets network replies arrive between frames).</summary>
        public static int FrameSleepMs { get; set; }
        /// <summary>The file PlayerPrefs are kept in (default: a file under the user's local app-data or temp folder); setting it reloads them.</summary>
        public static string PlayerPrefsPath { get => PlayerPrefs.FilePath; set => PlayerPrefs.FilePath = value; }
        /// <summary>True once a quit asked by Application.Quit went through at the end of a frame (no script cancelled it).</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers what a scene holds: the delegate adds its GameObjects and components.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        /// <summary>Registers a prefab that Resources.Load(path) returns (its template GameObject, built once on first load).</summary>
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) { prefabs[resourcesPath] = build; Resources.Forget(resourcesPath); }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
            return condition();
        }
        public static void Run(int maxFrames = int.MaxValue)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++) Frame();
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too) and clears scenes, prefabs, coroutines, invokes, time and the quit flag. PlayerPrefs, DeltaTime and FrameSleepMs are kept.</summary>
        public static void Reset()
        {
            // OnDestroy handlers may create objects again (a singleton asked for while tearing down): those go too.
            for (int pass = 0; pass < 8 && objects.Any(g => !g.destroyed); pass++)
                foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); pendingLoads.Clear();
            scenes.Clear(); prefabs.Clear(); Resources.Forget(null);
            deferDepth = assetDepth = mainThread = 0; activeScene = ""; loadingScene = null; QuitRequested = quitPending = false;
            Time.Reset();
        }

        static bool quitPending;
        internal static void RequestQuit() => quitPending = true;
        internal static void CancelQuit() { quitPending = false; QuitRequested = false; }
        // As in the player: at the end of the frame OnApplicationQuit goes to every active script; unless one cancels, every object is then destroyed.
        static void RunQuit()
        {
            if (!quitPending) return;
            quitPending = false;
            QuitRequested = true;
            foreach (var b in Behaviours()) if (b.enableCalled) Send(b, "OnApplicationQuit");
            if (!QuitRequested) return;
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
        }

        static int mainThread;
        /// <summary>True on the thread that runs the frames (or before any frame ran).</summary>
        internal static bool OnMainThread => mainThread == 0 || mainThread == Environment.CurrentManagedThreadId;

        static void Frame()
        {
            mainThread = Environment.CurrentManagedThreadId;
            Time.Advance(DeltaTime);
            foreach (var b in Behaviours()) if (b.enableCalled && !b.startCalled) { b.startCalled = true; var r = Send(b, "Start"); if (r is IEnumerator e) b.StartCoroutine(e); }
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame at its own fixed time step.
            foreach (var b in Behaviours()) if (b.enableCalled && b.startCalled) Send(b, "FixedUpdate");
            foreach (var b in Behaviours()) if (b.enableCalled && b.startCalled) Send(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in Behaviours()) if (b.enableCalled && b.startCalled) Send(b, "LateUpdate");
            RunCoroutines(true);
            // Due destroys run after the end-of-frame coroutines, so those coroutines still see
            // objects destroyed this frame; Unity destroys them before rendering, ahead of
            // WaitForEndOfFrame.
            RunDestroys();
            RunLoads();
            RunQuit();
            if (FrameSleepMs > 0) System.Threading.Thread.Sleep(FrameSleepMs);
        }

        static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects)
                if (!go.destroyed && !go.isAsset)
                    foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list.ToArray();
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToArray();
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Register(GameObject go)
        {
            if (assetDepth > 0) { go.isAsset = true; return; }
            go.sceneName = loadingScene ?? activeScene;
            objects.Add(go);
        }

        // ---- messages ----
        internal static object Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null && args.Length > 0) m = FindMethod(c.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": " + e.Message); return null; }
        }
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            return methodCache[key] = found;
        }
        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            // Components of an inactive GameObject get the message here too; Unity does not send
            // messages to inactive objects.
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var args = value == null ? new object[0] : new[] { value };
                if (FindMethod(mb.GetType(), name, args.Length) == null && FindMethod(mb.GetType(), name, 0) == null) continue;
                received = true;
                Send(mb, name, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- lifecycle ----
        static bool Suspended(GameObject go) => go.isAsset || deferDepth > 0;

        static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awakeCalled) { mb.awakeCalled = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.go.activeInHierarchy) { mb.enableCalled = true; Send(mb, "OnEnable"); }
        }
        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.enableCalled) return;
            mb.enableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void ComponentAdded(Component c) { if (!Suspended(c.go)) Activate(c); }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || Suspended(b.go) || !b.go.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (Suspended(go) || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var g in Subtree(go))
                foreach (var c in g.components.ToArray())
                {
                    if (now) { if (g.activeInHierarchy) Activate(c); }
                    else if (c is MonoBehaviour mb) { Deactivate(mb); StopCoroutines(mb, null); }
                }
        }
        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) foreach (var ch in list[i].transform.children) list.Add(ch.gameObject);
            return list;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroys.Add((obj, Time.time + t));
        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.time <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
        }
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go);
                if (!go.isAsset && go.activeInHierarchy) foreach (var g in all) foreach (var c in g.components.ToArray()) Deactivate(c);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (!c.destroyed) DestroyComponent(c);
                foreach (var g in all) { g.destroyed = true; objects.Remove(g); }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                // A component that another component on the same GameObject requires through
                // RequireComponent is destroyed anyway; Unity refuses and logs an error.
                Deactivate(c);
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awakeCalled) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- scenes ----
        internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation op) => pendingLoads.Add((name, mode, op));
        static void RunLoads()
        {
            var due = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var (name, mode, op) in due)
            {
                LoadNow(name, mode);
                op?.Complete();
            }
        }
        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                var old = activeScene;
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
                if (!string.IsNullOrEmpty(old)) SceneManager.RaiseUnloaded(new Scene(old));
                activeScene = name;
            }
            int first = objects.Count;
            Debug.Log("[Engine] building scene " + name);
            loadingScene = name; deferDepth++;
            try
            {
                try { build(); }
                catch (Exception e) { Debug.LogException(e); }
                Placeholders.Fill(objects.Skip(first).SelectMany(g => g.components).ToList(), SceneObjects().ToList());
            }
            finally { deferDepth--; loadingScene = null; }
            foreach (var go in objects.Skip(first).ToList())
                if (!go.destroyed && go.activeInHierarchy) foreach (var c in go.components.ToArray()) Activate(c);
            SceneManager.RaiseLoaded(new Scene(name), mode);
        }

        internal static GameObject BuildPrefab(Func<GameObject> build)
        {
            assetDepth++;
            try
            {
                var go = build();
                if (go != null) Placeholders.Fill(Subtree(go).SelectMany(g => g.components).ToList(), Subtree(go));
                return go;
            }
            finally { assetDepth--; }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine routine is null"); return null; }
            if (!owner.go.activeInHierarchy && !Suspended(owner.go))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && (which == null || which(c))).ToList()) co.done = true;
            coroutines.RemoveAll(c => c.done);
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { co.done = true; continue; }
                if (co.Ready(endOfFrame)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
        static void Advance(Coroutine co)
        {
            for (int steps = 0; !co.done; steps++)
            {
                // Unity has no such cap, and a chain of routines that never waits would hang its
                // frame. Here the coroutine is parked as if it had yielded null and goes on in the
                // next frame.
                if (steps > 10000) { co.Wait(null); return; } // a loop over nested routines that never wait: go on next frame
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.Wait(current);
                return;
            }
        }

        // ---- invokes ----
        sealed class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.time > Time.time || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.time += inv.repeat; else invokes.Remove(inv);
                if (FindMethod(inv.owner.GetType(), inv.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Send(inv.owner, inv.method);
            }
        }
    }
}
