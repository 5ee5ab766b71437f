/*
 * Switches the station's left paper between its units page and its squads page, and turns their
 * unit picks into events. Initialize must run first: it stores the station, hides both pages and
 * shows the units page, so CurrentPage is set before Cleanup is called. Every switch goes through
 * ShowPage, and the page just shown is initialized again with the station. Picks on the units page
 * go out by their action; picks on the squads page go out as ViewUnitSelected with a Dismiss
 * action.
 */
using System;
using UnityEngine;

/// <summary>
/// The journal's left paper for a station: the units page and the squads page.
/// </summary>
public class UIPaperStationUnits : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UIPageStationUnits _unitsPage;
    [SerializeField]
    private UIPageStationSquads _squadsPage;

    private Station _station;

    #endregion

    #region properties

    public UIPaperPageBase CurrentPage { get; private set; }

    #endregion

    #region events

    public event Action<UnitContext> ViewUnitSelected;
    public event Action<UnitContext> HireUnitSelected;
    public event Action TabChaged;

    #endregion

    #region methods

    public void Initialize(Station station)
    {
        _station = station;
        _unitsPage.UnitSelected += OnUnitSelected;
        _unitsPage.gameObject.SetActive(false);
        _squadsPage.gameObject.SetActive(false);
        // CurrentPage is still null here, so this first switch neither cleans up a page nor raises
        // TabChaged.
        ShowUnitsPage();
    }

    /// <summary>
    /// NGUI tab button.
    /// </summary>
    public void ShowUnitsPage()
    {
        // Asking for the page already shown returns false, so that page is not initialized again.
        if (ShowPage(_unitsPage))
        {
            _unitsPage.Initialize(_station);
        }
    }

    /// <summary>
    /// NGUI tab button.
    /// </summary>
    public void ShowSquadsPage()
    {
        if (ShowPage(_squadsPage))
        {
            _squadsPage.OnUnitSelected = OnSquadUnitSelected;
            _squadsPage.Initialize(_station);
        }
    }

    public void Cleanup()
    {
        CurrentPage.Cleanup();
    }

    /// <summary>
    /// The page shown is left for the new one; false when the new one is already shown.
    /// </summary>
    private bool ShowPage(UIPaperPageBase page)
    {
        if (CurrentPage == page)
        {
            return false;
        }
        if (CurrentPage != null)
        {
            CurrentPage.Cleanup();
            CurrentPage.gameObject.SetActive(false);
            if (TabChaged != null)
            {
                TabChaged();
            }
        }
        CurrentPage = page;
        page.gameObject.SetActive(true);
        return true;
    }

    private void OnUnitSelected(UnitContext context)
    {
        // Example: a context with Action Hire goes to HireUnitSelected; one with Dismiss or
        // ReadOnly goes to ViewUnitSelected.
        Action<UnitContext> handler = context.Action == UnitAction.Hire ? HireUnitSelected : ViewUnitSelected;
        if (handler != null)
        {
            handler(context);
        }
    }

    private void OnSquadUnitSelected(UnitData unit)
    {
        if (ViewUnitSelected != null)
        {
            ViewUnitSelected(new UnitContext { Unit = unit, Action = UnitAction.Dismiss });
        }
    }

    #endregion
}
