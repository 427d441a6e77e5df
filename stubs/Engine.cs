/*
 * Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
 * MonoBehaviour, Transform / RectTransform, coroutines, and the player loop that runs them
 * (Player). Scenes and prefabs are not read: the rules of ../shared/DESIGN.md stand in for them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HideInInspector : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject or a Component can be copied here. Unity's Instantiate also copies
            // other objects, such as textures or materials.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = source.Clone(null);
            copy.name = source.name + "(Clone)";
            copy.Awaken();
            if (original is GameObject) return copy as T;
            return copy.components.FirstOrDefault(c => c.GetType() == original.GetType()) as T;
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool m_active = true;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Each new object gets a RectTransform here, whereas Unity's constructor adds a plain
            // Transform.
            Add(new RectTransform());
            if (!asset) Player.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_active) return false;
                Transform p = transform.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool before = activeInHierarchy;
            m_active = value;
            transform.HierarchyChanged(before);
        }

        /// <summary>The first component that is a T; where there is none, the prefab's: a new T.</summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponentOfType(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Add(c);
            // The inspector's wiring: each public Unity-object field left empty gets a child of that name.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null) continue;
                if (f.IsDefined(typeof(HideInInspector), true)) continue;
                GameObject child = transform.Find(f.Name).gameObject;
                f.SetValue(c, f.FieldType == typeof(GameObject) ? child : (object)child.GetComponentOfType(f.FieldType));
            }
            if (activeInHierarchy) (c as MonoBehaviour)?.Awaken();
            return c;
        }

        internal Component GetComponentOfType(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return AddComponent(type);
        }

        void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            // Only Awake, Start and Update are ever invoked in this stub. Unity also calls
            // OnEnable, OnDisable, LateUpdate, OnDestroy and others, so a behaviour that has only
            // those methods never joins the list.
            if (c is MonoBehaviour mb && Player.HasCallbacks(c.GetType())) Player.behaviours.Add(mb);
        }

        /// <summary>Copies names, active state, transform values and components of the same types.</summary>
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name, true);
            copy.m_active = m_active;
            Transform src = transform, dst = copy.transform;
            dst.localPosition = src.localPosition;
            dst.localScale = src.localScale;
            dst.localEulerAngles = src.localEulerAngles;
            ((RectTransform)dst).sizeDelta = ((RectTransform)src).sizeDelta;
            // This clone copies only public fields, whereas Unity also copies private fields
            // marked SerializeField. Unity also points references inside the copied hierarchy at
            // the copy's own objects, while here such fields keep the defaults of a freshly
            // constructed component.
            foreach (Component c in components.Skip(1))
            {
                Component nc = (Component)Activator.CreateInstance(c.GetType());
                // Serialized values; references into the hierarchy are left for Awake to find again.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (!(f.GetValue(c) is Component || f.GetValue(c) is GameObject)) f.SetValue(nc, f.GetValue(c));
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                copy.Add(nc);
            }
            foreach (Transform child in src.children)
                child.gameObject.Clone(dst);
            if (parent != null)
            {
                dst.parent = parent;
                parent.children.Add(dst);
            }
            else
            {
                copy.isAsset = false;
                Player.roots.Add(copy);
            }
            return copy;
        }

        internal void Awaken()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                (c as MonoBehaviour)?.Awaken();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Awaken();
        }

        internal void StopCoroutines()
        {
            foreach (Component c in components)
                (c as MonoBehaviour)?.StopAllCoroutines();
            foreach (Transform child in transform.children)
                child.gameObject.StopCoroutines();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        /// <summary>The GameObject's name, as in Unity.</summary>
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Player.Call(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            Player.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Player.coroutines)
                if (co.owner == this) co.done = true;
        }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get { return parent_; }
            internal set { parent_ = value; }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        Vector3 lossyScale
        {
            get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // Parent rotation is ignored in both directions here, unlike Unity, which rotates the
            // local offset by the parent's rotation.
            get { return parent_ == null ? localPosition : parent_.position + Vector3.Scale(parent_.lossyScale, localPosition); }
            set { localPosition = parent_ == null ? value : Vector3.Divide(value - parent_.position, parent_.lossyScale); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool before = gameObject.activeInHierarchy;
            Vector3 world = position, scale = lossyScale;
            if (parent_ != null) parent_.children.Remove(this);
            else Player.roots.Remove(gameObject);
            parent_ = p;
            if (p != null) p.children.Add(this);
            else Player.roots.Add(gameObject);
            gameObject.isAsset = false;
            // Only position and scale are kept here. Unity also keeps the world rotation.
            if (worldPositionStays)
            {
                position = world;
                localScale = p == null ? scale : Vector3.Divide(scale, p.lossyScale);
            }
            HierarchyChanged(before);
        }

        internal void HierarchyChanged(bool wasActive)
        {
            bool now = gameObject.activeInHierarchy;
            if (now && !wasActive) gameObject.Awaken();
            if (!now && wasActive) gameObject.StopCoroutines();
        }

        public void SetAsFirstSibling()
        {
            List<Transform> list = parent_ == null ? null : parent_.children;
            // A root object does not move here, whereas Unity reorders the scene's root objects.
            if (list == null) return;
            list.Remove(this);
            list.Insert(0, this);
        }

        /// <summary>A missing child along the path is created on the spot: the prefab's content.</summary>
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = cur.children.FirstOrDefault(c => c.gameObject.name == part);
                if (next == null)
                {
                    GameObject go = new GameObject(part, true);
                    go.transform.parent_ = cur;
                    cur.children.Add(go.transform);
                    go.isAsset = false;
                    next = go.transform;
                }
                cur = next;
            }
            return cur;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // This equals localPosition here and ignores anchors and pivot, from which Unity
            // measures it.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int readyFrame;
        float readyTime;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return !done && Player.frameCount >= readyFrame && Time.time >= readyTime && (waitFor == null || waitFor.done); }
        }

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
            if (!more || done) { done = true; return; }
            object cur = routine.Current;
            readyFrame = Player.frameCount + 1;
            readyTime = 0;
            waitFor = null;
            if (cur is WaitForSeconds w) readyTime = Time.time + w.seconds;
            else if (cur is Coroutine c) waitFor = c;
            else if (cur is IEnumerator e) waitFor = owner.StartCoroutine(e);
        }
    }

    /// <summary>
    /// The player loop of the stand-in: the scene's roots, the behaviours with callbacks, the running
    /// coroutines, and one frame of 1/60 s at a time, advanced only when the host or a test asks.
    /// </summary>
    public static class Player
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        static MethodInfo Method(Type type, string name)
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

        internal static bool HasCallbacks(Type type)
        {
            return Method(type, "Start") != null || Method(type, "Update") != null;
        }

        /// <summary>Runs a script callback; an exception is logged and the frame goes on, as in Unity.</summary>
        public static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m != null) Call(() => m.Invoke(mb, null));
        }

        /// <summary>One frame: Start where due, then Update, then the coroutines that are ready.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = 1f / 60f;
            Time.time += Time.deltaTime;
            MonoBehaviour[] list = behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in list)
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready) co.Step();
            coroutines.RemoveAll(c => c.done);
            Input.Clear();
        }
    }
}
