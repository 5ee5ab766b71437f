using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps objects as XML files under the persistent data path, one file a type and slot.
/// </summary>
public static class PersistXMLSerializer
{
    public static bool Exists<T>(int slot)
    {
        return File.Exists(FilePath<T>(slot));
    }

    public static void Save<T>(T data, int slot)
    {
        using (var writer = new StreamWriter(FilePath<T>(slot)))
        {
            new XmlSerializer(typeof(T)).Serialize(writer, data);
        }
    }

    public static T Load<T>(int slot)
    {
        using (var reader = new StreamReader(FilePath<T>(slot)))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    private static string FilePath<T>(int slot)
    {
        return Path.Combine(Application.persistentDataPath, typeof(T).Name + slot + ".xml");
    }
}
