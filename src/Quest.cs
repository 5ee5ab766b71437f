using System.Xml.Serialization;

public class Quest
{
    [XmlAttribute]
    public string SysName { get; set; }

    /// <summary>
    /// Side quests are optional; MapGUI asks before a turn ends while one is open.
    /// </summary>
    [XmlAttribute]
    public bool Side { get; set; }
}
