using System;
using System.Collections.Generic;
using System.Linq;

public class Player
{
    #region fields

    private readonly Dictionary<Faction, Relation> _relations = new Dictionary<Faction, Relation>();

    #endregion

    #region properties

    public Faction Faction { get; private set; }

    public bool IsHuman { get; private set; }

    public ResourcesContainer Resources { get; private set; }

    public event Action<ResourcesContainer> OnResourceChange;

    /// <summary>
    /// The player's living squads.
    /// </summary>
    public List<Squad> Squads
    {
        get { return MapCore.Map.SquadManager.GetSquads(this); }
    }

    public List<Station> Stations
    {
        get { return MapCore.Map.Stations.Where(x => x.Owner == this).ToList(); }
    }

    /// <summary>
    /// The last upkeep; before the first one an empty, viewed report.
    /// </summary>
    public UpkeepLog UpkeepLog { get; set; }

    #endregion

    #region methods

    public Player(MapData.PlayerEntry data)
    {
        Faction = data.Faction;
        IsHuman = data.IsHuman;
        Resources = new ResourcesContainer { Money = data.Money, Food = data.Food };
        UpkeepLog = new UpkeepLog { Viewed = true };
        foreach (var relation in data.Relations)
        {
            _relations[relation.Faction] = relation.Value;
        }
    }

    /// <summary>
    /// A player is its own friend; a faction the data does not name is an enemy.
    /// </summary>
    public Relation GetRelation(Faction faction)
    {
        if (faction == Faction)
        {
            return Relation.Friend;
        }
        Relation relation;
        return _relations.TryGetValue(faction, out relation) ? relation : Relation.Enemy;
    }

    public void AddResourses(ResourcesContainer delta)
    {
        Resources.Money += delta.Money;
        Resources.Food += delta.Food;
        if (OnResourceChange != null)
        {
            OnResourceChange(Resources);
        }
    }

    public bool HaveUnit(UnitData unit)
    {
        return Squads.Any(x => x.Units.Contains(unit));
    }

    /// <summary>
    /// The food market: the stock may have changed since the upkeep, so the stations' hunger is
    /// judged again.
    /// </summary>
    public void CheckMarket()
    {
        foreach (Station station in Stations)
        {
            station.StarvingFix();
        }
    }

    #endregion
}
