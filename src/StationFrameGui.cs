using UnityEngine;

/// <summary>
/// The frame of the selected point's station: its name and owner, with its buttons.
/// </summary>
public class StationFrameGui : MonoBehaviour
{
    public enum ViewMode
    {
        Normal,
        Hide,
        NoButtons
    }

    #region fields

    private const float RefreshTime = 0.2f;

    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private GameObject _buttons;

    [SerializeField]
    private UILabel _name;

    [SerializeField]
    private UILabel _owner;

    private float _refreshEnd;

    #endregion

    #region properties

    /// <summary>
    /// The frame is still sliding after a mode change.
    /// </summary>
    public bool InRefresh
    {
        get { return Time.time < _refreshEnd; }
    }

    #endregion

    #region methods

    public void SetMode(ViewMode mode)
    {
        _panel.alpha = mode == ViewMode.Hide ? 0f : 1f;
        _buttons.SetActive(mode == ViewMode.Normal);
        _refreshEnd = Time.time + RefreshTime;
    }

    public void Refresh()
    {
        MapPoint point = MapCore.Map.SelectedMapPoint;
        Station station = point != null ? point.GetStation() : null;
        _name.text = station != null ? GlobalSettings.Localization.LocalizeStationName(point.SysName) : string.Empty;
        _owner.text = station != null
            ? GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateFactionNameKey(station.Owner.Faction))
            : string.Empty;
    }

    /// <summary>
    /// The journal button: the selected station's journal on its first page.
    /// </summary>
    public void OnJournalClick()
    {
        MapCore.Map.MapGui.OpenJournal(MapCore.Map.SelectedMapPoint);
    }

    #endregion
}
