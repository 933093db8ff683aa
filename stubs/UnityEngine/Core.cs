// Stand-in for Unity's object model: Object (fake null, deferred Destroy), GameObject, Component, Behaviour,
// MonoBehaviour (messages, Invoke, coroutines), Transform/RectTransform hierarchy. The frame loop is in Loop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    // ---------------- attributes ----------------
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The min and max given are dropped in this stub, whereas Unity's RangeAttribute keeps them in
    /// its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The height is dropped here, whereas Unity's SpaceAttribute keeps it in its height field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { internal readonly Type type; public RequireComponent(Type requiredComponent) { type = requiredComponent; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// These enums hold only the members listed, with Unity's numbers. Unity's own enums define
    /// many more, for example Force in ForceMode2D, and Stationary and Canceled in TouchPhase.
    /// </summary>
    public enum ForceMode2D { Impulse = 1 }
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }
    public enum RuntimePlatform { Android = 11}
    public enum TextureFormat { RGB24 = 3}
    public enum KeyCode { Escape = 27}
    public sealed class SleepTimeout { public const int NeverSleep = -1; }
    // ---------------- core objects ----------------
    public class Object
    {
        private static int _lastId;
        private readonly int _id = ++_lastId;
        private string _name;
        internal bool destroyed;

        public string name
        {
            get { var c = this as Component; return c != null ? c.gameObject._name : _name; }
            set { var c = this as Component; if (c != null) c.gameObject._name = value; else _name = value; }
        }
        public int GetInstanceID() { return _id; }
        public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        // Unity's fake null: a destroyed object compares equal to null.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed, yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull == yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Prefabs.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Prefabs.Instantiate(original, position, rotation);
        }
        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null && !EngineLoop.pendingDestroy.Contains(obj)) EngineLoop.pendingDestroy.Add(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component != null ? ((Component)target).gameObject : null);
            if (go == null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
    }
    public class Component : Object
    {
        private GameObject _gameObject;
        internal bool awoken;
        public Transform transform { get { return _gameObject.transform; } }
        public GameObject gameObject { get { return _gameObject; } }
        // Unity 4 quick-access properties (typed as in Unity 4.x)
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        internal void Attach(GameObject go) { _gameObject = go; }
        // Stand-in hooks: the object model calls these for the engine's own parts (physics, animator).
        internal virtual void OnEngineAdded() { }
        internal virtual void OnEngineFrame(float deltaTime) { }
        internal virtual void OnEngineDestroyed() { }
        internal virtual void OnEngineDisabled() { }
    }
    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool enabledSent;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!awoken || gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) EngineLoop.SendEnable(this); else EngineLoop.SendDisable(this);
            }
        }
    }
    public class YieldInstruction { }
    // A running coroutine: a stack of iterators (nested IEnumerators) and what the top one waits on.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int advancedFrame;
        internal bool done;

        internal bool Ready()
        {
            if (advancedFrame == EngineLoop.frameCount) return false;
            var www = waitingOn as WWW;
            if (www != null) return www.isDone;
            var operation = waitingOn as AsyncOperation;
            if (operation != null) return operation.isDone;
            var other = waitingOn as Coroutine;
            if (other != null) return other.done;
            return true;
        }

        internal void Advance()
        {
            advancedFrame = EngineLoop.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { EngineLoop.LogException(e, owner, "coroutine"); done = true; return; }
                if (!moved) { stack.Pop(); continue; }
                var nested = top.Current as IEnumerator;
                if (nested != null) { stack.Push(nested); continue; }
                waitingOn = top.Current;
                return;
            }
            done = true;
        }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        // Runs later in the frame loop, never inside this call, even with a zero delay.
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.InvokeEntry { target = this, method = methodName, due = Time.time + time });
        }
        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The owner's state is not checked, so a coroutine starts even on an inactive object,
            // whereas Unity refuses that case with an error.
            var coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName);
            if (method == null) throw new MissingMethodException(GetType().Name, methodName);
            return StartCoroutine((IEnumerator)method.Invoke(this, Messages.Arguments(method, value)));
        }
    }
    public sealed class GameObject : Object
    {
        private readonly Transform _transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal readonly bool inScene;
        internal bool dontDestroyOnLoad;
        private string _tag = "Untagged";

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            inScene = !Prefabs.buildingTemplate;
            _transform = rectTransform ? new RectTransform() : new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            if (inScene) EngineLoop.roots.Add(this);
        }
        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }
        // Components of active objects only, this object first, depth first (as Unity without includeInactive).
        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found, false);
            return found.ToArray();
        }
        private static void Collect<T>(GameObject go, List<T> found, bool firstOnly)
        {
            if (!go.activeSelfFlag) return;
            foreach (Component c in go.components) if (c is T) { found.Add((T)(object)c); if (firstOnly) return; }
            foreach (Transform child in go._transform.children)
            {
                Collect(child.gameObject, found, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), true); }
        // Adds the component (and those it requires); Awake and OnEnable at once when awaken and the object is active.
        internal Component AddComponent(Type type, bool awaken)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (require.type != null && !HasComponent(require.type)) AddComponent(require.type, awaken);
            if (type == typeof(Transform) || type == typeof(RectTransform)) return _transform;
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            component.OnEngineAdded();
            if (awaken && activeInHierarchy) EngineLoop.Activate(component);
            return component;
        }
        internal void Attach(Component component)
        {
            component.Attach(this);
            components.Add(component);
            EngineLoop.components.Add(component);
            var script = component as MonoBehaviour;
            if (script != null) EngineLoop.scripts.Add(script);
        }
        internal bool HasComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return true;
            return false;
        }
        public Transform transform { get { return _transform; } }
        public int layer { get; set; }
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineLoop.ActiveChanged(this, was);
        }
        public bool activeSelf { get { return activeSelfFlag; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get { return _tag; } set { _tag = value; } }
        /// <summary>
        /// An undefined tag gives an empty array here, whereas Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in EngineLoop.ActiveObjects()) if (go._tag == tag) found.Add(go);
            return found.ToArray();
        }
        public GameObject gameObject { get { return this; } }
        // An active object by name, or by path "A/B" (the first name anywhere, the rest children).
        public static GameObject Find(string name) { return EngineLoop.FindPath(name); }
        // Unity 4 quick-access properties
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        // Stand-in: active in the hierarchy, and a message to every script on this object (private and inherited methods too).
        internal bool activeInHierarchy
        {
            // This property is internal here, while Unity's activeInHierarchy is public, so game
            // scripts cannot read it. An object created while a prefab template is being built
            // never counts as active.
            get { return activeSelfFlag && inScene && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool SendMessageToScripts(string methodName, object argument, bool asButton = false)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                var script = c as MonoBehaviour;
                if (script != null && !script.destroyed && Messages.Send(script, methodName, argument, asButton)) received = true;
            }
            return received;
        }
        internal string path { get { return _transform.parent == null ? name : _transform.parent.gameObject.path + "/" + name; } }
    }
    public class Transform : Component
    {
        private Vector3 _localPosition;
        private Vector3 _localScale = Make(1, 1, 1);
        private Quaternion _localRotation = Quaternion.identity;
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal static Vector3 Make(float x, float y, float z) { Vector3 v; v.x = x; v.y = y; v.z = z; return v; }
        public Vector3 lossyScale
        {
            get
            {
                if (_parent == null) return _localScale;
                Vector3 p = _parent.lossyScale;
                return Make(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            }
        }
        private static float Divide(float a, float b) { return b == 0 ? a : a / b; }
        /// <summary>
        /// World position, like lossyScale, combines only the parents' positions and scales. Unity
        /// also applies each parent's rotation, so under a rotated parent the results differ from
        /// Unity.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (_parent == null) return _localPosition;
                Vector3 p = _parent.position, s = _parent.lossyScale;
                return Make(p.x + s.x * _localPosition.x, p.y + s.y * _localPosition.y, p.z + s.z * _localPosition.z);
            }
            set
            {
                if (_parent == null) { _localPosition = value; return; }
                Vector3 p = _parent.position, s = _parent.lossyScale;
                _localPosition = Make(Divide(value.x - p.x, s.x), Divide(value.y - p.y, s.y), Divide(value.z - p.z, s.z));
            }
        }
        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        // Setting the parent keeps the world position and scale (worldPositionStays).
        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public void SetParent(Transform parent)
        {
            if (parent == _parent) return;
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            if (_parent != null) _parent.children.Remove(this);
            else EngineLoop.roots.Remove(go);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            else if (go.inScene) EngineLoop.roots.Add(go);
            Vector3 s = parent == null ? Make(1, 1, 1) : parent.lossyScale;
            _localScale = Make(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
            position = worldPosition;
            EngineLoop.ActiveChanged(go, was);
        }
        private List<Transform> siblings { get { return _parent != null ? _parent.children : null; } }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetSiblingIndex(int index)
        {
            // Reordering happens only among a parent's children. On a root object this does
            // nothing and GetSiblingIndex gives 0, whereas Unity also orders root objects in the
            // scene.
            List<Transform> list = siblings;
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public int GetSiblingIndex() { return siblings != null ? siblings.IndexOf(this) : 0; }
        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }
    }
    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2 { x = 100, y = 100 };
        private Vector2 _pivot = new Vector2 { x = 0.5f, y = 0.5f };
        /// <summary>
        /// The rect is computed from sizeDelta and pivot only. Unity's rect also stretches with the
        /// anchors and the parent's rect.
        /// </summary>
        public Rect rect { get { return new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// anchoredPosition and anchoredPosition3D read and write localPosition itself. In Unity
        /// they are measured from the anchors' reference point, so the two differ once anchors and
        /// pivot move that point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2 { x = p.x, y = p.y }; }
            set { localPosition = Make(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }
    }

    // Stand-in: finds and calls script messages by name (private, protected, public, inherited; the most-derived once).
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            MethodInfo found;
            if (_cache.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0)) found = m;
            _cache[key] = found;
            return found;
        }

        // What a button calls: a public method taking the argument given; without one, one taking none (else its default).
        internal static MethodInfo FindPublic(Type type, string name, object argument)
        {
            MethodInfo found = null;
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                int count = m.GetParameters().Length;
                if (m.Name == name && (count == 1 || count == 0 && argument == null) && (found == null || count == 0)) found = m;
            }
            return found;
        }

        internal static object[] Arguments(MethodInfo method, object argument)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 0) return null;
            Type type = parameters[0].ParameterType;
            if (argument == null || type.IsInstanceOfType(argument))
                return new[] { argument ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
            var text = argument as string;
            if (text != null && type.IsEnum) return new[] { Enum.Parse(type, text, true) };
            return new[] { Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture) };
        }

        // Calls the message if the script has it; exceptions are printed and swallowed, as Unity does.
        internal static bool Send(MonoBehaviour script, string name, object argument, bool asButton = false)
        {
            MethodInfo method = asButton ? FindPublic(script.GetType(), name, argument) : Find(script.GetType(), name);
            if (method == null) return false;
            try { method.Invoke(script, Arguments(method, argument)); }
            catch (TargetInvocationException e) { EngineLoop.LogException(e.InnerException ?? e, script, name); }
            catch (Exception e) { EngineLoop.LogException(e, script, name); }
            return true;
        }
    }
}
