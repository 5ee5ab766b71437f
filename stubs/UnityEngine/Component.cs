// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, messages).
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _started;

        internal override bool Alive
        {
            get { return !_destroyed && _gameObject is not null && !_gameObject._destroyed; }
        }

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject?.transform; }
        }

        public T GetComponent<T>()
        {
            // On an object made by Host.Placeholder a missing component is added and returned, as
            // GameObject.GetComponent does, where Unity would give null.
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            _gameObject.SendMessage(methodName, value);
        }

        internal void DestroyNow()
        {
            DestroyNow(_gameObject.activeInHierarchy);
        }

        internal void DestroyNow(bool active)
        {
            if (_destroyed)
                return;
            if (active)
                Host.Deactivate(this);
            if (_awoken)
                Host.Message(this, "OnDestroy");
            _destroyed = true;
            _gameObject._components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (_awoken && Alive && gameObject.activeInHierarchy)
                    Host.Message(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine, null);
        }

        /// <summary>Starts the named coroutine method of this behaviour, so that StopCoroutine(methodName) stops it.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return Coroutine.Start(this, (IEnumerator)method.Invoke(this, new[] { value }), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Host.Coroutines.Where(c => c._owner == this && c._name == methodName).ToList())
                c.Stop();
        }
    }
}
