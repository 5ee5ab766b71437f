using System.Xml.Serialization;

/// <summary>
/// The saved state of a squad's AI: the point it is heading for (0 when none).
/// </summary>
public class SquadAILogicData
{
    [XmlAttribute]
    public int Target { get; set; }
}
