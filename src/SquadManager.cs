/*
 * Keeps the squad list taken from the map and is the single place where squads are registered,
 * created, looked up and purged. Every creation path builds a SquadData placed at one map point,
 * wraps it in a Squad and usually registers it. Registration adds the squad and, outside load
 * mode, runs its map point and station entry actions and refreshes the squad GUI. Squads loaded
 * from data skip those actions until AfterLoadStuff runs them for the whole list. Dead squads stay
 * in the list until SquadCleanUp, which keeps dead garrisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SquadManager
{
    private List<Squad> _squads;
    private Map _map;

    public SquadManager(Map map)
    {
        _map = map;
        // The manager reads and edits the list that map.Squads returns rather than building its
        // own.
        _squads = map.Squads;
    }

    public event Action<Squad> SquadListChanged;

    public void DeleteGarrison(Squad squad)
    {
        // A non-garrison squad only produces a log message; it is still killed and removed.
        if (squad.SquadType != SquadType.Garissoned)
            Debug.Log("Delete squad throuth DieHardInstead!");
        squad.DieHard();
        _squads.Remove(squad);

        MapCore.Map.MapGui.RefreshSquads();
    }

    /// <summary>
    /// With loadMode true the squad is only listed, and its position actions wait for
    /// AfterLoadStuff.
    /// </summary>
    public void RegisterSquad(Squad squad, bool loadMode = false)
    {
        _squads.Add(squad);

        if (!loadMode)
            PostionRegistration(squad);
    }

    public void PostionRegistration(Squad squad)
    {
        squad.MakeMapPointEnterActions();
        squad.MakeStationEnterAction();
        squad.CheckStationBonusues();
        MapCore.Map.MapGui.RefreshSquads();
    }

    public void AfterLoadStuff()
    {
        // The loop runs over a snapshot, so entry actions that add or remove squads cannot disturb
        // the enumeration.
        var loadedSquads = new List<Squad>();
        loadedSquads.AddRange(_squads);

        foreach (Squad squad in loadedSquads)
        {
            PostionRegistration(squad);
        }
    }

    public List<Squad> GetPlayerSquadsAtPoint(Player player, MapPoint mapPoint, SquadType squadType)
    {
        // Squads are matched by faction, not by player object; dead squads are returned only when
        // garrisons are requested.
        return _squads.Where(x => x.Player.Faction == player.Faction && (x.Alive || squadType == SquadType.Garissoned) && x.CurrentPoint == mapPoint && x.SquadType == squadType).ToList();
    }

    public List<Squad> GetSquads(Player player)
    {
        // A null player returns the manager's own list, dead squads included, so changes to it
        // change the registry; otherwise a new filtered list of living squads is returned.
        if (player != null)
            return _squads.Where(x => x.Player == player && x.Alive).ToList();
        else
            return _squads;
    }

    public List<Squad> GetHostileSquads(Squad squad, MapPoint position = null)
    {
        if (position == null)
            position = squad.CurrentPoint;

        // A dead squad has no enemies, whatever the position.
        if (!squad.Alive)
            return new List<Squad>();

        List<Squad> resultedList = new List<Squad>();
        List<Squad> squadsAtSameAtPoint = _squads.Where(x => x.Player.Faction != squad.Player.Faction && x.CurrentPoint == position && x.IsVisible).ToList();
        foreach (Squad otherSquad in squadsAtSameAtPoint)
        {
            // The relation is read from the other squad's player toward this squad's faction; zero
            // counts as hostile, so a relation of 0 is included and 1 is not.
            if (otherSquad.Player.GetRelation(squad.Player.Faction) <= 0)
                resultedList.Add(otherSquad);
        }

        return resultedList;
    }

    public Squad GetSquadWithUnit(UnitData unit)
    {
        // Matches on unit Index and returns the first owning squad, or null if none holds it.
        return _squads.FirstOrDefault(x => x.Units.Any(y => y.Index == unit.Index));
    }

    public void SquadCleanUp()
    {
        List<Squad> deadSquads = _squads.Where(x => !x.Alive).ToList();
       
        foreach (Squad cleanable in deadSquads)
        {
            // Deselecting before removal keeps the map from holding a selection on a squad no
            // longer listed.
            if (_map.SelectedSquad == cleanable)
                _map.DeselectSquad();
        }

        // Dead garrisons stay listed; null entries and dead squads of other types are dropped.
        _squads.RemoveAll(x => x == null || (!x.Alive && !(x.SquadType == SquadType.Garissoned)));

        // The count includes dead garrisons, so the GUI refreshes even when nothing was removed.
        if (deadSquads.Count > 0)
        {
            MapCore.Map.MapGui.RefreshSquads();
        }

    }

    public Squad GetSquadById(int squadId)
    {
        return _squads.FirstOrDefault(x => x.Index == squadId);
    }

    /// <summary>
    /// The squad is returned unregistered with no name, so the caller must add it to the list
    /// itself.
    /// </summary>
    public Squad GeneratePvPSquad(Player player, MapPoint mapPoint, SquadType squadType, Squad motherSquad,
        SquadBehaviourSuggestion.SquadBehaviourDefinition behaviour = null)
    {
        // A garrison is never kept as the mother squad.
        if (motherSquad != null && motherSquad.SquadType == SquadType.Garissoned)
        {
            motherSquad = null;
        }

        if (behaviour == null)
        {
            behaviour = new SquadBehaviourSuggestion.SquadBehaviourDefinition()
            {
                Behaviour = SquadBehaviour.None,
                Target = string.Empty
            };
        }

        // Current, destination and previous points are all the spawn point, so the squad starts
        // stationary with a full move allowance.
        var data = new SquadData()
        {
            CurrentPoint = mapPoint.Index,
            DestanationPoint = mapPoint.Index,
            PreviousPoint = mapPoint.Index,
            Index = MapCore.IndexGenerator.GenerateSquadIndex(),
            MovesLeft = Squad.MOVE_PER_TURN,
            Owner = player.Faction,
            SquadType = squadType,
            Behaviour = behaviour,
            SquadName = SquadName.None,
            Units = new List<UnitXMLData>(),
            Tag = string.Empty,
            SquadAiName = SquadAiName.Basic
        };
        return new Squad(data, motherSquad);
    }

    /// <summary>
    /// Builds and registers a squad the same way GenerateNewSquad does, except that the mother
    /// squad argument is required.
    /// </summary>
    public Squad NewSquadForMegaBoss(Player player, MapPoint mapPoint, SquadType squadType, Squad motherSquad,
        SquadBehaviourSuggestion.SquadBehaviourDefinition behaviour = null)
    {
        if (motherSquad != null && motherSquad.SquadType == SquadType.Garissoned)
        {
            motherSquad = null;
        }

        if (behaviour == null)
        {
            behaviour = new SquadBehaviourSuggestion.SquadBehaviourDefinition()
                        {
                               Behaviour = SquadBehaviour.None,
                               Target = string.Empty
                        };
        }

        
        // Only human assault squads get a free name; all others get SquadName.None.
        SquadName squadName = (squadType == SquadType.Assault && player.IsHuman) ? GetUnusedName() : SquadName.None;
        var data = new SquadData()
        {
            CurrentPoint = mapPoint.Index,
            DestanationPoint = mapPoint.Index,
            PreviousPoint = mapPoint.Index,
            Index = MapCore.IndexGenerator.GenerateSquadIndex(),
            MovesLeft = Squad.MOVE_PER_TURN,
            Owner = player.Faction,
            SquadType = squadType,
            Behaviour = behaviour,
            SquadName = squadName,
            Units = new List<UnitXMLData>(),
            Tag = string.Empty,
            SquadAiName = SquadAiName.Basic
        };
        var squad = new Squad(data, motherSquad);

        RegisterSquad(squad);
        return squad;
    }

    public Squad GenerateNewSquad(Player player, MapPoint mapPoint, SquadType squadType, Squad motherSquad = null, SquadBehaviourSuggestion.SquadBehaviourDefinition behaviour = null)
    {
        if (motherSquad != null && motherSquad.SquadType == SquadType.Garissoned)
        {
            motherSquad = null;
        }

        if (behaviour == null)
        {
            behaviour = new SquadBehaviourSuggestion.SquadBehaviourDefinition()
            {
                Behaviour = SquadBehaviour.None,
                Target = string.Empty
            };
        }

        SquadName squadName = (squadType == SquadType.Assault && player.IsHuman) ? GetUnusedName() : SquadName.None;
        var data = new SquadData()
        {
            CurrentPoint = mapPoint.Index,
            DestanationPoint = mapPoint.Index,
            PreviousPoint = mapPoint.Index,
            Index = MapCore.IndexGenerator.GenerateSquadIndex(),
            MovesLeft = Squad.MOVE_PER_TURN,
            Owner = player.Faction,
            SquadType = squadType,
            Behaviour = behaviour,
            SquadName = squadName,
            Units = new List<UnitXMLData>(),
            Tag = string.Empty,
            SquadAiName = SquadAiName.Basic
        };
        var squad = new Squad(data, motherSquad);

        RegisterSquad(squad);
        return squad;
    }

    public Squad CreateSquadFromData(SquadData data)
    {
        // Registered in load mode, so entry actions and station bonuses are deferred to
        // AfterLoadStuff.
        var squad = new Squad(data, null);

        RegisterSquad(squad, true);
        return squad;
    }

    public Squad CreateSquadFromPreset(SquadPreset preset, Faction faction, SquadBehaviourSuggestion.SquadBehaviourDefinition behaviour, MapPoint position)
    {
        // Squads of the human player's faction get the first free name; others get none.
        SquadName squadName = (MapCore.Map.HumanPlayer.Faction == faction) ? GetUnusedName() : SquadName.None;
        return CreateSquadFromPreset(preset, faction, behaviour, position, squadName);
    }

    public Squad CreateSquadFromPreset(SquadPreset preset, Faction faction, SquadBehaviourSuggestion.SquadBehaviourDefinition behaviour, MapPoint position, SquadName squadName)
    {
        // Preset squads are always assault squads, and the preset's SysName becomes the tag.
        var data = new SquadData()
        {
            CurrentPoint = position.Index,
            DestanationPoint = position.Index,
            PreviousPoint = position.Index,
            Index = MapCore.IndexGenerator.GenerateSquadIndex(),
            MovesLeft = Squad.MOVE_PER_TURN,
            Owner = faction,
            SquadType = SquadType.Assault,
            Behaviour = behaviour,
            SquadName = squadName,
            Units = new List<UnitXMLData>(),
            Tag = preset.SysName,
            SquadAiName = preset.SquadAiName
        };
        var squad = new Squad(data, null);

        // Units are added before registration, so the entry actions and bonus checks see the full
        // roster.
        foreach (UnitPair pair in preset.Units)
        {
            var unitXMLData = new UnitXMLData(GameCore.DataBase.Units[pair.UnitName], pair.Exp, true, null);

            var unit = new UnitData(unitXMLData, null, 0);
            squad.AddNewUnit(unit, pair.Echelon);
        }

        RegisterSquad(squad);

        // This call is made only when MenuLoader.CampaignIndex is 0.
        if (MenuLoader.CampaignIndex == 0)
            CardsManager.GenerateScadow();

        return squad;
    }

    public List<SquadName> GetUnusedNames()
    {
        var allNames = Enum.GetValues(typeof(SquadName)).Cast<SquadName>().ToList();

        // A name held only by dead squads counts as free, and SquadName.None is never offered.
        return allNames.Where(x => x != SquadName.None && _squads.All(y => !y.Alive || y.SquadName != x)).ToList();
    }

    public SquadName GetUnusedName()
    {
        var allNames = Enum.GetValues(typeof (SquadName)).Cast<SquadName>().ToList();

        // Returns the first free name in Enum.GetValues order, which is by underlying value; when
        // every name is taken, FirstOrDefault yields default(SquadName), the enum's zero value.
        return allNames.FirstOrDefault(x => x != SquadName.None && _squads.All(y => !y.Alive ||y.SquadName!=x));
    }

    public void DepartSquads(Player departFrom, Player departTo)
    {
        // Selects squads of departTo that stand at a station owned by departFrom.
        var soldiersFromPlayer = departTo.Squads
            .Where(x => x.CurrentStation != null && x.CurrentStation.Owner == departFrom).ToList();

        if (soldiersFromPlayer.Count > 0)
        {
            foreach (var squad in soldiersFromPlayer)
            {
                // DieHard's return value is written to the log.
                Debug.Log(squad.DieHard());
            }

        }

        // The killed squads only leave the list here, since DieHard alone does not remove them.
        SquadCleanUp();
    }
}
