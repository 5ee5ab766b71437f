using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// The tags of each station, Resources/StationTags. A line tag is the line's name behind a '#'.
/// </summary>
public class StationTags
{
    public class StationEntry
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("Tag")]
        public List<string> Tags { get; set; }
    }

    [XmlElement("Station")]
    public List<StationEntry> Stations { get; set; }

    public List<string> TagsByStation(string sysName)
    {
        StationEntry entry = Stations.FirstOrDefault(x => x.Name == sysName);
        return entry != null ? entry.Tags : new List<string>();
    }
}
