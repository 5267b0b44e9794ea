// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): no rendering,
// physics or audio output. It holds the members the game's scripts call, runs their life cycle, timers and
// coroutines, and gives the host (Engine) a way to register scene builders, mark prefabs and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    /// <summary>Rotations are kept as Euler angles on the Transform; a Quaternion stands only for identity.</summary>
    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public enum TextAnchor { UpperCenter }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(int.MaxValue) / (double)(int.MaxValue - 1));
        /// <summary>The maximum excluded; the minimum when both are equal.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.x * v.x + v.y * v.y + v.z * v.z > 1);
                return v;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        /// <summary>The phone's tilt; x is sideways.</summary>
        public static Vector3 acceleration;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR " + message);
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory, written on each change.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
        /// <summary>
        /// Unity keeps changes in memory until Save or quit; here every SetInt and DeleteAll writes
        /// the file.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>The host plays the Android build; a test may set another platform.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// Both calls load at once, before returning; in Unity, LoadLevel completes on the next
        /// frame and LoadLevelAsync over later frames.
        /// </summary>
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static void LoadLevelAsync(string name) => SceneManager.LoadScene(name);
        public static void OpenURL(string url) => Console.WriteLine("[open URL] " + url);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Destroys at once, calling OnDisable and OnDestroy now, so the object compares equal to
        /// null right after this call; Unity waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go) Engine.Destroy(go);
            else if (o is Component c) Engine.Destroy(c);
        }

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) =>
            Engine.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        /// <summary>
        /// Any string is taken as a tag here, while Unity throws for a tag the project does not
        /// define.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && !isPrefab && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is Behaviour b && !Engine.loading && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Searches inactive children too, while Unity's GetComponentInChildren without arguments
        /// looks only at active objects.
        /// </summary>
        public T GetComponentInChildren<T>() => Engine.Tree(this).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            if (!value) Engine.Notify(this, false);
            activeSelf = value;
            if (value && !Engine.loading) Engine.Notify(this, true);
        }

        /// <summary>
        /// Only MonoBehaviours are called, and a missing method is skipped silently; Unity's
        /// SendMessage by default logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(method, value);
        }

        public static GameObject Find(string name) => Engine.live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal void Call(string method, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            // An exception in the called method is rethrown to the caller, so a failing Update
            // stops the rest of the frame; Unity logs it and goes on with the other scripts.
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { get; set; }
        public Quaternion localRotation { get => Quaternion.identity; set => eulerAngles = Vector3.zero; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>World position, ignoring rotation and scale.</summary>
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string method, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = method, at = Engine.time + time });
        public void InvokeRepeating(string method, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = method, at = Engine.time + time, repeat = repeatRate });
        public void CancelInvoke(string method) => Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == method);
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Timer { owner = this, routine = routine });
        public void StopAllCoroutines() => Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.routine != null);
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Camera : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void Play() => Console.WriteLine("[sound] " + name);
    }

    /// <summary>The host's side of the engine: scene builders, prefabs and frames.</summary>
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public double at;
            public float repeat;
            public int frame;
        }

        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static bool loading;
        internal static double time;
        static int frame;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        /// <summary>Keeps an object out of play, as a prefab asset; its copies are live.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        /// <summary>One frame of the given seconds: Start where due, Update, then timers and coroutines.</summary>
        public static void Frame(float seconds)
        {
            // Unlike Unity, no FixedUpdate, LateUpdate or physics callback is ever called.
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (var b in Running())
                if (!b.started && IsRunning(b)) { b.started = true; b.Call("Start"); }
            foreach (var b in Running())
                if (IsRunning(b)) b.Call("Update");
            foreach (var t in timers.Where(t => t.at <= time && t.frame < frame).ToList())
            {
                if (!timers.Remove(t) || t.owner.destroyed) continue;
                if (t.routine != null) { Resume(t); continue; }
                if (t.repeat > 0) { t.at += t.repeat; timers.Add(t); }
                t.owner.Call(t.method);
            }
        }

        static List<MonoBehaviour> Running() => live.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        static bool IsRunning(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Resume(Timer t)
        {
            if (!t.routine.MoveNext()) return;
            t.at = time + ((t.routine.Current as WaitForSeconds)?.seconds ?? 0);
            t.frame = frame;
            timers.Add(t);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; b.Call("Awake"); }
            if (b.enabled && !b.destroyed) b.Call("OnEnable");
        }

        /// <summary>Awake and OnEnable, or OnDisable, for the part of the tree that is active.</summary>
        internal static void Notify(GameObject root, bool on)
        {
            foreach (var g in Tree(root).ToList())
                if (g.activeInHierarchy)
                    foreach (var b in g.components.OfType<Behaviour>().ToList())
                        if (on) Wake(b);
                        else if (b.awoken && b.enabled) b.Call("OnDisable");
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed) return;
            Notify(go, false);
            foreach (var g in Tree(go).ToList())
            {
                foreach (var c in g.components.ToList()) Destroy(c, false);
                g.destroyed = true;
                live.Remove(g);
            }
            go.transform.parentTransform?.children.Remove(go.transform);
        }

        internal static void Destroy(Component c, bool alone = true)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken)
            {
                if (alone && b.enabled && c.gameObject.activeInHierarchy) b.Call("OnDisable");
                b.Call("OnDestroy");
            }
            c.destroyed = true;
            if (alone) c.gameObject.components.Remove(c);
        }

        /// <summary>Copies the object with its children and components; fields that point into the copied
        /// object point to the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            // Only fields that hold a single Object are repointed; Unity also repoints references
            // inside arrays.
            foreach (var c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
            if (!loading) Notify(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            map[g] = copy;
            map[g.transform] = copy.transform;
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.localScale = g.transform.localScale;
            copy.transform.eulerAngles = g.transform.eulerAngles;
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (var c in g.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private ones included, and shares arrays and
                // lists with the original; Unity's Instantiate copies only serialized fields and
                // gives the copy its own arrays.
                var n = (Component)c.Copy();
                n.gameObject = copy;
                if (n is Behaviour b) b.awoken = b.started = false;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var child in g.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in live.Where(g => g.transform.parent is null).ToList()) Destroy(g);
                Application.loadedLevelName = name;
            }
            int first = live.Count;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var g in live.Skip(first).Where(g => g.transform.parent is null).ToList()) Notify(g, true);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Single destroys the loaded scenes' objects first; Additive adds to them.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Load(sceneName, mode);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Outline : Behaviour
    {
        public Color effectColor;
    }
}
