// Stand-in for Unity's player loop (Unity engine): lifecycle messages, coroutines, Invoke, end-of-frame Destroy, scene loading, simulated time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
    public static class Simulation
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour Owner, string Method, float Time)> s_Invokes = new();
        static readonly List<(Object Obj, float Time)> s_Destroys = new();
        static readonly List<Component> s_NeedStart = new List<Component>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new();
        static readonly System.Diagnostics.Stopwatch s_Real = System.Diagnostics.Stopwatch.StartNew();
        static (string Name, AsyncOperation Op)? s_PendingLoad;
        internal static int s_AssetMode;
        static int s_PendingRealWork;

        // While > 0 (a web request in flight), frames keep real time: each frame lasts at least FrameTime of wall clock.
        public static void BeginRealWork() => Interlocked.Increment(ref s_PendingRealWork);
        public static void EndRealWork() => Interlocked.Decrement(ref s_PendingRealWork);
        // Runs an action on the main thread at the start of the next frame (thread-safe).
        public static void Post(Action action) => s_Posted.Enqueue(action);
        // Per-frame hooks for engine stand-ins (tweens, animators...): after all Update calls / after LateUpdate.
        public static event Action Updated, LateUpdated, Resetting;
        public static bool QuitRequested { get; internal set; }
        // GameObjects created inside this scope are assets (prefabs): no lifecycle, not in any scene.
        public static IDisposable AssetScope() { s_AssetMode++; return new Scope(); }
        sealed class Scope : IDisposable { bool d; public void Dispose() { if (!d) { d = true; s_AssetMode--; } } }

        public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;

        public static void Frame()
        {
            var start = s_Real.Elapsed.TotalSeconds;
            Time.s_FrameCount++;
            while (s_Posted.TryDequeue(out var a)) Guard(a);
            DestroyDue();   // a typed command acts within the last frame: what it destroyed is gone before a scene loads
            if (s_PendingLoad is { } pl) { s_PendingLoad = null; DoLoad(pl.Name); pl.Op.Complete(); }
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate runs exactly once per frame here, just before Update. Unity runs it on
            // its own fixed timestep, which is 0.02 s by default, so a frame can see it zero, one
            // or several times.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            Guard(() => Updated?.Invoke());
            Guard(() => SdkLoop.Frame(Time.deltaTime));
            foreach (var inv in s_Invokes.Where(i => i.Time <= Time.time + 1e-5f).ToList())
            {
                // An Invoke whose method name matches no parameterless method does nothing here,
                // because Call returns on a null MethodInfo. Unity logs an error saying the method
                // couldn't be called.
                if (s_Invokes.Remove(inv) && Object.IsAlive(inv.Owner)) Call(inv.Owner, FindMethod(inv.Owner.GetType(), inv.Method, false), null);
            }
            StepCoroutines();
            Broadcast("LateUpdate");
            Guard(() => LateUpdated?.Invoke());
            DestroyDue();
            Input.EndFrame();
            // Simulated time advances by exactly FrameTime each frame, however long the frame
            // really took, so 30 frames always make Time.time 1.0. Unity's Time.time follows the
            // real elapsed time instead.
            Time.s_Time += FrameTime;
            if (s_PendingRealWork > 0)
            {
                var left = FrameTime - (s_Real.Elapsed.TotalSeconds - start);
                if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
            }
        }

        static void DestroyDue() { foreach (var d in s_Destroys.Where(x => x.Time <= Time.time + 1e-5f).ToList()) { s_Destroys.Remove(d); DestroyNow(d.Obj); } }

        public static void Run(double seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n && !QuitRequested; i++) Frame();
        }

        public static bool RunUntil(Func<bool> condition, double maxSeconds)
        {
            var end = Time.s_Time + maxSeconds;
            while (!condition())
            {
                if (Time.s_Time >= end - 1e-6 || QuitRequested) return false;
                Frame();
            }
            return true;
        }

        public static void Reset()
        {
            foreach (var go in s_All.ToArray()) { foreach (var c in go.m_Components) c.m_Destroyed = true; go.m_Destroyed = true; }
            s_All.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_NeedStart.Clear(); s_Scenes.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            s_PendingLoad = null; s_AssetMode = 0; QuitRequested = false;
            SceneManager.s_Active = "";
            // The random generator is reseeded with one fixed value on every reset, so random
            // sequences repeat from run to run. Unity seeds it differently each time the player
            // starts.
            Time.Reset(); Input.Reset(); Random.InitState(12345);
            PlayerPrefs.ClearCache();
            Guard(SdkLoop.Reset);
            Guard(() => Resetting?.Invoke());
        }

        // ---- scenes
        internal static AsyncOperation QueueLoad(string name)
        {
            if (name == null || !s_Scenes.ContainsKey(name)) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered (Simulation.RegisterScene)."); return null; }
            var op = new AsyncOperation();
            s_PendingLoad = (name, op);
            return op;
        }
        static void DoLoad(string name)
        {
            foreach (var go in Roots().Where(g => !g.m_DontDestroy)) DestroyNow(go);
            SceneManager.s_Active = name;
            Guard(s_Scenes[name]);
        }

        // ---- objects
        internal static IEnumerable<GameObject> AllObjects() { foreach (var g in s_All.ToArray()) if (Object.IsAlive(g)) yield return g; }
        internal static List<GameObject> Roots() => s_All.Where(g => Object.IsAlive(g) && g.transform.m_Parent == null).ToList();

        internal static void Activate(GameObject root)
        {
            void Clear(GameObject g) { g.m_Building = false; foreach (var c in g.transform.m_Children) Clear(c.gameObject); }
            Clear(root);
            Refresh(root);
        }

        // Brings the lifecycle state of a GameObject subtree (or one component) in line with activity: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (go.m_IsAsset || go.m_Building || go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var c in only != null ? new[] { only } : go.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                if (active && !c.m_Awoken)
                {
                    c.m_Awoken = true;
                    Call(c, FindMethod(c.GetType(), "Awake", false), null);
                    if (c.m_Destroyed || go.m_Destroyed) continue;
                    s_NeedStart.Add(c);
                    active = go.activeInHierarchy;
                }
                bool want = active && (!(c is Behaviour b) || b.m_Enabled);
                if (want && !c.m_EnableCalled) { c.m_EnableCalled = true; Call(c, FindMethod(c.GetType(), "OnEnable", false), null); }
                else if (!want && c.m_EnableCalled) { c.m_EnableCalled = false; Call(c, FindMethod(c.GetType(), "OnDisable", false), null); }
                if (!active && c is MonoBehaviour mb) StopCoroutines(x => x.m_Owner == mb);
            }
            if (only == null) foreach (var ch in go.transform.m_Children.ToArray()) Refresh(ch.gameObject);
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!s_Destroys.Any(d => ReferenceEquals(d.Obj, obj) && d.Time <= Time.time)) s_Destroys.Add((obj, Time.time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    Teardown(go);
                    go.transform.m_Parent?.m_Children.Remove(go.transform);
                    Mark(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    Kill(c);
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }
        static void Teardown(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) Kill(c);
            foreach (var ch in go.transform.m_Children.ToArray()) Teardown(ch.gameObject);
        }
        static void Kill(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_EnableCalled) { c.m_EnableCalled = false; Call(c, FindMethod(c.GetType(), "OnDisable", false), null); }
            if (c.m_Awoken) Call(c, FindMethod(c.GetType(), "OnDestroy", false), null);
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutines(x => x.m_Owner == mb); s_Invokes.RemoveAll(i => i.Owner == mb); }
        }
        static void Mark(GameObject go)
        {
            go.m_Destroyed = true; go.transform.m_Destroyed = true; s_All.Remove(go);
            foreach (var ch in go.transform.m_Children) Mark(ch.gameObject);
        }

        // ---- messages
        internal static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            lock (s_Methods)
            {
                var key = (t, withArg ? name + "/1" : name);
                if (s_Methods.TryGetValue(key, out var m)) return m;
                for (var x = t; x != null && m == null && x != typeof(object); x = x.BaseType)
                    m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(mi => mi.Name == name && !mi.IsGenericMethodDefinition && (mi.GetParameters().Length == 0 || withArg && mi.GetParameters().Length == 1))
                         .OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
                return s_Methods[key] = m;
            }
        }
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }
        static void Guard(Action a) { try { a?.Invoke(); } catch (Exception ex) { Debug.LogException(ex); } }

        static void RunStarts()
        {
            for (int guard = 0; s_NeedStart.Count > 0 && guard < 100; guard++)
            {
                var now = s_NeedStart.ToList(); bool any = false;
                foreach (var c in now)
                {
                    if (c.m_Destroyed) { s_NeedStart.Remove(c); continue; }
                    if (!c.m_GameObject.activeInHierarchy || c is Behaviour b && !b.m_Enabled) continue;
                    s_NeedStart.Remove(c); c.m_Started = true; any = true;
                    Call(c, FindMethod(c.GetType(), "Start", false), null);
                }
                if (!any) break;
            }
        }
        static void Broadcast(string message)
        {
            foreach (var go in s_All.ToArray())
                foreach (var c in go.m_Components.ToArray())
                    if (c.m_Started && c.m_EnableCalled && !c.m_Destroyed && go.activeInHierarchy)
                        Call(c, FindMethod(c.GetType(), message, false), null);
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!"); return null; }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (var c in s_Coroutines.Where(c => which(c)).ToList()) { c.m_Done = true; s_Coroutines.Remove(c); }
        }
        static void StepCoroutines()
        {
            foreach (var co in s_Coroutines.ToList())
            {
                if (co.m_Done || !s_Coroutines.Contains(co)) continue;
                var w = co.m_Wait;
                bool ready = w switch
                    {
                        null => co.m_Frame < Time.frameCount,
                        WaitForSeconds _ => co.m_Frame < Time.frameCount && Time.time + 1e-5f >= co.m_WaitUntil,
                        Coroutine c => c.m_Done,
                        AsyncOperation op => op.isDone,
                        _ => co.m_Frame < Time.frameCount,
                    };
                if (ready) Step(co);
            }
        }
        static void Step(Coroutine co)
        {
            co.m_Wait = null;
            while (true)
            {
                if (!Object.IsAlive(co.m_Owner)) { Finish(co); return; }
                var e = co.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = e.Current;
                co.m_Frame = Time.frameCount;
                switch (y)
                {
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    case WaitForSeconds ws: co.m_Wait = ws; co.m_WaitUntil = Time.time + ws.m_Seconds; return;
                    case Coroutine c: if (c.m_Done) { co.m_Frame = -1; co.m_Wait = null; } else co.m_Wait = c; return;
                    // WaitForEndOfFrame, WaitForFixedUpdate and any other YieldInstruction not
                    // matched above resume here like yield null. That means the next frame's
                    // coroutine step, after Update. In Unity, WaitForEndOfFrame resumes at the end
                    // of the same frame and WaitForFixedUpdate resumes after the next FixedUpdate.
                    default: co.m_Wait = y is YieldInstruction ? y : null; return;
                }
            }
        }
        static void Finish(Coroutine co) { co.m_Done = true; s_Coroutines.Remove(co); }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) => s_Invokes.Add((owner, method, Time.time + time));
    }
}
