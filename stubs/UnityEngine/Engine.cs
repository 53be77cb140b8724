// Stand-in for the Unity engine's player loop: the frame runner that host/ and the tests drive
// (EngineHost), MonoBehaviour messages found by reflection and called in Unity's order, coroutines,
// Invoke, Destroy after the fixed step or at the end of the frame, and scene loading through builders that host/ registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in only: what host/ and the tests use to run the engine.</summary>
    public static class EngineHost
    {
        /// <summary>Registers the builder of a scene under its build index and name.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) { Engine.s_Scenes.Add(new Engine.SceneDef { index = buildIndex, name = name, build = build }); }
        /// <summary>Drops every object, coroutine and pending load; the registered scenes stay.</summary>
        public static void Reset() { Engine.Reset(); }
        /// <summary>Loads a scene now (as the first scene of a run) and wakes its objects.</summary>
        public static void LoadScene(string name) { Engine.LoadSceneNow(Engine.FindScene(name, -1)); }
        public static void LoadScene(int index) { Engine.LoadSceneNow(Engine.FindScene(null, index)); }
        /// <summary>Builds objects as a scene does: Awake and OnEnable wait until the builder returns.</summary>
        public static void Build(Action build) { Engine.BuildScene(build); }
        /// <summary>Steps frames; while a coroutine waits on an unfinished operation (a web request), a frame
        /// also lets a millisecond of real time pass, so fast-stepped frames don't outrun the network.</summary>
        public static void Step(int frames = 1) { for (int i = 0; i < frames && !QuitRequested; i++) { Engine.Frame(); if (Engine.WaitingOnOperation) System.Threading.Thread.Sleep(1); } }
        public static void RunSeconds(float seconds) { Step(Mathf.CeilToInt(seconds / Time.s_FrameTime)); }
        /// <summary>Steps frames until the condition holds or the time runs out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            int frames = Mathf.CeilToInt(maxSeconds / Time.s_FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) { if (condition()) return true; Step(); }
            return condition();
        }
        /// <summary>Any scene object by name, active or not (the first created).</summary>
        public static GameObject Find(string name) { return Engine.SceneObjects().FirstOrDefault(g => g.name == name); }
        public static bool QuitRequested { get; internal set; }
        public static string CurrentScene => Engine.s_Current?.name;
        /// <summary>Exceptions the scripts threw (Unity logs them and goes on).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static List<string> OpenedURLs { get; } = new List<string>();
        public static void SendApplicationFocus(bool focus) { Engine.Broadcast("OnApplicationFocus", focus); }
        public static void SendApplicationPause(bool pause) { Engine.Broadcast("OnApplicationPause", pause); }
    }

    internal static class Engine
    {
        internal class SceneDef { public int index; public string name; public Action build; }
        internal static readonly List<SceneDef> s_Scenes = new List<SceneDef>();
        internal static SceneDef s_Current;
        static SceneDef s_PendingScene;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static int s_Suspend;
        static readonly List<GameObject> s_Built = new List<GameObject>();

        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }

        internal static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) if (go.transform.parent == null) DestroyGameObject(go, false);
            s_Objects.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_DestroyQueue.Clear();
            s_Routines.Clear(); s_Invokes.Clear(); s_Built.Clear(); s_Suspend = 0;
            s_Current = null; s_PendingScene = null;
            EngineHost.QuitRequested = false; EngineHost.Errors.Clear(); EngineHost.OpenedURLs.Clear();
            Time.Reset(); Input.Reset(); Physics2D.Reset(); Resources.Reset();
            Debug.unityLogger.logEnabled = true;
        }

        // ---- objects and lifecycle ----
        internal static void Register(GameObject go)
        {
            if (Resources.s_Loading) { go.m_IsAsset = true; return; }
            s_Objects.Add(go);
            if (s_Suspend > 0) s_Built.Add(go); else RefreshActive(go);
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (c is MonoBehaviour mb && !go.m_IsAsset) { s_Behaviours.Add(mb); s_PendingStart.Add(mb); }
            if (c is Collider2D col) Physics2D.Add(col);
            if (s_Suspend == 0 && !go.m_IsAsset && go.m_ActiveInHierarchy && c is MonoBehaviour m) Wake(m);
        }

        internal static void Reparented(GameObject go) { if (!go.m_IsAsset) RefreshActive(go); }

        internal static void RefreshActive(GameObject go)
        {
            if (go.m_Destroyed) return;
            var p = go.transform.parent;
            bool active = !go.m_IsAsset && go.m_ActiveSelf && (p == null || p.gameObject.m_ActiveInHierarchy);
            bool was = go.m_ActiveInHierarchy;
            go.m_ActiveInHierarchy = active;
            if (s_Suspend > 0) { foreach (var c in go.transform.m_Children.ToArray()) RefreshActive(c.gameObject); return; }
            if (!active && was) StopRoutinesOf(go);
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && !go.m_Destroyed && go.m_ActiveInHierarchy == active) { if (active) Wake(mb); else RefreshEnabled(mb); }
            if (go.m_Destroyed || go.m_ActiveInHierarchy != active) return;
            foreach (var c in go.transform.m_Children.ToArray()) RefreshActive(c.gameObject);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            RefreshEnabled(mb);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_Awoken || s_Suspend > 0) return;
            bool on = mb.enabled && !mb.m_Destroyed && mb.gameObject.m_ActiveInHierarchy;
            if (on == mb.m_EnableCalled) return;
            mb.m_EnableCalled = on;
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        internal static void BuildScene(Action build)
        {
            s_Suspend++;
            try { build(); }
            finally { s_Suspend--; }
            if (s_Suspend > 0) return;
            var built = s_Built.ToArray(); s_Built.Clear();
            foreach (var go in built) foreach (var c in go.m_Components.ToArray()) Serializer.FillUnassigned(c);
            foreach (var go in built) if (go.transform.parent == null) RefreshActive(go);
            foreach (var go in built) if (!go.m_Destroyed && go.m_ActiveInHierarchy) RefreshActive(go);
        }

        internal static void Suspend() { s_Suspend++; }
        internal static void Resume(GameObject root)
        {
            s_Suspend--;
            if (s_Suspend > 0) return;
            s_Built.Clear();
            if (root != null) RefreshActive(root);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t) { s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            // Unity does not destroy a Transform component and logs an error instead. The
            // Transform branch after this line destroys the whole GameObject.
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform t) DestroyGameObject(t.gameObject, true);
            else if (obj is Component c) DestroyComponent(c, true);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.m_Destroyed) return;
            foreach (var child in go.transform.m_Children.ToArray()) DestroyGameObject(child.gameObject, false);
            foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyComponent(c, false);
            StopRoutinesOf(go);
            if (detach && go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            go.transform.m_Destroyed = true;
            go.m_Destroyed = true;
            go.m_ActiveInHierarchy = false;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c, bool remove)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
                s_PendingStart.Remove(mb);
                s_Routines.RemoveAll(r => r.owner == mb);
                s_Invokes.RemoveAll(i => i.owner == mb);
            }
            if (c is Collider2D col) Physics2D.Remove(col);
            c.m_Destroyed = true;
            if (remove) c.gameObject.m_Components.Remove(c);
        }

        // ---- frame ----
        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            if (Time.timeScale > 0f)
            {
                Time.s_InFixed = true;
                ForEach("FixedUpdate");
                Time.s_InFixed = false;
                // Unity resumes coroutines that yielded WaitForFixedUpdate after its internal
                // physics update and the trigger and collision messages. Here they resume before
                // Physics2D.Simulate runs.
                RunRoutines(Routine.Wait.FixedUpdate);
                Physics2D.Simulate();
                DestroyDue();   // as in Unity, a Destroy from the fixed step lands before Update
                RunStarts();
            }
            Input.MouseEvents();
            ForEach("Update");
            RunInvokes();
            RunRoutines(Routine.Wait.Frame);
            ForEach("LateUpdate");
            RunRoutines(Routine.Wait.EndOfFrame);
            DestroyDue();
            if (s_PendingScene != null) { var s = s_PendingScene; s_PendingScene = null; LoadSceneNow(s); }
        }

        static void DestroyDue()
        {
            foreach (var d in s_DestroyQueue.Where(d => d.Value <= Time.time).ToArray())
            {
                s_DestroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
        }

        static void RunStarts()
        {
            foreach (var mb in s_PendingStart.ToArray())
            {
                if (mb.m_Destroyed) { s_PendingStart.Remove(mb); continue; }
                if (!mb.m_Awoken || !mb.enabled || !mb.gameObject.m_ActiveInHierarchy) continue;
                s_PendingStart.Remove(mb);
                mb.m_Started = true;
                Call(mb, "Start");
            }
        }

        static readonly Dictionary<string, Dictionary<Type, Action<MonoBehaviour>>> s_Frames = new Dictionary<string, Dictionary<Type, Action<MonoBehaviour>>>();

        /// <summary>Calls a per-frame message on every started, enabled and active behaviour that has it.</summary>
        static void ForEach(string message)
        {
            if (!s_Frames.TryGetValue(message, out var byType)) s_Frames[message] = byType = new Dictionary<Type, Action<MonoBehaviour>>();
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.enabled || !mb.gameObject.m_ActiveInHierarchy) continue;
                var type = mb.GetType();
                if (!byType.TryGetValue(type, out var call))
                {
                    var m = FindMethod(type, message);
                    byType[type] = call = m == null || m.GetParameters().Length > 0 ? null : (Action<MonoBehaviour>)(b => m.Invoke(b, null));
                }
                if (call == null) continue;
                try { call(mb); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_Awoken) Call(mb, message, args);
        }

        // ---- messages by reflection ----
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            s_Methods[(type, name)] = m;
            return m;
        }

        internal static void Call(MonoBehaviour mb, string message, params object[] args)
        {
            var m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length > args.Length) return;
            try
            {
                object r = m.Invoke(mb, ps.Length == 0 ? null : args.Take(ps.Length).ToArray());
                if (r is IEnumerator e && (message == "Start" || message.StartsWith("OnCollision") || message.StartsWith("OnMouse"))) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        // ---- coroutines ----
        internal class Routine : Coroutine
        {
            public enum Wait { Frame, FixedUpdate, EndOfFrame, None }
            public MonoBehaviour owner;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Wait wait;
            public float until;
            public AsyncOperation op;
            public Routine other;
            public bool done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            if (e == null) return null;
            if (owner.gameObject == null || !owner.gameObject.m_ActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, root = e };
            r.stack.Push(e);
            s_Routines.Add(r);
            Advance(r);
            return r;
        }

        static void Advance(Routine r)
        {
            while (!r.done)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(r); return; }
                if (r.done) return;
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { Finish(r); return; }
                    continue;
                }
                object y = top.Current;
                r.op = null; r.other = null; r.until = 0; r.wait = Routine.Wait.Frame;
                if (y is WaitForSeconds w) r.until = Time.time + w.m_Seconds;
                else if (y is WaitForEndOfFrame) r.wait = Routine.Wait.EndOfFrame;
                else if (y is WaitForFixedUpdate) r.wait = Routine.Wait.FixedUpdate;
                else if (y is AsyncOperation op) r.op = op;
                else if (y is Routine other) r.other = other;
                else if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                return;
            }
        }

        internal static bool WaitingOnOperation => s_Routines.Any(r => r.op != null && !r.op.isDone);

        static void Finish(Routine r) { r.done = true; s_Routines.Remove(r); }

        static void RunRoutines(Routine.Wait phase)
        {
            foreach (var r in s_Routines.ToArray())
            {
                if (r.done || r.wait != phase) continue;
                if (r.owner.m_Destroyed) { Finish(r); continue; }
                if (r.op != null && !r.op.isDone) continue;
                if (r.other != null && !r.other.done) continue;
                if (r.until > 0 && Time.time < r.until) continue;
                Advance(r);
            }
        }

        static void StopRoutinesOf(GameObject go)
        {
            foreach (var r in s_Routines.ToArray()) if (r.owner.gameObject == go) Finish(r);
        }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            foreach (var r in s_Routines.ToArray()) if (r.owner == owner && (r.root == e || r.stack.Contains(e))) Finish(r);
        }
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c) { if (c is Routine r && r.owner == owner) Finish(r); }
        internal static void StopAllCoroutines(MonoBehaviour owner) { foreach (var r in s_Routines.ToArray()) if (r.owner == owner) Finish(r); }

        // ---- Invoke ----
        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }
        internal static void AddInvoke(MonoBehaviour mb, string method, float t, float repeat) { s_Invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.time + t, repeat = repeat }); }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { s_Invokes.RemoveAll(i => i.owner == mb && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return s_Invokes.Any(i => i.owner == mb && i.method == method); }
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.time > Time.time || !s_Invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else s_Invokes.Remove(i);
                if (!i.owner.m_Destroyed) Call(i.owner, i.method);
            }
        }

        // ---- scenes ----
        internal static SceneDef FindScene(string name, int index)
        {
            var s = s_Scenes.LastOrDefault(d => name != null ? d.name == name : d.index == index);
            if (s == null) throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
            return s;
        }
        internal static void RequestScene(SceneDef s) { s_PendingScene = s; }
        internal static void LoadSceneNow(SceneDef s)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) DestroyGameObject(go, true);
            s_DestroyQueue.RemoveAll(d => d.Key.m_Destroyed);
            s_Current = s;
            BuildScene(s.build);
        }
    }

    /// <summary>The handle of a running coroutine.</summary>
    public class Coroutine : YieldInstruction { }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>An operation that finishes later; a coroutine that yields it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public AsyncOperation() { }
        internal bool m_Done;
        internal float m_Progress;
        public virtual bool isDone => m_Done;
        public virtual float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
