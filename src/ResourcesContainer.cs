/*
 * Money and food amounts, written as XML attributes when serialized.
 */
using System.Xml.Serialization;

public class ResourcesContainer
{
    [XmlAttribute]
    public int Money { get; set; }

    [XmlAttribute]
    public int Food { get; set; }
}
