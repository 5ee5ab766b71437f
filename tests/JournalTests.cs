/*
 * Drives a station's journal window, its unit card and the squad overview through a started map
 * scene, and checks what they show and what they change in squads and money. Each test starts the
 * map afresh and reaches private fields by name through Scene.Field to click, drag or read labels.
 * Host.Step runs a frame between steps that need one, such as closing a window or reacting to a
 * money change. The helpers keep no state of their own. They read the static MapCore.Map and
 * MapCore.InterfaceManager that the started map sets up, so Open, Scene.StartMap or BattleCard
 * must come before the others.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A station's journal (units, hires, dismissals, squads), the unit card and the squad overview.
/// </summary>
public class JournalTests
{
    /// <summary>
    /// Opens the journal for the map point with the given index. Without a tab it goes the player's
    /// way: it clicks the point, then the station frame's journal button. With a tab it calls
    /// OpenJournal directly, so the window starts on that tab. Either way the window is then looked
    /// up through the interface manager.
    /// </summary>
    static StationWindowNGUI Open(int point, string firstTab = null)
    {
        MapCore core = Scene.StartMap();
        MapGUI gui = Scene.Field<MapGUI>(core, "_mapGui");
        if (firstTab == null)
        {
            // The point is selected before the journal click, in the same order a player would do
            // it.
            MapCore.Map.GetPoint(point).OnClick();
            gui.StationFrameGui.OnJournalClick();
        }
        else
        {
            gui.OpenJournal(MapCore.Map.GetPoint(point), firstTab);
        }
        return MapCore.InterfaceManager.GetInterface<StationWindowNGUI>();
    }

    static UIPaperStationUnits Left(StationWindowNGUI window)
    {
        // The left paper of the units tab owns the pages the tests switch between, and it exposes
        // CurrentPage, ShowUnitsPage and ShowSquadsPage.
        return Scene.Field<UIJournalTabStationUnits>(window, "_tab").LeftPaperControl;
    }

    static List<T> Items<T>(StationWindowNGUI window, string field)
    {
        // Reads one list field of the units page by its name, such as _targets, _hireUnits or
        // _squadUnits; T must match that list's element type.
        return Scene.Field<List<T>>(Scene.Field<UIPageStationUnits>(Left(window), "_unitsPage"), field);
    }

    /// <summary>
    /// The squads page with its columns as the drop places, as the scene wires them.
    /// </summary>
    static List<EchelonGUI> SquadsPage(StationWindowNGUI window)
    {
        var page = Scene.Field<UIPageStationSquads>(Left(window), "_squadsPage");
        var views = Scene.Field<List<EchelonGUI>>(page, "_squadViews");
        var anchors = Scene.Field<List<DragAnchor>>(page, "_squadDragContainers");
        // Each column's anchor is written into _squadDragContainers at the same index, so a drop
        // on views[i].Anchor belongs to column i; the anchors list must be at least as long as
        // views.
        for (int i = 0; i < views.Count; i++)
        {
            anchors[i] = views[i].Anchor;
        }
        // The page is shown only after the anchors are in place, and the column views are returned
        // for use with Drag.
        Left(window).ShowSquadsPage();
        return views;
    }

    /// <summary>
    /// Stands in for a whole drag-and-drop by sending NGUI's OnDrop message, with the avatar's game
    /// object, straight to the target column's anchor.
    /// </summary>
    static void Drag(UnitAvatar avatar, EchelonGUI to)
    {
        to.Anchor.SendMessage("OnDrop", avatar.gameObject);
    }

    /// <summary>
    /// Returns the card inside the journal's unit info paper, which shows whichever unit was
    /// clicked last, so call it only after a unit click.
    /// </summary>
    static TabUnitInfo Card()
    {
        return Scene.Field<TabUnitInfo>(Object.FindObjectOfType<UIPaperUnitInfo>(), "_unitInfo");
    }

    /// <summary>
    /// Opens the unit info window on a context the test builds, so its unit, its action (ReadOnly
    /// or Hire) and its errors can be set directly instead of through the journal.
    /// </summary>
    static TabUnitInfo BattleCard(UnitContext context)
    {
        var window = MapCore.InterfaceManager.ShowInterface<WindowUnitInfo>();
        window.Initialize(context, false);
        return Scene.Field<TabUnitInfo>(window, "_unitInfo");
    }

    static Squad Squad(int point, SquadName name)
    {
        // Single throws if the point has no squad of that name or more than one, so tests that
        // expect a squad to be missing compare counts instead.
        return MapCore.Map.GetPoint(point).Squads.Single(x => x.SquadName == name);
    }

    static string Text(object owner, string field)
    {
        return Scene.Field<UILabel>(owner, field).text;
    }

    [Fact]
    public void ViewOnTheSquadsTabShowsTheChosenUnitsCard()
    {
        // Opening on SquadsTab must land on the squads page rather than the units page.
        StationWindowNGUI window = Open(1, StationWindowNGUI.SquadsTab);
        Assert.IsType<UIPageStationSquads>(Left(window).CurrentPage);
        var views = Scene.Field<List<EchelonGUI>>(Left(window).CurrentPage, "_squadViews");
        // Clicks the second avatar of the first column; the card then shows level 2, 50 of 70
        // health and a Dismiss action.
        views[0].Units[1].SendMessage("OnClick");
        Assert.Equal("Level 2", Text(Card(), "_level"));
        Assert.Equal("50 / 70", Text(Card(), "_health"));
        Assert.Equal("Dismiss", Text(Card(), "_actionButtonText"));
    }

    [Fact]
    public void HireAddsTheUnitToThePickedSquadAndTakesItsCostUnlessMoneyIsShort()
    {
        StationWindowNGUI window = Open(1);
        UIPageStationUnits page = (UIPageStationUnits)Left(window).CurrentPage;
        // Target index 1 is the Storm squad, and the test confirms that before it hires.
        Items<UISelector>(window, "_targets")[1].SendMessage("OnClick");
        Assert.Equal(SquadName.Storm, page.CurrentSquadName);
        // The second hire avatar is the gunner, and the card's action button hires it. Money goes
        // from 100 to 70, so the gunner costs 30.
        Items<UnitAvatar>(window, "_hireUnits")[1].SendMessage("OnClick");
        Card().ActionButtonClick();
        Assert.Equal("gunner", Squad(1, SquadName.Storm).Units.Single().Name);
        Assert.Equal(70, MapCore.Map.HumanPlayer.Resources.Money);
        Assert.Equal(5, Items<UnitAvatar>(window, "_squadUnits").Count(x => x.gameObject.activeSelf));
        // Taking 60 leaves 10, which is below the gunner's cost of 30, so the second hire must
        // change neither the squad nor the money.
        MapCore.Map.HumanPlayer.AddResourses(new ResourcesContainer { Money = -60 });
        Host.Step();
        Items<UnitAvatar>(window, "_hireUnits")[1].SendMessage("OnClick");
        Card().ActionButtonClick();
        Assert.Single(Squad(1, SquadName.Storm).Units);
        Assert.Equal(10, MapCore.Map.HumanPlayer.Resources.Money);

        // Back closes the window only after a frame, and the end-turn button is expected to be
        // enabled again once it has closed.
        window.OnButtonBackPush();
        Host.Step();
        Assert.Null(MapCore.InterfaceManager.GetInterface<StationWindowNGUI>());
        Assert.True(MapCore.Map.MapGui.EndTurnButton.isEnabled);
    }

    [Fact]
    public void DismissAsksAndOnYesRemovesTheUnit()
    {
        StationWindowNGUI window = Open(1);
        Squad light = Squad(1, SquadName.Light);
        UnitData unit = light.Units[0];
        Items<UnitAvatar>(window, "_squadUnits")[0].SendMessage("OnClick");
        // Button 0 of the confirmation declines and button 1 confirms: after 0 the unit is still
        // in the squad, after 1 it is gone.
        for (int button = 0; button < 2; button++)
        {
            Card().ActionButtonClick();
            MapCore.InterfaceManager.GetInterface<DialogWindowNGUI>().OnButtonPressed(button);
            Assert.Equal(button == 0, light.Units.Contains(unit));
            Host.Step();
        }
        // Light starts with three units, so the one dismissal leaves two.
        Assert.Equal(2, light.Units.Count);
    }

    [Fact]
    public void DraggingAUnitToAnotherSquadMovesItWhenThePageIsLeft()
    {
        StationWindowNGUI window = Open(1);
        List<EchelonGUI> views = SquadsPage(window);
        UnitData unit = views[0].Units[0].Unit;
        // Column 2 is the Storm squad. The drop alone leaves the unit in Light; the unit moves
        // into Storm only when ShowUnitsPage leaves the squads page.
        Drag(views[0].Units[0], views[2]);
        Assert.Contains(unit, Squad(1, SquadName.Light).Units);
        Left(window).ShowUnitsPage();
        Assert.DoesNotContain(unit, Squad(1, SquadName.Light).Units);
        Assert.Equal(unit, Squad(1, SquadName.Storm).Units.Single());
    }

    [Fact]
    public void CardShowsStatsResistancesByColourAndExp()
    {
        Scene.StartMap();
        // Uses Light's second unit, read-only. The positive physical resistance is coloured
        // PositiveIncome and the negative lightning resistance NegativeIncome.
        TabUnitInfo card = BattleCard(new UnitContext { Unit = Squad(1, SquadName.Light).Units[1], Action = UnitAction.ReadOnly });
        Assert.Equal("10%", Text(card, "_resPhysical"));
        Assert.Equal(ColorPalet.Instance.JournalColors.PositiveIncome, Scene.Field<UILabel>(card, "_resPhysical").color);
        Assert.Equal("-5%", Text(card, "_resLigtning"));
        Assert.Equal(ColorPalet.Instance.JournalColors.NegativeIncome, Scene.Field<UILabel>(card, "_resLigtning").color);
        Assert.Equal("15%", Text(card, "_evasion"));
        // 120 exp out of 250 gives a bar value of 120 / 250 = 0.48, which is compared to three
        // decimal places.
        Assert.Equal("120 / 250", Text(card, "_exp"));
        Assert.Equal(0.48f, Scene.Field<UIProgressBar>(card, "_expProgressBar").value, 3);
        // With ReadOnly the action button is hidden entirely, not just disabled.
        Assert.False(Scene.Field<UIButton>(card, "_actionButton").gameObject.activeSelf);
    }

    [Fact]
    public void AbilitiesTabShowsTheFirstAbilityAndAnotherOnItsToggle()
    {
        StationWindowNGUI window = Open(1);
        // Clicking the second squad avatar opens the unit info paper, whose abilities tab starts
        // on the first ability.
        Items<UnitAvatar>(window, "_squadUnits")[1].SendMessage("OnClick");
        var abilities = Scene.Field<TavUnitAbilities>(Object.FindObjectOfType<UIPaperUnitInfo>(), "_abilities");
        var view = Scene.Field<UIAbilityView>(abilities, "_abilityView");
        Assert.Equal("Knife strike", Text(view, "_name"));
        TabAbilityToggle[] toggles = Scene.Field<UITable>(abilities, "_abilitiesTable").GetComponentsInChildren<TabAbilityToggle>();
        Assert.Equal(2, toggles.Length);
        // Setting the second toggle's value is enough to switch the view to that ability; no click
        // is needed.
        toggles[1].GetComponent<UIToggle>().value = true;
        Assert.Equal("Second wind", Text(view, "_name"));
    }

    [Fact]
    public void SquadOverviewWritesTheFormationBackOnClose()
    {
        Scene.StartMap();
        var window = MapCore.InterfaceManager.ShowInterface<SquadOverviewWindowNGUI>();
        window.Initiazlise(Squad(1, SquadName.Light));
        var echelons = Scene.Field<List<EchelonGUI>>(Scene.Field<SquadFormationGUI>(window, "_squadFormationGui"), "_echelons");
        // Each drop takes whatever avatar is first in echelon 0's column at that moment. The squad
        // data keeps echelon 0 until the window closes, and after closing the units read 1, 2, 1.
        Drag(echelons[0].Units[0], echelons[1]);
        Drag(echelons[0].Units[0], echelons[1]);
        Drag(echelons[0].Units[0], echelons[2]);
        Assert.Equal(0, Squad(1, SquadName.Light).Units[0].XmlData.Echelon);
        window.OnCloseButtonPush();
        Assert.Equal(new[] { 1, 2, 1 }, Squad(1, SquadName.Light).Units.Select(x => x.XmlData.Echelon));
    }

    [Fact]
    public void ReputationErrorNamesTheFaction()
    {
        Scene.StartMap();
        var context = new UnitContext { Unit = Squad(1, SquadName.Light).Units[0], Action = UnitAction.Hire };
        // The error is a key and a faction name joined by '*'. The card puts the faction into its
        // message and disables the action button.
        context.Errors.Add("no_reputation_for_hire*Raiders");
        TabUnitInfo card = BattleCard(context);
        Assert.Equal("Not enough reputation with Raiders", Text(card, "_actionButtonError"));
        Assert.False(Scene.Field<UIButton>(card, "_actionButton").isEnabled);
    }

    [Fact]
    public void ExpBarIsFullAtTheTopLevel()
    {
        Scene.StartMap();
        UnitData unit = Squad(1, SquadName.Light).Units[1];
        // At 300 exp the unit reaches level 3. The label then reads 300 / 300 and the bar value is
        // exactly 1.
        unit.XmlData.Exp = 300;
        TabUnitInfo card = BattleCard(new UnitContext { Unit = unit, Action = UnitAction.ReadOnly });
        Assert.Equal("Level 3", Text(card, "_level"));
        Assert.Equal("300 / 300", Text(card, "_exp"));
        Assert.Equal(1f, Scene.Field<UIProgressBar>(card, "_expProgressBar").value);
    }

    [Fact]
    public void HireForTheHumanGarrisonWithoutOneHereIsDropped()
    {
        StationWindowNGUI window = Open(3);
        // Point 3 has no human garrison. Target 3 still selects GarissonHuman, but the hire
        // creates no squad and the money stays at 100.
        Items<UISelector>(window, "_targets")[3].SendMessage("OnClick");
        Assert.Equal(SquadName.GarissonHuman, ((UIPageStationUnits)Left(window).CurrentPage).CurrentSquadName);
        int squads = MapCore.Map.Squads.Count;
        Items<UnitAvatar>(window, "_hireUnits")[0].SendMessage("OnClick");
        Card().ActionButtonClick();
        Assert.Equal(squads, MapCore.Map.Squads.Count);
        Assert.Equal(100, MapCore.Map.HumanPlayer.Resources.Money);
    }

    [Fact]
    public void SquadIconsFadeForEmptySquadsButNotTheGarrison()
    {
        StationWindowNGUI window = Open(1);
        List<EchelonGUI> views = SquadsPage(window);
        var icons = Scene.Field<List<SquadIcon>>(Left(window).CurrentPage, "_squadIcons");
        // Among the first three icons, the squads with units are at full alpha and the empty Storm
        // squad is at 0.3. Once a unit is dropped into Storm, it too is at full alpha.
        Assert.Equal(new[] { 1f, 1f, 0.3f }, icons.Take(3).Select(x => x.Sprite.alpha));
        Drag(views[1].Units[0], views[2]);
        Assert.Equal(new[] { 1f, 1f, 1f }, icons.Take(3).Select(x => x.Sprite.alpha));
        // ToList copies the avatars first, because each drop can change views[0].Units while the
        // loop walks it. After the loop that column is empty and its icon fades to 0.3.
        foreach (UnitAvatar avatar in views[0].Units.ToList())
        {
            Drag(avatar, views[2]);
        }
        Assert.Equal(new[] { 0.3f, 1f, 1f }, icons.Take(3).Select(x => x.Sprite.alpha));
    }
}
