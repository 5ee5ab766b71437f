/*
 * Fills the right paper for one unit: the info tab gets the whole context and the abilities tab
 * gets the unit, and the info tab's hire and dismiss requests are passed on as UnitHire and
 * UnitDismiss.
 */
using System;
using UnityEngine;

/// <summary>
/// The journal's right paper: a unit's card and its abilities.
/// </summary>
public class UIPaperUnitInfo : MonoBehaviour
{
    #region fields

    [SerializeField]
    private TabUnitInfo _unitInfo;
    [SerializeField]
    private TavUnitAbilities _abilities;

    #endregion

    #region events

    public event Action<UnitData> UnitHire;
    public event Action<UnitData> UnitDismiss;

    #endregion

    #region methods

    public void Initialize(UnitContext context)
    {
        _unitInfo.UnitHire += OnUnitHire;
        _unitInfo.UnitDismiss += OnUnitDismiss;
        _unitInfo.OnInitialized(context);
        _abilities.Initialize(context.Unit);
    }

    private void OnUnitHire(UnitData unit)
    {
        if (UnitHire != null)
        {
            UnitHire(unit);
        }
    }

    private void OnUnitDismiss(UnitData unit)
    {
        if (UnitDismiss != null)
        {
            UnitDismiss(unit);
        }
    }

    /// <summary>
    /// The info tab is cleaned up only when this object is destroyed, not each time another unit is
    /// shown.
    /// </summary>
    private void OnDestroy()
    {
        _unitInfo.Cleanup();
    }

    #endregion
}
