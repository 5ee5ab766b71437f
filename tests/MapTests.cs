/*
 * Runs the strategic map through a started scene and checks turns, movement, path finding, echelon
 * placement, squad clean-up, hostility and battle results against the scene's data.
 * Host.RunSeconds and Host.RunUntil advance simulated time so moves and AI turns can finish before
 * the assertions. Money, food, experience and damage are checked as exact sums worked from that
 * data. Both helpers read MapCore.Map, so Scene.StartMap must run first in every test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    private static Squad SquadNamed(SquadName name)
    {
        // Returns the first squad on the map with that name; First throws if there is none.
        return MapCore.Map.Squads.First(x => x.SquadName == name);
    }

    private static UnitData NewUnit(string type)
    {
        // Builds a fresh unit from the database entry of the given type, used both to fill squads
        // and as enemies for experience.
        return new UnitData(new UnitXMLData(GameCore.DataBase.Units[type], 0, true, null), null, 0);
    }

    [Fact]
    public void MapStartMoveAndEndTurn()
    {
        MapCore core = Scene.StartMap();
        MapGUI gui = Scene.Field<MapGUI>(core, "_mapGui");
        Map map = MapCore.Map;
        // A second of run time lets the map finish starting, after which Light is the selected
        // squad.
        Host.RunSeconds(1);

        Assert.Equal("Turn 0", gui.EndTurnLabel.text);
        Assert.Equal(new[] { "harbor", "market", "depot" }, map.HumanPlayer.Stations.Select(x => x.Position.SysName));
        Squad light = SquadNamed(SquadName.Light);
        Assert.Same(light, map.SelectedSquad);

        // Clicking point 9, the shaft, sends Light there. After the move Light cannot move again,
        // is deselected and its icon turns gray, while the station at 9 stays with the Wild
        // faction.
        map.GetPoint(9).OnClick();
        Host.RunSeconds(2);
        Assert.Equal("shaft", light.CurrentPoint.SysName);
        Assert.False(light.CanMove);
        Assert.Null(map.SelectedSquad);
        Assert.Equal(Faction.Wild, map.GetPoint(9).GetStation().Owner.Faction);
        Assert.Equal(Color.gray, light.SquadView.SquadIconT.color);
        Assert.Equal("1", Scene.Field<UILabel>(map.GetPoint(1).GetStation().View, "_squadsLabel").text);
        Assert.Equal("1", Scene.Field<UILabel>(map.GetPoint(9).GetStation().View, "_squadsLabel").text);

        // With no squad selected, clicking the harbor selects the point; clicking point 3 then
        // selects the Heavy squad.
        map.GetPoint(1).OnClick();
        Host.RunSeconds(1);
        Assert.Same(map.GetPoint(1), map.SelectedMapPoint);
        Assert.Null(map.SelectedSquad);
        Assert.DoesNotContain(Host.Log, x => x.Contains("Exception"));
        map.GetPoint(3).OnClick();
        Assert.Same(SquadNamed(SquadName.Heavy), map.SelectedSquad);
        // The first EndTurn only clears the selected squad, and the second one actually ends the
        // turn.
        gui.EndTurn();
        Assert.Null(map.SelectedSquad);

        gui.EndTurn();
        // RunUntil waits through the AI turns until turn 2, when the human moves again. At that
        // point the label reads Turn 1, one behind Map.TurnNumber.
        Assert.True(Host.RunUntil(() => Map.TurnNumber == 2 && map.CurrentPlayer.IsHuman));
        Host.RunSeconds(1);
        Assert.Equal(Color.white, light.SquadView.SquadIconT.color);
        Assert.Equal("Turn 1", gui.EndTurnLabel.text);
        // Money is 100 + 25 income - 13 upkeep = 112, and food is 50 + 4 = 54. The upkeep log's
        // money total is the net change, 25 - 13 = 12.
        Assert.Equal(100 + 25 - 13, map.HumanPlayer.Resources.Money);
        Assert.Equal(50 + 4, map.HumanPlayer.Resources.Food);
        Assert.Equal(-25 + 13, -map.HumanPlayer.UpkeepLog.Total.Money);
        // During its turn the raiders' squad has moved to the tower.
        Assert.Equal("tower", map.Squads.First(x => x.Player.Faction == Faction.Raiders).CurrentPoint.SysName);
        Assert.True(light.CanMove);
    }

    [Fact]
    public void OpenSideQuestAsksBeforeTheTurnEnds()
    {
        MapCore core = Scene.StartMap();
        MapGUI gui = Scene.Field<MapGUI>(core, "_mapGui");
        Host.RunSeconds(1);
        MapCore.QuestManager.SideQuests.Add(new Quest { SysName = "side", Side = true });

        gui.EndTurn();
        Assert.Null(MapCore.Map.SelectedSquad);
        gui.EndTurn();
        MapCore.InterfaceManager.GetInterface<DialogWindowNGUI>().OnButtonPressed(0);
        Host.RunSeconds(3);
        Assert.Equal(1, Map.TurnNumber);

        gui.EndTurn();
        MapCore.InterfaceManager.GetInterface<DialogWindowNGUI>().OnButtonPressed(1);
        Assert.True(Host.RunUntil(() => Map.TurnNumber == 2));
    }

    [Fact]
    public void PathsAvoidBlockedPointsForHumansAndPlayerOnlyTunnelsForAi_ALoadedSquadKeepsItsWay()
    {
        Scene.StartMap();
        Map map = MapCore.Map;
        MapPoint harbor = map.GetPoint(1), tower = map.GetPoint(7), ruins = map.GetPoint(8);
        Squad raiders = map.Squads.First(x => x.Player.Faction == Faction.Raiders);

        // Indexes are each connection's end point. Without a squad the way from harbor to tower is
        // 9, 7, but for the raiders' squad it is 2, 102, 6, 7.
        Assert.Equal(new[] { 9, 7 }, map.PathFinder.FindWay(harbor, tower, null, true).Select(x => x.End.Index));
        Assert.Equal(new[] { 2, 102, 6, 7 }, map.PathFinder.FindWay(harbor, tower, raiders, true).Select(x => x.End.Index));
        // The ruins cannot be reached without a squad but can be reached by the raiders, and
        // Light's command to go there is refused.
        Assert.Empty(map.PathFinder.FindWay(harbor, ruins, null, true));
        Assert.NotEmpty(map.PathFinder.FindWay(harbor, ruins, raiders, true));
        Assert.False(SquadNamed(SquadName.Light).SetNewCommand(ruins));

        // Heavy's way from 3 to 4 uses a tunnel and then a normal link. Apart from 9, the harbor's
        // only normal passable neighbour is 2.
        List<Connection> throughTunnel = SquadNamed(SquadName.Heavy).FindWay(map.GetPoint(3), map.GetPoint(4));
        Assert.Equal(new[] { ConnectionType.Tunnel, ConnectionType.Normal }, throughTunnel.Select(x => x.ConnectionType));
        Assert.Equal(new[] { 2 }, harbor.GetNormalPassableConnections().Where(x => x.Index != 9).Select(x => x.Index));

        // A squad loaded on its way keeps its path to the destination.
        Squad loaded = map.SquadManager.CreateSquadFromData(new SquadData { CurrentPoint = 1, DestanationPoint = 7, Owner = Faction.Hero, SquadType = SquadType.Assault, Units = new List<UnitXMLData>() });
        Assert.True(loaded.OnMove);
        Assert.Equal(new[] { 9, 7 }, loaded.Path.Select(x => x.End.Index));
    }

    [Fact]
    public void UnitsTakeTheFirstFreeEchelonOfTheFrontHalf()
    {
        Scene.StartMap();
        Squad light = SquadNamed(SquadName.Light);

        // Light already holds three units. The first add, given an extra 0, still lands at echelon
        // 1; after two more adds the last one is at 2.
        light.AddNewUnit(NewUnit("guard"), 0);
        Assert.Equal(1, light.Units.Last().XmlData.Echelon);
        light.AddNewUnit(NewUnit("guard"));
        light.AddNewUnit(NewUnit("guard"));
        Assert.Equal(2, light.Units.Last().XmlData.Echelon);
        // GetFreeEchelon returns -1 when nothing is free. The fourth add is then refused with a
        // log message, so the count is 3 + 3 = 6.
        Assert.Equal(-1, light.GetFreeEchelon());
        light.AddNewUnit(NewUnit("guard"));
        Assert.Equal(6, light.Units.Count);
        Assert.Contains(Host.Log, x => x.Contains("no free position for unit"));
    }

    [Fact]
    public void CleanUpKeepsEmptiedGarrisonsAndFreesNames()
    {
        Scene.StartMap();
        Map map = MapCore.Map;
        Squad heavy = SquadNamed(SquadName.Heavy);
        Squad garrison = SquadNamed(SquadName.GarissonHuman);
        // At the start Storm is the first unused squad name.
        Assert.Equal(SquadName.Storm, map.SquadManager.GetUnusedName());

        // After both squads die, clean-up removes Heavy but keeps the emptied garrison. Heavy's
        // name then becomes the first unused one, ahead of Storm.
        heavy.DieHard();
        garrison.DieHard();
        map.SquadManager.SquadCleanUp();

        Assert.DoesNotContain(heavy, map.Squads);
        Assert.Contains(garrison, map.Squads);
        Assert.Equal(SquadName.Heavy, map.SquadManager.GetUnusedName());
    }

    [Fact]
    public void NeutralSquadsCountAsHostile()
    {
        Scene.StartMap();
        Map map = MapCore.Map;
        // Exactly one squad at point 5 counts as hostile to Light: the traders, whose player is
        // neutral to the Hero faction.
        Squad traders = map.SquadManager.GetHostileSquads(SquadNamed(SquadName.Light), map.GetPoint(5)).Single();
        Assert.Equal(Relation.Neutral, traders.Player.GetRelation(Faction.Hero));
    }

    [Fact]
    public void BattleResultsMergeCasualtiesSplitXpAndRegenerate()
    {
        Scene.StartMap();
        Squad light = SquadNamed(SquadName.Light);
        UnitData first = light.Units[0], wounded = light.Units[1];

        // Index 3 matches Light's third unit, which gets -5 damage. Index 99 matches no unit and
        // is skipped, and no one dies.
        List<UnitData> dead = light.MergeCasualties(new List<UnitXMLData>
        {
            new UnitXMLData { Index = 3, Damage = -5 },
            new UnitXMLData { Index = 99, Damage = -5 }
        });
        Assert.Empty(dead);
        Assert.Equal(-5, light.Units[2].Damage);

        var enemies = new List<UnitData> { NewUnit("boss_mutant"), NewUnit("boss_mutant"), NewUnit("boss_mutant"), NewUnit("trader") };
        // Three boss mutants and a trader give 308 exp in all. The first unit ends at 102 and the
        // wounded one at 222, and only the first one levels up.
        ExpierenceData xp = light.CalculateXP(enemies);
        Assert.Equal(308, xp.OverAllXp);
        Assert.Equal(102, first.XmlData.Exp);
        Assert.Equal(222, wounded.XmlData.Exp);
        Assert.Equal(new[] { first }, xp.LeveledUnits);

        // UpKeep returns 7 and heals the wounded unit by 4, from -20 to -16. With the infirmary
        // built it heals by 7, from -16 to -9.
        Assert.Equal(7, light.UpKeep());
        Assert.Equal(-20 + 4, wounded.Damage);
        light.CurrentStation.Buildings.First(x => x.SysName == "infirmary").IsConstucted = true;
        light.UpKeep();
        Assert.Equal(-16 + 7, wounded.Damage);

        // A -500 hit kills the first unit. MergeCasualties returns it as dead but leaves it in
        // Units.
        dead = light.MergeCasualties(new List<UnitXMLData> { new UnitXMLData { Index = first.Index, Damage = -500 } });
        Assert.Equal(new[] { first }, dead);
        Assert.Contains(first, light.Units);
    }
}
