using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The metro lines' colours from the map data, and the interface colours.
/// </summary>
public class MapColorPalette
{
    private readonly List<MapData.LineEntry> _lines;

    public MapColorPalette(List<MapData.LineEntry> lines)
    {
        _lines = lines;
        InterfaceColors = new InterfaceColors();
    }

    public InterfaceColors InterfaceColors { get; private set; }

    /// <summary>
    /// White for a line the data does not know.
    /// </summary>
    public Color GetMetroLineColor(string lineName)
    {
        MapData.LineEntry line = _lines.FirstOrDefault(x => x.Name == lineName);
        return line != null ? new Color(line.R, line.G, line.B) : Color.white;
    }
}
