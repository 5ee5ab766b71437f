using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The saved form of a squad, as the map data and the saves hold it. Point indices of 0 or less are unset.
/// </summary>
public class SquadData
{
    [XmlAttribute]
    public int Index { get; set; }

    [XmlAttribute]
    public int CurrentPoint { get; set; }

    [XmlAttribute]
    public int DestanationPoint { get; set; }

    [XmlAttribute]
    public int PreviousPoint { get; set; }

    [XmlAttribute]
    public int MovesLeft { get; set; }

    [XmlAttribute]
    public Faction Owner { get; set; }

    [XmlAttribute]
    public SquadType SquadType { get; set; }

    [XmlAttribute]
    public SquadName SquadName { get; set; }

    [XmlAttribute]
    public SquadAiName SquadAiName { get; set; }

    [XmlAttribute]
    public Squad.Stage Stage { get; set; }

    [XmlAttribute]
    public string Tag { get; set; }

    public SquadBehaviourSuggestion.SquadBehaviourDefinition Behaviour { get; set; }

    public SquadAILogicData Logic { get; set; }

    public List<UnitXMLData> Units { get; set; }
}
