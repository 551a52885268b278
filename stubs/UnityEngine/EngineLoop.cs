// Engine stand-in (UnityEngine): the frame loop and lifecycle (EngineLoop), Time, Input, Event, Debug, Application, PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Drives the simulated engine: one call to Frame is one rendered frame.</summary>
    public static class EngineLoop
    {
        /// <summary>Runs one frame: queued work, a pending scene load, Start, Update, coroutines, Invoke
        /// timers, OnGUI, end-of-frame coroutines and deferred Destroy. Time advances by deltaTime first.</summary>
        public static void Frame(float deltaTime)
        {
            if (Engine.InFrame) throw new InvalidOperationException("EngineLoop.Frame called from inside a frame");
            Engine.InFrame = true;
            try
            {
                Engine.FrameCount++;
                Time.Advance(deltaTime);
                Input.BeginFrame();
                for (int n = Engine.MainQueue.Count; n > 0 && Engine.MainQueue.TryDequeue(out Action a); n--)
                    Engine.Guard(a, null);
                SceneManager.ApplyPending();
                foreach (MonoBehaviour mb in Engine.Behaviours.ToArray())
                    if (!mb.m_Started && Engine.Live(mb)) { mb.m_Started = true; Engine.Send(mb, "Start"); }
                foreach (MonoBehaviour mb in Engine.Behaviours.ToArray())
                    if (mb.m_Started && Engine.Live(mb)) Engine.Send(mb, "Update");
                Engine.RunCoroutines(false);
                Engine.RunInvokes();
                Engine.RunOnGUI();
                UI.InputField.HandleSubmitKeys();
                Engine.InEndOfFrame = true;
                Engine.RunCoroutines(true);
                Engine.RunDestroys();
                Input.EndFrame();
            }
            finally
            {
                Engine.InFrame = false;
                Engine.InEndOfFrame = false;
            }
        }

        /// <summary>Queues work from any thread; it runs on the next Frame, on the frame loop's thread.</summary>
        public static void Post(Action a)
        {
            if (a != null) Engine.MainQueue.Enqueue(a);
        }

        /// <summary>Sends OnApplicationFocus(focus) to every active and enabled MonoBehaviour.</summary>
        public static void SetFocus(bool focus)
        {
            foreach (MonoBehaviour mb in Engine.Behaviours.ToArray())
                if (Engine.Live(mb)) Engine.Send(mb, "OnApplicationFocus", focus);
        }

        /// <summary>Destroys every object and clears the engine's state (scenes, timers, queues, input, time,
        /// the PlayerPrefs cache, the quit flag and analytics events) for a fresh run. The scene table stays.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.Objects.Where(o => o.transform.m_Parent == null).ToArray())
                Engine.DestroyNow(go);
            Engine.Objects.Clear();
            Engine.Behaviours.Clear();
            Engine.Coroutines.Clear();
            Engine.Invokes.Clear();
            Engine.DestroyQueue.Clear();
            while (Engine.MainQueue.TryDequeue(out _)) { }
            Engine.FrameCount = 0;
            Time.Advance(-1f);
            Input.Clear();
            SceneManager.ResetState();
            PlayerPrefs.ClearCache();
            Application.ResetState();
            Resources.ClearCache();
            Analytics.Analytics.Clear();
            EventSystems.EventSystem.current = null;
        }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour Owner;
        public string Method;
        public float At;
    }

    /// <summary>The engine's object lists and lifecycle rules.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        internal static readonly List<KeyValuePair<Object, float>> DestroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly ConcurrentQueue<Action> MainQueue = new ConcurrentQueue<Action>();
        internal static bool InFrame, InEndOfFrame;
        internal static int FrameCount;
        /// <summary>Greater than zero while a scene builder runs: new objects wait for their lifecycle.</summary>
        internal static int Loading;

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
            go.m_Scene = SceneManager.ActiveHandle;
            go.m_Pending = Loading > 0;
        }

        internal static bool Live(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && !mb.m_GameObject.m_Pending && mb.m_GameObject.activeInHierarchy;

        /// <summary>The instance method of that name (declared on the type or a base below MonoBehaviour)
        /// taking no parameters, or the given number of parameters.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount = 0)
        {
            var key = (type, name, argCount);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.ContainsGenericParameters);
                return s_Methods[key] = m;
            }
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
        }

        internal static void Guard(Action a, Object context)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e, context); }
        }

        // ---- activation ----
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) Behaviours.Add(mb);
            RefreshComponent(c);
        }

        /// <summary>Brings a MonoBehaviour's Awake/OnEnable/OnDisable state in line with its object's activity.</summary>
        internal static void RefreshComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed || mb.m_GameObject.m_Pending) return;
            bool active = mb.m_GameObject.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.m_Destroyed) return;
                active = mb.m_GameObject.activeInHierarchy;
            }
            bool want = active && mb.m_Enabled && mb.m_Awoken;
            if (want && !mb.m_OnEnabled) { mb.m_OnEnabled = true; Send(mb, "OnEnable"); }
            else if (!want && mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, "OnDisable"); }
            if (!mb.m_Destroyed && !mb.m_GameObject.activeInHierarchy) StopCoroutines(mb, co => true);
        }

        internal static void Refresh(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
            foreach (Transform t in go.transform.m_Children.ToArray()) Refresh(t.m_GameObject);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t) => DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

        internal static void RunDestroys()
        {
            foreach (var e in DestroyQueue.ToArray())
                if (e.Value <= Time.time) { DestroyQueue.Remove(e); DestroyNow(e.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.m_GameObject).ToList();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                        if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                        if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components) Forget(c);
                    g.m_Destroyed = true;
                    Objects.Remove(g);
                }
                return;
            }
            if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, "OnDisable"); }
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
                comp.m_GameObject.m_Components.Remove(comp);
                Forget(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Behaviours.Remove(mb);
                StopCoroutines(mb, co => true);
                Invokes.RemoveAll(i => i.Owner == mb);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            if (FindMethod(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time });
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in Invokes.ToArray())
            {
                if (!Invokes.Contains(e) || e.At > Time.time) continue;
                Invokes.Remove(e);
                if (!e.Owner.m_Destroyed) Send(e.Owner, e.Method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            c.m_Stack.Push(routine);
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in Coroutines.ToArray())
                if (c.m_Owner == owner && which(c)) { c.m_Done = true; Coroutines.Remove(c); }
        }

        /// <summary>Runs the coroutine until its next yield, entering nested enumerators at once.</summary>
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); Finish(c); return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                // end-of-frame waits resume at this frame's end when yielded during the frame, else the next one's
                c.m_WaitFrame = y is WaitForEndOfFrame && !(InFrame && !InEndOfFrame) ? FrameCount + 1 : FrameCount;
                if (y is WaitForSeconds w) c.m_ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            Coroutines.Remove(c);
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.m_Done || !Coroutines.Contains(c)) continue;
                object w = c.m_Wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame && FrameCount >= c.m_WaitFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = FrameCount > c.m_WaitFrame && Time.time >= c.m_ResumeAt;
                else if (w is Coroutine other) ready = other.m_Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = FrameCount > c.m_WaitFrame;
                if (ready) Step(c);
            }
        }

        internal static void RunOnGUI()
        {
            var gui = Behaviours.Where(mb => Live(mb) && FindMethod(mb.GetType(), "OnGUI") != null).ToArray();
            if (gui.Length == 0) return;
            var events = new List<Event> { new Event { type = EventType.Layout } };
            foreach (KeyCode k in Input.DownThisFrame) if (k < KeyCode.Mouse0) events.Add(new Event { type = EventType.KeyDown, keyCode = k });
            events.Add(new Event { type = EventType.Repaint });
            foreach (Event e in events)
                foreach (MonoBehaviour mb in gui)
                {
                    if (!Live(mb)) continue;
                    Event.current = e;
                    Send(mb, "OnGUI");
                }
            Event.current = null;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This clock is only the simulated time advanced by EngineLoop.Frame, so it matches
        /// Time.time; Unity's realtimeSinceStartup counts real elapsed seconds and keeps running
        /// regardless of Time.timeScale or paused frames.
        /// </summary>
        public static float realtimeSinceStartup => time;
        /// <summary>Advances the simulated clock; a negative delta resets it to zero.</summary>
        internal static void Advance(float dt)
        {
            if (dt < 0f) { time = 0f; deltaTime = 0f; return; }
            // The delta is stored exactly as passed, with no Time.timeScale and no cap, whereas
            // Unity scales deltaTime by timeScale and limits it to Time.maximumDeltaTime.
            deltaTime = dt;
            time += dt;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    /// <summary>Keyboard and mouse as the player feeds them: a pressed key or click is down during the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Next = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static IEnumerable<KeyCode> DownThisFrame => s_Down;

        /// <summary>Stand-in extra: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { lock (s_Next) s_Next.Add(key); }
        /// <summary>Stand-in extra: mouse button 0/1/2 is pressed during the next frame.</summary>
        public static void Click(int button) => PressKey(KeyCode.Mouse0 + button);

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButtonDown(int button) => s_Down.Contains(KeyCode.Mouse0 + button);
        public static bool anyKeyDown => s_Down.Count > 0;

        internal static void BeginFrame()
        {
            s_Down.Clear();
            lock (s_Next) { s_Down.UnionWith(s_Next); s_Next.Clear(); }
        }
        internal static void EndFrame() => s_Down.Clear();
        internal static void Clear() { s_Down.Clear(); lock (s_Next) s_Next.Clear(); }
    }

    public enum EventType
    {
        KeyDown = 4, Repaint = 7, Layout = 8,
        keyDown = 4, repaint = 7, layout = 8,
    }

    /// <summary>The GUI event being processed: set only while OnGUI runs (Layout, one KeyDown per pressed key, Repaint).</summary>
    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public sealed class UnityLogger { public bool logEnabled = true; }
        public static readonly UnityLogger unityLogger = new UnityLogger();

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => LogException(exception, null);
        /// <summary>
        /// The context object is ignored here, and only the exception's type name, message and
        /// stack trace are written; Unity uses the context to link the message to that object in
        /// the Editor console.
        /// </summary>
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);

        static void Write(LogType type, object message, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            if (unityLogger.logEnabled)
            {
                TextWriter w = type == LogType.Log || type == LogType.Warning ? Console.Out : Console.Error;
                w.WriteLine(type == LogType.Log ? text : type + ": " + text + (string.IsNullOrEmpty(stack) ? "" : "\n" + stack));
            }
            Application.RaiseLog(text, stack ?? "", type);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);

        static string s_Persistent;

        /// <summary>Settable (stand-in extra). jar:file://&lt;dataPath&gt;!/assets/&lt;p&gt; reads &lt;streamingAssetsPath&gt;/&lt;p&gt;.</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>Settable (stand-in extra); default &lt;AppContext.BaseDirectory&gt;/StreamingAssets.</summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>Settable (stand-in extra); default a folder under the user's home. PlayerPrefs are kept there.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = s_Persistent ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".engine-standin", "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set { s_Persistent = value; PlayerPrefs.ClearCache(); }
        }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Settable (stand-in extra); the game is an Android app, so Android by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Always true here, while Unity reports false when code runs in the Editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>Settable (stand-in extra).</summary>
        public static string version { get; set; } = "1.0";
        /// <summary>Stand-in extra: true once Quit was called.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Only sets HasQuit; nothing stops the frame loop. Unity's Quit shuts the running player
        /// down and is ignored in the Editor.
        /// </summary>
        public static void Quit() => HasQuit = true;
        internal static void ResetState() => HasQuit = false;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>String preferences kept in memory and written to &lt;persistentDataPath&gt;/PlayerPrefs.json on each Set and Save.</summary>
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static readonly JsonSerializerSettings s_Json = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        static Dictionary<string, string> s_Data;

        /// <summary>
        /// Prefs live in a JSON file under persistentDataPath, so pointing persistentDataPath
        /// elsewhere switches to another file. Unity keeps PlayerPrefs in the platform's own store,
        /// such as the registry on Windows, a plist on macOS or SharedPreferences on Android.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Data
        {
            get
            {
                if (s_Data == null)
                {
                    try { s_Data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath), s_Json) : null; }
                    catch (JsonException) { }
                    s_Data = s_Data ?? new Dictionary<string, string>();
                }
                return s_Data;
            }
        }
        internal static void ClearCache() { lock (s_Lock) s_Data = null; }

        /// <summary>
        /// Every SetString and DeleteKey rewrites the whole file at once, whereas Unity keeps
        /// changes in memory and writes them only on Save or when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { lock (s_Lock) { Data[key] = value ?? ""; Save(); } }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (s_Lock) return Data.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { lock (s_Lock) return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { Data.Remove(key); Save(); } }
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Data != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Data, Formatting.Indented));
            }
        }
    }
}
