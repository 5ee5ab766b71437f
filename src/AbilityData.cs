using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The static definition of an ability, as the unit data holds it.
/// </summary>
public class AbilityData
{
    public enum EffectType
    {
        Physical
    }

    public enum UsageType
    {
        Active,
        Aura
    }

    public enum TargetType
    {
        Enemy,
        Self
    }

    public enum SpreadType
    {
        None
    }

    #region properties

    [XmlAttribute]
    public string SysName { get; set; }

    [XmlAttribute]
    public UsageType Type { get; set; }

    [XmlAttribute]
    public TargetType Target { get; set; }

    [XmlAttribute]
    public AbilityBehavior Behaviour { get; set; }

    [XmlAttribute]
    public bool IsMeele { get; set; }

    [XmlAttribute]
    public bool IsVisible { get; set; }

    /// <summary>
    /// A spell: listed before the other abilities.
    /// </summary>
    [XmlAttribute]
    public bool Raw { get; set; }

    /// <summary>
    /// The unit level from which the unit has this ability.
    /// </summary>
    [XmlAttribute]
    public int Level { get; set; }

    [XmlElement("Effect")]
    public List<AbilityEffect> Effects { get; set; }

    #endregion
}
