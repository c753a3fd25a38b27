// Stand-in for Unity's engine (UnityEngine): objects, components, behaviours, coroutines. Plain replacement; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Dead(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static implicit operator bool(Object exists) { return !Dead(exists); }

        public static bool operator ==(Object x, Object y)
        {
            return Dead(x) || Dead(y) ? Dead(x) && Dead(y) : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        /// <summary>
        /// This stub uses plain reference equality, so a destroyed object is not equal to null
        /// here; Unity's Equals counts a destroyed object as equal to null, as its == operator
        /// does.
        /// </summary>
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // A Transform is ignored here with no message, whereas Unity logs an error saying that
            // a Transform component can't be destroyed.
            if (!Dead(obj) && !(obj is Transform))
            {
                Host.Doomed.Add(obj);
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null)
            {
                Host.Kept.Add(go.transform.root.gameObject);
            }
        }

        public static Object Instantiate(Object original)
        {
            Component c = original as Component;
            Transform t = original is GameObject ? ((GameObject)original).transform : c != null ? c.transform : null;
            return t == null ? Instantiate(original, default(Vector3), default(Quaternion)) : Instantiate(original, t.position, t.rotation);
        }

        // Copies the hierarchy: same component types, public fields copied (references into the
        // original hierarchy point into the copy), other fields at their initialisers.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
            if (src == null)
            {
                Object o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            if (src.activeSelf)
            {
                root.SetActive(true);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject d = new GameObject(s.name);
            d.tag = s.tag;
            d.layer = s.layer;
            d.active = parent != null && s.activeSelf;
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.localPosition = s.transform.localPosition;
            d.transform.localRotation = s.transform.localRotation;
            d.transform.localScale = s.transform.localScale;
            if (parent != null)
            {
                d.transform.parentT = parent;
                parent.children.Add(d.transform);
            }
            foreach (Component c in s.Components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component n = d.Create(c.GetType());
                    if (c is Behaviour)
                    {
                        ((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
                    }
                    map[c] = n;
                }
            }
            foreach (Transform ch in s.transform.children)
            {
                CopyTree(ch.gameObject, d.transform, map);
            }
            return d;
        }

        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(all))
                {
                    if (f.IsInitOnly)
                    {
                        continue;
                    }
                    // The stand-ins' own public auto-properties count as public fields.
                    bool copy = f.IsPublic;
                    if (!copy && t.Assembly == typeof(Object).Assembly && f.Name.StartsWith("<"))
                    {
                        PropertyInfo p = t.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), all);
                        copy = p != null && p.SetMethod != null && p.SetMethod.IsPublic;
                    }
                    if (copy)
                    {
                        f.SetValue(dst, Remap(f.GetValue(src), map));
                    }
                }
            }
        }

        /// <summary>
        /// Only Object references, one-dimensional arrays and List&lt;&gt; values are rebuilt. Any
        /// other reference value, such as a plain class instance or a dictionary, is shared with
        /// the original. Unity instead gives the clone its own copies of serializable class fields
        /// and leaves unserializable types at their defaults.
        /// </summary>
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            Object n;
            if (o != null)
            {
                return map.TryGetValue(o, out n) ? n : o;
            }
            Array a = v as Array;
            if (a != null && a.Rank == 1)
            {
                Array c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++)
                {
                    c.SetValue(Remap(a.GetValue(i), map), i);
                }
                return c;
            }
            if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList c = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in (IList)v)
                {
                    c.Add(Remap(x, map));
                }
                return c;
            }
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> Live = new List<GameObject>();
        [ThreadStatic] internal static GameObject Creating;

        internal List<Component> Components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; private set; }
        public string tag { get; set; }
        public int layer { get; set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                {
                    if (!t.gameObject.active || t.destroyed) return false;
                }
                return true;
            }
        }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            transform = (Transform)Create(typeof(Transform));
            Live.Add(this);
        }

        internal Component Create(Type type)
        {
            GameObject prev = Creating;
            Creating = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                Components.Add(c);
                return c;
            }
            finally
            {
                Creating = prev;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = Create(componentType);
            if (c is MonoBehaviour && activeInHierarchy)
            {
                ((MonoBehaviour)c).Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T && !c.destroyed) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in Components)
            {
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            }
            foreach (Transform ch in transform.children)
            {
                ch.gameObject.Collect(found, includeInactive);
            }
        }

        /// <summary>
        /// Deactivating sends no OnDisable in this stub, unlike Unity, which calls OnDisable on the
        /// enabled behaviours of every object that leaves the active hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Activated();
            }
        }

        // This object just became active in the hierarchy: Awake (first time) and OnEnable for it,
        // then for its active children.
        internal void Activated()
        {
            foreach (Component c in Components.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is MonoBehaviour && !c.destroyed) ((MonoBehaviour)c).Wake();
            }
            foreach (Transform ch in transform.children.ToArray())
            {
                if (ch.gameObject.activeInHierarchy) ch.gameObject.Activated();
            }
        }

        /// <summary>
        /// Any tag string is accepted here, and a tag with no match gives null; Unity throws when
        /// the tag is not defined in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Live)
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Here messages reach the behaviours even when the GameObject is inactive, whereas Unity
        /// sends no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool any = false;
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) any |= ((MonoBehaviour)c).Call(methodName);
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Calls `method` taking one parameter (given arg) or none, on every behaviour here.
        internal void Dispatch(string method, object arg)
        {
            foreach (Component c in Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                MethodInfo m = MonoBehaviour.Find(b.GetType(), method, 1);
                if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                {
                    b.CallMethod(m, new[] { arg });
                }
                else
                {
                    b.Call(method);
                }
            }
        }

        /// <summary>
        /// Unlike Unity, destroying here calls no OnDisable or OnDestroy on any behaviour. It only
        /// unlinks the object from its parent and marks the object, its components and its whole
        /// subtree as destroyed.
        /// </summary>
        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (transform.parentT != null)
            {
                transform.parentT.children.Remove(transform);
                transform.parentT = null;
            }
            Kill();
        }

        void Kill()
        {
            destroyed = true;
            Live.Remove(this);
            Host.Kept.Remove(this);
            foreach (Component c in Components) c.destroyed = true;
            foreach (Transform ch in transform.children.ToArray()) ch.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }

        protected Component()
        {
            gameObject = GameObject.Creating;
        }

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }

        /// <summary>
        /// As with GameObjects, removing a component sends no OnDisable or OnDestroy in this stub,
        /// unlike Unity.
        /// </summary>
        internal override void DestroyNow()
        {
            destroyed = true;
            gameObject.Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                MonoBehaviour m = this as MonoBehaviour;
                // Setting enabled to false sends no OnDisable in this stub, unlike Unity.
                if (value && m != null && m.awoken && gameObject.activeInHierarchy) m.Call("OnEnable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { Owner = this, Routine = routine };
            if (c.Step())
            {
                Host.Coroutines.Add(c);
            }
            return c;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (isActiveAndEnabled) Call("OnEnable");
        }

        // Engine messages: found by name, public or not, anywhere in the class chain.
        internal static MethodInfo Find(Type type, string name, int arity)
        {
            (Type, string, int) key = (type, name, arity);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && !mi.ContainsGenericParameters && mi.GetParameters().Length == arity)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            methods[key] = m;
            return m;
        }

        internal bool Call(string name)
        {
            return CallMethod(Find(GetType(), name, 0), null);
        }

        // An exception is logged and the frame goes on, as in Unity; an IEnumerator result runs as a coroutine.
        internal bool CallMethod(MethodInfo m, object[] args)
        {
            if (m == null) return false;
            try
            {
                IEnumerator r = m.Invoke(this, args) as IEnumerator;
                if (r != null) StartCoroutine(r);
            }
            catch (TargetInvocationException e)
            {
                Host.Report(e.InnerException);
            }
            return true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Waiting;
        internal int Frame;
        internal bool Done;

        // Runs to the next yield; false when finished.
        internal bool Step()
        {
            Frame = Time.frameCount;
            try
            {
                if (Routine.MoveNext())
                {
                    Waiting = Routine.Current;
                    return true;
                }
            }
            catch (Exception e)
            {
                Host.Report(e);
            }
            Done = true;
            return false;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (Waiting is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Frame == Time.frameCount) return false;
            if (Waiting is AsyncOperation) return ((AsyncOperation)Waiting).isDone;
            if (Waiting is Coroutine) return ((Coroutine)Waiting).Done;
            return true;
        }
    }
}
