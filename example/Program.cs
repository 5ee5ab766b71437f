using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: creates the scenes' root objects as the scenes hold them,
/// runs the player loop, and prints what the HUD shows and the game's log.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.LevelLoaded += FillScene;
        Application.LoadLevel("2-Map");
        Host.RunSeconds(1);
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

        Host.Quit();
        Console.WriteLine("Log:");
        foreach (string line in Host.Log)
        {
            Console.WriteLine("  " + line);
        }
    }

    /// <summary>
    /// The root objects of a scene that LoadLevel names.
    /// </summary>
    private static void FillScene(string scene)
    {
        if (scene == "2-Map")
        {
            GameObject server = Host.Placeholder("Server");
            server.tag = "Server";
            Server link = server.AddComponent<Server>();
            Scene<MapCore>("MapCore");
            Scene<MegaBoss>("MegaBoss").server = link;
        }
        else if (scene == "3-Battle")
        {
            Scene<BattleCore>("BattleCore");
        }
    }

    private static T Scene<T>(string name) where T : Component
    {
        return Host.Placeholder(name).AddComponent<T>();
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
