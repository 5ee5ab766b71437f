/*
 * Squad is a player's group of units on the map. The constructor rebuilds it from saved SquadData,
 * resolving its current, previous and destination points, its path, its view and its AI logic, and
 * GenerateData writes it back. Movement starts with SetNewCommand, which stores a Path; each
 * MoveOnPath call then walks one connection, running leave actions on the old point first and
 * leaving enter actions to callers such as Retreat. A squad subscribes to station change events on
 * entering a station and unsubscribes on leaving or dying. Each change clears unit bonuses and
 * reapplies them only for the owning player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Encyclopaedia;
using UnityEngine;

public class Squad
{
	public const int MOVE_PER_TURN = 1;
	#region Enums

	public enum Stage
	{
		Wait = 0,
		Movement = 1,
		Battle = 2,
		Encounter = 3, //battle needed!
		Completed = 4,
		Ended = 5 //this squad has ended it's lifespan
	}

	#endregion

	#region Fields

	private Player _owner;

	private List<UnitData> _units;

	private MapPoint _currentPoint;
	private MapPoint _destanationPoint;
	private MapPoint _previousPoint;

	/// <summary>
	/// Set only by DieHard and only for Normal squads, so other squad types stay Alive even after
	/// ending.
	/// </summary>
	private bool _isDeadMan;

	#endregion

	#region Properties

	public int Index { get; set; }

	public Player Player
	{
		get { return _owner; }
	}

	/// <summary>
	/// Retreat loops on this: it stays true while a destination other than the current point is set
	/// and Path still holds connections.
	/// </summary>
	public bool OnMove
	{
		get
		{
			return _destanationPoint != null && _currentPoint != _destanationPoint && Path != null &&
			       Path.Count > 0;
		}
	}

	/// <summary>
	/// True only while a MoveOnPath step is animating between its start and its arrival.
	/// </summary>
	public bool IsMoving { get; private set; }

	public MapPoint Destination
	{
		get { return _destanationPoint; }
	}

	/// <summary>
	/// Compares the card id with each unit's PremiumId and stops at the first match.
	/// </summary>
	public bool HavePremiumCard(UnitCardsCollection premiumcard)
	{
		for (int i=0; i<Units.Count; i++)
		{
			if (premiumcard.cardid == Units[i].XmlData.PremiumId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each matching unit is removed with dieCheck on, so emptying a Normal squad ends it through
	/// DieHard.
	/// </summary>
	public void RemoveHackedPremium(UnitCardsCollection premiumcard)
	{
		for (int i=0; i<Units.Count; i++)
		{
			if (premiumcard.cardid == Units[i].XmlData.PremiumId)
			{
				RemoveUnit(Units[i], true);
			}
		}
	}

	/// <summary>
	/// Returns the Exp of the first matching unit, or 0 when none matches, so a match with 0 Exp
	/// reads the same as no match.
	/// </summary>
	public int GetCurrentPremiumLvl(UnitCardsCollection premcard)
	{
		for (int i = 0; i < Units.Count; i++)
		{
			if (premcard.cardid == Units[i].XmlData.PremiumId)
			{
				return Units[i].XmlData.Exp;
			}
		}
		return 0;
	}

	/// <summary>
	/// True only when the card's system name and some unit's system name both equal
	/// "scout_skadov_silver", ignoring case. Any other card gives false even if such a unit is
	/// present.
	/// </summary>
	public bool HaveScadow(UnitCardsCollection premiumcard)
	{
		for (int i=0; i<Units.Count; i++)
		{
			if (Units[i].XmlData.SystemName.ToString().ToLower() == "scout_skadov_silver" && premiumcard.cardsys.ToString().ToLower() == "scout_skadov_silver")
			{
				Debug.Log("THIS SQUAD: " + SquadName + " HAVE SCADOW");
				return true;
			}
		}
		return false;
	}

	public bool IsFull
	{
		get
		{
			return _units.Count >= Constants.MaxSquadCapacity;
		}
	}

	public SquadBehaviourSuggestion.SquadBehaviourDefinition SquadBehaviour { get; private set; }

	public SquadAILogic SquadAiLogic { get; private set; }

	public string Tag { get; private set; }

	public SquadName SquadName { get; set; }

	public MapPoint CurrentPoint
	{
		get { return _currentPoint; }
		private set { _currentPoint = value; }
	}

	/// <summary>
	/// Assigning through this setter runs leave actions on the current point unless the new value
	/// is Hidden. Code that only needs to record the point, such as MoveOnPath and
	/// TeleportToPosition, writes the field instead.
	/// </summary>
	public MapPoint PreviousPoint
	{
		get { return _previousPoint; }
		private set
		{
			_previousPoint = value;
			if (_previousPoint.PointType != PointType.Hidden)
			{
				MakeMapPointLeaveActions();
			}
		}
	}

	public Station CurrentStation
	{
		get { return CurrentPoint.GetStation(); }
	}

	public Stage SquadStage { get; set; }

	/// <summary>
	/// All() on an empty list is true, so a squad with no units counts as able to move.
	/// </summary>
	public bool CanMove
	{
		get { return _units.All(x => x.XmlData.CanMoveThisTurn); }
	}

	public List<UnitData> Units
	{
		get { return _units; }
	}

	public bool Alive
	{
		get { return !_isDeadMan; }
	}

	public bool IsVisible
	{
		get { return Alive && Units.Count > 0; }
	}

	public SquadType SquadType { get; private set; }

	public bool Movable
	{
		get { return SquadType != SquadType.Garissoned; }
	}

	public List<Connection> Path { get; private set; }

	public SquadView SquadView { get; private set; }

	public SquadAiName SquadAiName { get; private set; }

	/// <summary>
	/// The first unit in list order is treated as the boss; null when the squad is empty.
	/// </summary>
	public UnitData GetBoss
	{
		get
		{
			if (Units.Count > 0)
			{
				return Units[0];
			}
			return null;
		}
	}

	public event Action SquadChanged;

	#endregion

	#region Constructors

	/// <summary>
	/// The owner is the first player whose Faction matches the saved Owner. Points are resolved by
	/// Index from MapCore.Map.MapPoints. A mother squad, when given, supplies the stage and both
	/// points instead of the saved data.
	/// </summary>
	public Squad(SquadData data, Squad motherSquard = null)
	{
		//set the player
		_owner = MapCore.Map.Players.FirstOrDefault(x => x.Faction == data.Owner);
		_units = new List<UnitData>();
		SquadBehaviour = data.Behaviour;
		if (SquadBehaviour == null)
		{
			SquadBehaviour = new SquadBehaviourSuggestion.SquadBehaviourDefinition()
			{
				Behaviour = global::SquadBehaviour.None,
				Target = string.Empty
			};
		}
		foreach (UnitXMLData unit in data.Units)
		{
			_units.Add(new UnitData(unit, null, 0));
		}
		// A positive saved index is kept; 0 or below gets a freshly generated one.
		if (data.Index > 0)
		{
			Index = data.Index;
		}
		else
		{
			Index = MapCore.IndexGenerator.GenerateSquadIndex();
		}
		if (motherSquard != null)
		{
			SquadStage = motherSquard.SquadStage;
			_currentPoint = motherSquard.CurrentPoint;
			_previousPoint = motherSquard.PreviousPoint;
		}
		else
		{
			SquadStage = data.Stage;
			_currentPoint = MapCore.Map.MapPoints.FirstOrDefault(x => x.Index == data.CurrentPoint);
			if (data.PreviousPoint > 0)
			{
				_previousPoint =
					MapCore.Map.MapPoints.FirstOrDefault(x => x.Index == data.PreviousPoint);
			}
			else
			{
				_previousPoint = _currentPoint;
			}
		}
		SquadType = data.SquadType;
		// With a saved DestanationPoint of 0 the destination is the current point, so no path is
		// built and OnMove stays false.
		_destanationPoint = data.DestanationPoint > 0
			? MapCore.Map.MapPoints.FirstOrDefault(x => x.Index == data.DestanationPoint)
			: _currentPoint;
		if (_destanationPoint != null && _currentPoint != _destanationPoint)
		{
			Path = FindWay(_currentPoint, _destanationPoint);
		}
		SquadName = data.SquadName;
		// Only Normal squads get a pooled SquadView; for other types SquadView stays null.
		if (SquadType == SquadType.Normal)
		{
			GameObject squard =
				Pool.Pull(
					MapCore.ResourceLoader.LoadOriginal(OriginalType.MapObjects, "SimpleSquadFixed"),
					MapCore.Map.transform);
			SquadView view = squard.GetComponent<SquadView>();
			view.Initialize(this);
			SquadView = view;
		}

		if (SquadType == SquadType.Normal)
		{
			MapCore.Map.MapGui.RefreshSquads();
		}
		SquadAiLogic = new SquadAILogic(this);
		SquadAiName = data.SquadAiName;
		// Saved AI state is loaded into the new SquadAILogic only after its construction, which
		// needs this squad.
		if (data.Logic != null)
		{
			SquadAiLogic.Load(data.Logic);
		}

		Tag = data.Tag ?? string.Empty;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Mirrors the constructor's inputs. It reads Index from all three points, so they must be set.
	/// </summary>
	public SquadData GenerateData()
	{
		List<UnitXMLData> units = Units.Select(x => x.XmlData).ToList();
		return new SquadData
		{
			CurrentPoint = _currentPoint.Index,
			DestanationPoint = _destanationPoint.Index,
			Owner = Player.Faction,
			Units = units,
			Stage = SquadStage,
			PreviousPoint = _previousPoint.Index,
			Index = Index,
			SquadType = SquadType,
			Behaviour = SquadBehaviour,
			Logic = SquadAiLogic.Save(),
			SquadName = SquadName,
			SquadAiName = SquadAiName,
			Tag = Tag
		};
	}

	/// <summary>
	/// Looks at the selected map point and its normal passable neighbours. It is true if any of
	/// them is a human-owned station or holds a human squad.
	/// </summary>
	public bool CheckVisibility()
	{
		if (Constants.VisibilityDebug)
		{
			return true;
		}
		List<MapPoint> squadsToCheck = MapCore.Map.SelectedMapPoint.GetNormalPassableConnections();
		squadsToCheck.Add(MapCore.Map.SelectedMapPoint);
		foreach (MapPoint mapPoint in squadsToCheck)
		{
			Station station = mapPoint.GetStation();
			if (station != null && station.Owner == MapCore.Map.HumanPlayer)
			{
				return true;
			}
			if (mapPoint.Squads.Any(x => x.Player == MapCore.Map.HumanPlayer))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Human paths are searched without a squad argument; AI paths pass this squad to the path
	/// finder.
	/// </summary>
	public List<Connection> FindWay(MapPoint from, MapPoint to)
	{
		return Player.IsHuman ? MapCore.Map.PathFinder.FindWay(@from, to, null, true) : MapCore.Map.PathFinder.FindWay(@from, to, this, true);
	}

	/// <summary>
	/// Returns false for garrisoned squads and for the current point. For AI squads a destination
	/// with Index 208 returns false without a search. On a failed search the old destination stays,
	/// but Path is replaced by the empty result.
	/// </summary>
	public bool SetNewCommand(MapPoint destanation)
	{
		if (!Movable)
		{
			return false;
		}
		if (_currentPoint != destanation)
		{
			if (Player.IsHuman)
			{
				Path = FindWay(_currentPoint, destanation);
				if (Path.Count > 0)
				{
					_destanationPoint = destanation;
					SquadView.VisualizePath();
					return true;
				}
				Debug.LogError("NO PATH!");
				return false;
			}
			if(destanation.Index != 208)
			{
				Path = FindWay(_currentPoint, destanation);
				if (Path.Count > 0)
				{
					_destanationPoint = destanation;
					SquadView.VisualizePath();
					return true;
				}
				Debug.LogError("NO PATH! from " + _currentPoint + " to " + destanation);
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a path if none exists. For human squads it returns the end of the first connection
	/// under a movement block and keeps Path. Otherwise it clears Path and returns null, so a clear
	/// route also leaves Path empty.
	/// </summary>
	public MapPoint GetPathBlockage(MapPoint destanation)
	{
		if (Path == null || Path.Count < 1)
		{
			Path = FindWay(_currentPoint, destanation);
		}
		if (Path.Count > 0 && Player.IsHuman)
		{
			foreach (Connection connection in Path)
			{
				if (MapCore.StationBlockManager.BlockCheck(connection.End.SysName, StationBlockData.BlockType.MovementBlock))
				{
					return connection.End;
				}
			}
		}
		Path.Clear();
		return null;
	}

	/// <summary>
	/// A negative echelon, or one already holding EchelonSize units, is swapped for the first free
	/// one. If none is free the unit is not added.
	/// </summary>
	public void AddNewUnit(UnitData unit, int echelon = -1)
	{
		if ((echelon < 0 || _units.Count(x => x.XmlData.Echelon == echelon) >= Constants.EchelonSize))
		{
			echelon = GetFreeEchelon();
		}
		if (echelon < 0)
		{
			Debug.LogError("no free position for unit");
			return;
		}
		unit.XmlData.Echelon = echelon;
		Units.Add(unit);
		// Garrisoned squads register at their point again on every added unit.
		if (SquadType == SquadType.Garissoned && Units.Count > 0)
		{
			// register squad at station point as well
			CurrentPoint.RegisterSquad();
		}
		OnSquadChanged();
	}

	/// <summary>
	/// Only the first EchelonCount / 2 echelons are tried, using integer division. With an
	/// EchelonCount of 6 or 7 that is echelons 0, 1 and 2.
	/// </summary>
	public int GetFreeEchelon()
	{
		for (int i = 0; i < Constants.EchelonCount / 2; i++)
		{
			if (_units.Count(x => x.XmlData.Echelon == i) < Constants.EchelonSize)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// When this empties a Normal squad, DieHard raises SquadChanged and then this method raises it
	/// again.
	/// </summary>
	public void RemoveUnit(UnitData unit, bool dieCheck = true)
	{
		Units.Remove(unit);
		if (dieCheck && Units.Count < 1 && SquadType == SquadType.Normal)
		{
			DieHard();
		}
		OnSquadChanged();
	}
	/// <summary>
	/// Исправление бага с мёртвыми юнитами
	/// </summary>
	public void RemoveDeadUnits()
	{
		// Iterates over a copy because RemoveUnit changes Units.
		List<UnitData> units = Units.ToList();
		foreach (var item in units)
		{
			if (item.Health <= 0)
			{
				Debug.Log("find dead unit here..");
				RemoveUnit(item, true);
			}
		}
	}

	/// <summary>
	/// Draws random indexes until a non-Hidden point comes up, so at least one such point must
	/// exist.
	/// </summary>
	public MapPoint GenerateRandomDestination()
	{
		MapPoint target = null;
		do
		{
			target = MapCore.Map.MapPoints[RuntimeVariables.RandomInteger(0, MapCore.Map.MapPoints.Count)];
		} while (target.PointType == PointType.Hidden);
		return target;
	}

	/// <summary>
	/// Regeneration runs first, then the salaries of the current units are summed.
	/// </summary>
	public int UpKeep()
	{
		int result = 0;
		Regenerate();
		foreach (UnitData unit in Units)
		{
			result += unit.UnitOriginalData.Salary;
		}
		return result;
	}

	/// <summary>
	/// Heals only at a station. Negative Damage means a wounded unit, and each wounded unit gains
	/// the rate times MaxHealth. With a total rate of 0.1, MaxHealth 50 and Damage -20, Damage
	/// becomes -15.
	/// </summary>
	private void Regenerate()
	{
		Station station = CurrentStation;
		if (station != null)
		{
			float regenTotal = Constants.DefaultRegenerationRate +
			                   station.GetBonusSummary(OtherBonusType.healthRegen);
			foreach (UnitData unit in Units)
			{
				bool isDamaged = unit.Damage < 0;
				if (isDamaged)
				{
					unit.Damage += Mathf.RoundToInt(regenTotal*unit.MaxHealth);
				}
			}
		}
	}

	/// <summary>
	/// Ends the squad only when it has no units and returns true in every case.
	/// </summary>
	public bool DieButNoHard()
	{
		if (Units.Count <= 0)
		{
			DieHard();
		}
		return true;
	}

	/// <summary>
	/// Units are cleared before the leave actions, so their CleanUp there touches no units. The
	/// return value is false for non-Normal squads because only Normal squads set _isDeadMan.
	/// </summary>
	public bool DieHard()
	{
		SquadStage = Stage.Ended;
		Units.Clear();
		if (CurrentStation != null)
		{
			CurrentStation.StationChanged -= OnStationChanged;
		}
		Path = new List<Connection>();
		if (MapCore.Map.SelectedSquad == this)
		{
			MapCore.Map.DeselectSquad();
		}
		else
		{
			Deselect();
		}
		MakeMapPointLeaveActions();
		if (SquadType == SquadType.Normal)
		{
			SquadView.DestroySquard();
			MapCore.Map.MapGui.RefreshSquads();
			_isDeadMan = true;
		}
		OnSquadChanged();
		return _isDeadMan;
	}

	/// <summary>
	/// A neighbour qualifies if it holds no hostile squad and is neither the attacker's current nor
	/// previous point. Human squads also skip movement-blocked neighbours, and no neighbours at all
	/// gives false.
	/// </summary>
	public bool CanRetreat(Squad attacker)
	{
		List<MapPoint> destanations = CurrentPoint.GetNormalPassableConnections();
		if (destanations.Count < 1)
		{
			return false;
		}
		if (Player.IsHuman)
		{
			destanations.RemoveAll(x => MapCore.StationBlockManager.BlockCheck(x.SysName, StationBlockData.BlockType.MovementBlock));
		}
		return destanations.Any(x =>
		{
			return MapCore.Map.SquadManager.GetHostileSquads(this, x).Count == 0
			       && x != attacker.CurrentPoint
			       && x != attacker.PreviousPoint;
		});
	}

	/// <summary>
	/// Human squads first try their previous point if it is Normal, differs from the current point
	/// and isn't one of the attacker's points; that command's result is not checked. Otherwise
	/// humans take the first neighbour passing the CanRetreat test or die. AI squads always die
	/// here.
	/// </summary>
	public IEnumerator Retreat(Squad attacker)
	{
		if (_previousPoint != null && _previousPoint.PointType == PointType.Normal && _previousPoint != _currentPoint
		    && attacker.CurrentPoint != _previousPoint && attacker.PreviousPoint != _previousPoint && Player.IsHuman)
		{
			Debug.Log("1 " + _previousPoint.SysName);
			SetNewCommand(_previousPoint);
		}
		else
		{
			if (Player.IsHuman)
			{
				List<MapPoint> destanations = CurrentPoint.GetNormalPassableConnections();
				if (Player.IsHuman)
				{
					destanations.RemoveAll(x => MapCore.StationBlockManager.BlockCheck(x.SysName, StationBlockData.BlockType.MovementBlock));
				}
				MapPoint retreatPoint = destanations.FirstOrDefault(x => x != attacker.CurrentPoint
				                                                         && x != attacker.PreviousPoint
				                                                         && MapCore.Map.SquadManager.GetHostileSquads(this, x).Count == 0);
				if (retreatPoint != null)
				{
					if (!SetNewCommand(retreatPoint))
					{
						DieHard();
					}
				}
				else
				{
					DieHard();
				}
			}
			else
			{
				DieHard();
			}
		}

		// Steps one connection at a time. After each step the squad is hidden unless it is the
		// current player's selected squad, and enter actions run only at non-Hidden points.
		if (Alive)
		{
			while (OnMove)
			{
				if (!SquadView.gameObject.activeSelf)
				{
					SquadView.gameObject.SetActive(true);
				}
				yield return SquadView.StartCoroutine(MoveOnPath());
				if (MapCore.Map.CurrentPlayer != Player || MapCore.Map.SelectedSquad != this)
				{
					SquadView.Hide();
				}
				if (_currentPoint.PointType != PointType.Hidden)
				{
					MakeMapPointEnterActions();
				}
			}
		}
	}

	/// <summary>
	/// For human squads this expects a station at the current point.
	/// </summary>
	public void MakeMapPointEnterActions()
	{
		if (Player.IsHuman)
		{
			CurrentPoint.GetStation().StarvingFix(); //this is needed if a squad enters a hunger station
		}
		CurrentPoint.RegisterSquad();
	}

	/// <summary>
	/// Subscribes and applies bonuses at once; each call adds another subscription.
	/// </summary>
	public void CheckStationBonusues()
	{
		Station station = CurrentStation;
		if (station != null)
		{
			station.StationChanged += OnStationChanged;
			OnStationChanged(station);
		}
	}

	/// <summary>
	/// Path markers are shown only for the selected squad while it can move. At a station the squad
	/// may capture it, then subscribes and applies bonuses.
	/// </summary>
	public void MakeStationEnterAction()
	{
		if (MapCore.Map.SelectedSquad == this && CanMove)
		{
			List<MapPoint> mapPoints = CurrentPoint.GetNormalPassableConnections();
			foreach (MapPoint mapPoint in mapPoints)
			{
				mapPoint.ShowPerehod();
			}
		}
		Station station = CurrentStation;
		if (station != null)
		{
			if (SquadView != null)
			{
				SquadView.RefreshIcon(this);
				MapCore.Map.MapGui.RefreshIndicators(new List<Station> {station});
				MapCore.Map.MapGui.SquadPositionChanged(this, false);
				SquadView.Hide();
			}
			TryCapureStation(station);
			station.StationChanged += OnStationChanged;
			OnStationChanged(station);
			if (station.Owner.Faction == Faction.Wild)
			{
				station.View.SetIcon();
			}
		}
	}

	/// <summary>
	/// Must run while CurrentPoint is still the point being left, since it unsubscribes from that
	/// station and hides its neighbours' markers.
	/// </summary>
	private void MakeStationLeaveAction()
	{
		List<MapPoint> mapPoints = CurrentPoint.GetNormalPassableConnections();
		foreach (MapPoint mapPoint in mapPoints)
		{
			mapPoint.HidePerehod();
		}
		Station station = CurrentStation;
		if (station != null)
		{
			// Изменение статуса MultipleSquads у станции (стек не является одиннаром)
			MapCore.Map.MapGui.RefreshIndicators(new List<Station> { station });
			station.StationChanged -= OnStationChanged;
			if (station.Owner.Faction == Faction.Wild)
			{
				station.View.SetIcon();
			}
			MapCore.Map.MapGui.SquadPositionChanged(this, true);
		}
	}

	/// <summary>
	/// Order matters: unregister, clear bonuses, then station leave actions, all on the old point.
	/// Callers therefore run this before changing _currentPoint.
	/// </summary>
	public void MakeMapPointLeaveActions()
	{
		CurrentPoint.UnRegisterSquad();
		CleanUp();
		MakeStationLeaveAction();
	}

	/// <summary>
	/// Clearing first keeps bonuses from stacking on repeated events. They are reapplied only when
	/// the station belongs to this squad's player.
	/// </summary>
	public void OnStationChanged(Station station)
	{
		CleanUp();
		if (station.Owner != Player)
		{
			return;
		}
		UseStationBonuses(station);
	}

	public void CleanUp()
	{
		foreach (UnitData unitData in _units)
		{
			unitData.CleanUp();
		}
	}

	public void ChangeBehaviour(SquadBehaviourSuggestion.SquadBehaviourDefinition squadBehaviour)
	{
		SquadBehaviour = squadBehaviour;
	}

	/// <summary>
	/// Every temporary station bonus goes to every unit.
	/// </summary>
	public void UseStationBonuses(Station station)
	{
		List<AbilityData> bonuses = station.GetSquadTemporaryBonuses();
		foreach (UnitData unitData in Units)
		{
			foreach (AbilityData abilityData in bonuses)
			{
				unitData.AddBonusAbility(abilityData, true);
			}
		}
	}

	/// <summary>
	/// Needs a settled station owned by an enemy and no visible enemy squad at its position. A
	/// capture hands the station to the Wild player, not to this squad's owner.
	/// </summary>
	public bool TryCapureStation(Station station)
	{
		if (station != null && station.IsSettled() && station.Owner != Player && Player.GetRelation (station.Owner.Faction) == Relation.Enemy)
		{
			bool urSoSecured = true;
			foreach (Squad squad in station.Position.Squads)
			{
				if (Player.GetRelation(squad.Player.Faction) == Relation.Enemy && squad.IsVisible)
				{
					urSoSecured = false;
				}
			}
			if (urSoSecured)
			{
				Debug.Log(station.Position.SysName + " BURN THIS STATION TO ASHES !!!");
				station.ChangeOwner (MapCore.Map.GetPlayer (Faction.Wild));
				return true;
			}
		}
		return false;
	}

	public void Select()
	{
		if (SquadType == SquadType.Normal)
		{
			SquadView.RefreshIcon(this);
			SquadView.ShowSelection();

			if (CanMove)
			{
				List<MapPoint> mapPoints = CurrentPoint.GetNormalPassableConnections();
				foreach (MapPoint mapPoint in mapPoints)
				{
					mapPoint.ShowPerehod();
				}
			}
		}
	}

	/// <summary>
	/// Selection visuals exist only for Normal squads, but neighbour markers are hidden and camera
	/// focus cancelled for every type.
	/// </summary>
	public void Deselect()
	{
		if (SquadType == SquadType.Normal)
		{
			SquadView.HideSelection();
		}
		List<MapPoint> mapPoints = CurrentPoint.GetNormalPassableConnections();
		foreach (MapPoint mapPoint in mapPoints)
		{
			mapPoint.HidePerehod();
		}
		MapCore.MapCamera.CancelFocus();
	}

	/// <summary>
	/// Resets stage and movability for a new round, redraws the path, then drops units with no
	/// health left.
	/// </summary>
	public void Refresh()
	{
		// end of combat, reset to wait
		SquadStage = Stage.Wait;
		SetUnitsMovability(true);
		//visualize path
		if (SquadType == SquadType.Normal)
		{
			SquadView.RefreshIcon(this);
			SquadView.VisualizePath();
		}
        RemoveDeadUnits();
	}

	/// <summary>
	/// Writes the fields directly so the PreviousPoint setter does not repeat the leave actions.
	/// Previous and current both become the new point.
	/// </summary>
	public void TeleportToPosition(MapPoint newPosition)
	{
		MakeMapPointLeaveActions();
		_currentPoint = newPosition;
		_previousPoint = newPosition;
		MakeMapPointEnterActions();
	}

	/// <summary>
	/// Matches battle results by unit Index and copies their Damage. Dead units are returned but
	/// not removed; CleanUpDeadUnits does that.
	/// </summary>
	public List<UnitData> MergeCasualties(List<UnitXMLData> datas)
	{
		List<UnitData> dedUnits = new List<UnitData>();
		foreach (UnitXMLData unitData in datas)
		{
			UnitData squadUnit = Units.FirstOrDefault(x => x.Index == unitData.Index);
			if (squadUnit != null)
			{
				squadUnit.XmlData.Damage = unitData.Damage;
				if (!squadUnit.IsAlive)
				{
					dedUnits.Add(squadUnit);
				}
			}
			else
			{
				Debug.Log("no unit");
			}
		}
		return dedUnits;
	}

	/// <summary>
	/// Removes only units with Health at 0 or below. Names containing the listed substrings are
	/// reported to CardsManager, and every death goes to the quest manager. Neither DieHard nor
	/// SquadChanged runs here.
	/// </summary>
	public void CleanUpDeadUnits(List<UnitData> killedUnits)
	{
		foreach (UnitData unit in killedUnits)
		{
			if (unit.Health <= 0)
			{
                if (unit.Name.Contains("gold") || unit.Name.Contains("silver") || unit.Name.Contains("zombie") || unit.Name.Contains("hellfire"))
                {
                    CardsManager.DeadUnit(unit.XmlData.PremiumId, unit.XmlData.Exp, unit.XmlData.SystemName);
                }
                MapCore.QuestManager.HandleUnitDeath(unit, Player.Faction);
				Units.Remove(unit);
			}
		}
	}

	/// <summary>
	/// KillXp is indexed by Level - 1, so a level 1 kill uses element 0. The total is split among
	/// living units and floored: 100 XP over 3 units gives 33 each. OverAllXp still reports the
	/// full total, even when no unit is alive to receive it.
	/// </summary>
	public ExpierenceData CalculateXP(List<UnitData> enemyDeadUnits)
	{
		var result = new ExpierenceData();
		result.LeveledUnits = new List<UnitData>();
		int totalXp = 0;
		foreach (UnitData deadUnit in enemyDeadUnits)
		{
			totalXp += deadUnit.UnitOriginalData.KillXp[deadUnit.Level - 1];
		}
		result.OverAllXp = totalXp;
		int aliveUnitsCount = Units.Count(x => x.IsAlive);
		if (aliveUnitsCount > 0)
		{
			float xp = totalXp/(float) aliveUnitsCount;
			foreach (UnitData unitData in Units)
			{
				if (unitData.IsAlive)
				{
					//if leveled
					if (unitData.AddExp(Mathf.FloorToInt(xp)))
					{
						unitData.CreateAbilities();
						result.LeveledUnits.Add(unitData);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Human squads and squads whose behaviour is None get no target.
	/// </summary>
	public MapPoint FindTarget()
	{
		if (Player.IsHuman)
		{
			return null;
		}
		if (SquadBehaviour.Behaviour == global::SquadBehaviour.None)
		{
			return null;
		}
		return SquadAiLogic.GetTarget();
	}

	private void SetUnitsMovability(bool canMoveOnMapThisTurn)
	{
		foreach (UnitData unit in _units)
		{
			unit.XmlData.CanMoveThisTurn = canMoveOnMapThisTurn;
		}
	}

	/// <summary>
	/// Moves along only the connection that starts at the current point; without one the step ends.
	/// </summary>
	public IEnumerator MoveOnPath()
	{
		if (Path == null || Path.Count < 1)
		{
			yield break;
		}
		IsMoving = true;
		Connection currentConnection = Path.FirstOrDefault(x => x.Start == _currentPoint);
		MapPoint nextPoint = null;
		if (currentConnection != null)
		{
			nextPoint = currentConnection.End;
		}
		else
		{
			yield break;
		}
		//if leaving a station
		if (CurrentPoint.PointType == PointType.Normal)
		{
			MakeMapPointLeaveActions();
		}
		//Должно исправить проблему с неправильным Previos станции
		if (nextPoint.PointType != PointType.Hidden)
		{
			// The field: the property's setter would repeat the leave actions above.
			_previousPoint = CurrentPoint;
		}
		else
		{
			Debug.Log("ALERT!!");
		}
		Vector3 toPos = nextPoint.transform.position;
		Vector3 fromPos = _currentPoint.transform.position;
		SquadView.Show();
		yield return SquadView.StartCoroutine(SquadView.Move(fromPos, toPos));
		// Enter actions are not run here; callers such as Retreat do that after the step.
		CurrentPoint = nextPoint;
		// The point left behind counts its squads again now that this one has gone.
		MapCore.Map.MapGui.RefreshMapPoint(currentConnection.Start);
		IsMoving = false;
		// OnlyPlayer and Normal connections use up the turn's movement; other connection types let
		// the squad keep moving.
		if (currentConnection.ConnectionType == ConnectionType.OnlyPlayer)
		{
			SetUnitsMovability(false);
		}
		if (currentConnection.ConnectionType == ConnectionType.Normal)
		{
			SetUnitsMovability(false);
		}
		if (SquadType == SquadType.Normal && Player.IsHuman)
		{
			SquadView.VisualizePath();
		}
	}

	public void OnSquadChanged()
	{
		if (SquadChanged != null)
		{
			SquadChanged();
		}
	}

	/// <summary>
	/// Clears the stored path in place and redraws it for human squads.
	/// </summary>
	public void ResetPath()
	{
		if (Path != null)
		{
			Path.Clear();
		}
		if (Player.IsHuman)
		{
			SquadView.VisualizePath();
		}
	}

	/// <summary>
	/// Returns the localization key of the squad name.
	/// </summary>
	/// <returns></returns>
	public string GetLocalizedName()
	{
		return GlobalSettings.CreateSquadNameKey(SquadName);
	}

	#endregion
}

/// <summary>
/// Result of CalculateXP: the full XP earned and the units that levelled up.
/// </summary>
public struct ExpierenceData
{
	public int OverAllXp { get; set; }
	public List<UnitData> LeveledUnits { get; set; }
}
