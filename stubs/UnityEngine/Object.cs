// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform): a plain stand-in, nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj)
        {
            if (obj) EngineHost.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Empty here: Unity keeps the object through scene loads, but EngineHost.UnloadScene
        /// destroys every object, marked or not.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, (position, rotation));
        }

        static T Instantiate<T>(T original, (Vector3, Quaternion)? at) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = source.Clone(null);
            copy.name = source.name + "(Clone)";
            if (at.HasValue)
            {
                copy.transform.position = at.Value.Item1;
                copy.transform.rotation = at.Value.Item2;
            }
            copy.SendActivation(false, copy.activeInHierarchy);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    T found = go.GetComponent(typeof(T)) as T;
                    if (found) return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool _active = true;

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform();
            transform.attach(this);
            components.Add(transform);
            if (!asset) EngineHost.objects.Add(this);
        }

        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool wasActive = activeInHierarchy;
            _active = value;
            if (wasActive != activeInHierarchy) SendActivation(wasActive, activeInHierarchy);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the hierarchy when it turns on or off.</summary>
        internal void SendActivation(bool was, bool now)
        {
            if (was == now) return;
            foreach (GameObject go in Hierarchy())
            {
                if (go != this && !go._active) continue;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) mb.activate();
                    else mb.deactivate();
                }
            }
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                if (!child.gameObject._active) continue;
                foreach (GameObject go in child.gameObject.Hierarchy()) yield return go;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(rc.m_Type) == null) AddComponent(rc.m_Type);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.activate();
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var all = new List<T>();
            collect(all, includeInactive);
            return all.ToArray();
        }

        void collect<T>(List<T> all, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            all.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.collect(all, includeInactive);
        }

        /// <summary>For the host: a path of names from a root object, inactive ones included.</summary>
        public static GameObject Find(string path)
        {
            // Unity's GameObject.Find returns only active objects and matches a bare name at any
            // depth; here the first name must belong to a root object, and inactive objects are
            // found too.
            string[] names = path.Split('/');
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || go.transform.parent != null || go.name != names[0]) continue;
                Transform t = go.transform;
                for (int i = 1; i < names.Length && t != null; i++) t = t.Find(names[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Unity throws for a tag that is not defined; this stub accepts any string and returns
            // an empty array.
            return EngineHost.objects.Where(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
        }

        /// <summary>Copies this object with its children and components (fields copied shallowly).</summary>
        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name);
            copy.tag = tag;
            copy._active = _active;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    if (t == typeof(MonoBehaviour)) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Copies every instance field, including private and non-serialized ones,
                        // and leaves references as they are. Unity's Instantiate copies only
                        // serialized fields and points references within the copied hierarchy at
                        // the copies.
                        f.SetValue(cc, f.GetValue(c));
                    }
                }
                cc.attach(copy);
                copy.components.Add(cc);
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }

        internal void destroyNow(bool notify = true)
        {
            if (destroyed) return;
            if (notify && activeInHierarchy) SendActivation(true, false);
            foreach (Transform child in transform.children.ToList()) child.gameObject.destroyNow(false);
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
            if (transform.parent != null) transform.parent.children.Remove(transform);
            EngineHost.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        GameObject _gameObject;

        internal void attach(GameObject go) { _gameObject = go; }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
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
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                {
                    mb.send(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo findMessage(Type type, string message)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                    if (found != null) break;
                }
                messages[(type, message)] = found;
                return found;
            }
        }

        /// <summary>Sends a message, as Unity does: an exception is logged and the frame goes on.</summary>
        internal void send(string message, params object[] args)
        {
            MethodInfo m = findMessage(GetType(), message);
            if (m == null) return;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        internal void activate()
        {
            if (!awoken)
            {
                awoken = true;
                send("Awake");
            }
            if (enabled && !destroyed) send("OnEnable");
        }

        internal void deactivate()
        {
            StopAllCoroutines();
            if (enabled && awoken) send("OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.step();
            return c;
        }

        public void StopAllCoroutines()
        {
            EngineHost.coroutines.RemoveAll(c => c.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // Keeps world position and rotation but not scale, whereas Unity's parent setter
                // also adjusts localScale to keep the world scale.
                Vector3 p = position;
                Quaternion r = rotation;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (_parent != null) _parent.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                Vector3 s = _parent.lossyScale;
                localPosition = new Vector3(s.x != 0 ? local.x / s.x : 0, s.y != 0 ? local.y / s.y : 0, s.z != 0 ? local.z / s.z : 0);
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public Transform Find(string childName)
        {
            // Only a direct child with exactly that name is found, unlike Unity's Transform.Find,
            // which also accepts a path such as "a/b".
            return children.FirstOrDefault(c => c.name == childName);
        }
    }
}
