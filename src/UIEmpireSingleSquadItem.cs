/*
 * Shows one squad on the empire page: its icon, one avatar per unit up to the number of avatar
 * slots, and its current station's localized name. Avatar slots past the unit count are hidden,
 * and activation changes only when the state differs. The selector is reset to unselected, joined
 * to the page's group and enabled, so a reused item starts unselected.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UIEmpireSingleSquadItem : MonoBehaviour
{
    #region fields

    #region properties

    public Squad Squad
    {
        get;
        private set;
    }

    #endregion

    #region Serializable

    [SerializeField]
    private List<UnitAvatar> _units;
    [SerializeField]
    private SquadIcon _squadIcon;
    [SerializeField]
    private UILabel _stationName;

    #endregion

    #region public

    public UISelector UiSelector;

    #endregion

    #endregion

    #region methods

    public void SetSquad(Squad squad, SelectionGroup selectionGroup)
    {
        Squad = squad;

        _squadIcon.Initialize(squad);

        for (int i = 0; i < _units.Count; i++)
        {
            if (i < squad.Units.Count)
            {
                if (!_units[i].gameObject.activeSelf)
                {
                    _units[i].gameObject.SetActive(true);
                }
                _units[i].Initialize(squad.Units[i],true,null);
            }
            else
            {
                if (_units[i].gameObject.activeSelf)
                {
                    _units[i].gameObject.SetActive(false);
                }
            }
        }

        UiSelector.Selected = false;
        UiSelector.PushSelectionGroup(selectionGroup);
        UiSelector.Enabled = true;

        // The squad must have a current station here.
        _stationName.text = GlobalSettings.Localization.LocalizeStationName(squad.CurrentStation.Position.SysName);
    }

    #endregion
}
