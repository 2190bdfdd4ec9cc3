/*
 * Stand-in for the Unity engine (not the engine itself): objects, components, the life cycle of
 * MonoBehaviour, a frame loop with a fixed virtual frame time, coroutines, input, PlayerPrefs and
 * Resources, holding only what the game's scripts and the console player call. There is no
 * rendering or physics: renderers hold what is set on them, and sounds and host calls are printed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's object model and player loop for a console run. Game objects own
    /// components, and MonoBehaviour messages are found by reflection and called by name. A static
    /// frame loop advances a virtual clock by 1/60 s per step. Each Step starts new behaviours,
    /// then runs FixedUpdate, mouse-down messages, Update, Invoke timers and coroutines, and
    /// finally handles a requested quit. The host feeds mouse and key state between steps through
    /// Input.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// Two destroyed objects compare equal here because both sides count as dead. Unity also
        /// treats a destroyed object as equal to null, but it compares two distinct destroyed
        /// objects by instance id, so they are unequal there.
        /// </summary>
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction takes effect at once, so the object tests as null and the OnDisable of its
        /// live behaviours has run before this returns; Unity delays the actual destruction until
        /// after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.DestroyObject(go);
            else if (obj is Component c && Alive(c))
            {
                if (c is MonoBehaviour mb) mb.Deactivate(true);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (Alive(obj)) obj.destroyed = true;
        }

        // The stand-in has a single scene that is never unloaded, so every object already lives on.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Propagate(this, !was);
        }

        /// <summary>An active object by name or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.activeInHierarchy && (g.path == name.TrimStart('/') || (!name.StartsWith("/") && g.path.EndsWith("/" + name))));

        internal string path => transform.parent == null ? name : transform.parent.gameObject.path + "/" + name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                {
                    if (value) mb.Activate(); else mb.Deactivate(false);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        readonly List<(string method, double time, float repeat)> invokes = new List<(string, double, float)>();

        public MonoBehaviour() { Engine.behaviours.Add(this); }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
            if (enabled && !live && !destroyed && gameObject.activeInHierarchy) { live = true; Engine.Call(this, "OnEnable"); }
        }

        internal void Deactivate(bool stopCoroutines)
        {
            if (live) { live = false; Engine.Call(this, "OnDisable"); }
            if (stopCoroutines) Engine.routines.RemoveAll(r => r.owner == this);
        }

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive object and logs an error; this stub
        /// starts it regardless and runs it to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.routines.Add(co);
            Engine.Resume(co);
            return co;
        }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, -1));
        /// <summary>
        /// A repeat rate of zero or less makes this a single call here, whereas Unity rejects such
        /// a rate with an exception.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => invokes.Clear();

        internal void RunInvokes()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (Time.time + 1e-6 < inv.time) continue;
                if (inv.repeat > 0) invokes[i] = (inv.method, inv.time + inv.repeat, inv.repeat);
                else invokes.RemoveAt(i--);
                Engine.Call(this, inv.method);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int afterFrame;
        internal double until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// The frame loop that the engine runs and the host drives: one Step is one frame of 1/60 s.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool inEndOfFrame;
        internal static bool quitRequested;

        /// <summary>The objects at the top of the hierarchy, in creation order.</summary>
        public static IEnumerable<GameObject> roots => objects.Where(g => g.transform.parent == null).ToArray();

        /// <summary>True once Application.Quit has run OnApplicationQuit: the loop no longer steps.</summary>
        public static bool hasQuit { get; private set; }

        /// <summary>Destroys every object and starts time and input again, for a new scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyObject(go);
            objects.Clear(); behaviours.Clear(); routines.Clear();
            Time.frameCount = 0;
            Input.Reset();
            quitRequested = hasQuit = false;
        }

        /// <summary>
        /// Unlike Unity's player loop, a step runs FixedUpdate exactly once and has no LateUpdate,
        /// physics or rendering. WaitForSeconds resumes in the first frame whose virtual time has
        /// reached the target: waiting 0.5 s from frame 60 (time 1.0) resumes in frame 90.
        /// </summary>
        public static void Step()
        {
            if (hasQuit) return;
            Time.frameCount++;
            Input.BeginFrame();
            StartPending();
            ForEachLive("FixedUpdate");
            ResumeAll(typeof(WaitForFixedUpdate));
            if (Input.mouseDownTarget is GameObject target && Input.GetMouseButtonDown(0) && target.activeInHierarchy
                && target.GetComponent<Collider2D>() is Collider2D col && col.enabled)
            {
                foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.live) Call(mb, "OnMouseDown");
            }
            StartPending();
            ForEachLive("Update");
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed) mb.RunInvokes();
            ResumeAll(null);
            inEndOfFrame = true;
            ResumeAll(typeof(WaitForEndOfFrame));
            inEndOfFrame = false;
            if (quitRequested)
            {
                foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed) Call(mb, "OnApplicationQuit");
                PlayerPrefs.Save();
                hasQuit = true;
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n && !hasQuit; i++) Step();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
        }

        static void ForEachLive(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Call(mb, method);
        }

        static void ResumeAll(Type kind)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                bool ready = kind == null
                    ? !(co.wait is WaitForFixedUpdate || co.wait is WaitForEndOfFrame) && Time.frameCount > co.afterFrame && Time.time + 1e-6 >= co.until
                    : co.wait?.GetType() == kind && Time.frameCount > co.afterFrame;
                if (ready && routines.Contains(co)) Resume(co);
            }
        }

        internal static void Resume(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); more = false; co.stack.Clear(); }
                if (!routines.Contains(co)) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any other yielded value, a Coroutine included, is a plain one-frame wait that
                // ResumeAll(null) picks up in the next frame, whereas Unity waits for a yielded
                // Coroutine to finish.
                co.wait = y;
                co.until = y is WaitForSeconds w ? Time.time + w.seconds : 0;
                co.afterFrame = y is WaitForEndOfFrame && !inEndOfFrame ? Time.frameCount - 1 : Time.frameCount;
                return;
            }
            routines.Remove(co);
        }

        internal static void Propagate(GameObject go, bool on)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (on && go.activeInHierarchy) mb.Activate();
                else if (!on) mb.Deactivate(true);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, on);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Propagate(go, false);
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
            behaviours.RemoveAll(b => b.gameObject == go);
        }

        /// <summary>Calls a message method by name, private ones included, as the engine does.</summary>
        internal static void Call(MonoBehaviour mb, string method)
        {
            var key = (mb.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo mi))
            {
                for (Type t = mb.GetType(); mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = mi;
            }
            if (mi == null) return;
            try
            {
                if (mi.Invoke(mb, null) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException); }
        }

        internal static void Print(string line) => Console.Out.WriteLine(line);
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Both steps are a fixed 1/60 s and time is frameCount / 60, so frame 90 reads 1.5 s;
        /// Unity measures real frame time and defaults its fixed step to 0.02 s.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float fixedDeltaTime => 1f / 60f;
        public static float time => frameCount / 60f;
    }

    public enum KeyCode { Escape, Home }

    public struct Touch
    {
        public int fingerId;
    }

    /// <summary>Mouse button 0 and keys, as the host sets them; this stand-in has no touches.</summary>
    public static class Input
    {
        static bool held, wasHeld, nextHeld;
        static Vector3 nextPosition;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        public static GameObject mouseDownTarget { get; private set; }
        static GameObject nextTarget;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>Mouse state from the next frame on; target is the object under the pointer.</summary>
        public static void SetMouse(bool buttonHeld, Vector3 position, GameObject target = null)
        {
            nextHeld = buttonHeld;
            nextPosition = position;
            nextTarget = target;
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) => nextKeys.Add(key);

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
            mouseDownTarget = nextTarget;
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
        }

        internal static void Reset()
        {
            held = wasHeld = nextHeld = false;
            mousePosition = nextPosition = Vector3.zero;
            mouseDownTarget = nextTarget = null;
            keys.Clear(); nextKeys.Clear();
        }
    }

    /// <summary>Strings and ints kept in one JSON file, written by Save and on quit.</summary>
    public static class PlayerPrefs
    {
        static string _path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Game", "PlayerPrefs.json");
        static Dictionary<string, JsonElement> values;

        public static string path
        {
            get => _path;
            set { _path = value; values = null; }
        }

        static Dictionary<string, JsonElement> Values =>
            values ??= File.Exists(_path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_path)) : new Dictionary<string, JsonElement>();

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>Loads from the Resources folder copied next to the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string full = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = System.IO.Path.GetDirectoryName(full), file = System.IO.Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string[] exts = typeof(T) == typeof(Sprite) ? new[] { ".png", ".jpg" } : new[] { ".json", ".txt", ".bytes" };
            string found = exts.Select(e => System.IO.Path.Combine(dir, file + e)).FirstOrDefault(File.Exists);
            if (found == null) return null;
            if (typeof(T) == typeof(TextAsset)) return new TextAsset { name = file, text = File.ReadAllText(found) } as T;
            byte[] png = File.ReadAllBytes(found);
            int Be(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
            return new Sprite { name = file, rect = new Rect(0, 0, Be(16), Be(20)) } as T;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>A picture by name and size; the stand-in draws nothing, so a sprite holds no pixels.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        public static void LogError(object message) => Engine.Print("Error: " + message);
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        /// <summary>The game's platform, so the Android paths of the scripts run.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>OnApplicationQuit runs at the end of this frame, and then the loop stops.</summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenuAttribute : Attribute
    {
        public readonly string menuItem;
        public ContextMenuAttribute(string itemName) { menuItem = itemName; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
