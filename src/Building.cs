using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// A building of a station, as the map data holds it. A finished building adds its income each turn,
/// offers its units for hire and gives its bonuses.
/// </summary>
public class Building
{
    #region properties

    [XmlAttribute]
    public string SysName { get; set; }

    [XmlAttribute]
    public bool IsConstucted { get; set; }

    /// <summary>
    /// Turns left until the building is finished.
    /// </summary>
    [XmlAttribute]
    public int BuildCooldown { get; set; }

    [XmlAttribute]
    public int Money { get; set; }

    [XmlAttribute]
    public int Food { get; set; }

    [XmlAttribute]
    public float HealthRegen { get; set; }

    [XmlElement("Hire")]
    public List<string> HireUnits { get; set; }

    [XmlElement("SquadBonus")]
    public List<AbilityData> SquadBonuses { get; set; }

    #endregion

    #region methods

    /// <summary>
    /// Only a finished building hires.
    /// </summary>
    public List<UnitToHire> GetHireUnits(Player player)
    {
        if (!IsConstucted)
        {
            return new List<UnitToHire>();
        }
        return HireUnits.Select(x => new UnitToHire(x)).ToList();
    }

    #endregion
}
