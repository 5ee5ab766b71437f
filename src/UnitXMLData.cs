using System.Xml.Serialization;

/// <summary>
/// The saved part of a unit.
/// </summary>
public class UnitXMLData
{
    public UnitXMLData()
    {
    }

    /// <summary>
    /// A new unit of the given type with a fresh index; a premium card gives its id.
    /// </summary>
    public UnitXMLData(UnitOriginalData data, int exp, bool canMoveThisTurn, UnitCardsCollection card)
    {
        SystemName = data.SystemName;
        Exp = exp;
        CanMoveThisTurn = canMoveThisTurn;
        Index = MapCore.IndexGenerator.GenerateUnitIndex();
        if (card != null)
        {
            PremiumId = card.cardid;
        }
    }

    [XmlAttribute]
    public int Index { get; set; }

    [XmlAttribute]
    public string SystemName { get; set; }

    [XmlAttribute]
    public int Exp { get; set; }

    [XmlAttribute]
    public float PremiumId { get; set; }

    [XmlAttribute]
    public int Echelon { get; set; }

    [XmlAttribute]
    public bool CanMoveThisTurn { get; set; }

    /// <summary>
    /// Damage taken, as a negative number.
    /// </summary>
    [XmlAttribute]
    public int Damage { get; set; }

    public void PushIndex(int index)
    {
        Index = index;
    }
}
