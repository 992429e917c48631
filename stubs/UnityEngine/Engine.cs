// Stand-in for the Unity engine: the frame loop, scenes, coroutines and Invoke. A host registers a
// builder per scene name, loads the first scene and calls Step once a frame (1/60 s of game time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;

        /// <summary>Where the game's prints and Debug.Log go.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Objects in the scene (not prefabs), in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>Takes an object and its children out of the frame loop, as a prefab asset.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
            return go;
        }

        /// <summary>Replaces the scene now: objects not kept by DontDestroyOnLoad go, the builder runs,
        /// then every active object is awoken.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            loads.Clear();
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.keep) DestroyNow(go);
            Output("scene: " + name);
            int first = objects.Count;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            List<GameObject> built = objects.GetRange(first, objects.Count - first);
            foreach (GameObject go in built)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) Awaken(c);
        }

        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>One frame: Start, FixedUpdate with Rigidbody2D velocity, Update, Invoke,
        /// coroutines, then destroys and a pending scene load.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour b in live)
                if (!b.started && IsLive(b)) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once a frame here, right after Start, while Unity runs it
            // on its own fixed timestep, zero or more times a frame.
            foreach (MonoBehaviour b in live)
                if (IsLive(b)) Call(b, "FixedUpdate");
            foreach (GameObject go in objects.ToArray())
            {
                // A Rigidbody2D only moves by its velocity here, unlike Unity's physics, which
                // also applies gravity, drag and collisions.
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null && go.activeInHierarchy) go.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            foreach (MonoBehaviour b in live)
                if (IsLive(b) && b.started) Call(b, "Update");
            foreach (MonoBehaviour b in Live()) RunInvokes(b);
            foreach (MonoBehaviour b in Live()) RunRoutines(b);
            Input.EndFrame();
            EndFrame();
        }

        static void EndFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject) DestroyNow((GameObject)o);
                    else if (o is Component)
                    {
                        Component c = (Component)o;
                        if (c is MonoBehaviour && c.gameObject.activeInHierarchy && ((MonoBehaviour)c).enabled) Call(c, "OnDisable");
                        // No OnDestroy is called here or in DestroyNow, whereas Unity calls it on
                        // each destroyed behaviour after OnDisable.
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                    else o.destroyed = true;
                }
            }
            PlayerPrefs.Flush();
            foreach (AsyncOperation load in loads)
                if (load.allowSceneActivation && pendingScene == null) pendingScene = load.scene;
            if (pendingScene != null) LoadScene(pendingScene);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            if (go.activeInHierarchy)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken) Call(c, "OnDisable");
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour) live.Add((MonoBehaviour)c);
            return live;
        }

        static bool IsLive(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static List<Component> LiveBehaviours(GameObject root)
        {
            List<Component> list = new List<Component>();
            Collect(root, list);
            List<Component> live = new List<Component>();
            foreach (Component c in list)
                if (c.gameObject.activeInHierarchy) live.Add(c);
            return live;
        }

        static void Collect(GameObject go, List<Component> list)
        {
            list.AddRange(go.components);
            foreach (Transform child in go.transform) Collect(child.gameObject, list);
        }

        /// <summary>After SetActive: Awake and OnEnable for what became active, OnDisable and the end of
        /// coroutines for what became inactive.</summary>
        internal static void ChangeActivity(GameObject root, List<Component> before)
        {
            if (root.prefab || building) return;
            List<Component> all = new List<Component>();
            Collect(root, all);
            foreach (Component c in all)
            {
                bool was = before.Contains(c);
                bool now = c.gameObject.activeInHierarchy;
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || was == now) continue;
                if (now) Awaken(b);
                else
                {
                    if (b.enabled && b.awoken) Call(b, "OnDisable");
                    foreach (Routine r in b.routines) r.stopped = true;
                }
            }
        }

        /// <summary>Awake once, then OnEnable when the behaviour is enabled.</summary>
        internal static void Awaken(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name);
            // A return value is dropped, so an IEnumerator Start does not run as a coroutine here,
            // as Unity would run it.
            if (m != null) m.Invoke(c, null);
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m;
        }

        static void RunInvokes(MonoBehaviour b)
        {
            for (int i = 0; i < b.invokes.Count; i++)
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
                KeyValuePair<string, float> call = b.invokes[i];
                if (Time.time + 1e-4f < call.Value) continue;
                b.invokes.RemoveAt(i--);
                Call(b, call.Key);
            }
        }

        internal class Routine : Coroutine
        {
            public IEnumerator body;
            public string name;
            public bool stopped;
            public float resumeAt;
            public WWW waitFor;
            public int frame;
        }

        internal static Coroutine Start(MonoBehaviour b, IEnumerator body, string name)
        {
            Routine r = new Routine { body = body, name = name };
            b.routines.Add(r);
            Advance(b, r);
            return r;
        }

        static void RunRoutines(MonoBehaviour b)
        {
            foreach (Routine r in b.routines.ToArray())
            {
                if (r.stopped || b.destroyed) { b.routines.Remove(r); continue; }
                if (r.frame == FrameCount) continue;
                if (r.waitFor != null) r.waitFor.Finish();
                else if (Time.time + 1e-4f < r.resumeAt) continue;
                Advance(b, r);
            }
        }

        static void Advance(MonoBehaviour b, Routine r)
        {
            r.waitFor = null;
            r.frame = FrameCount;
            if (r.stopped || !r.body.MoveNext() || r.stopped)
            {
                b.routines.Remove(r);
                return;
            }
            object y = r.body.Current;
            // Any other yielded value, a nested coroutine included, waits only one frame here,
            // whereas Unity waits for a yielded coroutine to finish.
            r.resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
            r.waitFor = y as WWW;
        }

        /// <summary>Instantiate: copies the object with its children and components, field values
        /// included, references inside the copied tree pointing at the copies; the root is named
        /// NAME(Clone) and joins the frame loop.</summary>
        internal static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            if (clone.activeInHierarchy && !building)
            {
                List<Component> all = new List<Component>();
                Collect(clone, all);
                foreach (Component c in all)
                    if (c.gameObject.activeInHierarchy) Awaken(c);
            }
            return clone;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform) Copy(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A public array or list is shared with the source here, whereas Unity's
                    // Instantiate gives the copy its own.
                    object value = f.GetValue(from);
                    Object o = value as Object;
                    Object mapped;
                    if (o != null && map.TryGetValue(o, out mapped)) value = mapped;
                    f.SetValue(to, value);
                }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A scene load that takes place at the end of a frame in which allowSceneActivation is
    /// true.</summary>
    public class AsyncOperation
    {
        internal readonly string scene;

        internal AsyncOperation(string scene) { this.scene = scene; allowSceneActivation = true; }

        public bool allowSceneActivation { get; set; }
    }
}
