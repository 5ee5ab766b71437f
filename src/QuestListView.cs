/*
 * One quest row: Initiazlie stores the quest and shows its localized name, and Clear empties both
 * before the base clear runs.
 */
using UnityEngine;

public class QuestListView : ControlledUIObject
{
    #region fields

    #region properties

    public Quest Quest
    {
        get;
        private set;
    }

    #endregion

    #region private

    [SerializeField]
    private UILabel _name;

    #endregion

    #endregion

    #region methods

    public void Initiazlie(Quest quest)
    {
        Quest = quest;

        _name.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(quest));
    }

    public override void Clear()
    {
        _name.text = string.Empty;
        Quest = null;

        base.Clear();
    }

    #endregion
}
