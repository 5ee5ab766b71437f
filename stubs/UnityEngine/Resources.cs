// Stand-in for the Unity engine: Resources reads data files beside the program; missing prefabs become placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text, string name)
        {
            this.text = text;
            this.name = name;
        }

        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// TextAsset: Resources/&lt;path&gt;.xml, .txt or .bytes beside the program, or null.
        /// GameObject: a blank placeholder prefab, one per path; a component type: that prefab's component.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (var extension in new[] { ".xml", ".txt", ".bytes" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                        return new TextAsset(File.ReadAllText(file), Path.GetFileName(path)) as T;
                }
                return null;
            }
            if (typeof(T) != typeof(GameObject) && !typeof(Component).IsAssignableFrom(typeof(T)))
                return null;
            if (!_prefabs.TryGetValue(path, out GameObject prefab) || !prefab)
                _prefabs[path] = prefab = new GameObject(Path.GetFileName(path), true, 0);
            return prefab as T ?? prefab.GetComponent(typeof(T)) as T;
        }

        internal static void Unload()
        {
            foreach (var prefab in _prefabs.Values)
                prefab.DestroyNow();
            _prefabs.Clear();
        }
    }
}
