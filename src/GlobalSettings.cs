/// <summary>
/// Shared localization and station-tag data, each loaded on first use and cached, plus builders for
/// the localization keys of quests, squad names, unit stories and factions.
/// </summary>
public static class GlobalSettings
{
    private static Localization _localization;
    private static StationTags _stationTags;

    public static Localization Localization
    {
        get { return _localization ?? (_localization = DataBase.Load<Localization>("Localization")); }
    }

    public static StationTags StationTags
    {
        get { return _stationTags ?? (_stationTags = DataBase.Load<StationTags>("StationTags")); }
    }

    public static string CreateQuestNameKey(Quest quest)
    {
        // Quest keys keep SysName's case, unlike the enum-based keys below.
        return "quest-" + quest.SysName + "-name";
    }

    public static string CreateSquadNameKey(SquadName squadName)
    {
        return "squad-name-" + squadName.ToString().ToLower();
    }

    public static string CreateUnitStoryKey(UnitData unit)
    {
        return "unit-story-" + unit.UnitOriginalData.SystemName;
    }

    public static string CreateFactionNameKey(Faction faction)
    {
        // The enum name is lowercased, so Faction.Traders gives faction-traders.
        return "faction-" + faction.ToString().ToLower();
    }
}
