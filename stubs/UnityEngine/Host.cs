// Stand-in of the Unity engine: the host's entry points (scenes, prefabs, frames, input) and the
// player loop that runs the scripts' messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static string Folder { get; private set; } = ".";

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<int, string> layers = new Dictionary<int, string>();
        internal static Scene active;
        internal static AsyncOperation pendingLoad;
        internal static bool building;
        internal static int frame;
        internal static bool button, buttonDown, buttonUp, buttonWas;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        internal static readonly HashSet<Collider2D> hovered = new HashSet<Collider2D>();

        public static void Log(string line) => Output(line);

        // A fresh engine: no objects, scenes, time or input; saves and preferences in folder.
        public static void Reset(string folder, int seed = 1)
        {
            all.Clear(); coroutines.Clear(); pendingDestroy.Clear(); scenes.Clear(); layers.Clear(); Errors.Clear();
            keys.Clear(); keysNext.Clear(); hovered.Clear();
            pendingLoad = null; building = false; frame = 0; Time.time = 0;
            button = buttonDown = buttonUp = buttonWas = false; QuitRequested = false;
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            active = new Scene(-1, "");
            Folder = folder;
            PlayerPrefs.Load();
            AudioListener.volume = 1;
            Screen.fullScreen = false;
            Random.rng = new System.Random(seed);
            foreach (var (layer, name) in new[] { (0, "Default"), (2, "Ignore Raycast"), (5, "UI") }) layers[layer] = name;
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static void SetLayerName(int layer, string name) => layers[layer] = name;

        // A GameObject in no scene: never found or updated, only instantiated.
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        public static void LoadScene(int index) => Load(index);

        public static void SetButton(bool held) => button = held;
        public static void PressKey(KeyCode key) => keysNext.Add(key);
        // Points the mouse at a world point through the main camera.
        public static void SetPointerWorld(float x, float y)
        {
            Camera cam = Camera.main;
            Input.mousePosition = cam != null ? cam.WorldToScreenPoint(new Vector3(x, y, 0)) : new Vector3(x, y, 0);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // The live objects of the loaded scenes, in creation order.
        public static IEnumerable<GameObject> Live() => all.Where(g => g.InWorld && g.activeInHierarchy).ToList();

        // One frame of 1/60 s.
        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            buttonDown = button && !buttonWas; buttonUp = !button && buttonWas; buttonWas = button;
            keys.Clear(); keys.UnionWith(keysNext); keysNext.Clear();

            List<MonoBehaviour> scripts = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour m in scripts)
                if (Running(m) && !m.started) { m.started = true; Send(m, "Start"); }
            // Only Start and Update reach the scripts in this loop: FixedUpdate and LateUpdate,
            // which Unity also calls, are never sent.
            foreach (MonoBehaviour m in scripts)
                if (Running(m)) Send(m, "Update");
            // Mouse messages come after Update here, unlike Unity, which sends them before Update.
            MouseMessages();
            foreach (Coroutine co in coroutines.ToList())
                if (!co.endOfFrame && co.waitFor == null && frame >= co.resumeFrame && Time.time >= co.resumeTime - 1e-4f) Step(co);
                else if (co.waitFor != null && co.waitFor.done && frame >= co.resumeFrame) Step(co);
            // Bodies move once per frame, after Update and the coroutines, unlike Unity, where
            // physics runs in fixed steps ahead of Update.
            foreach (Rigidbody2D body in Live().SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList()) body.Move();
            foreach (Coroutine co in coroutines.ToList()) if (co.endOfFrame) { co.endOfFrame = false; Step(co); }
            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            coroutines.RemoveAll(c => c.done);
            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                AsyncOperation op = pendingLoad;
                pendingLoad = null;
                Load(op.scene);
                op.isDone = true;
                op.progress = 1;
            }
            else if (pendingLoad != null) pendingLoad.progress = 0.9f;
        }

        static bool Running(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.InWorld && m.gameObject.activeInHierarchy;

        /// <summary>
        /// Only OnMouseOver and OnMouseExit are sent, unlike Unity, which also sends OnMouseEnter,
        /// OnMouseDown, OnMouseUp and OnMouseDrag.
        /// </summary>
        static void MouseMessages()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
            var over = new HashSet<Collider2D>(Physics2D.Colliders(~0).Where(c => c.OverlapPoint(p)));
            foreach (Collider2D c in over) foreach (MonoBehaviour m in c.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (Running(m)) Send(m, "OnMouseOver");
            foreach (Collider2D c in hovered.Where(h => !over.Contains(h)).ToList())
                if (c != null) foreach (MonoBehaviour m in c.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (Running(m)) Send(m, "OnMouseExit");
            hovered.Clear(); hovered.UnionWith(over);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Calls a Unity message by reflection, private ones of base classes included; an exception
        // is logged and the game goes on, as in the engine.
        internal static void Send(MonoBehaviour m, string message)
        {
            if (!messages.TryGetValue((m.GetType(), message), out MethodInfo method))
            {
                for (Type t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(m.GetType(), message)] = method;
            }
            if (method == null) return;
            // A message declared as IEnumerator, such as IEnumerator Start, only has its
            // enumerator made and dropped here, so none of its body runs, unlike Unity, which runs
            // such a Start as a coroutine.
            try { method.Invoke(m, null); }
            catch (TargetInvocationException e) { Error($"{m.GetType().Name}.{message}", e.InnerException); }
        }

        static void Error(string where, Exception e)
        {
            string line = $"exception in {where}: {e.GetType().Name}: {e.Message}";
            Errors.Add(line + "\n" + e.StackTrace);
            Console.Error.WriteLine(line);
        }

        // Awake and OnEnable of every component of an object that has just become active.
        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (GameObject g in go.SelfAndDescendants().ToList())
                if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (building || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour m) Send(m, "Awake");
            }
            if (!(c is Behaviour b) || b.enabled) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c is MonoBehaviour m) Send(m, "OnEnable");
            else c.OnHostEnable();
        }

        // Runs a coroutine on to its next yield.
        internal static void Step(Coroutine co)
        {
            co.waitFor = null;
            while (!co.done)
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Error(co.owner.GetType().Name + " coroutine", e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                co.resumeFrame = frame + 1;
                co.resumeTime = 0;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is Coroutine other) co.waitFor = other;
                return;
            }
        }

        /// <summary>
        /// Sends no OnDisable or OnDestroy, unlike Unity, which calls both on the scripts of an
        /// object being destroyed.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (GameObject g in go.SelfAndDescendants().ToList())
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    all.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static void Load(int index)
        {
            foreach (GameObject g in all.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(g);
            coroutines.RemoveAll(c => c.owner == null);
            hovered.Clear();
            active = new Scene(index, scenes[index].name);
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            Log($"scene loaded: {index} {active.name}");
            // Objects that an Awake spawns are woken as they are made; those already awake keep their state.
            foreach (Component c in Live().SelectMany(g => g.components).ToList())
                if (!c.awoken) Wake(c);
        }

        // Instantiate: copies the whole hierarchy, then wakes the copy.
        internal static T Copy<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParentQuiet(parent);
            if (place != null) { copy.transform.position = place.Value.position; copy.transform.rotation = place.Value.rotation; }
            else if (parent == null) { copy.transform.position = source.transform.position; copy.transform.rotation = source.transform.rotation; }
            object Remap(object v) => v is Object o && map.TryGetValue(o, out Object m) ? m : v;
            foreach (var (from, to) in map.Where(p => p.Key is Component).Select(p => ((Component)p.Key, (Component)p.Value)).ToList())
                CopyFields(from, to, Remap);
            if (copy.InWorld && copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { active = source.active, tag = source.tag, layer = source.layer };
            if (source.transform is RectTransform) copy.AddComponent(typeof(RectTransform));
            Transform st = source.transform, ct = copy.transform;
            ct.local = st.local; ct.angle = st.angle; ct.localScale = st.localScale;
            map[source] = copy;
            map[st] = ct;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
                CopyTree(child.gameObject, map).transform.SetParentQuiet(ct);
            return copy;
        }

        // Scripts: their public and [SerializeField] fields; the stand-in's components: their state.
        static void CopyFields(Component from, Component to, Func<object, object> remap)
        {
            bool script = from is MonoBehaviour;
            // A transform keeps the place that CopyTree and the caller gave it; a RectTransform copies its size.
            Type stop = script ? typeof(MonoBehaviour) : from is Transform ? typeof(Transform) : typeof(Component);
            for (Type t = from.GetType(); t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (script && !Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), remap));
                }
            if (script) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            to.AfterCopy();
        }

        static bool Serialized(FieldInfo f)
        {
            // A public readonly field passes this test and is copied into the clone, unlike Unity,
            // whose serializer skips readonly fields.
            if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) return false;
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType()
                : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0]
                : f.FieldType;
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEvent).IsAssignableFrom(t)
                || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CopyValue(object v, Func<object, object> remap)
        {
            switch (v)
            {
                case UnityEvent e: return e.CopyWith(remap);
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(remap(arr.GetValue(i)), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(remap(item));
                    return copy;
                // An instance of a serializable class that is not a UnityEngine.Object is passed
                // on as the same reference, so the clone shares it with the original, unlike
                // Unity, which gives the clone its own copy of such a field.
                default: return remap(v);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s, unlike Unity, where deltaTime is the measured length
        /// of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; }
        public string name { get; }
        internal Scene(int index, string name) { buildIndex = index; this.name = name; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.active;
        // Loads at the end of the frame.
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(index);
        // Progress stops at 0.9 until allowSceneActivation.
        public static AsyncOperation LoadSceneAsync(int index)
            => Host.pendingLoad = new AsyncOperation { scene = index, allowSceneActivation = true };
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int scene;
        public bool allowSceneActivation { get; set; }
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
