// Stand-in for the engine's script API: objects, game objects, components, transforms and copying (nothing is rendered).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        string _name = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static Object Instantiate(Object original) => Cloner.Clone(original);
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.destroyQueue.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Unity ignores a non-root object here, while this stub walks up and marks the whole root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(g)) return;
            Transform t = g.transform;
            while (!ReferenceEquals(t.parentT, null)) t = t.parentT;
            t.gameObject.dontDestroy = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, dontDestroy;
        readonly Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            _transform = new Transform();
            Attach(_transform);
        }

        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => _transform;
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; !ReferenceEquals(t, null); t = t.parentT)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        /// <summary>
        /// Activating runs only the Awake step through MaybeAwake; Unity also calls OnEnable and
        /// OnDisable, which this stub never does.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value && activeInHierarchy) AwakeTree(_transform);
        }

        static void AwakeTree(Transform t)
        {
            if (!t.gameObject.active) return;
            foreach (var c in t.gameObject.components.ToArray())
                if (c is MonoBehaviour mb) Engine.MaybeAwake(mb);
            foreach (var ch in t.children.ToArray()) AwakeTree(ch);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            Attach(c);
            if (c is MonoBehaviour mb) Engine.MaybeAwake(mb);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !isAsset) Engine.behaviours.Add(mb);
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();

        /// <summary>
        /// Compares the whole name only; Unity also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.tag == tag && g.activeInHierarchy) found.Add(g);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public Renderer renderer => go.renderer;
        public Animation animation => go.animation;
        public AudioSource audio => go.audio;
        public Camera camera => go.camera;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag: Unity calls OnEnable or OnDisable when it changes, which this stub does
        /// not.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal int guiDepth;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object current;
        internal bool done;
        internal int frame;
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 lp, le, ls = new Vector3(1, 1, 1);
        Quaternion lr = Quaternion.identity;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles
        {
            get => new Vector3(Norm(le.x), Norm(le.y), Norm(le.z));
            set { le = value; lr = Quaternion.Euler(value); }
        }
        internal Quaternion localRotation
        {
            get => lr;
            set { lr = value; le = value.ToEuler(); }
        }

        static float Norm(float a)
        {
            float r = a - 360f * (float)Math.Floor(a / 360f);
            return r >= 360f ? 0f : r;
        }

        /// <summary>
        /// Local position, rotation and scale are kept, so the world position changes; Unity's
        /// parent setter keeps the world values instead.
        /// </summary>
        public Transform parent
        {
            get => parentT;
            set
            {
                if (!ReferenceEquals(parentT, null)) parentT.children.Remove(this);
                parentT = value;
                if (!ReferenceEquals(value, null)) value.children.Add(this);
            }
        }

        public Vector3 lossyScale => ReferenceEquals(parentT, null) ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Quaternion rotation
        {
            get => ReferenceEquals(parentT, null) ? lr : parentT.rotation * lr;
            set => localRotation = ReferenceEquals(parentT, null) ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get { var e = rotation.ToEuler(); return new Vector3(Norm(e.x), Norm(e.y), Norm(e.z)); }
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => ReferenceEquals(parentT, null) ? lp : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, lp);
            set
            {
                if (ReferenceEquals(parentT, null)) { lp = value; return; }
                Vector3 s = parentT.lossyScale, v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
                lp = new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void Rotate(Vector3 eulerAngles) => localRotation = lr * Quaternion.Euler(eulerAngles);
        public void Rotate(Vector3 axis, float angle) => localRotation = lr * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        internal void CopyLocal(Transform s) { lp = s.lp; le = s.le; lr = s.lr; ls = s.ls; }
    }

    // Instantiate: copies a game object tree with the engine's serialisation rules.
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original)
        {
            // Only game objects and components can be copied; Unity's Instantiate also copies
            // other objects, such as materials.
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate copies game objects and components only.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            if (!ReferenceEquals(src.transform.parentT, null))
            {
                root.transform.localPosition = src.transform.position;
                root.transform.localRotation = src.transform.rotation;
            }
            foreach (var (s, d) in pairs)
            {
                foreach (var f in Fields(s.GetType())) f.SetValue(d, CopyValue(f.GetValue(s), map));
                if (s is Behaviour b) ((Behaviour)d).enabled = b.enabled;
            }
            foreach (var (_, d) in pairs)
                if (d is MonoBehaviour mb) Engine.MaybeAwake(mb);
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { tag = s.tag, active = s.active };
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.CopyLocal(s.transform);
            if (parent != null) d.transform.parent = parent;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                d.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in s.transform.children) CopyTree(ch.gameObject, d.transform, map, pairs);
            return d;
        }

        // Engine types: every field; the game's types: public and [SerializeField] fields.
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Namespace == "UnityEngine";
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                foreach (var f in Fields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            // Any other reference is shared with the original; Unity does not copy a field of a
            // type it does not serialize, so the copy keeps its own initial value.
            return v;
        }
    }
}
