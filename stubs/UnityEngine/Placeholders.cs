// Stand-in for the Unity engine: placeholders for unwritten scenes and prefabs, and Instantiate's copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 4;
        static readonly HashSet<Type> _filling = new HashSet<Type>();

        /// <summary>
        /// Gives a component on a placeholder blank placeholders for its null serialized references
        /// (GameObject, Transform, components, and lists or arrays of those or of values).
        /// </summary>
        internal static void Fill(Component c)
        {
            var owner = c.gameObject;
            int depth = owner._placeholderDepth + 1;
            if (depth > MaxDepth || !_filling.Add(c.GetType()))
                return;
            try
            {
                foreach (var f in SerializedFields(c.GetType()))
                {
                    if (f.GetValue(c) != null)
                        continue;
                    object value = Make(f.FieldType, f.Name, owner, depth);
                    if (value != null)
                        f.SetValue(c, value);
                }
            }
            finally
            {
                _filling.Remove(c.GetType());
            }
        }

        static object Make(Type type, string name, GameObject owner, int depth)
        {
            Type element = ElementType(type);
            if (element == null)
                return IsReference(type) ? One(type, name, owner, depth) : null;
            if (!IsReference(element) && !element.IsValueType && element != typeof(string))
                return null;
            if (IsReference(element) && (element.IsAbstract || _filling.Contains(element)))
                return null;
            var items = Enumerable.Range(0, Host.PlaceholderListCount)
                .Select(i => IsReference(element) ? One(element, name + "[" + i + "]", owner, depth)
                    : element == typeof(string) ? "" : Activator.CreateInstance(element)).ToList();
            return ToCollection(type, element, items);
        }

        static object One(Type type, string name, GameObject owner, int depth)
        {
            if (type != typeof(GameObject) && (type.IsAbstract || _filling.Contains(type)))
                return null;
            var child = new GameObject(name, owner._asset, depth);
            child.transform.Attach(owner.transform);
            if (type == typeof(GameObject))
                return child;
            if (type == typeof(Transform))
                return child.transform;
            return child.AddComponent(type);
        }

        /// <summary>Instantiate: a copy of the hierarchy with its components, plain values copied and references mapped into the copy.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(original, map);
            root.name = original.name + "(Clone)";
            root.transform.Attach(parent);
            foreach (var pair in map.ToList())
                if (pair.Key is Component source && !(source is Transform))
                    CopyReferences(source, (Component)pair.Value, map);
            // Unity has no such step; a null reference on an instantiated copy stays null there.
            foreach (var go in root.Subtree().ToList())
                if (go.IsPlaceholder)
                    foreach (var c in go._components.ToList())
                        Fill(c);
            foreach (var go in root.Subtree().ToList())
                if (go.activeInHierarchy)
                    foreach (var c in go._components.Where(c => !c._awoken).ToList())
                        Host.Activate(c);
            return root;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name, false, original._placeholderDepth);
            go.tag = original.tag;
            go.layer = original.layer;
            go._activeSelf = original._activeSelf;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (var c in original._components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                if (c is Behaviour b)
                    ((Behaviour)copy).enabled = b.enabled;
                // Copies every writable value-type and string field, including private and
                // [NonSerialized] ones; Unity's Instantiate copies only serialized fields and
                // leaves the rest at their initial values.
                foreach (var f in Fields(c.GetType()).Where(f => f.FieldType.IsValueType || f.FieldType == typeof(string)))
                    f.SetValue(copy, f.GetValue(c));
                map[c] = copy;
            }
            foreach (var child in original.transform._children)
                Copy(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        /// <summary>Serialized references: into the original's hierarchy → the copy's counterpart; elsewhere → kept. Lists of values are copied.</summary>
        static void CopyReferences(Component source, Component copy, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType()).Where(f => !f.FieldType.IsValueType && f.FieldType != typeof(string)))
            {
                object value = f.GetValue(source);
                Type element = ElementType(f.FieldType);
                // Serialized fields of other class types are skipped, so the copy keeps whatever
                // its constructor set; Unity deep-copies [Serializable] class fields.
                if (value == null || (element == null && !IsReference(f.FieldType)))
                    continue;
                if (element == null)
                    f.SetValue(copy, Map(value, map));
                else if (IsReference(element) || element.IsValueType || element == typeof(string))
                    f.SetValue(copy, ToCollection(f.FieldType, element, ((IEnumerable)value).Cast<object>().Select(v => Map(v, map)).ToList()));
            }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            return value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value;
        }

        static bool IsReference(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray && type.GetArrayRank() == 1)
                return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        static object ToCollection(Type type, Type element, List<object> items)
        {
            IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
            {
                if (type.IsArray)
                    list[i] = items[i];
                else
                    list.Add(items[i]);
            }
            return list;
        }

        /// <summary>The instance fields that the game's types declare (the engine's own bookkeeping excluded), without readonly ones.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly)
                        yield return f;
        }

        /// <summary>Fields Unity would serialize: public or [SerializeField], not [NonSerialized], declared outside the engine.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            return Fields(type).Where(f => f.DeclaringType.Namespace != "UnityEngine" && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)));
        }
    }
}
