// Stand-in for Unity's Time, Debug, Application, Screen, Input and SceneManagement: plain versions
// driven by the frame runner (Engine.cs). Input is set through stand-in-only calls (Input.Press, Tap, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs Unity's clock, logging, application, screen, input and scene calls on fixed 60 Hz
    /// frames. Input calls queue actions that Input.BeginFrame replays up to the next null marker,
    /// so each null separates one frame's inputs from the next. Time.BeginFrame advances the clock
    /// by 1/60 s scaled by timeScale.
    /// </summary>
    public static class Time
    {
        internal const float s_FrameTime = 1f / 60f;
        internal static bool s_InFixed;
        static float s_Time, s_Unscaled;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// A fixed 1/60 s per frame, times timeScale, whereas Unity measures the real time between
        /// frames.
        /// </summary>
        public static float deltaTime => s_InFixed ? fixedDeltaTime * timeScale : s_FrameTime * timeScale;
        public static float unscaledDeltaTime => s_FrameTime;
        public static float fixedDeltaTime { get; set; } = s_FrameTime;
        public static float fixedUnscaledDeltaTime => s_FrameTime;
        public static float time => s_Time;
        public static float unscaledTime => s_Unscaled;
        /// <summary>
        /// Simulated time, not the wall clock that Unity returns.
        /// </summary>
        public static float realtimeSinceStartup => s_Unscaled;
        public static float timeSinceLevelLoad => s_Time;
        public static int frameCount { get; private set; }
        internal static void BeginFrame() { s_Time += s_FrameTime * timeScale; s_Unscaled += s_FrameTime; frameCount++; }
        internal static void Reset() { s_Time = 0; s_Unscaled = 0; frameCount = 0; timeScale = 1f; }
    }

    public interface ILogger { bool logEnabled { get; set; } }
    class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string kind, object message) { if (unityLogger.logEnabled) Console.WriteLine(kind + message); }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception e) { EngineHost.Errors.Add(e); Write("Exception: ", e); }
        /// <summary>
        /// Empty here; Unity pauses the editor on Break and draws scene-view lines for DrawLine and
        /// DrawRay.
        /// </summary>
        public static void Break() { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        /// <summary>
        /// Fixed here, as are identifier and isEditor, while Unity reports the actual player.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "com.example.game";
        public static string version => Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => AppContext.BaseDirectory;
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), ".data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Unlike Unity's player, this does not end the process: it broadcasts OnApplicationQuit
        /// once and sets EngineHost.QuitRequested.
        /// </summary>
        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            Engine.Broadcast("OnApplicationQuit");
            EngineHost.QuitRequested = true;
        }
        /// <summary>
        /// Records and prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.OpenedURLs.Add(url); Console.WriteLine("OpenURL: " + url); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Keys, mouse and touches. The stand-in-only calls below set them; a change takes effect at the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly List<Action> s_Next = new List<Action>();
        static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        static readonly List<Touch> s_Touches = new List<Touch>();
        static GameObject s_Hover, s_Pressed;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int i) => s_Touches[i];
        public static Touch[] touches => s_Touches.ToArray();
        public static bool anyKey => s_Held.Count > 0 || s_Mouse.Any(b => b);
        public static bool GetKey(KeyCode k) => s_Held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => s_Down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => s_Up.Contains(k);
        public static bool GetMouseButton(int b) => s_Mouse[b];
        public static bool GetMouseButtonDown(int b) => s_MouseDown[b];
        public static bool GetMouseButtonUp(int b) => s_MouseUp[b];

        /// <summary>Stand-in only: holds a key from the next frame until Release.</summary>
        public static void Hold(KeyCode k) { s_Next.Add(() => { if (s_Held.Add(k)) s_Down.Add(k); }); }
        public static void Release(KeyCode k) { s_Next.Add(() => { if (s_Held.Remove(k)) s_Up.Add(k); }); }
        /// <summary>Stand-in only: presses a key for one frame.</summary>
        public static void Press(KeyCode k) { Hold(k); Wait(); Release(k); }
        /// <summary>Stand-in only: the inputs set after this take effect one frame later.</summary>
        public static void Wait() { s_Next.Add(null); }
        /// <summary>Stand-in only: runs an action when the inputs set before it take effect (a device's UI events).</summary>
        public static void Do(Action a) { s_Next.Add(a); }
        /// <summary>Stand-in only: moves the mouse (world and screen coincide here).</summary>
        public static void SetMousePosition(Vector3 p) { s_Next.Add(() => mousePosition = p); }
        public static void SetMouseButton(int b, bool down)
        {
            s_Next.Add(() => { if (s_Mouse[b] != down) { s_Mouse[b] = down; if (down) s_MouseDown[b] = true; else s_MouseUp[b] = true; } });
        }
        /// <summary>Stand-in only: a tap at a point: a touch that begins one frame and ends the next, with the mouse button 0 pressed meanwhile.</summary>
        public static void Tap(Vector3 p)
        {
            SetMousePosition(p);
            SetMouseButton(0, true);
            s_Next.Add(() => s_Touches.Add(new Touch { position = p, phase = TouchPhase.Began }));
            s_Next.Add(null);
            SetMouseButton(0, false);
            s_Next.Add(() => { for (int i = 0; i < s_Touches.Count; i++) { var t = s_Touches[i]; t.phase = TouchPhase.Ended; s_Touches[i] = t; } });
            s_Next.Add(null);
            s_Next.Add(() => s_Touches.Clear());
        }

        internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Next.Clear(); s_Touches.Clear(); Array.Clear(s_Mouse, 0, 3); mousePosition = Vector3.zero; s_Hover = s_Pressed = null; }

        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            Array.Clear(s_MouseDown, 0, 3); Array.Clear(s_MouseUp, 0, 3);
            while (s_Next.Count > 0)
            {
                var a = s_Next[0]; s_Next.RemoveAt(0);
                if (a == null) break;
                a();
            }
        }

        /// <summary>OnMouseEnter/Exit/Down/Up on the collider under the mouse, as Unity sends them.</summary>
        internal static void MouseEvents()
        {
            var col = Physics2D.OverlapPoint(mousePosition);
            var go = col?.gameObject;
            if (go != s_Hover)
            {
                if (s_Hover != null) SendMouse(s_Hover, "OnMouseExit");
                if (go != null) SendMouse(go, "OnMouseEnter");
                s_Hover = go;
            }
            if (s_MouseDown[0] && go != null) { s_Pressed = go; SendMouse(go, "OnMouseDown"); }
            if (s_MouseUp[0] && s_Pressed != null) { SendMouse(s_Pressed, "OnMouseUp"); s_Pressed = null; }
        }
        static void SendMouse(GameObject go, string message)
        {
            if (go == null) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Engine.Call(mb, message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(Engine.FindScene(null, sceneBuildIndex)); }
        public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.FindScene(sceneName, -1)); }
        public static Scene GetActiveScene() { var s = Engine.s_Current; return new Scene { name = s?.name, buildIndex = s?.index ?? -1 }; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return new SceneLoad(Engine.FindScene(sceneName, -1)); }
        public static AsyncOperation LoadSceneAsync(int index) { return new SceneLoad(Engine.FindScene(null, index)); }

        /// <summary>Loads in the background: progress climbs to 0.9, then the scene opens once activation is allowed.</summary>
        class SceneLoad : AsyncOperation
        {
            readonly Engine.SceneDef m_Scene;
            bool m_Requested;
            public SceneLoad(Engine.SceneDef s) { m_Scene = s; allowSceneActivation = true; }
            /// <summary>
            /// Loading advances only when progress or isDone is read, by up to 0.3 per frame,
            /// whereas Unity loads whether or not the operation is polled.
            /// </summary>
            public override float progress { get { Tick(); return m_Progress; } }
            public override bool isDone { get { Tick(); return m_Done; } }
            int m_Frame = -1;
            void Tick()
            {
                if (m_Frame == Time.frameCount) return;
                m_Frame = Time.frameCount;
                if (m_Progress < 0.9f) m_Progress = Mathf.Min(0.9f, m_Progress + 0.3f);
                else if (allowSceneActivation && !m_Requested) { m_Requested = true; m_Progress = 1f; Engine.RequestScene(m_Scene); }
                else if (m_Requested) m_Done = true;
            }
        }
    }
}
