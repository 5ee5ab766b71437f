using System.Xml.Serialization;

/// <summary>
/// A news item of the map; it is actual on its turn.
/// </summary>
public class News
{
    [XmlAttribute]
    public int Turn { get; set; }
}
