// Stand-in for the Unity engine: object model (Object, GameObject, Component, Transform, MonoBehaviour), coroutines and the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        internal bool m_Destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name ?? "";
        internal virtual void SetName(string value) => m_Name = value;

        // Unity's null semantics: a destroyed object equals null and converts to false.
        public static implicit operator bool(Object exists) => exists is not null && !exists.m_Destroyed;
        public static bool operator ==(Object x, Object y) => Compare(x, y);
        public static bool operator !=(Object x, Object y) => !Compare(x, y);
        static bool Compare(Object x, Object y)
        {
            if (x is null && y is null) return true;
            if (y is null) return x.m_Destroyed;
            if (x is null) return y.m_Destroyed;
            return ReferenceEquals(x, y);
        }
        public override bool Equals(object other) => other is Object o ? Compare(this, o) : other is null && m_Destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) { if (obj) Scene.pendingDestroys.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { if (obj) Scene.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { } // one scene that is never unloaded
        public static Object Instantiate(Object original) => Scene.Clone(original);

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Destroyed = false; return o; }
    }

    public enum PrimitiveType { Sphere = 0, Cube = 3 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            SetName(name);
            transform = new Transform { go = this };
            components.Add(transform);
            Scene.objects.Add(this);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (value != m_ActiveSelf) Scene.ChangeHierarchy(this, () => m_ActiveSelf = value); }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour b) Scene.behaviours.Add(b);
            if (c is MonoBehaviour mb && activeInHierarchy) Scene.AwakeAndEnable(mb);
            return c;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (var g in Scene.objects.ToArray())
                {
                    if (g.transform.parent != null || g.name != first || !g.activeInHierarchy) continue;
                    var t = slash < 0 ? g.transform : g.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Scene.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws; the tag setter
        /// likewise takes any string, where Unity rejects a tag missing from the project's tag
        /// list.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Scene.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// Adds only a MeshRenderer and a collider, with no mesh; Unity's primitives also get a
        /// MeshFilter holding the shape's mesh.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            g.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>(); else g.AddComponent<BoxCollider>();
            return g;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        internal override string GetName() => go?.name ?? "";
        internal override void SetName(string value) { if (go != null) go.name = value; }
    }

    public class Transform : Component
    {
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = new Vector3(1, 1, 1);
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : Quaternion.Mul(m_Parent.rotation, m_LocalRotation);
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Mul(Quaternion.Inverse(m_Parent.rotation), value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => Quaternion.Rotate(rotation, new Vector3(0, 0, 1));
        public Vector3 right => Quaternion.Rotate(rotation, new Vector3(1, 0, 0));
        public Vector3 up => Quaternion.Rotate(rotation, new Vector3(0, 1, 0));

        Vector3 LossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.LossyScale, m_LocalScale);
        Vector3 TransformPoint(Vector3 p) => position + Quaternion.Rotate(rotation, Vector3.Scale(LossyScale, p));
        Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = LossyScale;
            var v = Quaternion.Rotate(Quaternion.Inverse(rotation), p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public void SetParent(Transform p)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            Vector3 pos = position; Quaternion rot = rotation;
            Scene.ChangeHierarchy(gameObject, () => Attach(p));
            // Only world position and rotation are restored after reparenting; localScale stays as
            // it was, whereas Unity's SetParent also changes the local scale so that the world
            // scale stays the same.
            position = pos; rotation = rot;
        }
        internal void CopyLocal(Transform s) { m_LocalPosition = s.m_LocalPosition; m_LocalRotation = s.m_LocalRotation; m_LocalScale = s.m_LocalScale; }
        internal void Attach(Transform p)
        {
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
        }

        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => m_Parent != null ? m_Parent.children.IndexOf(this)
            : Scene.objects.Where(g => g.transform.m_Parent == null).Select(g => g.transform).ToList().IndexOf(this);
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => m_LocalRotation = Quaternion.Mul(m_LocalRotation, Quaternion.Euler(xAngle, yAngle, zAngle));
        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.magnitude > 1e-5f) rotation = Quaternion.LookRotation(dir);
        }
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !m_Destroyed && gameObject.activeInHierarchy)
                    Scene.Call(mb, value ? Scene.OnEnable : Scene.OnDisable);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Scene.coroutines.Add(co);
            Scene.Advance(co);
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Scene.Finish(routine); }
        public void StopCoroutine(IEnumerator routine) { foreach (var co in Scene.coroutines.Where(c => c.owner == this && c.root == routine).ToArray()) Scene.Finish(co); }
        // As in Unity, this stops only coroutines started by name (StartCoroutine(string)); the scripts start none that way.
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() { foreach (var co in Scene.coroutines.Where(c => c.owner == this).ToArray()) Scene.Finish(co); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly Stack<int> nestedFrames = new Stack<int>();   // the frame each nested routine began in
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Something a coroutine can yield and that finishes in the background (WWW, UnityWebRequestAsyncOperation).</summary>
    internal interface IPendingOperation { bool IsDone { get; } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    /// <summary>
    /// Host-facing API: the console host and the tests drive the engine through this class.
    /// Step(dt) runs one frame: Time advances (frameCount++, time += dt, deltaTime = dt), the keys queued with
    /// Input.QueueKeyDown/QueueKeyUp take effect, then for every live, active, enabled MonoBehaviour that existed
    /// when the frame began: Start (once), FixedUpdate (per 0.02 s of game time), Update; then coroutines resume
    /// (those whose wait is over), NavMeshAgents move along their paths, LateUpdate runs, and the pending
    /// Destroy calls are carried out (OnDisable, OnDestroy, removal). Reset() destroys every object and clears
    /// the engine's state (time, input, coroutines, PlayerPrefs cache, Application flags), for tests.
    /// </summary>
    public static class FrameLoop
    {
        const float FixedStep = 0.02f;
        static float fixedTime;

        public static void Step(float deltaSeconds)
        {
            Time.frameCount++;
            Time.time += deltaSeconds;
            Time.deltaTime = deltaSeconds;
            Input.Apply();

            var frame = Scene.behaviours.OfType<MonoBehaviour>().ToArray();
            foreach (var mb in frame)
                if (Scene.Live(mb) && !mb.started)
                {
                    mb.started = true;
                    if (Scene.Call(mb, Scene.Start) is IEnumerator routine) mb.StartCoroutine(routine);
                }
            fixedTime += Math.Min(deltaSeconds, 0.3333f);
            while (fixedTime >= FixedStep)
            {
                fixedTime -= FixedStep;
                Time.deltaTime = FixedStep;
                foreach (var mb in frame) if (mb.started && Scene.Live(mb)) Scene.Call(mb, Scene.FixedUpdate);
                Time.deltaTime = deltaSeconds;
            }
            Triggers.Step();
            foreach (var mb in frame) if (mb.started && Scene.Live(mb)) Scene.Call(mb, Scene.Update);
            foreach (var co in Scene.coroutines.ToArray()) if (!co.done && Scene.Ready(co)) Scene.Advance(co);
            foreach (var agent in Scene.behaviours.OfType<AI.NavMeshAgent>().ToArray()) agent.Tick(deltaSeconds);
            foreach (var mb in frame) if (mb.started && Scene.Live(mb)) Scene.Call(mb, Scene.LateUpdate);

            for (int round = 0; round < 10; round++)
            {
                var due = Scene.pendingDestroys.Where(p => p.due <= Time.time).ToArray();
                if (due.Length == 0) break;
                Scene.pendingDestroys.RemoveAll(p => p.due <= Time.time);
                foreach (var p in due) if (p.obj) Scene.DestroyNow(p.obj);
            }
        }

        public static void Reset()
        {
            foreach (var g in Scene.objects.Where(g => g.transform.parent == null).ToArray()) Scene.DestroyNow(g);
            Scene.objects.Clear();
            Scene.behaviours.Clear();
            Scene.coroutines.Clear();
            Scene.pendingDestroys.Clear();
            Triggers.Clear();
            Time.time = Time.deltaTime = 0f;
            Time.frameCount = 0;
            fixedTime = 0f;
            Input.Clear();
            PlayerPrefs.Forget();
            Application.openedUrls.Clear();
            Application.isQuitting = false;
        }
    }

    /// <summary>The one scene: every live GameObject and Behaviour, running coroutines, pending destroys.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();

        internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, FixedUpdate = 4, LateUpdate = 5, OnDisable = 6, OnDestroy = 7;
        static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "FixedUpdate", "LateUpdate", "OnDisable", "OnDestroy" };
        static readonly Dictionary<Type, MethodInfo[]> methodCache = new Dictionary<Type, MethodInfo[]>();

        static MethodInfo[] Methods(Type type)
        {
            if (methodCache.TryGetValue(type, out var found)) return found;
            var result = new MethodInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
                for (var t = type; t != null && t != typeof(MonoBehaviour) && result[i] == null; t = t.BaseType)
                    result[i] = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methodCache[type] = result;
        }

        /// <summary>Calls a lifecycle method if the script has it; an exception is logged, as Unity does.</summary>
        internal static object Call(MonoBehaviour mb, int which)
        {
            var m = Methods(mb.GetType())[which];
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static bool Live(MonoBehaviour mb) => !mb.m_Destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, Awake); }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, OnEnable);
        }

        static List<GameObject> Subtree(GameObject g)
        {
            var list = new List<GameObject> { g };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(c => c.gameObject));
            return list;
        }

        /// <summary>Applies a change of activation or parent, then runs Awake/OnEnable or OnDisable where activeInHierarchy changed.</summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            var tree = Subtree(root);
            var before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == before[i]) continue;
                foreach (var mb in tree[i].components.OfType<MonoBehaviour>().ToArray())
                {
                    if (before[i]) { if (mb.awoken && mb.enabled) Call(mb, OnDisable); StopAll(mb); }
                    else AwakeAndEnable(mb);
                }
            }
        }

        static void StopAll(MonoBehaviour mb) { foreach (var co in coroutines.Where(c => c.owner == mb).ToArray()) Finish(co); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                g.transform.Attach(null);
                g.transform.m_Destroyed = true;
                objects.Remove(g);
                g.m_Destroyed = true;
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, OnDisable);
                StopAll(mb);
                if (mb.awoken) Call(mb, OnDestroy);
            }
            c.m_Destroyed = true;
            c.go.components.Remove(c);
            if (c is Behaviour b) behaviours.Remove(b);
        }

        internal static Object Clone(Object original)
        {
            if (original is GameObject g) return CloneTree(g);
            if (original is Component c)
            {
                int index = c.go.components.IndexOf(c);
                return CloneTree(c.go).components[index];
            }
            return original.ShallowCopy();
        }

        static GameObject CloneTree(GameObject source)
        {
            var copy = CloneObject(source, null);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (var g in Subtree(copy))
                if (g.activeInHierarchy)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) AwakeAndEnable(mb);
            return copy;
        }

        static GameObject CloneObject(GameObject source, Transform parent)
        {
            var g = new GameObject(source.name) { layer = source.layer, tag = source.tag, m_ActiveSelf = source.m_ActiveSelf };
            g.transform.Attach(parent);
            g.transform.CopyLocal(source.transform);
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                // Every field is copied member by member. A list or array is shared with the
                // source. A field that points at an object inside the copied hierarchy still
                // points at the source's object. Private fields that are not serialized keep their
                // values. Unity copies only serialized data, duplicates serialized collections,
                // and points references inside the hierarchy at the clone.
                var cc = (Component)c.ShallowCopy();
                cc.go = g;
                if (cc is MonoBehaviour mb) mb.awoken = mb.started = false;
                g.components.Add(cc);
                if (cc is Behaviour b) behaviours.Add(b);
            }
            foreach (var child in source.transform.children.ToArray()) CloneObject(child.gameObject, g.transform);
            return g;
        }

        // Coroutines: a stack of iterators; a yielded IEnumerator runs nested, every other yield waits at least one frame,
        // and so does the caller of a nested routine that ends in the frame it began in.
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co); // whoever waits on this coroutine resumes in the same frame, as in Unity
                        foreach (var waiter in coroutines.Where(c => c.wait == (object)co && Time.frameCount > c.waitFrame).ToArray()) if (!waiter.done) Advance(waiter);
                        return;
                    }
                    if (co.nestedFrames.Pop() < Time.frameCount) continue;
                    co.wait = null;
                    co.waitFrame = Time.frameCount;
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); co.nestedFrames.Push(Time.frameCount); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        internal static bool Ready(Coroutine co)
        {
            if (Time.frameCount <= co.waitFrame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.waitUntil;
                case Coroutine inner: return inner.done;
                case IPendingOperation op: return op.IsDone;
                // Every other yielded value, null included, lets the routine go on in the next
                // frame's coroutine pass after Update; in Unity a WaitForEndOfFrame or
                // WaitForFixedUpdate resumes at other points of the frame instead.
                default: return true;
            }
        }

        internal static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
    }
}
