/*
 * Tests the map HUD: the windows it opens and how its End Turn button is disabled while they are
 * open, the overview toggle, the news bubble across turns, exits from the win screens with and
 * without saving, the quest list refresh, and units tied to premium and scout cards. Each test
 * starts a fresh map through StartHud, which lets one second of play pass first, and reads private
 * fields through Scene.Field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD's overview mode, its bubbles and the windows it opens.
/// </summary>
public class HudTests
{
    private static MapGUI StartHud(int campaign = 0)
    {
        MapGUI gui = Scene.Field<MapGUI>(Scene.StartMap(campaign), "_mapGui");
        // One second of frames lets the map and HUD finish starting before a test reads them.
        Host.RunSeconds(1);
        return gui;
    }

    private static int Opened<T>()
    {
        // Counts open windows of one type in the interface manager's private list. A count of 1
        // after two open calls proves that the second call did not add a copy.
        return Scene.Field<List<BaseInterface>>(MapCore.InterfaceManager, "_opened").OfType<T>().Count();
    }

    private static string Bubble(MapGUI gui)
    {
        UIWidget bubble = Scene.Field<UIWidget>(gui, "_newsBubble");
        // The text counts only when the bubble is fully opaque. A hidden or fading bubble reads as
        // null.
        return bubble.alpha == 1 ? bubble.GetComponentInChildren<UILabel>().text : null;
    }

    private static void EndTurn(MapGUI gui)
    {
        int turn = Map.TurnNumber;
        // With a squad selected, one extra EndTurn call is made before the call that should end
        // the turn.
        if (MapCore.Map.SelectedSquad != null)
        {
            gui.EndTurn();
        }
        gui.EndTurn();
        // The helper waits for the turn number to grow, then gives the HUD one more second to
        // update the bubble.
        Host.RunUntil(() => Map.TurnNumber > turn);
        Host.RunSeconds(1);
    }

    [Fact]
    public void WindowOpenedFromTheHudShowsItsArgumentsAndGivesTheHudBackOnClose()
    {
        MapGUI gui = StartHud();
        gui.OpenCardAfterAll("stalker", "gunner", 3f, true, false);
        var wnd = MapCore.InterfaceManager.GetInterface<CardsAfterAll>();
        Assert.Equal("gunner", Scene.Field<UILabel>(wnd, "_card2").text);
        Assert.True(Scene.Field<GameObject>(wnd, "_zombiePack").activeSelf);
        Assert.False(Scene.Field<GameObject>(wnd, "_hellfirePack").activeSelf);
        // End Turn stays disabled while the window is open and is enabled again once closing has
        // run for a frame.
        Assert.False(gui.EndTurnButton.isEnabled);

        wnd.OnButtonBackPush();
        Host.Step();
        Assert.Null(MapCore.InterfaceManager.GetInterface<CardsAfterAll>());
        Assert.True(gui.EndTurnButton.isEnabled);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void OverviewModeHidesTheHudAndSquadsAndGivesBackTheSelection_TheSecondCampaignsVaultStaysHidden(int campaign)
    {
        MapGUI gui = StartHud(campaign);
        Squad light = MapCore.Map.SelectedSquad;
        Assert.Equal(SquadName.Light, light.SquadName);
        // Selecting the starting squad plays its boss's "-selected" sound, which the host logs.
        Assert.Contains("Sound: " + light.GetBoss.UnitOriginalData.SystemName + "-selected", Host.Log);

        gui.EyeVisionTrigger();
        Assert.False(gui.EndTurnButton.gameObject.activeSelf);
        Assert.False(light.SquadView.gameObject.activeSelf);
        Assert.Null(MapCore.Map.SelectedSquad);

        gui.EyeVisionTrigger();
        Assert.True(gui.EndTurnButton.gameObject.activeSelf);
        // After overview mode the vault button comes back in every campaign except 2, where it
        // stays hidden.
        Assert.Equal(campaign != 2, gui.VaultButton.activeSelf);
        Assert.True(light.SquadView.gameObject.activeSelf);
        Assert.Same(light, MapCore.Map.SelectedSquad);
    }

    [Fact]
    public void NewsBubbleShowsOneLinePerKindAndTheDailyReportClearsTheBuildingLine()
    {
        MapGUI gui = StartHud();
        Assert.Null(Bubble(gui));

        EndTurn(gui);
        Assert.Equal("News available", Bubble(gui));

        EndTurn(gui);
        Assert.Equal("Construction completed", Bubble(gui));
        // Opening the daily report lists the finished building, marks the upkeep log as viewed,
        // and clears the bubble.
        gui.OpenDailyReport();
        var report = MapCore.InterfaceManager.GetInterface<NextDayWindowNGUI>();
        Assert.Equal("infirmary", Scene.Field<UILabel>(report, "_buildings").text);
        Assert.True(MapCore.Map.HumanPlayer.UpkeepLog.Viewed);
        Assert.Null(Bubble(gui));

        MapCore.Map.HumanPlayer.UpkeepLog.Viewed = false;
        // With the log unviewed again and the quest context's turn set to 2, both kinds of news
        // show at once, one line each, joined by a newline.
        MapCore.QuestManager.DataContext.SetValue("turn", 2);
        gui.CheckNewsBubble();
        Assert.Equal("News available\nConstruction completed", Bubble(gui));
    }

    [Fact]
    public void WinScreenExitLeavesForTheMainMenuSavingOnlyOutsideTheTutorial()
    {
        StartHud();
        MapCore.InterfaceManager.ShowInterface<TutorialWinScreen>().OnExitClick();
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(GameCore.CheckSaveExistance(Constants.ServerSlot));

        // A second StartHud begins a new map. The tutorial exit loads level 1 without saving,
        // while the normal win screen saves to the server slot.
        StartHud();
        MapCore.InterfaceManager.ShowInterface<WinScreen>().OnExitClick();
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(GameCore.CheckSaveExistance(Constants.ServerSlot));
    }

    [Fact]
    public void ArenaAndCardShopOpenOnceAndTheShopOverTheArenaKeepsTheHudCollapsed()
    {
        MapGUI gui = StartHud();
        gui.OpenArena();
        gui.OpenArena(true, true);
        Assert.Equal(1, Opened<ArenaWindowNGUI>());
        gui.OpenCardShop(true);
        gui.OpenCardShop();
        Assert.Equal(1, Opened<CardsMarket>());

        // Closing the shop that was opened over the arena keeps End Turn disabled. It is enabled
        // only after the arena also closes.
        MapCore.InterfaceManager.GetInterface<CardsMarket>().OnButtonBackPush();
        Host.Step();
        Assert.False(gui.EndTurnButton.isEnabled);
        MapCore.InterfaceManager.GetInterface<ArenaWindowNGUI>().OnButtonBackPush();
        Host.Step();
        Assert.True(gui.EndTurnButton.isEnabled);
    }

    [Fact]
    public void QuestListIsClearedAndRefilledWhenTheActiveQuestsChange()
    {
        MapGUI gui = StartHud();
        // The quest window keeps its list items and refills them. An item with no quest behind it
        // is made inactive and loses its Quest.
        gui.OnQuestPush();
        var items = Scene.Field<List<QuestListView>>(MapCore.InterfaceManager.GetInterface<QuestOverviewWindowNGUI>(), "_quests");
        Assert.Equal("Find the way", Scene.Field<UILabel>(items[0], "_name").text);
        Assert.False(items[1].gameObject.activeSelf);

        List<Quest> active = MapCore.QuestManager.ActiveQuests;
        active.Clear();
        active.Add(new Quest { SysName = "b" });
        MapCore.QuestManager.FireActiveQuestsChanged();
        Assert.Equal("quest-b-name", Scene.Field<UILabel>(items[0], "_name").text);
        Assert.Same(active[0], items[0].Quest);

        active.Clear();
        MapCore.QuestManager.FireActiveQuestsChanged();
        Assert.False(items[0].gameObject.activeSelf);
        Assert.Null(items[0].Quest);
    }

    [Fact]
    public void PremiumUnitsStayOnlyWithTheirCardAndTheScoutCardJoinsOneSquadWhileAlive()
    {
        StartHud();
        Squad light = MapCore.Map.HumanPlayer.Squads.First(x => x.SquadName == SquadName.Light);
        var card = new UnitCardsCollection { cardid = 5, cardsys = "scout_skadov_silver" };
        light.AddNewUnit(new UnitData(new UnitXMLData(GameCore.DataBase.Units[card.cardsys], 0, true, card), null, 0));
        // The card is not yet in CardsManager.Cards, so this check removes the premium unit from
        // the squad.
        CardsManager.CheckHackedPremiumUnitsInSquads();
        Assert.False(light.HavePremiumCard(card));

        CardsManager.Cards.Add(card);
        // GenerateScadow runs twice, yet Single finds exactly one unit with premium id 5, so the
        // scout joins one squad only once.
        CardsManager.GenerateScadow();
        CardsManager.GenerateScadow();
        UnitData scout = light.Units.Single(x => x.XmlData.PremiumId == 5);
        CardsManager.CheckHackedPremiumUnitsInSquads();
        Assert.Contains(scout, light.Units);

        // Once the scout dies and is cleaned up, the next GenerateScadow marks the card dead and
        // does not bring the unit back.
        scout.Damage = -1000;
        light.CleanUpDeadUnits(new List<UnitData> { scout });
        CardsManager.GenerateScadow();
        Assert.True(card.dead);
        Assert.False(light.HavePremiumCard(card));
        // CardsManager.Cards is static, so clearing it keeps this card from carrying into later
        // tests.
        CardsManager.Cards.Clear();
    }
}
