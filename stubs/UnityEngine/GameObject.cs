// Stand-in for the Unity engine: GameObject with components, activation, messages and placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset;
        internal bool _dontDestroyOnLoad;
        internal int _placeholderDepth = -1;

        public GameObject(string name) : this(name, false, -1)
        {
        }

        internal GameObject(string name, bool asset, int placeholderDepth)
        {
            this.name = name;
            _asset = asset;
            _placeholderDepth = placeholderDepth;
            transform = new Transform();
            transform._gameObject = this;
            _components.Add(transform);
            if (!asset)
                Host.Scene.Add(this);
        }

        internal bool IsPlaceholder
        {
            get { return _placeholderDepth >= 0; }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !_asset && !_destroyed && _activeSelf && (transform._parent is null || transform._parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            var before = ActiveSubtree();
            _activeSelf = value;
            ApplyActivation(before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType) || componentType == typeof(Transform))
            {
                Debug.LogError("AddComponent: can't add a component of type " + componentType.Name + " to '" + name + "'.");
                return null;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            if (IsPlaceholder)
                Placeholders.Fill(c);
            if (activeInHierarchy)
                Host.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            // A missing component gives null as in Unity only on ordinary objects. A placeholder
            // object instead adds a new component of the asked type, through AddBlank, and returns
            // it.
            return Find(type) ?? AddBlank(type);
        }

        public T GetComponentInChildren<T>()
        {
            var found = Subtree(false).Select(g => g.Find(typeof(T))).FirstOrDefault(c => c is not null);
            // When no active object in the subtree has the component, a placeholder adds it to
            // itself, not to a child, instead of giving null as Unity does.
            return (T)(object)(found ?? AddBlank(typeof(T)));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree(includeInactive).SelectMany(g => g._components).Where(c => c.Alive).OfType<T>().ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (var c in _components.OfType<MonoBehaviour>().ToList())
            {
                var m = Host.FindMethod(c.GetType(), methodName, value != null ? 1 : 0) ?? Host.FindMethod(c.GetType(), methodName, value != null ? 0 : 1);
                if (m == null || !c.Alive)
                    continue;
                received = true;
                var ps = m.GetParameters();
                object arg = value ?? (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                Host.Invoke(c, m, ps.Length == 0 ? null : new[] { arg });
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted. A tag that was never defined gives null in this stub,
            // unlike Unity, which throws. Of several matching active objects, the one created
            // first is returned.
            return Host.Scene.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        internal Component Find(Type type)
        {
            return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        }

        Component AddBlank(Type type)
        {
            if (!IsPlaceholder || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                return null;
            return AddComponent(type);
        }

        /// <summary>This object and its descendants, parents first; inactive branches skipped unless asked for.</summary>
        internal IEnumerable<GameObject> Subtree(bool includeInactive = true)
        {
            if (!includeInactive && !_activeSelf)
                yield break;
            yield return this;
            foreach (var child in transform._children.ToList())
                foreach (var g in child.gameObject.Subtree(includeInactive))
                    yield return g;
        }

        internal HashSet<GameObject> ActiveSubtree()
        {
            return new HashSet<GameObject>(Subtree().Where(g => g.activeInHierarchy));
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the objects whose active state changed.</summary>
        internal void ApplyActivation(HashSet<GameObject> before)
        {
            foreach (var g in Subtree().ToList())
            {
                bool now = g.activeInHierarchy;
                if (now == before.Contains(g))
                    continue;
                foreach (var c in g._components.ToList())
                {
                    if (now)
                        Host.Activate(c);
                    else
                        Host.Deactivate(c);
                }
            }
        }

        internal void DestroyNow()
        {
            if (_destroyed)
                return;
            foreach (var child in transform._children.ToList())
                child.gameObject.DestroyNow();
            bool active = activeInHierarchy;
            foreach (var c in _components.ToList())
                c.DestroyNow(active);
            transform.Attach(null);
            _destroyed = true;
            Host.Scene.Remove(this);
        }
    }
}
