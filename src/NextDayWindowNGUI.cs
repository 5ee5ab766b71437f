using System.Linq;
using UnityEngine;

/// <summary>
/// The daily report: the last upkeep's salaries, income and finished buildings.
/// </summary>
public class NextDayWindowNGUI : BaseInterface
{
    #region fields

    [SerializeField]
    private UILabel _salary;

    [SerializeField]
    private UILabel _money;

    [SerializeField]
    private UILabel _food;

    [SerializeField]
    private UILabel _buildings;

    #endregion

    #region methods

    /// <summary>
    /// The report counts as read, so the news bubble drops its construction line.
    /// </summary>
    public void Initialize(UpkeepLog log)
    {
        _salary.text = log.Salary.ToString();
        _money.text = log.Total.Money.ToString();
        _food.text = log.Total.Food.ToString();
        _buildings.text = string.Join("\n", log.StationUpkeepLogs.SelectMany(x => x.ConstructedBuildings).Select(x => x.SysName));
        log.Viewed = true;
        MapCore.Map.MapGui.CheckNewsBubble();
    }

    #endregion
}
