// Stand-in for the Unity engine: the base object, with Unity's "destroyed equals null" rule.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int _lastId;
        int _id = ++_lastId;
        string _name = "";
        internal bool _destroyed;

        internal virtual bool Alive
        {
            get { return !_destroyed; }
        }

        public string name
        {
            get { return this is Component c && c._gameObject is not null ? c._gameObject._name : _name; }
            set
            {
                if (this is Component c && c._gameObject is not null)
                    c._gameObject._name = value;
                else
                    _name = value;
            }
        }

        public static implicit operator bool(Object obj)
        {
            return obj is not null && obj.Alive;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (x is null)
                return y is null || !y.Alive;
            if (y is null)
                return !x.Alive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float delay)
        {
            if (obj)
                Host.DeferDestroy(obj, delay);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
            else if (obj is Component c)
                c.DestroyNow();
            else
                obj._destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        static Object Clone(Object original, Transform parent)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return Placeholders.Clone(go, parent);
            if (original is Component c)
                return Placeholders.Clone(c.gameObject, parent)._components[c.gameObject._components.IndexOf(c)];
            // A shallow field copy that keeps the same name; Unity copies the serialized data and
            // appends "(Clone)" to the name.
            var copy = (Object)original.MemberwiseClone();
            copy._id = ++_lastId;
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null)
                return;
            // Climbs to the root and keeps that root; Unity instead warns and ignores a target
            // that is not a root GameObject or a component on one.
            while (go.transform._parent is not null)
                go = go.transform._parent.gameObject;
            go._dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Host.Scene)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T found)
                    return found;
                foreach (var c in go._components)
                    if (c is T t && c.Alive)
                        return t;
            }
            return null;
        }
    }
}
