/*
 * The XML shape of the map, filled by XmlSerializer. Nested entry classes describe players,
 * relations, points, connections, stations and metro lines, each mapping XML attributes to
 * properties. Repeated child elements of the Map root are gathered into lists, including squads,
 * blocked points, quests and news.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The map as Resources/Map holds it: players, points, connections, stations, squads and the rest.
/// </summary>
[XmlRoot("Map")]
public class MapData
{
    /// <summary>
    /// A player's starting state; GameCore writes the same shape into saves, without relations.
    /// </summary>
    public class PlayerEntry
    {
        [XmlAttribute]
        public Faction Faction { get; set; }

        [XmlAttribute]
        public bool IsHuman { get; set; }

        [XmlAttribute]
        public int Money { get; set; }

        [XmlAttribute]
        public int Food { get; set; }

        [XmlElement("Relation")]
        public List<RelationEntry> Relations { get; set; }
    }

    public class RelationEntry
    {
        [XmlAttribute]
        public Faction Faction { get; set; }

        [XmlAttribute]
        public Relation Value { get; set; }
    }

    public class PointEntry
    {
        /// <summary>
        /// Index is the number that connections, stations and Map.GetPoint use to find this point.
        /// </summary>
        [XmlAttribute]
        public int Index { get; set; }

        [XmlAttribute]
        public string SysName { get; set; }

        [XmlAttribute]
        public PointType Type { get; set; }

        [XmlAttribute]
        public float X { get; set; }

        [XmlAttribute]
        public float Y { get; set; }
    }

    /// <summary>
    /// A tunnel, passable both ways.
    /// </summary>
    public class ConnectionEntry
    {
        /// <summary>
        /// From and To are point indices; Map adds a connection in both directions from this one
        /// entry.
        /// </summary>
        [XmlAttribute]
        public int From { get; set; }

        [XmlAttribute]
        public int To { get; set; }

        /// <summary>
        /// Map replaces this with Tunnel for a direction that leads into a Hidden point.
        /// </summary>
        [XmlAttribute]
        public ConnectionType Type { get; set; }
    }

    public class StationEntry
    {
        /// <summary>
        /// Index of the map point that the station stands on.
        /// </summary>
        [XmlAttribute]
        public int Index { get; set; }

        /// <summary>
        /// Matched to a player by faction; when no player has this faction, the station gets a null
        /// owner.
        /// </summary>
        [XmlAttribute]
        public Faction Owner { get; set; }

        [XmlAttribute]
        public int Workers { get; set; }

        [XmlAttribute]
        public int Slots { get; set; }

        [XmlElement("Building")]
        public List<Building> Buildings { get; set; }
    }

    public class LineEntry
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Channel values that are passed straight into UnityEngine.Color.
        /// </summary>
        [XmlAttribute]
        public float R { get; set; }

        [XmlAttribute]
        public float G { get; set; }

        [XmlAttribute]
        public float B { get; set; }
    }

    [XmlElement("Player")]
    public List<PlayerEntry> Players { get; set; }

    [XmlElement("Point")]
    public List<PointEntry> Points { get; set; }

    [XmlElement("Connection")]
    public List<ConnectionEntry> Connections { get; set; }

    [XmlElement("Station")]
    public List<StationEntry> Stations { get; set; }

    /// <summary>
    /// IndexGenerator starts above the highest squad and unit Index found here.
    /// </summary>
    [XmlElement("Squad")]
    public List<SquadData> Squads { get; set; }

    /// <summary>
    /// Plain strings handed to StationBlockManager.
    /// </summary>
    [XmlElement("Blocked")]
    public List<string> BlockedPoints { get; set; }

    [XmlElement("Line")]
    public List<LineEntry> Lines { get; set; }

    [XmlElement("Quest")]
    public List<Quest> Quests { get; set; }

    [XmlElement("News")]
    public List<News> News { get; set; }
}
