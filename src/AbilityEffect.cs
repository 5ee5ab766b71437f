using System.Xml.Serialization;

public class AbilityEffect
{
    [XmlAttribute]
    public AbilityData.EffectType Type { get; set; }

    [XmlAttribute]
    public AbilityData.SpreadType Spreading { get; set; }

    [XmlAttribute]
    public CharacteristicType Characteristic { get; set; }

    /// <summary>
    /// The change to the characteristic, e.g. -30 health for an attack.
    /// </summary>
    [XmlAttribute]
    public int Value { get; set; }
}
