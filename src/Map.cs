/*
 * Holds the live map: players, points with their two-way connections, stations and squads, which
 * Initialize builds from loaded map data in a fixed order. It tracks the selected squad and point
 * and tells the map GUI after each selection change. Turns run as coroutines. EndPlayerPhase lets
 * each computer player's squads pick a target and walk there, then charges upkeep to every player
 * and refreshes the living squads. It then advances the quest turn counter and hands the turn back
 * to the human.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The map scene's model: players, points, stations and squads, the selection and the turns.
/// </summary>
public class Map : MonoBehaviour
{
    #region properties

    /// <summary>
    /// The quests' "turn" value, 1 on the first turn.
    /// </summary>
    public static int TurnNumber
    {
        // The count lives in the quest data context, not here; it reads 0 while MapCore has no
        // QuestManager.
        get { return MapCore.QuestManager != null ? MapCore.QuestManager.DataContext.GetValue("turn") : 0; }
    }

    public List<Player> Players { get; private set; }

    public Player HumanPlayer { get; private set; }

    public Player CurrentPlayer { get; private set; }

    public List<MapPoint> MapPoints { get; private set; }

    public List<Station> Stations { get; private set; }

    public List<Squad> Squads { get; private set; }

    public Squad SelectedSquad { get; private set; }

    public MapPoint SelectedMapPoint { get; private set; }

    public SquadManager SquadManager { get; private set; }

    public MapGUI MapGui { get; private set; }

    public PathFinder PathFinder { get; private set; }

    public BattleManager BattleManager { get; private set; }

    #endregion

    #region methods

    public void Initialize(MapData data, MapGUI mapGui)
    {
        MapGui = mapGui;
        PathFinder = new PathFinder();
        BattleManager = new BattleManager();
        Squads = new List<Squad>();
        Players = data.Players.Select(x => new Player(x)).ToList();
        // First throws unless the data holds a human player; the human is also the starting
        // current player.
        HumanPlayer = Players.First(x => x.IsHuman);
        CurrentPlayer = HumanPlayer;
        // Points are built before connections and stations, because both look points up by index.
        MapPoints = data.Points.Select(CreatePoint).ToList();
        foreach (MapData.ConnectionEntry entry in data.Connections)
        {
            MapPoint from = GetPoint(entry.From);
            MapPoint to = GetPoint(entry.To);
            // One entry adds a Connection in each direction, and one leading into a Hidden point
            // is always a Tunnel. For example, with A to B and B hidden, A to B is a Tunnel, while
            // B to A keeps the entry's type unless A is hidden too.
            from.Connections.Add(new Connection(from, to, to.PointType == PointType.Hidden ? ConnectionType.Tunnel : entry.Type));
            to.Connections.Add(new Connection(to, from, from.PointType == PointType.Hidden ? ConnectionType.Tunnel : entry.Type));
        }
        Stations = data.Stations.Select(CreateStation).ToList();
        // The selection starts on the human's first station; First throws if the human owns none.
        SelectedMapPoint = HumanPlayer.Stations.First().Position;
        SquadManager = new SquadManager(this);
        foreach (SquadData squad in data.Squads)
        {
            SquadManager.CreateSquadFromData(squad);
        }
        // Runs once, after every squad in the data has been created.
        SquadManager.AfterLoadStuff();
    }

    public Player GetHumanPlayer()
    {
        return HumanPlayer;
    }

    public Player GetPlayer(Faction faction)
    {
        return Players.FirstOrDefault(x => x.Faction == faction);
    }

    public MapPoint GetPoint(int index)
    {
        // Linear search by Index; it gives null when no point has that index.
        return MapPoints.FirstOrDefault(x => x.Index == index);
    }

    public void SelectSquad(Squad squad)
    {
        // Selecting the already selected squad skips Deselect but still calls Select and refreshes
        // the GUI again.
        if (SelectedSquad != null && SelectedSquad != squad)
        {
            SelectedSquad.Deselect();
        }
        SelectedSquad = squad;
        SelectedMapPoint = squad.CurrentPoint;
        squad.Select();
        MapGui.SquadSelect();
    }

    public void DeselectSquad()
    {
        Squad squad = SelectedSquad;
        // Nothing happens, not even a GUI refresh, when no squad is selected.
        if (squad == null)
        {
            return;
        }
        SelectedSquad = null;
        squad.Deselect();
        MapGui.SquadSelect();
    }

    /// <summary>
    /// Selects a point with no squad; moveCamera also centres the map camera on it.
    /// </summary>
    public IEnumerator OnlySelectMapPoint(MapPoint point, bool moveCamera = false)
    {
        // Any selected squad is dropped first, so the point is selected on its own.
        DeselectSquad();
        SelectedMapPoint = point;
        MapGui.StationFrameGui.Refresh();
        if (moveCamera)
        {
            // With moveCamera set, this coroutine ends only after the camera glide has finished.
            yield return StartCoroutine(MapGui.MapCameraControlls.CentrateOn(point.transform, false));
        }
    }

    /// <summary>
    /// Walks a squad along its path while it can move, with the enter actions at each point that is
    /// not hidden.
    /// </summary>
    public IEnumerator MoveSquad(Squad squad)
    {
        // Each pass is one MoveOnPath step; the loop stops when the squad dies, its command ends
        // or it can no longer move.
        while (squad.Alive && squad.OnMove && squad.CanMove)
        {
            MapPoint before = squad.CurrentPoint;
            yield return squad.SquadView.StartCoroutine(squad.MoveOnPath());
            // A step that leaves the squad where it was ends the walk, so the loop cannot spin
            // without progress.
            if (squad.CurrentPoint == before)
            {
                yield break;
            }
            // Passing through a hidden point fires neither point nor station enter actions.
            if (squad.CurrentPoint.PointType != PointType.Hidden)
            {
                squad.MakeMapPointEnterActions();
                squad.MakeStationEnterAction();
            }
        }
    }

    public void EndPlayerPhase()
    {
        StartCoroutine(EndPlayerPhaseRoutine());
    }

    /// <summary>
    /// The other players' squads act, every player pays its upkeep, the squads are refreshed and the
    /// human's next turn starts.
    /// </summary>
    private IEnumerator EndPlayerPhaseRoutine()
    {
        yield return StartCoroutine(MapGui.HideInterface());
        // Computer players act in list order, and each squad waits until the previous squad's walk
        // has finished.
        foreach (Player player in Players.Where(x => !x.IsHuman))
        {
            CurrentPlayer = player;
            MapGui.OnPlayerTurnStart(player);
            foreach (Squad squad in player.Squads)
            {
                // A squad with no target, unable to move, or refused by SetNewCommand stays where
                // it is.
                MapPoint target = squad.FindTarget();
                if (target != null && squad.CanMove && squad.SetNewCommand(target))
                {
                    yield return StartCoroutine(MoveSquad(squad));
                }
            }
        }
        // Upkeep is charged to every player, the human included, after all moves are done.
        foreach (Player player in Players)
        {
            Upkeep(player);
        }
        // ToList takes a snapshot of the living squads, so the loop is not disturbed if Squads
        // changes during Refresh.
        foreach (Squad squad in Squads.Where(x => x.Alive).ToList())
        {
            squad.Refresh();
        }
        // Raises the quest turn value by one, for example from 3 to 4, before the human's turn
        // starts.
        MapCore.QuestManager.DataContext.SetValue("turn", TurnNumber + 1);
        CurrentPlayer = HumanPlayer;
        MapGui.OnPlayerTurnStart(HumanPlayer);
        yield return StartCoroutine(MapGui.ShowInterface());
        MapGui.CheckNewsBubble();
    }

    /// <summary>
    /// The stations' income less the squads' salaries, written into the player's daily report.
    /// </summary>
    private void Upkeep(Player player)
    {
        // Total money starts at minus the summed squad salaries and gains each station's money and
        // food. For example, salaries of 30 and stations giving 50 and 10 money give a Total.Money
        // of 30.
        var log = new UpkeepLog { Salary = player.Squads.Sum(x => x.UpKeep()) };
        log.Total.Money = -log.Salary;
        foreach (Station station in player.Stations)
        {
            StationUpkeepLog stationLog = station.Upkeep();
            log.StationUpkeepLogs.Add(stationLog);
            log.Total.Money += stationLog.Resources.Money;
            log.Total.Food += stationLog.Resources.Food;
        }
        // The log is kept on the player for the daily report, and then its total is added to the
        // player's resources.
        player.UpkeepLog = log;
        player.AddResourses(log.Total);
    }

    private MapPoint CreatePoint(MapData.PointEntry data)
    {
        // Each point is instantiated from the MapPoint prefab under this object and then reads its
        // own entry.
        var point = Instantiate(MapCore.ResourceLoader.LoadOriginal(OriginalType.MapObjects, "MapPoint")).GetComponent<MapPoint>();
        point.transform.SetParent(transform, false);
        point.Initialize(data);
        return point;
    }

    private Station CreateStation(MapData.StationEntry data)
    {
        MapPoint point = GetPoint(data.Index);
        var view = Instantiate(MapCore.ResourceLoader.LoadOriginal(OriginalType.MapObjects, "Station")).GetComponent<StationView>();
        view.transform.SetParent(point.transform, false);
        // The owner is found by faction; GetPlayer gives null when no player has that faction.
        var station = new Station(data, point, GetPlayer(data.Owner), view);
        point.SetStation(station);
        view.Initialize(station);
        return station;
    }

    #endregion
}
