using System.Collections.Generic;
using System.Linq;

public class PathFinder
{
    /// <summary>
    /// The shortest route as connections, empty when there is none. Without a squad (a human's move)
    /// movement-blocked points are closed; an AI squad may not use player-only connections. Hidden
    /// points are passed only when throughHidden is set.
    /// </summary>
    public List<Connection> FindWay(MapPoint from, MapPoint to, Squad squad, bool throughHidden)
    {
        var cameBy = new Dictionary<MapPoint, Connection> { { from, null } };
        var open = new Queue<MapPoint>();
        open.Enqueue(from);
        while (open.Count > 0 && !cameBy.ContainsKey(to))
        {
            foreach (Connection connection in open.Dequeue().Connections)
            {
                MapPoint next = connection.End;
                if (cameBy.ContainsKey(next) || (!throughHidden && next.PointType == PointType.Hidden))
                {
                    continue;
                }
                if (squad == null && MapCore.StationBlockManager.BlockCheck(next.SysName, StationBlockData.BlockType.MovementBlock))
                {
                    continue;
                }
                if (squad != null && connection.ConnectionType == ConnectionType.OnlyPlayer)
                {
                    continue;
                }
                cameBy[next] = connection;
                open.Enqueue(next);
            }
        }
        var path = new List<Connection>();
        if (from == to || !cameBy.ContainsKey(to))
        {
            return path;
        }
        for (Connection step = cameBy[to]; step != null; step = cameBy[step.Start])
        {
            path.Insert(0, step);
        }
        return path;
    }
}
