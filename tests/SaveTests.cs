/*
 * Drives the save menu of a started map and checks, through the files PersistXMLSerializer loads
 * back, which numbered slot each button writes, what the slot labels show, how an occupied slot
 * asks before overwriting, and how the server slot and its counter behave. Each test starts its
 * own map through Scene.StartMap, which gives it a fresh temporary save folder, so slots begin
 * empty. The last test points its second start back at the first start's folder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The save menu, its slots, the overwrite question and the server slot.
/// </summary>
public class SaveTests
{
    /// <summary>
    /// Opens the menu through SaveOrLooseMoney as the game does, then looks the opened menu up in
    /// the interface manager.
    /// </summary>
    private static SaveMenuNGUI OpenSaveMenu()
    {
        MapCore.InterfaceManager.GetInterface<SaveOrLooseMoney>().OpenSaveMenu();
        return MapCore.InterfaceManager.GetInterface<SaveMenuNGUI>();
    }

    private static string Label(SaveMenuNGUI menu, int index)
    {
        // Reads the menu's private label list by reflection; indexes 0 to 2 are the three visible
        // slots.
        return Scene.Field<List<UILabel>>(menu, "_saveLabels")[index].text;
    }

    private static int SavedMoney(int slot)
    {
        // Single throws unless the save holds exactly one human player.
        return PersistXMLSerializer.Load<SaveData>(slot).Players.Single(x => x.IsHuman).Money;
    }

    [Fact]
    public void SaveMenuShowsSlotsSavesAndAsksBeforeOverwriting()
    {
        Scene.StartMap();
        MapCore.InterfaceManager.ShowInterface<MapMenuNGUI>().OnSaveButtonPush();
        SaveMenuNGUI menu = OpenSaveMenu();
        Assert.Equal(new[] { "Slot 1: empty", "Slot 2: empty", "Slot 3: empty" }, Enumerable.Range(0, 3).Select(i => Label(menu, i)));

        // In the first campaign the first button writes file slot 2, and with it the server slot,
        // as the asserts below check.
        menu.SaveToSlot1();
        // One frame lets the menu close and the success dialog open.
        Host.Step();
        SaveData saved = PersistXMLSerializer.Load<SaveData>(2);
        Assert.Equal(MapCore.Map.Squads.Count(x => x.Alive), saved.Squads.Count);
        Assert.Equal(100, SavedMoney(2));
        Assert.Equal(1, saved.Turn);
        Assert.True(GameCore.CheckSaveExistance(Constants.ServerSlot));
        Assert.NotNull(MapCore.InterfaceManager.GetInterface<SaveSuccessfullDialog>());
        Assert.Null(MapCore.InterfaceManager.GetInterface<SaveMenuNGUI>());

        // Reopened because the successful save closed it; the label now carries the turn, in the
        // text GetSlotName builds for slot 2.
        menu = OpenSaveMenu();
        Assert.StartsWith("Turn 1, ", Label(menu, 0));
        Assert.Equal(GameCore.GetSlotName(2), Label(menu, 0));
        // Five more coins make the outcome visible: 100 means the old file survived, 105 that it
        // was overwritten.
        MapCore.Map.HumanPlayer.AddResourses(new ResourcesContainer { Money = 5 });
        menu.SaveToSlot1();
        var dialog = MapCore.InterfaceManager.GetInterface<DialogWindowNGUI>();
        Assert.Equal("This slot already holds a save. Overwrite it?", Scene.Field<UILabel>(dialog, "_text").text);
        // Button 0 declines: the file still holds 100 and the menu stays open.
        dialog.OnButtonPressed(0);
        Assert.Equal(100, SavedMoney(2));
        Assert.NotNull(MapCore.InterfaceManager.GetInterface<SaveMenuNGUI>());

        menu.SaveToSlot1();
        MapCore.InterfaceManager.GetInterface<DialogWindowNGUI>().OnButtonPressed(1);
        Assert.Equal(105, SavedMoney(2));
    }

    [Fact]
    public void ServerSlotIsWrittenUncheckedWithoutDialogAndCountsSavesUpToNine()
    {
        Scene.StartMap();
        SaveMenuNGUI menu = MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>();
        // Starting at 7, two server saves leave the counter at 0, and the second save replaces the
        // first without asking.
        AccountsManager.savecount = 7;
        menu.SaveToServerSlot();
        MapCore.Map.HumanPlayer.AddResourses(new ResourcesContainer { Money = 5 });
        menu.SaveToServerSlot();
        Assert.Equal(105, SavedMoney(Constants.ServerSlot));
        Assert.Equal(0, AccountsManager.savecount);
        Assert.Null(MapCore.InterfaceManager.GetInterface<DialogWindowNGUI>());
        Assert.Null(MapCore.InterfaceManager.GetInterface<SaveSuccessfullDialog>());
        Assert.NotNull(MapCore.InterfaceManager.GetInterface<SaveMenuNGUI>());
    }

    [Fact]
    public void SecondCampaignUsesSlotsFromHundredAndNoServerSlot()
    {
        Scene.StartMap(2);
        SaveMenuNGUI menu = MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>();
        // Campaign 2 sends the second button to file slot 101, not 3, and writes no server slot.
        menu.SaveToSlot2();
        Assert.True(GameCore.CheckSaveExistance(101));
        Assert.False(GameCore.CheckSaveExistance(3));
        Assert.False(GameCore.CheckSaveExistance(Constants.ServerSlot));

        menu = MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>();
        menu.Initialize();
        Assert.Equal("Slot 1: empty", Label(menu, 0));
        Assert.Equal(GameCore.GetSlotName(101), Label(menu, 1));
    }

    [Fact]
    public void SlotWrittenInAnEarlierRunShowsItsLabel()
    {
        Scene.StartMap();
        MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>().SaveToSlot3();
        // Kept now because the next StartMap resets the host and points it at a new temporary
        // folder.
        string folder = Application.persistentDataPath;
        string name = GameCore.GetSlotName(4);

        Scene.StartMap();
        // Pointing back at the old folder stands for a later run finding its earlier save.
        Host.SetPersistentDataPath(folder);
        SaveMenuNGUI menu = MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>();
        menu.Initialize();
        Assert.Equal(name, Label(menu, 2));
        Assert.Equal("Slot 1: empty", Label(menu, 0));
    }
}
