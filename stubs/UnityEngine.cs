// Plain stand-in for the Unity engine (UnityEngine): the object model with Unity's null rules, components and
// their lifecycle messages, Instantiate's clone, scenes and prefabs, the player loop, Time, Input and JsonUtility.
// Engine (at the end) is the stand-in's own: what Unity's player does for a host that builds scenes in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal string _name;
        internal bool destroyed;
        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }
        public int GetInstanceID() => id;
        /// <summary>
        /// Gives the bare name here, whereas Unity appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = !a, bn = !b; return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);
        /// <summary>
        /// The rotation argument is ignored here; Unity applies it to the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, position);
        public static void Destroy(Object obj, float t = 0) { if (obj) Engine.doomed.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            Engine.objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).SelectMany(g => g.components).OfType<T>().ToArray();
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject.sceneRef = Engine.kept;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset;
        internal Scene sceneRef;
        public string tag = "Untagged";
        public int layer;
        public GameObject(string name, params Type[] components)
        {
            _name = name;
            sceneRef = Engine.scene;
            Engine.objects.Add(this);
            Attach(new Transform());
            foreach (var t in components) if (t != typeof(Transform)) AddComponent(t);
        }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public Scene scene => transform.root.gameObject.sceneRef;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (active == value) return; active = value; Engine.Refresh(this, true); }
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInParent<T>() { for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default; }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.types) if (t != null && !components.Any(t.IsInstanceOfType)) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Engine.Wake(c);
            return c;
        }
        internal void Attach(Component c) { c.go = this; components.Add(c); }
        /// <summary>
        /// A message no component answers is ignored here, whereas Unity's default RequireReceiver
        /// option logs an error. It also reaches components on inactive objects, which Unity skips.
        /// </summary>
        public void SendMessage(string methodName, object value = null) { foreach (var c in components.ToArray()) Engine.Send(c, methodName, value); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true, awoken, started, live;
        public bool enabled { get => enabledSelf; set { enabledSelf = value; Engine.Wake(this); } }
        public bool isActiveAndEnabled => live;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity's CreateInstance also sends the new object Awake and OnEnable; this one only
        /// constructs it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T));
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }
        public Vector3 position
        {
            // World position is the parent's position plus localPosition here, and parents' scale
            // and eulerAngles are not applied. A child at local (1, 0) under a parent at (1, 0)
            // scaled by 2 sits at (2, 0) here and at (3, 0) in Unity.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        /// <summary>
        /// Each axis is made positive here, while Unity's lossyScale keeps the negative sign of
        /// mirrored scales.
        /// </summary>
        internal Vector3 lossyScale { get { var p = _parent == null ? Vector3.one : _parent.lossyScale; return new Vector3(Mathf.Abs(p.x * localScale.x), Mathf.Abs(p.y * localScale.y), Mathf.Abs(p.z * localScale.z)); } }
        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.Refresh(gameObject, true);
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type[] types;
        public RequireComponent(Type a, Type b = null, Type c = null) => types = new[] { a, b, c };
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is set once per Frame, so FixedUpdate sees the frame's scaled delta here, whereas
        /// Unity's deltaTime inside FixedUpdate returns fixedDeltaTime.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static string persistentDataPath => Engine.dataPath;
        /// <summary>
        /// Only sets Engine.quit here, which Program's loop checks before reading the next command;
        /// Unity ends the player instead.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Both log calls print straight to standard output here, so logs mix with the command
        /// output the host writes; Unity sends them to its log and console.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
        /// <summary>
        /// max is never returned here, since NextDouble stays below 1, while Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>(), upAt = new Dictionary<KeyCode, int>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKey => held.Count > 0;
        /// <summary>
        /// Axes hold only what SetAxis stored, and an unknown axis gives 0, whereas Unity throws
        /// for an axis not set up in its Input Manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => downAt.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => upAt.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        /// <summary>
        /// Only Cancel is known, bound to Escape, and any other name gives false; Unity reads the
        /// Input Manager and throws for a button not set up there.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Cancel" && GetKeyDown(KeyCode.Escape);
        internal static void Set(KeyCode key, bool down)
        {
            if (down == held.Contains(key)) return;
            if (down) held.Add(key); else held.Remove(key);
            (down ? downAt : upAt)[key] = Time.frameCount + 1;
        }
    }

    public class Texture2D : Object { }
    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => Engine.cursor = texture;
    }
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out var o) ? o as T : null;
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            /// <summary>
            /// Fields holding UnityEngine.Object references are left out of the JSON here, whereas
            /// Unity's JsonUtility writes them as instance ids. Dictionaries are written and read
            /// here, though Unity's serializer skips them.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Engine.Fields(t, typeof(object)).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (!t.IsValueType && t.GetConstructor(Type.EmptyTypes) == null) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                return c;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly(), ObjectCreationHandling = ObjectCreationHandling.Replace };
        public static string ToJson(object obj, bool prettyPrint = false) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
    }

    /// <summary>The stand-in's own: the part of Unity's player that a host drives (scenes, frames, input, assets).</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Scene kept = new Scene { name = "DontDestroyOnLoad", isLoaded = true };
        internal static Scene scene = new Scene { name = "", isLoaded = true };
        internal static int suspended;
        static string nextScene;
        static float fixedTime;
        public static bool quit;
        public static string dataPath;
        public static Texture2D cursor;
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        public static void AddScene(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name) => nextScene = name;
        /// <summary>Builds an asset (a prefab): no messages, not found, not unloaded; Instantiate makes live copies.</summary>
        public static T MakePrefab<T>(Func<T> build) where T : Object
        {
            suspended++;
            try
            {
                var obj = build();
                foreach (var g in ((obj as Component)?.gameObject ?? obj as GameObject).Tree()) { g.asset = true; objects.Remove(g); }
                return obj;
            }
            finally { suspended--; }
        }
        /// <summary>Starts the player afresh: every object (kept ones too) and all input gone, then the first scene.</summary>
        public static void Boot(string firstScene)
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            doomed.Clear();
            Input.held.Clear();
            Input.axes.Clear();
            Time.timeScale = 1;
            quit = false;
            cursor = null;
            nextScene = null;
            Build(firstScene);
        }
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        public static void SetMouseButton(int button, bool down) => Input.Set(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 screen) => Input.mousePosition = screen;

        public static void Frame(float dt = 0.02f)
        {
            Application.isPlaying = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
            {
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Each("Update");
            Each("LateUpdate");
            foreach (var d in doomed.ToArray())
                if (d.time <= Time.time) { doomed.Remove(d); DestroyNow(d.obj); }
            if (nextScene != null) { var s = nextScene; nextScene = null; Build(s); }
        }

        static void Build(string name)
        {
            scene.isLoaded = false;
            foreach (var g in objects.ToArray()) if (g.transform.parent == null && g.sceneRef != kept) DestroyNow(g);
            scene = new Scene { name = name, isLoaded = true };
            int first = objects.Count;
            suspended++;
            try { scenes[name](); } finally { suspended--; }
            foreach (var g in objects.Skip(first).ToArray()) Refresh(g, false);
        }

        static void Each(string message)
        {
            foreach (var g in objects.ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.live)
                    {
                        if (!b.started) { b.started = true; Send(b, "Start"); }
                        if (b.live) Send(b, message);
                    }
        }

        internal static void Refresh(GameObject go, bool tree)
        {
            foreach (var g in tree ? go.Tree().ToArray() : new[] { go })
                foreach (var c in g.components.ToArray()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || suspended > 0 || c.go.asset || c.destroyed) return;
            if (c.go.activeInHierarchy && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
            bool want = c.go.activeInHierarchy && b.enabledSelf && !c.destroyed;
            if (want != b.live) { b.live = want; Send(b, want ? "OnEnable" : "OnDisable"); }
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == message);
                messages[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                if (c is Behaviour b) { if (b.live) { b.live = false; Send(b, "OnDisable"); } if (b.awoken) Send(b, "OnDestroy"); }
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            if (!(obj is GameObject go)) { obj.destroyed = true; return; }
            var tree = go.Tree().ToArray();
            foreach (var b in tree.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.live).ToArray()) { b.live = false; Send(b, "OnDisable"); }
            foreach (var b in tree.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken).ToArray()) Send(b, "OnDestroy");
            foreach (var g in tree) { g.destroyed = true; objects.Remove(g); foreach (var x in g.components) x.destroyed = true; }
            go.transform._parent?.children.Remove(go.transform);
            go.transform._parent = null;
        }

        // Instantiate: the whole hierarchy, serialized fields copied (references inside it remapped), then Awake/OnEnable.
        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = (original as Component)?.gameObject ?? original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            suspended++;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, typeof(Component));
            }
            finally { suspended--; }
            copy._name = source._name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            Refresh(copy, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s._name) { tag = s.tag, layer = s.layer, active = s.active };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localScale = s.transform.localScale;
            g.transform.eulerAngles = s.transform.eulerAngles;
            foreach (var c in s.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                if (n is Behaviour b) b.enabledSelf = ((Behaviour)c).enabledSelf;
                g.Attach(n);
                map[c] = n;
            }
            foreach (var child in s.transform.children)
            {
                var t = CopyTree(child.gameObject, map).transform;
                t._parent = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t, Type stop)
        {
            for (; t != null && t != stop; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static readonly object Skip = new object();
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stop)
        {
            foreach (var f in Fields(from.GetType(), stop))
            {
                var v = CopyValue(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate d) return d.Target is Object target && map.TryGetValue(target, out var mt) ? Delegate.CreateDelegate(t, mt, d.Method) : d;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Keep(a.GetValue(i), map), i);
                return r;
            }
            if (v is IDictionary dict)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) r[Keep(e.Key, map)] = Keep(e.Value, map);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in list) r.Add(Keep(e, map));
                return r;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, typeof(object));
            return copy;
        }

        static object Keep(object v, Dictionary<Object, Object> map) { var c = CopyValue(v, map); return c == Skip ? v : c; }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        public bool isLoaded;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
