/*
 * Unit definitions deserialized from XML are indexed by system name on first access; Load reads
 * any XML text asset under Resources into the requested type.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The static game data: the unit definitions of Resources/Units, by system name.
/// </summary>
[XmlRoot("Units")]
public class DataBase
{
    private Dictionary<string, UnitOriginalData> _units;

    [XmlElement("Unit")]
    public List<UnitOriginalData> UnitList { get; set; }

    [XmlIgnore]
    public Dictionary<string, UnitOriginalData> Units
    {
        // The dictionary is built once and cached, so later changes to UnitList are not seen;
        // duplicate system names make ToDictionary throw.
        get { return _units ?? (_units = UnitList.ToDictionary(x => x.SystemName)); }
    }

    public static T Load<T>(string path)
    {
        var asset = Resources.Load<TextAsset>(path);
        return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(asset.text));
    }
}
