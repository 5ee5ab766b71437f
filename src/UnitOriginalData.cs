using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The static definition of a unit type. Lists by level: Health and KillXp by level - 1, HireCost by
/// level, XpLvls[level - 1] the exp the next level needs.
/// </summary>
public class UnitOriginalData
{
    [XmlAttribute]
    public string SystemName { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public string AvatarName { get; set; }

    [XmlAttribute]
    public int Salary { get; set; }

    [XmlAttribute]
    public int Initiative { get; set; }

    [XmlAttribute]
    public int Evasion { get; set; }

    [XmlAttribute]
    public int Accuracy { get; set; }

    [XmlAttribute]
    public float PhysicResistance { get; set; }

    [XmlAttribute]
    public float FireResistance { get; set; }

    [XmlAttribute]
    public float LightningResistance { get; set; }

    [XmlAttribute]
    public float PoisonResistance { get; set; }

    [XmlAttribute]
    public MovementType MovementType { get; set; }

    public List<int> Health { get; set; }

    public List<int> KillXp { get; set; }

    public List<int> HireCost { get; set; }

    public List<int> XpLvls { get; set; }

    [XmlElement("Ability")]
    public List<AbilityData> Abilities { get; set; }
}
