using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The units a station offers, with their prices; a click hires one and closes the window.
/// </summary>
public class StationUnitsHire : BaseInterface
{
    #region fields

    /// <summary>
    /// Set when a hire window closes, so the notebook refreshes its squads.
    /// </summary>
    public static bool hirewindowclosed;

    [SerializeField]
    private SquadIcon _target;
    [SerializeField]
    private List<UnitAvatar> _units;

    #endregion

    public event Action<UnitData> UnitHire;

    #region methods

    /// <summary>
    /// The target squad's emblem is shown when there is one.
    /// </summary>
    public void Initialize(List<UnitData> unitsForHire, Squad target)
    {
        _target.gameObject.SetActive(target != null);
        if (target != null)
        {
            _target.Initialize(target);
        }
        for (int i = 0; i < _units.Count; i++)
        {
            _units[i].gameObject.SetActive(i < unitsForHire.Count);
            if (i < unitsForHire.Count)
            {
                UnitData unit = unitsForHire[i];
                _units[i].Initialize(unit, false, unit.UnitOriginalData.HireCost[unit.Level].ToString());
                _units[i].Click += OnUnitClick;
            }
        }
    }

    private void OnUnitClick(GameObject avatar)
    {
        if (UnitHire != null)
        {
            UnitHire(avatar.GetComponent<UnitAvatar>().Unit);
        }
        StartCoroutine(Close());
    }

    public override IEnumerator Close()
    {
        hirewindowclosed = true;
        return base.Close();
    }

    #endregion
}
