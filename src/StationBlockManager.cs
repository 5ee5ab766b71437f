using System.Collections.Generic;

/// <summary>
/// The points that the map data closes to movement.
/// </summary>
public class StationBlockManager
{
    private readonly List<string> _blocked;

    public StationBlockManager(List<string> blocked)
    {
        _blocked = blocked;
    }

    public bool BlockCheck(string pointSysName, StationBlockData.BlockType blockType)
    {
        return blockType == StationBlockData.BlockType.MovementBlock && _blocked.Contains(pointSysName);
    }
}
