using System.Collections.Generic;

/// <summary>
/// One station's part of a turn's upkeep: its income and the buildings finished this turn.
/// </summary>
public class StationUpkeepLog
{
    public StationUpkeepLog(Station station)
    {
        Station = station;
        Resources = new ResourcesContainer();
        ConstructedBuildings = new List<Building>();
    }

    public Station Station { get; private set; }

    public ResourcesContainer Resources { get; private set; }

    public List<Building> ConstructedBuildings { get; private set; }
}
