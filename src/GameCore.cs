/// <summary>
/// Static access to the unit database and to save slots: the database is loaded on first use and
/// cached, and a slot is written from the live map's players and living squads, then read back
/// through the XML persister.
/// </summary>
public static class GameCore
{
    private static DataBase _dataBase;

    public static DataBase DataBase
    {
        // Loads only while the cached field is null, so later gets reuse the same instance.
        get { return _dataBase ?? (_dataBase = DataBase.Load<DataBase>("Units")); }
    }

    public static bool CheckSaveExistance(int slot)
    {
        return PersistXMLSerializer.Exists<SaveData>(slot);
    }

    public static string GetSlotName(int slot)
    {
        // Reads the whole saved file back only to take its label.
        return PersistXMLSerializer.Load<SaveData>(slot).Name;
    }

    public static void SaveToFile(int slot)
    {
        // The squads, the players' resources and the turn, labelled with the turn and the time.
        var data = new SaveData
        {
            Turn = Map.TurnNumber,
            Name = GlobalSettings.Localization.LocalizeString("ui-turns-counter") + " " + Map.TurnNumber + ", " +
                   System.DateTime.Now.ToString("yyyy-MM-dd HH:mm")
        };
        // Only faction, human flag, money and food are written per player; Relations is left
        // unset.
        foreach (Player player in MapCore.Map.Players)
        {
            data.Players.Add(new MapData.PlayerEntry
            {
                Faction = player.Faction,
                IsHuman = player.IsHuman,
                Money = player.Resources.Money,
                Food = player.Resources.Food
            });
        }
        foreach (Squad squad in MapCore.Map.Squads)
        {
            // Dead squads are left out of the save.
            if (squad.Alive)
            {
                data.Squads.Add(squad.GenerateData());
            }
        }
        PersistXMLSerializer.Save(data, slot);
        UnityEngine.Debug.Log("Saved to slot " + slot + ": " + data.Name);
    }
}
