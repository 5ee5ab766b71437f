using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// The game's texts, Resources/Localization. A key without a text reads as the key.
/// </summary>
public class Localization
{
    public class Entry
    {
        [XmlAttribute("key")]
        public string Key { get; set; }

        [XmlText]
        public string Text { get; set; }
    }

    private Dictionary<string, string> _texts;

    [XmlElement("Entry")]
    public List<Entry> Entries { get; set; }

    public string this[string key]
    {
        get { return LocalizeString(key); }
    }

    public string LocalizeString(string key)
    {
        if (_texts == null)
        {
            _texts = Entries.ToDictionary(x => x.Key, x => x.Text.Replace("\\n", "\n"));
        }
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>
    /// A station's name; it may hold line breaks.
    /// </summary>
    public string LocalizeStationName(string sysName)
    {
        return LocalizeString("station-" + sysName);
    }
}
