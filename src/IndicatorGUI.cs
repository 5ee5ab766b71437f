using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The map's point highlights: where the selected squad can go, and map point clicks.
/// </summary>
public class IndicatorGUI : MonoBehaviour
{
    #region fields

    private const float HighlightStep = 0.05f;

    [SerializeField]
    private List<UISprite> _markers;

    private readonly List<MapPoint> _highlighted = new List<MapPoint>();

    #endregion

    #region methods

    /// <summary>
    /// Redraws the highlights; they go when no squad is selected.
    /// </summary>
    public void Refresh()
    {
        if (MapCore.Map.SelectedSquad == null)
        {
            _highlighted.Clear();
        }
        for (int i = 0; i < _markers.Count; i++)
        {
            _markers[i].gameObject.SetActive(i < _highlighted.Count);
            if (i < _highlighted.Count)
            {
                _markers[i].transform.position = _highlighted[i].transform.position;
            }
        }
    }

    /// <summary>
    /// Highlights, one after another, the points the selected squad can reach; showOthers adds the
    /// points of the human's other squads that can still move.
    /// </summary>
    public IEnumerator HighlightMapPoints(bool showOthers)
    {
        _highlighted.Clear();
        Squad squad = MapCore.Map.SelectedSquad;
        var points = new List<MapPoint>();
        if (squad != null && squad.CanMove)
        {
            points.AddRange(squad.CurrentPoint.GetNormalPassableConnections());
        }
        if (showOthers)
        {
            points.AddRange(MapCore.Map.HumanPlayer.Squads.Where(x => x != squad && x.IsVisible && x.CanMove).Select(x => x.CurrentPoint));
        }
        foreach (MapPoint point in points.Distinct())
        {
            _highlighted.Add(point);
            Refresh();
            yield return new WaitForSeconds(HighlightStep);
        }
    }

    public void HideMapPointHightLight()
    {
        _highlighted.Clear();
        Refresh();
    }

    /// <summary>
    /// With a human squad selected that can move there, the squad sets off; otherwise the point is
    /// selected with the human's squad standing there.
    /// </summary>
    public void OnMapPointClick(MapPoint mapPoint)
    {
        Map map = MapCore.Map;
        Squad squad = map.SelectedSquad;
        if (squad != null && squad.Player.IsHuman && squad.CanMove && squad.SetNewCommand(mapPoint))
        {
            map.StartCoroutine(map.MoveSquad(squad));
            return;
        }
        map.StartCoroutine(map.OnlySelectMapPoint(mapPoint));
        map.MapGui.CheckAndSelectSquads(mapPoint);
    }

    #endregion
}
