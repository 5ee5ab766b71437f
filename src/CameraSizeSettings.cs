using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A zoom limit of the battle camera: its field of view and the pan borders there (x = min, y = max).
/// </summary>
public class CameraSizeSettings
{
    [XmlAttribute]
    public float FieldOfView { get; set; }

    public Vector2 XBorders { get; set; }

    public Vector2 ZBorders { get; set; }
}
