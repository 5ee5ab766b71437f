/*
 * Initialize shows the given quest's localized name, or nothing for null, then subscribes Refresh
 * to quest changes until the window is destroyed. Refresh fills the fixed set of list views in
 * order with the active quests.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest journal: the active quests, refilled whenever they change, and the quest it was opened on.
/// </summary>
public class QuestOverviewWindowNGUI : BaseInterface
{
    #region fields

    [SerializeField]
    private List<QuestListView> _quests;

    [SerializeField]
    private UILabel _questName;

    #endregion

    #region methods

    public void Initialize(Quest quest, QuestInfoPanelNGUI.ViewType viewType)
    {
        _questName.text = quest != null ? GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(quest)) : string.Empty;
        MapCore.QuestManager.ActiveQuestsChanged += Refresh;
        Refresh();
    }

    private void Refresh()
    {
        List<Quest> quests = MapCore.QuestManager.ActiveQuests;
        for (int i = 0; i < _quests.Count; i++)
        {
            // Every view is cleared first, and views past the quest count stay cleared; for
            // example, five views and two quests leave three cleared.
            _quests[i].Clear();
            if (i < quests.Count)
            {
                _quests[i].Initiazlie(quests[i]);
                _quests[i].gameObject.SetActive(true);
            }
        }
    }

    private void OnDestroy()
    {
        MapCore.QuestManager.ActiveQuestsChanged -= Refresh;
    }

    #endregion
}
