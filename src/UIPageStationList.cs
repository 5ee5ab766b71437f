/*
 * Paged list of all the human player's stations in stored order. A fixed set of StationListItem
 * widgets sharing one selection group shows them. OnInitialized subscribes to the group and shows
 * page 0; next and previous re-show a page and force the group to refresh. Selecting an item
 * closes the journal, selects the station's map point and raises StationSelected with that
 * station.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class UIPageStationList : UIPaperPage<int>
{
    #region fields

    #region events

    public Action<Station> StationSelected;

    #endregion

    #region Serialize fields

    [SerializeField]
    private List<StationListItem> _listItems;
    [SerializeField]
    private UIButton _prevButton;
    [SerializeField]
    private UIButton _nextButton;
    [SerializeField]
    private UILabel _navLabel;

    #endregion

    #region private

    private int _currentPage;
    private SelectionGroup _selectionGroup=new SelectionGroup();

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

        List<Station> stations = MapCore.Map.HumanPlayer.Stations;

        // Rounded up: 11 stations over 5 items give 3 pages, the last holding 1 station.
        int maxPage = Mathf.CeilToInt(stations.Count / (float)_listItems.Count);

        // Requests at or past the last page clamp to it and negatives clamp to 0; e.g. page 3 of 3
        // becomes 2. With no stations maxPage is 0, the page becomes -1 and the label reads '0/0'.
        if (page >= maxPage - 1)
        {
            _currentPage = maxPage - 1;
        }
        else if (page < 0)
        {
            _currentPage = 0;
        }

        // Page 2 with 5 items skips 10 stations and takes at most 5.
        List<Station> pageContent = stations.Skip(_currentPage * _listItems.Count).Take(_listItems.Count).ToList();


        for (int i = 0; i < _listItems.Count; i++)
        {
            if (i < pageContent.Count)
            {
                _listItems[i].gameObject.SetActive(true);
                _listItems[i].Initialize(pageContent[i],_selectionGroup);
            }
            else
            {
                _listItems[i].UiSelector.Enabled = false;
                _listItems[i].gameObject.SetActive(false);
            }
        }

        _navLabel.text = string.Format("{0}/{1}", _currentPage + 1, maxPage);
        // Each button is enabled only when a neighbouring page exists.
        _prevButton.isEnabled = _currentPage > 0;
        _nextButton.isEnabled = _currentPage < maxPage - 1;
    }

    public void ShowNextPage()
    {
        ShowPage(_currentPage + 1);
        _selectionGroup.ForceRefreshSelection();
    }

    public void ShowPrevPage()
    {
        ShowPage(_currentPage - 1);
        _selectionGroup.ForceRefreshSelection();
    }

    private void OnSelectionChanged(UISelector selector)
    {
        // The first item whose selector is selected wins; nothing happens if none is.
        StationListItem selectedItem = _listItems.FirstOrDefault(x=>x.UiSelector.Selected);

        if (selectedItem != null)
        {
            CloseNotepadAndSelectStation(selectedItem.Station);

            if (StationSelected != null)
            {
                StationSelected(selectedItem.Station);
            }
        }
    }

    private void CloseNotepadAndSelectStation(Station station)
    {
        UIJournalOverview journal = MapCore.InterfaceManager.GetInterface<UIJournalOverview>();

        // The journal is closed before the map coroutine that selects the station starts.
        journal.OnButtonBackPush();

        MapCore.Map.StartCoroutine(MapCore.Map.OnlySelectMapPoint(station.Position, false));
    }

    /// <summary>
    /// Clears StationSelected subscribers only; the group handler stays attached.
    /// </summary>
    public override void Cleanup()
    {
        StationSelected = null;
    }

    #endregion
}
