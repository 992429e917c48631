// Stand-in for the Unity engine: objects, components, behaviours and transforms. A destroyed object
// compares equal to null, as in Unity; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = string.Empty;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            // In this stub a child object marks its root as kept. Unity applies DontDestroyOnLoad
            // only to root objects or components on them, and for a child it warns and keeps
            // nothing.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            Object o = original;
            GameObject source = o is Component ? ((Component)o).gameObject : (GameObject)o;
            GameObject clone = Engine.Clone(source);
            if (original is Component) return (T)(Object)clone.GetComponent(original.GetType());
            return (T)(Object)clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Object clone = Instantiate(original);
            Transform t = clone is Component ? ((Component)clone).transform : ((GameObject)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return (T)clone;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null) return found;
                }
            return null;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        internal bool prefab;
        Transform _transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.owner = this;
            components.Add(_transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<Component> before = Engine.LiveBehaviours(this);
            active = value;
            Engine.ChangeActivity(this, before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy && !prefab && !Engine.building) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) found.Add((T)c);
            return found.ToArray();
        }

        /// <summary>Calls the method on every behaviour of this object that has it, public or not.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // In this stub, messages still go to behaviours of an inactive object, and nothing is
            // reported when no behaviour has the method. Unity sends no messages to inactive
            // objects and by default logs an error when a message has no receiver.
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName) continue;
                    int count = m.GetParameters().Length;
                    if (count == 0) { m.Invoke(c, null); break; }
                    if (count == 1) { m.Invoke(c, new object[] { value }); break; }
                }
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            // In this stub a tag that is not defined gives an empty array. Unity throws instead.
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour && owner != null && owner.activeInHierarchy && !owner.prefab && !Engine.building)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();
        internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        public static void print(object message) { Debug.Log(message); }

        /// <summary>Runs the routine at once up to its first yield, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return Engine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Engine.Routine r in routines) if (r.name == methodName) r.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Engine.Routine r in routines) r.stopped = true;
        }

        /// <summary>Calls the method by name after the given seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }
    }

    public class Coroutine { }

    public class Transform : Component, IEnumerable
    {
        Vector3 _localPosition;
        Quaternion _rotation = Quaternion.identity;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

        /// <summary>The world position: the parent's position plus the local one.</summary>
        public Vector3 position
        {
            // In this stub the world position only adds the parent's position and ignores the
            // parent's rotation and scale, and the setter only undoes that sum. In Unity the world
            // position applies the whole parent transform.
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// In this stub the rotation is stored as given and never combined with a parent's
        /// rotation. In Unity, rotation is the world rotation built from the parent chain and the
        /// local rotation.
        /// </summary>
        public Quaternion rotation { get { return _rotation; } set { _rotation = value; } }
        public Vector3 eulerAngles
        {
            get { return _rotation.eulerAngles; }
            set { _rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }
        public Vector3 up { get { return _rotation * Vector3.up; } }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (_parent != null) _parent.children.Add(this);
                position = world;
            }
        }

        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            _rotation = q * _rotation;
        }
    }
}
