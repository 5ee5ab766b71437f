/*
 * Fills a scrolling grid with one NotebookStationItem per station of the human player, cloning a
 * template object for each row. Initialize must run first: it stores the parent and builds the
 * item list. Each item gets OnStationSelected as its close callback. When an item calls it, every
 * item's callback is cleared and the parent is asked to go back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NotebookFactionOverview : MonoBehaviour
{
    #region fields

    #region SerializedFields

    [SerializeField]
    private UIGrid _stationsGrid;
    [SerializeField]
    private GameObject _stationInfoOriginal;
    [SerializeField]
    private UIScrollView _scrollViewStation;

    public UILabel nostationslabel;

    #endregion

    private List<NotebookStationItem> _stationItems;
    private BaseInterface _parent;

    #endregion

    #region methods

    public void Initialize(BaseInterface parent)
    {
        _parent= parent;

        _stationItems = new List<NotebookStationItem>();

        List<Station> stations = MapCore.Map.HumanPlayer.Stations;

        // The no-stations label is hidden only when the player holds more than one station; with
        // zero or one station it keeps its current state.
        if (stations.Count() > 1)
        {
            nostationslabel.gameObject.SetActive(false);
        }

        
        foreach (Station station in stations)
        {

            // The station whose Index is 208 gets no row.
            if (station.Index != 208)
            {
                GameObject go = NGUITools.AddChild(_stationsGrid.gameObject, _stationInfoOriginal);

                NotebookStationItem item = go.GetComponent<NotebookStationItem>();
                item.Initialize(station, OnStationSelected);
                _stationItems.Add(item);
            }
        }

        _stationsGrid.Reposition();
        _scrollViewStation.ResetPosition();
    }

    private void OnStationSelected()
    {

        foreach (var item in _stationItems)
        {
            item.Cleanup();
        }

        _parent.OnButtonBackPush();
        _parent = null;
    }
    #endregion
}
