/*
 * Opens the notebook from the map HUD and checks the faction overview, its station items, hiring
 * through a squad icon, and the paged station and squad lists. Start keeps the started map in
 * _core, so it must run before Open in every test. Start also sets Host.PlaceholderListCount,
 * which the paging tests lower to 2. Closed steps one frame before looking the window up, and the
 * assertions that the notebook has closed rely on that frame. GiveAway hands stations to the Wild
 * faction to test the overview with fewer of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The notebook that the HUD opens, its stations overview and the empire's station and squad lists.
/// </summary>
public class NotebookTests
{
    /// <summary>
    /// Shared by all tests in the class; each test overwrites it when it calls Start.
    /// </summary>
    static MapCore _core;

    static void Start(int listCount = 6)
    {
        _core = Scene.StartMap();
        // Set after the map has started. With 2, the three human stations span two pages of the
        // list.
        Host.PlaceholderListCount = listCount;
    }

    static NotebookWindowNGUI Open()
    {
        Scene.Field<MapGUI>(_core, "_mapGui").OpenNotebook();
        return MapCore.InterfaceManager.GetInterface<NotebookWindowNGUI>();
    }

    static NotebookStationItem Item(NotebookWindowNGUI notebook, int index)
    {
        return Scene.Field<List<NotebookStationItem>>(Scene.Field<NotebookFactionOverview>(notebook, "_factionOverview"), "_stationItems")[index];
    }

    static string Text(object owner, string field)
    {
        return Scene.Field<UILabel>(owner, field).text;
    }

    static bool Closed()
    {
        Host.Step();
        return MapCore.InterfaceManager.GetInterface<NotebookWindowNGUI>() == null;
    }

    static void GiveAway(IEnumerable<Station> stations)
    {
        // ToList copies the stations first, because ChangeOwner can take each one out of the
        // collection being walked.
        foreach (Station station in stations.ToList())
        {
            station.ChangeOwner(MapCore.Map.GetPlayer(Faction.Wild));
        }
    }

    [Fact]
    public void FactionOverviewListsTheHumansStationsAndBackGivesTheHudBack()
    {
        Start();
        NotebookWindowNGUI notebook = Open();
        var overview = Scene.Field<NotebookFactionOverview>(notebook, "_factionOverview");
        var items = Scene.Field<List<NotebookStationItem>>(overview, "_stationItems");
        Assert.Equal(new[] { "Harbor", "Old Market", "Depot" }, items.Select(x => Text(x, "_name")));
        Assert.False(overview.nostationslabel.gameObject.activeSelf);
        // While the notebook is open the HUD's notebook button is disabled, and it is enabled
        // again once Back has closed the notebook.
        Assert.False(Scene.Field<MapGUI>(_core, "_mapGui").NotebookButton.isEnabled);
        notebook.OnButtonBackPush();
        Assert.True(Closed());
        Assert.True(Scene.Field<MapGUI>(_core, "_mapGui").NotebookButton.isEnabled);
    }

    [Fact]
    public void StationItemShowsIncomeWorkersBuildingsSquadsAndHiresAndVisitSelectsIt()
    {
        Start();
        NotebookWindowNGUI notebook = Open();
        NotebookStationItem harbor = Item(notebook, 0);
        // The harbor item shows +10 bullets, food in the positive colour, 2 of 4 workers, 1 of 4
        // buildings and two turns left on construction.
        Assert.Equal("+10", Text(harbor, "_bulletsIncome"));
        Assert.Equal(MapCore.MapColorPalette.InterfaceColors.ResourcePositive, Scene.Field<UILabel>(harbor, "_foodIncome").color);
        Assert.Equal("2/4", Text(harbor, "_workers"));
        Assert.Equal("1/4", Text(harbor, "_buildings"));
        Assert.Equal("Turns left: 2", Text(harbor, "_constructionTurnsLeft"));
        var slots = Scene.Field<List<UIBuildingSlot>>(harbor, "_stationBuildings");
        Assert.Equal(new[] { "Farm", "Armory", "Infirmary", "Free slot" }, slots.Take(4).Select(x => Text(x, "_name")));
        // Only four building slots are shown for the harbor, and the fifth is hidden.
        Assert.False(slots[4].gameObject.activeSelf);
        Assert.Equal(new[] { "unit-knife", "unit-machinegunner" }, harbor.hireIm.Take(2).Select(x => x.spriteName));
        Assert.Equal("icon-player-squad-light", harbor.squadsIcons[0].spriteName);
        // Item 2, the depot, shows its negative food income as -2, without a plus sign.
        Assert.Equal("-2", Text(Item(notebook, 2), "_foodIncome"));
        // Visiting item 1, the Old Market, closes the notebook and selects its point, 2.
        Item(notebook, 1).OnButtonPressed();
        Assert.True(Closed());
        Assert.Equal(MapCore.Map.GetPoint(2), MapCore.Map.SelectedMapPoint);
    }

    [Fact]
    public void HireThroughASquadIconAddsTheUnitToThatSquadAndTakesItsCost()
    {
        Start();
        NotebookStationItem harbor = Item(Open(), 0);
        Squad light = MapCore.Map.HumanPlayer.Squads.First(x => x.SquadName == SquadName.Light);
        // The harbor item's first squad is Light. Its hire window prices the stalker at 20, and
        // one click hires it: Light grows from 3 to 4 units and money drops from 100 to 80.
        harbor.GoToHireMenu(harbor.Squads[0]);
        var hire = MapCore.InterfaceManager.GetInterface<StationUnitsHire>();
        var avatars = Scene.Field<List<UnitAvatar>>(hire, "_units");
        Assert.Equal("20", Text(avatars[0], "_caption"));
        avatars[0].SendMessage("OnClick");
        Assert.Equal("stalker", light.Units.Last().Name);
        Assert.Equal(4, light.Units.Count);
        Assert.Equal(80, MapCore.Map.HumanPlayer.Resources.Money);
        // The static hirewindowclosed flag is set at once on hire and is cleared when the window
        // is gone, one frame later.
        Assert.True(StationUnitsHire.hirewindowclosed);
        Host.Step();
        Assert.Null(MapCore.InterfaceManager.GetInterface<StationUnitsHire>());
        Assert.False(StationUnitsHire.hirewindowclosed);
    }

    [Fact]
    public void StationListPagesAndChoosingAStationClosesTheNotebookOnIt()
    {
        Start(2);
        var list = Scene.Field<UIPageStationList>(Open(), "_stationList");
        Assert.Equal("1/2", Text(list, "_navLabel"));
        // A second ShowNextPage on the last page stays at 2/2 with next disabled, and only one
        // item is active there.
        list.ShowNextPage();
        list.ShowNextPage();
        Assert.Equal("2/2", Text(list, "_navLabel"));
        Assert.False(Scene.Field<UIButton>(list, "_nextButton").isEnabled);
        var items = Scene.Field<List<StationListItem>>(list, "_listItems");
        Assert.False(items[1].gameObject.activeSelf);
        // Choosing that item, the depot at point 3, closes the notebook and selects its point.
        items[0].UiSelector.SendMessage("OnClick");
        Assert.True(Closed());
        Assert.Equal(MapCore.Map.GetPoint(3), MapCore.Map.SelectedMapPoint);
    }

    [Fact]
    public void SquadListPagesAndChoosingASquadClosesTheNotebookAndSelectsIt()
    {
        Start(2);
        var page = Scene.Field<UIEmpirePageSquads>(Open(), "_squadList");
        Assert.Equal("1/2", Text(page, "_navLabel"));
        page.ShowNextPage();
        Assert.True(Scene.Field<UIButton>(page, "_prevButton").isEnabled);
        var item = Scene.Field<List<UIEmpireSingleSquadItem>>(page, "_listItems")[0];
        // The first squad on the second page is at the harbor; choosing it closes the notebook and
        // selects Light.
        Assert.Equal("Harbor", Text(item, "_stationName"));
        item.UiSelector.SendMessage("OnClick");
        Assert.True(Closed());
        Assert.Equal(SquadName.Light, MapCore.Map.SelectedSquad.SquadName);
    }

    [Fact]
    public void WithoutStationsTheListClampsToNoPage()
    {
        Start();
        GiveAway(MapCore.Map.HumanPlayer.Stations);
        var list = Scene.Field<UIPageStationList>(Open(), "_stationList");
        // With no stations, ShowNextPage must not move past 0/0. Both buttons stay disabled and no
        // item is shown.
        list.ShowNextPage();
        Assert.Equal("0/0", Text(list, "_navLabel"));
        Assert.False(Scene.Field<UIButton>(list, "_prevButton").isEnabled);
        Assert.False(Scene.Field<UIButton>(list, "_nextButton").isEnabled);
        Assert.DoesNotContain(Scene.Field<List<StationListItem>>(list, "_listItems"), x => x.gameObject.activeSelf);
    }

    [Fact]
    public void NoStationsLabelStaysWithOneStation()
    {
        Start();
        // Skip(1) keeps only the harbor. With one station left the no-stations label is shown, and
        // the harbor is still listed.
        GiveAway(MapCore.Map.HumanPlayer.Stations.Skip(1));
        NotebookWindowNGUI notebook = Open();
        Assert.True(Scene.Field<NotebookFactionOverview>(notebook, "_factionOverview").nostationslabel.gameObject.activeSelf);
        Assert.Equal("Harbor", Text(Item(notebook, 0), "_name"));
    }

    [Fact]
    public void GarrisonHireIconOnlyWhileTheGarrisonIsNotFull()
    {
        Start();
        NotebookStationItem harbor = Item(Open(), 0);
        Assert.True(harbor.squadgarhire.gameObject.activeSelf);
        Squad garrison = MapCore.Map.GetPoint(1).GetStation().GetGarrison();
        // Guards are added until IsFull is true, so the loop ends only once the garrison fills.
        // GetSquads then refreshes the item: the hire icon goes away and the garrison icon shows.
        while (!garrison.IsFull)
        {
            garrison.AddNewUnit(new UnitData(new UnitXMLData(GameCore.DataBase.Units["guard"], 0, true, null), null, 0));
        }
        harbor.GetSquads();
        Assert.False(harbor.squadgarhire.gameObject.activeSelf);
        Assert.True(harbor.squadgar.gameObject.activeSelf);
    }

    [Fact]
    public void HireWithoutASquadOfTheIconHereIsIgnored()
    {
        Start();
        NotebookWindowNGUI notebook = Open();
        // The depot item opens a hire window for the harbor's Light squad, which is not at the
        // depot. The target icon is hidden, and the click leaves all 6 units and the 100 money as
        // they were.
        Item(notebook, 2).GoToHireMenu(Item(notebook, 0).Squads[0]);
        var hire = MapCore.InterfaceManager.GetInterface<StationUnitsHire>();
        Assert.False(Scene.Field<SquadIcon>(hire, "_target").gameObject.activeSelf);
        Scene.Field<List<UnitAvatar>>(hire, "_units")[0].SendMessage("OnClick");
        Assert.Equal(6, MapCore.Map.HumanPlayer.Squads.Sum(x => x.Units.Count));
        Assert.Equal(100, MapCore.Map.HumanPlayer.Resources.Money);
    }
}
