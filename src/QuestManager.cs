/*
 * Holds a map's quests, split into main and side lists, and the quest variables they read. The
 * constructor sets "turn" to 1, unit deaths raise per-faction counters, and listeners hear of
 * quest changes only when FireActiveQuestsChanged is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestManager
{
    #region properties

    public QuestDataContext DataContext { get; private set; }

    public List<Quest> ActiveQuests { get; private set; }

    public List<Quest> SideQuests { get; private set; }

    public event Action ActiveQuestsChanged;

    #endregion

    #region methods

    public QuestManager(List<Quest> quests)
    {
        DataContext = new QuestDataContext();
        DataContext.SetValue("turn", 1);
        ActiveQuests = quests.Where(x => !x.Side).ToList();
        SideQuests = quests.Where(x => x.Side).ToList();
    }

    /// <summary>
    /// The first active quest's name for analytics, empty outside the map.
    /// </summary>
    public static string ExtractActiveQuestName()
    {
        if (MapCore.QuestManager == null)
        {
            return string.Empty;
        }
        Quest quest = MapCore.QuestManager.ActiveQuests.FirstOrDefault();
        return quest != null ? quest.SysName : string.Empty;
    }

    public void FireActiveQuestsChanged()
    {
        // The call is skipped when no listener is subscribed.
        if (ActiveQuestsChanged != null)
        {
            ActiveQuestsChanged();
        }
    }

    /// <summary>
    /// Counts the units a faction has lost, as "killed-<faction>".
    /// </summary>
    public void HandleUnitDeath(UnitData unit, Faction faction)
    {
        // The faction name is lowercased; an unset counter reads 0, so the first loss stores 1.
        string key = "killed-" + faction.ToString().ToLower();
        DataContext.SetValue(key, DataContext.GetValue(key) + 1);
    }

    #endregion
}
