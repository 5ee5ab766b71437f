using System.Collections.Generic;

/// <summary>
/// The daily report: a player's last upkeep.
/// </summary>
public class UpkeepLog
{
    public UpkeepLog()
    {
        StationUpkeepLogs = new List<StationUpkeepLog>();
        Total = new ResourcesContainer();
    }

    /// <summary>
    /// Set once the player has opened the report.
    /// </summary>
    public bool Viewed { get; set; }

    public List<StationUpkeepLog> StationUpkeepLogs { get; private set; }

    /// <summary>
    /// The squads' salaries paid this turn.
    /// </summary>
    public int Salary { get; set; }

    public ResourcesContainer Total { get; private set; }
}
