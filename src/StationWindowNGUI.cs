using System.Collections;
using UnityEngine;

/// <summary>
/// The journal of a station: its units and squads on the left, a unit's card on the right.
/// </summary>
public class StationWindowNGUI : BaseInterface
{
    #region fields

    /// <summary>
    /// The firstTab that opens the squads page; any other opens the units page.
    /// </summary>
    public const string SquadsTab = "squads";

    [SerializeField]
    private PaperController _leftPaper;
    [SerializeField]
    private PaperController _rightPaper;

    private UIJournalTabStationUnits _tab;

    #endregion

    #region properties

    protected override bool IsBigWindow
    {
        get { return true; }
    }

    #endregion

    #region methods

    public void Initialize(MapPoint position, string firstTab)
    {
        _tab = new UIJournalTabStationUnits(_leftPaper, _rightPaper);
        _tab.Initialize(position.GetStation());
        if (firstTab == SquadsTab)
        {
            _tab.LeftPaperControl.ShowSquadsPage();
        }
    }

    /// <summary>
    /// The page shown is left first, so the squads page hands its moves to the squads.
    /// </summary>
    public override IEnumerator Close()
    {
        _tab.LeftPaperControl.Cleanup();
        return base.Close();
    }

    #endregion
}
