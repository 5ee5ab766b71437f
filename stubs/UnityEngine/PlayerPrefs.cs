// Stand-in for the Unity engine: PlayerPrefs kept in memory and saved to an XML file in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (var e in XElement.Load(FilePath).Elements())
                            _values[(string)e.Attribute("key")] = e.Name == "int" ? (int)e : e.Name == "float" ? (float)e : (object)(string)e;
                }
                return _values;
            }
        }

        /// <summary>Drops the values in memory; they are read again from the file on next use.</summary>
        internal static void Unload()
        {
            _values = null;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        /// <summary>
        /// In this stub, values reach the file only through Save; Unity also writes PlayerPrefs to
        /// disk on its own when the application quits.
        /// </summary>
        public static void Save()
        {
            var root = new XElement("PlayerPrefs", Values.Select(p => new XElement(p.Value is int ? "int" : p.Value is float ? "float" : "string", new XAttribute("key", p.Key), p.Value)));
            root.Save(FilePath);
        }
    }
}
