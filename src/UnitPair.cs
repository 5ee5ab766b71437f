/*
 * A unit type's name with its exp and echelon, all read from XML attributes.
 */
using System.Xml.Serialization;

public class UnitPair
{
    [XmlAttribute]
    public string UnitName { get; set; }

    [XmlAttribute]
    public int Exp { get; set; }

    [XmlAttribute]
    public int Echelon { get; set; }
}
