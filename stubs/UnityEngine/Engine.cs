// Stand-in for Unity's UnityEngine (not Unity): the Engine driver (frame loop, lifecycle, destroy, scenes, physics overlap).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stand-in world for the host and the tests: frames of 1/60 s, scenes built by code,
    /// resources registered by path, one-frame key presses.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this amount here, while Unity's Time.deltaTime
        /// follows the real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static HashSet<long> overlaps = new HashSet<long>();
        internal static string pendingLoad;
        internal static double timeD, unscaledTimeD;
        internal static bool inFrame, eofPassed;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner; public string method; public double due; public float repeat; public int minFrame; public bool cancelled;
        }

        /// <summary>Raised by Init: libraries clear their static state.</summary>
        public static event Action Reset;
        /// <summary>Raised at the start of each frame, before any Update.</summary>
        public static event Action BeforeFrame;
        /// <summary>Raised at the end of each frame.</summary>
        public static event Action AfterFrame;
        /// <summary>Where Debug.Log, LogWarning and LogError write; TextWriter.Null by default.</summary>
        public static TextWriter Log = TextWriter.Null;
        /// <summary>Exceptions thrown by game code that the engine called (logged and swallowed, as Unity does).</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();
        /// <summary>Name of the last scene loaded (SceneManager.LoadScene, single mode).</summary>
        public static string ActiveScene { get; internal set; } = "";
        public static bool QuitRequested { get; internal set; }
        public static List<string> OpenedURLs { get; } = new List<string>();

        /// <summary>Live root GameObjects (not prefab assets) in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (GameObject g in gameObjects.ToArray())
                    if (!g.destroyed && g.tr.parentT is null && !g.isAsset) yield return g;
            }
        }

        /// <summary>A fresh world: every object destroyed (without messages), time 0, defaults restored.</summary>
        public static void Init(string dataFolder)
        {
            foreach (GameObject g in gameObjects) g.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            gameObjects.Clear(); components.Clear(); pendingStarts.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); overlaps.Clear(); pendingLoad = null;
            timeD = unscaledTimeD = 0; inFrame = false;
            Time.ResetAll();
            AudioListener.pause = false;
            Input.Clear();
            Application.persistentDataPathValue = dataFolder;
            Directory.CreateDirectory(dataFolder);
            QuitRequested = false; OpenedURLs.Clear(); Exceptions.Clear();
            ActiveScene = "";
            PlayerPrefs.ResetCache();
            // Each Init reseeds with a fixed value, so runs repeat the same numbers; Unity seeds
            // its generator differently at each start.
            Random.InitState(12345);
            Screen.ResetAll();
            Reset?.Invoke();
        }

        /// <summary>SceneManager.LoadScene(name) runs build. Registrations are kept by Init.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        internal static Action SceneBuilder(string name) { Action a; return scenes.TryGetValue(name, out a) ? a : null; }
        /// <summary>Resources.Load(path) returns asset. Registrations are kept by Init.</summary>
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object Resource(string path) { Object o; return resources.TryGetValue(path, out o) ? o : null; }

        /// <summary>Makes a root GameObject a prefab asset: never awake, updated or found, kept through scene loads; Instantiate makes live copies.</summary>
        public static void MarkAsPrefab(GameObject root)
        {
            if (root.tr.parentT != null) root.tr.SetParent(null, true);
            bool was = root.activeInHierarchy;
            root.isAsset = true;
            if (was) Propagate(root, false);
        }

        /// <summary>Input.GetKeyDown(key), anyKeyDown and anyKey are true during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.pending.Add(key); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds * 60.0 - 1e-6)); }

        /// <summary>
        /// One frame of 1/60 s: BeforeFrame; time advances; pending Starts; Update; Invokes; coroutines; Animator and
        /// Animation; LateUpdate; audio and video; WaitForEndOfFrame coroutines; collider overlaps;
        /// deferred Destroys; a pending scene load; AfterFrame (a Destroy or LoadScene there waits for the next frame's end).
        /// </summary>
        public static void Frame()
        {
            inFrame = true; eofPassed = false;
            try
            {
                BeforeFrame?.Invoke();
                Time.Advance();
                Input.BeginFrame();
                RunPendingStarts();
                // Only what was running when the pass began gets Update: a menu switched on by another's Update waits a frame.
                var running = new List<MonoBehaviour>();
                foreach (var c in components)
                    if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.isActiveAndEnabled) running.Add(mb);
                foreach (var mb in running)
                    if (!mb.destroyed && mb.isActiveAndEnabled) Msg.Call(mb, "Update");
                RunInvokes();
                RunCoroutines(false);
                int n = components.Count;
                for (int i = 0; i < n; i++)
                {
                    var c = components[i];
                    if (!c.destroyed && c.enabledState) c.EngineAnimate();
                }
                n = components.Count;
                for (int i = 0; i < n; i++)
                {
                    var mb = components[i] as MonoBehaviour;
                    if (mb != null && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Msg.Call(mb, "LateUpdate");
                }
                n = components.Count;
                for (int i = 0; i < n; i++)
                {
                    var c = components[i];
                    if (!c.destroyed && c.enabledState) c.EngineLateTick();
                }
                RunCoroutines(true);
                eofPassed = true;
                Physics();
                ProcessDestroys();
                if (pendingLoad != null) { var p = pendingLoad; pendingLoad = null; SceneManagement.SceneManager.DoLoad(p); }
                Compact();
                AfterFrame?.Invoke();
            }
            finally { inFrame = false; Input.EndFrame(); }
        }

        // ---- lifecycle ----
        internal static void QueueStart(MonoBehaviour mb)
        {
            if (mb.startQueued) return;
            mb.startQueued = true;
            pendingStarts.Add(mb);
        }

        static void RunPendingStarts()
        {
            for (int guard = 0; pendingStarts.Count > 0 && guard < 100; guard++)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    var r = Msg.Call(mb, "Start") as IEnumerator;
                    if (r != null) mb.StartCoroutine(r);
                }
            }
        }

        /// <summary>Runs the activation (Awake, OnEnable) or deactivation (OnDisable) of a GameObject and its active children.</summary>
        internal static void Propagate(GameObject g, bool on)
        {
            if (g.activeInHierarchy != on && !g.dying) return;
            foreach (Component c in g.components.ToArray())
            {
                if (g.destroyed || (g.activeInHierarchy != on && !g.dying)) return;
                if (on) c.EngineActivate(); else c.EngineDeactivate();
            }
            if (!on) foreach (Component c in g.components) if (c is MonoBehaviour mb) StopCoroutines(mb);
            foreach (Transform ch in g.tr.children.ToArray())
                if (ch.go.activeSelfFlag) Propagate(ch.go, on);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            var g = o as GameObject;
            if (g != null)
            {
                bool wasActive = g.activeInHierarchy;
                g.dying = true;
                if (wasActive) Propagate(g, false);
                foreach (Transform t in Subtree(g.tr))
                {
                    foreach (Component c in t.go.components.ToArray()) KillComponent(c);
                    t.go.destroyed = true;
                }
                if (!(g.tr.parentT is null)) g.tr.parentT.children.Remove(g.tr);
                return;
            }
            if (o is Transform) { Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead."); return; }
            var comp = o as Component;
            if (comp != null)
            {
                comp.EngineDeactivate();
                KillComponent(comp);
                comp.go.components.Remove(comp);
                return;
            }
            if (o is ScriptableObject) { Msg.Call(o, "OnDisable"); Msg.Call(o, "OnDestroy"); }
            o.destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) c.EngineDestroy();
            c.destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutines(mb); foreach (var e in invokes) if (ReferenceEquals(e.owner, mb)) e.cancelled = true; }
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        /// <summary>Destroys every live root not marked DontDestroyOnLoad (scene unload).</summary>
        internal static void UnloadScene()
        {
            ProcessDestroys();
            foreach (GameObject g in new List<GameObject>(RootObjects)) if (!g.dontDestroy) DestroyNow(g);
        }

        static void Compact()
        {
            gameObjects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(e => e.cancelled);
        }

        /// <summary>Records an exception thrown by game code the engine called and writes it to Log.</summary>
        public static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Log.WriteLine("Exception: " + e);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = coroutines[i];
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready(endOfFrame)) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { ReportException(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.SetWait(y);
                return;
            }
        }

        static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var e = invokes[i];
                if (e.cancelled) continue;
                if (e.owner.destroyed) { e.cancelled = true; continue; }
                if (Time.frameCount < e.minFrame || timeD + 1e-9 < e.due) continue;
                if (e.repeat > 0) { e.due += e.repeat; e.minFrame = Time.frameCount + 1; } else e.cancelled = true;
                var m = Msg.Find(e.owner.GetType(), e.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else Msg.Invoke(e.owner, m, null);
            }
        }

        // ---- physics: a plain overlap test of collider bounds ----
        static void Physics()
        {
            // Overlap here is a test of axis-aligned collider bounds, made once per frame after
            // LateUpdate, whereas Unity's physics tests collider shapes in fixed steps ahead of
            // Update.
            var cols = new List<Collider>();
            var receivers = new List<Collider>();
            foreach (Component c in components)
            {
                var col = c as Collider;
                // Unity's physics step comes before the next Update, so what is destroyed this frame never touches.
                if (col == null || col.destroyed || col.go.pendingDestroy || !col.enabled || !col.go.activeInHierarchy) continue;
                cols.Add(col);
                if (Msg.Receives(col.go, "OnTriggerEnter") || Msg.Receives(col.go, "OnCollisionEnter")) receivers.Add(col);
            }
            var now = new HashSet<long>();
            var entered = new List<Collider[]>();
            foreach (Collider a in receivers)
            {
                Bounds ba = a.bounds;
                foreach (Collider b in cols)
                {
                    if (ReferenceEquals(a.go, b.go)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (now.Contains(key) || !ba.Intersects(b.bounds)) continue;
                    now.Add(key);
                    if (!overlaps.Contains(key)) entered.Add(new[] { a, b });
                }
            }
            overlaps = now;
            foreach (Collider[] p in entered)
            {
                Collider a = p[0], b = p[1];
                // Unlike Unity, neither collider needs a Rigidbody for these messages, and this
                // pass sends only Enter messages, with no Stay or Exit.
                if (a.isTrigger || b.isTrigger)
                {
                    Msg.Send(a.go, "OnTriggerEnter", b, true, SendMessageOptions.DontRequireReceiver);
                    Msg.Send(b.go, "OnTriggerEnter", a, true, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    Msg.Send(a.go, "OnCollisionEnter", new Collision(b), true, SendMessageOptions.DontRequireReceiver);
                    Msg.Send(b.go, "OnCollisionEnter", new Collision(a), true, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // ---- lookup helpers ----
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject g in gameObjects.ToArray())
            {
                if (g.destroyed || g.tr.root.gameObject.isAsset || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static List<Transform> Subtree(Transform t)
        {
            var list = new List<Transform> { t };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
            return list;
        }

        /// <summary>Depth-first: the object itself, then its children; inactive objects are skipped unless includeInactive.</summary>
        internal static bool Collect(GameObject g, Type type, bool includeInactive, List<Component> into, bool first)
        {
            if (!includeInactive && !g.ActiveInChain) return false;
            foreach (Component c in g.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) { into.Add(c); if (first) return true; }
            foreach (Transform ch in g.tr.children)
                if ((includeInactive || ch.go.activeSelfFlag) && Collect(ch.go, type, includeInactive, into, first) && first) return true;
            return false;
        }

        internal static T[] Cast<T>(Component[] cs)
        {
            var r = new T[cs.Length];
            for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i];
            return r;
        }
    }
}
