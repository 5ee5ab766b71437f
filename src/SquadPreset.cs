/*
 * Read from XML: the system name and AI name are attributes, and the units are UnitPair elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A predefined squad composition.
/// </summary>
public class SquadPreset
{
    [XmlAttribute]
    public string SysName { get; set; }

    [XmlAttribute]
    public SquadAiName SquadAiName { get; set; }

    public List<UnitPair> Units { get; set; }
}
