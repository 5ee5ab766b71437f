using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A squad on the map: its icon, selection, path markers and moves between points.
/// </summary>
public class SquadView : MonoBehaviour
{
    #region fields

    private const float MoveTime = 0.5f;

    [SerializeField]
    private UISprite _squadIcon;

    [SerializeField]
    private GameObject _body;

    [SerializeField]
    private GameObject _selection;

    [SerializeField]
    private List<UISprite> _pathMarkers;

    private Squad _squad;

    #endregion

    #region properties

    public UISprite SquadIconT
    {
        get { return _squadIcon; }
    }

    #endregion

    #region methods

    public void Initialize(Squad squad)
    {
        _squad = squad;
        transform.position = squad.CurrentPoint.transform.position;
        HideSelection();
        RefreshIcon(squad);
    }

    /// <summary>
    /// A named squad shows its name's icon, any other its faction's.
    /// </summary>
    public void RefreshIcon(Squad squad)
    {
        _squadIcon.spriteName = squad.SquadName != SquadName.None
            ? "icon-player-squad-" + squad.SquadName.ToString().ToLower()
            : "icon-squad-" + squad.Player.Faction.ToString().ToLower();
    }

    /// <summary>
    /// A marker on each point of the path that is not hidden.
    /// </summary>
    public void VisualizePath()
    {
        List<MapPoint> points = _squad.Path == null
            ? new List<MapPoint>()
            : _squad.Path.Select(x => x.End).Where(x => x.PointType != PointType.Hidden).ToList();
        for (int i = 0; i < _pathMarkers.Count; i++)
        {
            _pathMarkers[i].gameObject.SetActive(i < points.Count);
            if (i < points.Count)
            {
                _pathMarkers[i].transform.position = points[i].transform.position;
            }
        }
    }

    public void ClearMarkers()
    {
        foreach (UISprite marker in _pathMarkers)
        {
            marker.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        _body.SetActive(true);
    }

    public void Hide()
    {
        _body.SetActive(false);
    }

    public void ShowSelection()
    {
        _selection.SetActive(true);
    }

    public void HideSelection()
    {
        _selection.SetActive(false);
    }

    public IEnumerator Move(Vector3 from, Vector3 to)
    {
        for (float t = 0; t < MoveTime; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(from, to, t / MoveTime);
            yield return null;
        }
        transform.position = to;
    }

    /// <summary>
    /// The squad is gone: the view goes back to the pool.
    /// </summary>
    public void DestroySquard()
    {
        ClearMarkers();
        Pool.Push(gameObject);
    }

    #endregion
}
