using System.Collections;
using UnityEngine;

/// <summary>
/// The notebook: the stations overview and the empire's station and squad lists.
/// </summary>
public class NotebookWindowNGUI : UIJournalOverview
{
    #region fields

    [SerializeField]
    private UILabel _faction;
    [SerializeField]
    private NotebookFactionOverview _factionOverview;
    [SerializeField]
    private UIPageStationList _stationList;
    [SerializeField]
    private UIEmpirePageSquads _squadList;

    #endregion

    #region methods

    public void Initialize()
    {
        Initialize(MapCore.Map.HumanPlayer);
    }

    /// <summary>
    /// Opened on a faction: its name heads the notebook.
    /// </summary>
    public void Initialize(Player player)
    {
        _faction.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateFactionNameKey(player.Faction));
        _factionOverview.Initialize(this);
        _stationList.Initialize(0);
        _squadList.Initialize(0);
    }

    public override IEnumerator Close()
    {
        _stationList.Cleanup();
        _squadList.Cleanup();
        return base.Close();
    }

    #endregion
}
