using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A saved game: what a later load of the map needs, with the label the save menu shows.
/// </summary>
[XmlRoot("Save")]
public class SaveData
{
    public SaveData()
    {
        Players = new List<MapData.PlayerEntry>();
        Squads = new List<SquadData>();
    }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public int Turn { get; set; }

    [XmlElement("Player")]
    public List<MapData.PlayerEntry> Players { get; set; }

    [XmlElement("Squad")]
    public List<SquadData> Squads { get; set; }
}
