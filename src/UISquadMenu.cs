/*
 * Shows one sprite button for each of the human player's visible named squads, in squad-name
 * order. A squad that cannot move gets a grey button, and the map GUI is told the same. Refresh
 * rebuilds the buttons from the current squads. SetMode shows or hides the panel and opens a short
 * window during which RefeshInProgress is true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The buttons of the human's named squads; a squad that cannot move any more is grey, here
/// and on the map.
/// </summary>
public class UISquadMenu : MonoBehaviour
{
    public enum ViewMode
    {
        Normal,
        Hide
    }

    #region fields

    private const float RefreshTime = 0.2f;

    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private List<UISprite> _squadButtons;

    private float _refreshEnd;

    #endregion

    #region properties

    public bool RefeshInProgress
    {
        get { return Time.time < _refreshEnd; }
    }

    #endregion

    #region methods

    public void SetMode(ViewMode mode)
    {
        _panel.alpha = mode == ViewMode.Normal ? 1f : 0f;
        // Example: a call at Time.time 10 keeps RefeshInProgress true until 10.2.
        _refreshEnd = Time.time + RefreshTime;
    }

    public void Refresh()
    {
        List<Squad> squads = MapCore.Map.HumanPlayer.Squads
            .Where(x => x.IsVisible && x.SquadName != SquadName.None).OrderBy(x => x.SquadName).ToList();
        for (int i = 0; i < _squadButtons.Count; i++)
        {
            // Buttons past the squad count are hidden, and squads past the button count get no
            // button.
            _squadButtons[i].gameObject.SetActive(i < squads.Count);
            if (i < squads.Count)
            {
                _squadButtons[i].spriteName = "icon-player-squad-" + squads[i].SquadName.ToString().ToLower();
                _squadButtons[i].color = squads[i].CanMove ? Color.white : Color.gray;
                MapCore.Map.MapGui.RefreshMapSquadsIndicators(squads[i].SquadName, squads[i].CanMove);
            }
        }
    }

    #endregion
}
