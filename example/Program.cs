using System;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: creates the scenes' root objects as the scenes hold them, runs
/// the player loop, plays a turn and a mega-boss battle, and prints what the HUD shows and the game's log.
/// </summary>
public static class Program
{
    private static MegaBoss _boss;

    public static void Main()
    {
        Host.LevelLoaded += FillScene;
        Application.LoadLevel("2-Map");
        RunRealTime(() => !string.IsNullOrEmpty(_boss.BossGroupName.text), 5);
        PrintHud();

        Console.WriteLine("> the Light squad goes to the next station");
        MapCore.Map.GetPoint(2).OnClick();
        Host.RunSeconds(2);
        PrintHud();

        Console.WriteLine("> end of turn");
        MapCore.Map.MapGui.EndTurn();
        Host.RunUntil(() => Map.TurnNumber == 2 && MapCore.Map.CurrentPlayer.IsHuman);
        Host.RunSeconds(1);
        PrintHud();

        if (string.IsNullOrEmpty(_boss.BossGroupName.text))
        {
            Console.WriteLine("No mega boss: the game server does not answer.");
        }
        else
        {
            Console.WriteLine("> mega boss " + _boss.BossGroupName.text + ", health " + _boss.bosshealth.text);
            _boss.GoToBattle();
            PlayBattle();
            RunRealTime(() => _boss.LeaderBord.text.Contains("Player"), 5);
            Console.WriteLine("Boss hit " + _boss.LastUserHit.text + "; leaderboard: " + _boss.LeaderBord.text.Replace(Environment.NewLine, " "));
            PrintHud();
        }

        Host.Quit();
        Console.WriteLine("Log:");
        lock (Host.Log)
        {
            foreach (string line in Host.Log)
            {
                Console.WriteLine("  " + line);
            }
        }
    }

    /// <summary>
    /// The root objects of the scene that LoadLevel names. The boss panel is wired to the one Server
    /// object, as the scene wires it.
    /// </summary>
    private static void FillScene(string scene)
    {
        if (scene == "2-Map")
        {
            _boss = Root<MegaBoss>("MegaBoss");
            UnityEngine.Object.DestroyImmediate(_boss.server.gameObject);
            GameObject server = Host.Placeholder("Server");
            server.tag = "Server";
            _boss.server = server.AddComponent<Server>();
            Root<MapCore>("MapCore");
        }
        else if (scene == "3-Battle")
        {
            Root<BattleCore>("BattleCore");
        }
    }

    private static T Root<T>(string name) where T : Component
    {
        return Host.Placeholder(name).AddComponent<T>();
    }

    /// <summary>
    /// Frames in real time, for the server's replies, until done or the seconds are up.
    /// </summary>
    private static void RunRealTime(Func<bool> done, int seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            Host.Step();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// The player taps the first living enemy whenever one of the human's units acts, and confirms the
    /// win screen.
    /// </summary>
    private static void PlayBattle()
    {
        while (MegaBoss.PlayerInBattle && Time.time < 600)
        {
            BattleController battle = BattleCore.BattleController;
            if (battle != null)
            {
                UnitCombatController acting = battle.GetNextUnitsInOrder(1)[0].Unit;
                UnitView enemy = UnityEngine.Object.FindObjectOfType<BattleCore>().GetComponentsInChildren<UnitView>()
                    .FirstOrDefault(x => x.UnitController.Side != acting.Side && x.UnitController.Data.IsAlive);
                if (battle.IsHuman(acting.Side) && enemy != null)
                {
                    enemy.gameObject.SendMessage("OnPress", true);
                    enemy.gameObject.SendMessage("OnPress", false);
                    enemy.gameObject.SendMessage("OnClick");
                }
                WinScreen win = BattleCore.InterfaceManager.GetInterface<WinScreen>();
                if (win != null)
                {
                    win.onConfirmClick();
                }
            }
            Host.Step();
        }
    }

    private static void PrintHud()
    {
        Map map = MapCore.Map;
        Localization texts = GlobalSettings.Localization;
        Player human = map.HumanPlayer;
        Console.WriteLine("HUD: " + map.MapGui.EndTurnLabel.text + " | bullets " + human.Resources.Money + ", food " + human.Resources.Food);
        foreach (Station station in human.Stations)
        {
            ResourcesContainer income = station.UpkeepResources();
            Console.WriteLine("  station " + texts.LocalizeStationName(station.Position.SysName).Replace('\n', ' ')
                + ": bullets " + income.Money + ", food " + income.Food);
        }
        foreach (Squad squad in human.Squads.Where(x => x.IsVisible))
        {
            Console.WriteLine("  squad " + texts.LocalizeString(squad.GetLocalizedName()) + " at "
                + texts.LocalizeStationName(squad.CurrentPoint.SysName).Replace('\n', ' ') + ": "
                + string.Join(", ", squad.Units.Select(x => x.Name + " " + x.Health + "/" + x.MaxHealth)));
        }
    }
}
