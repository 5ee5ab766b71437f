using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A point of the map: a station or a hidden point inside a tunnel.
/// </summary>
public class MapPoint : MonoBehaviour
{
    #region fields

    [SerializeField]
    private GameObject _perehodMarker;

    private Station _station;

    #endregion

    #region properties

    public int Index { get; private set; }

    public string SysName { get; private set; }

    public PointType PointType { get; private set; }

    /// <summary>
    /// The connections that start here.
    /// </summary>
    public List<Connection> Connections { get; private set; }

    /// <summary>
    /// The squads standing here, garrisons included; a fresh list.
    /// </summary>
    public List<Squad> Squads
    {
        get { return MapCore.Map.Squads.Where(x => x != null && x.CurrentPoint == this).ToList(); }
    }

    #endregion

    #region methods

    public MapPoint()
    {
        Connections = new List<Connection>();
    }

    public void Initialize(MapData.PointEntry data)
    {
        Index = data.Index;
        SysName = data.SysName;
        PointType = data.Type;
        name = data.SysName;
        transform.position = new Vector3(data.X, data.Y, 0);
    }

    public void SetStation(Station station)
    {
        _station = station;
    }

    public Station GetStation()
    {
        return _station;
    }

    /// <summary>
    /// The points one move away: the ends of the connections from here, hidden points passed through.
    /// </summary>
    public List<MapPoint> GetNormalPassableConnections()
    {
        var result = new List<MapPoint>();
        var visited = new HashSet<MapPoint> { this };
        var open = new Queue<MapPoint>();
        open.Enqueue(this);
        while (open.Count > 0)
        {
            foreach (Connection connection in open.Dequeue().Connections.Where(x => visited.Add(x.End)))
            {
                if (connection.End.PointType == PointType.Hidden)
                {
                    open.Enqueue(connection.End);
                }
                else
                {
                    result.Add(connection.End);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A squad came here: the station's squad markers are redrawn.
    /// </summary>
    public void RegisterSquad()
    {
        if (_station != null)
        {
            _station.View.ResetSquadIndicators(null);
        }
    }

    /// <summary>
    /// A squad left here: the station's squad markers are redrawn.
    /// </summary>
    public void UnRegisterSquad()
    {
        RegisterSquad();
    }

    public void ShowPerehod()
    {
        _perehodMarker.SetActive(true);
    }

    public void HidePerehod()
    {
        _perehodMarker.SetActive(false);
    }

    /// <summary>
    /// NGUI click on the point.
    /// </summary>
    public void OnClick()
    {
        MapCore.Map.MapGui.MapPointSelect(this);
    }

    #endregion
}
