using System;
using System.Collections.Generic;
using System.Linq;

public class Station
{
    #region properties

    public int Index
    {
        get { return Position.Index; }
    }

    public MapPoint Position { get; private set; }

    public Player Owner { get; private set; }

    public StationView View { get; private set; }

    public List<Worker> Workers { get; private set; }

    /// <summary>
    /// The workers left over when each finished building has taken one.
    /// </summary>
    public List<Worker> FreeWorkers
    {
        get { return Workers.Skip(Buildings.Count(x => x.IsConstucted)).ToList(); }
    }

    public List<Slot> Slots { get; private set; }

    public int FreeSlotCount
    {
        get { return Math.Max(0, Slots.Count - Buildings.Count); }
    }

    public bool IsStarving { get; private set; }

    public bool BuildingInProgress
    {
        get { return Buildings.Any(x => !x.IsConstucted); }
    }

    public List<Building> Buildings { get; private set; }

    public event Action<Station> StationChanged;

    #endregion

    #region methods

    public Station(MapData.StationEntry data, MapPoint position, Player owner, StationView view)
    {
        Position = position;
        Owner = owner;
        View = view;
        Workers = Enumerable.Range(0, data.Workers).Select(x => new Worker()).ToList();
        Slots = Enumerable.Range(0, data.Slots).Select(x => new Slot()).ToList();
        Buildings = data.Buildings;
    }

    /// <summary>
    /// The finished buildings' income per turn.
    /// </summary>
    public ResourcesContainer UpkeepResources()
    {
        var finished = Buildings.Where(x => x.IsConstucted).ToList();
        return new ResourcesContainer { Money = finished.Sum(x => x.Money), Food = finished.Sum(x => x.Food) };
    }

    /// <summary>
    /// The turn's upkeep: constructions advance a turn, then the income of the finished buildings is
    /// counted.
    /// </summary>
    public StationUpkeepLog Upkeep()
    {
        var log = new StationUpkeepLog(this);
        foreach (Building building in Buildings.Where(x => !x.IsConstucted))
        {
            building.BuildCooldown--;
            if (building.BuildCooldown <= 0)
            {
                building.IsConstucted = true;
                log.ConstructedBuildings.Add(building);
            }
        }
        ResourcesContainer income = UpkeepResources();
        log.Resources.Money = income.Money;
        log.Resources.Food = income.Food;
        return log;
    }

    /// <summary>
    /// The station starves while it eats more than it grows and its owner has no food left.
    /// </summary>
    public void StarvingFix()
    {
        IsStarving = UpkeepResources().Food < 0 && Owner.Resources.Food <= 0;
    }

    /// <summary>
    /// The owner's garrison here; a station without one gets an empty one.
    /// </summary>
    public Squad GetGarrison()
    {
        Squad garrison = Position.Squads.FirstOrDefault(x => x.SquadType == SquadType.Garissoned && x.Player == Owner);
        if (garrison == null)
        {
            garrison = MapCore.Map.SquadManager.GenerateNewSquad(Owner, Position, SquadType.Garissoned);
            garrison.SquadName = Owner.IsHuman ? SquadName.GarissonHuman : SquadName.None;
        }
        return garrison;
    }

    /// <summary>
    /// A new unit of every type that the finished buildings offer to the human player.
    /// </summary>
    public List<UnitData> GetUnitsForHire()
    {
        Player human = MapCore.Map.HumanPlayer;
        return Buildings.SelectMany(x => x.GetHireUnits(human)).Select(x => x.UnitName).Distinct()
            .Select(x => new UnitData(new UnitXMLData(GameCore.DataBase.Units[x], 0, true, null), null, 0)).ToList();
    }

    public float GetBonusSummary(OtherBonusType bonusType)
    {
        return Buildings.Where(x => x.IsConstucted).Sum(x => x.HealthRegen);
    }

    public List<AbilityData> GetSquadTemporaryBonuses()
    {
        return Buildings.Where(x => x.IsConstucted && x.SquadBonuses != null).SelectMany(x => x.SquadBonuses).ToList();
    }

    /// <summary>
    /// An inhabited station, which can be captured.
    /// </summary>
    public bool IsSettled()
    {
        return Workers.Count > 0;
    }

    public void ChangeOwner(Player owner)
    {
        Owner = owner;
        View.SetIcon();
        View.ResetStationDiplomaticIndicators();
        if (StationChanged != null)
        {
            StationChanged(this);
        }
    }

    #endregion
}
