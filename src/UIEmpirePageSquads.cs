/*
 * Paged list of the human player's visible squads in descending squad-name order. A fixed set of
 * item widgets sharing one selection group shows them. OnInitialized subscribes to the group and
 * shows page 0; next and previous re-show a page and force the group to refresh. Selecting an item
 * closes the journal, focuses that squad on the map and raises SquadSelected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class UIEmpirePageSquads: UIPaperPage<int>
{
    #region fields

    #region events

    public Action<Squad> SquadSelected;

    #endregion

    #region SerializeFields

    [SerializeField]
    private List<UIEmpireSingleSquadItem> _listItems;
    [SerializeField]
    private UIButton _prevButton;
    [SerializeField]
    private UIButton _nextButton;
    [SerializeField]
    private UILabel _navLabel;

    #endregion

    #region private

    private int _currentPage;
    

    SelectionGroup _selectionGroup = new SelectionGroup();

    #endregion

    #endregion

    #region methods

    protected override void OnInitialized(int context)
    {
        _selectionGroup.SelectionChanged+=OnSelectionChanged;
        ShowPage(0);
    }

    private void ShowPage(int page)
    {
        _currentPage = page;

        List<Squad> squads = MapCore.Map.HumanPlayer.Squads.Where(x=>x.IsVisible).OrderBy(y=>y.SquadName).ToList();

        // OrderBy sorts ascending, so reversing gives descending squad-name order.
        squads.Reverse();

        // Rounded up, e.g. 7 squads over 3 items give 3 pages; with no squads the result is 0.
        int maxPage = Mathf.CeilToInt(squads.Count/(float)_listItems.Count);

        // Pages at or past the last clamp to the last, e.g. page 5 of 3 becomes 2. With no squads
        // maxPage is 0, the page becomes -1 and the label reads '0/0'.
        if (page >= maxPage-1)
        {
            _currentPage = maxPage-1;
        }
        else if (page < 0)
        {
            _currentPage = 0;
        }

        List<Squad> pageContent = squads.Skip(_currentPage*_listItems.Count).Take(_listItems.Count).ToList();

        for (int i = 0; i < _listItems.Count; i++)
        {
            if (i < pageContent.Count)
            {
                _listItems[i].gameObject.SetActive(true);
                _listItems[i].SetSquad(pageContent[i],_selectionGroup);
            }
            else
            {
                _listItems[i].UiSelector.Enabled = false;
                _listItems[i].gameObject.SetActive(false);
            }
        }

        _navLabel.text = string.Format("{0}/{1}", _currentPage + 1, maxPage);
        _prevButton.isEnabled = _currentPage > 0;
        _nextButton.isEnabled = _currentPage < maxPage-1;
    }

    public void ShowNextPage()
    {
        ShowPage(_currentPage+1);
        _selectionGroup.ForceRefreshSelection();
    }

    public void ShowPrevPage()
    {
        ShowPage(_currentPage - 1);
        _selectionGroup.ForceRefreshSelection();
    }

    private void OnSelectionChanged(UISelector selector)
    {
        // The first item whose selector is selected is taken; nothing happens if none is.
        UIEmpireSingleSquadItem selectedItem = _listItems.FirstOrDefault(x=>x.UiSelector.Selected);

        if (selectedItem != null)
        {
            CloseAndSelectSquad(selectedItem.Squad);

            if (SquadSelected != null)
            {
                SquadSelected(selectedItem.Squad);
            }
        }
    }

    private void CloseAndSelectSquad(Squad squad)
    {
        UIJournalOverview journal = MapCore.InterfaceManager.GetInterface<UIJournalOverview>();

        journal.OnButtonBackPush();

        // Player squads are selected through the map GUI by name; other types only get their
        // current map point selected.
        if (squad.SquadType == SquadType.Player)
        {
            MapCore.Map.MapGui.OnSquadClick(squad.SquadName);
        }
        else
        {
            MapCore.Map.StartCoroutine(MapCore.Map.OnlySelectMapPoint(squad.CurrentPoint));
        }
    }

    /// <summary>
    /// Only the event subscribers are dropped; the selection group handler stays attached.
    /// </summary>
    public override void Cleanup()
    {
        SquadSelected = null;
    }

    #endregion
}
