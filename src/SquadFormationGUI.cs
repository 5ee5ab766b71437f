/*
 * Builds a squad's formation view from its units and writes it back. Initialize puts each unit's
 * avatar in the column picked by its saved echelon number, drags move avatars between columns, and
 * PushChangesToSquad stores each column's index as the echelon of its units. The order of
 * _echelons is the echelon number in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A squad's formation, one column per echelon; an editable one takes avatars dragged between
/// echelons that have room.
/// </summary>
public class SquadFormationGUI : MonoBehaviour
{
    #region fields

    [SerializeField]
    private List<EchelonGUI> _echelons;
    [SerializeField]
    private UnitAvatar _avatarOriginal;

    #endregion

    #region methods

    public void Initialize(Squad squad, bool editable, bool showHealth)
    {
        foreach (UnitData unit in squad.Units)
        {
            // The saved echelon indexes _echelons directly, so it must lie between 0 and the
            // column count minus one.
            EchelonGUI echelon = _echelons[unit.XmlData.Echelon];
            var avatar = NGUITools.AddChild(echelon.gameObject, _avatarOriginal.gameObject).GetComponent<UnitAvatar>();
            echelon.AddUnit(avatar);
            avatar.Initialize(unit, showHealth);
            avatar.SetDrag(editable);
        }
        foreach (EchelonGUI echelon in _echelons)
        {
            echelon.Initialize();
            echelon.Anchor.OnDragIn += OnDragIn;
        }
    }

    private void OnDragIn(GameObject avatar, DragAnchor oldAnchor, DragAnchor newAnchor)
    {
        EchelonGUI echelon = _echelons.First(x => x.Anchor == newAnchor);
        // A column that already holds Constants.EchelonSize units does not take the avatar.
        if (echelon.Units.Count < Constants.EchelonSize)
        {
            echelon.AddUnit(avatar.GetComponentInChildren<UnitAvatar>());
        }
        foreach (EchelonGUI column in _echelons)
        {
            column.ShuffleUnits();
        }
    }

    /// <summary>
    /// Each unit takes the echelon of the column it stands in.
    /// </summary>
    public void PushChangesToSquad()
    {
        for (int i = 0; i < _echelons.Count; i++)
        {
            foreach (UnitAvatar avatar in _echelons[i].Units)
            {
                avatar.Unit.XmlData.Echelon = i;
            }
        }
    }

    #endregion
}
