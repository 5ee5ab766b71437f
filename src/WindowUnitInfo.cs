using UnityEngine;

/// <summary>
/// A unit's card over the battle, with its abilities.
/// </summary>
public class WindowUnitInfo : BaseInterface
{
    #region fields

    [SerializeField]
    private TabUnitInfo _unitInfo;
    [SerializeField]
    private TavUnitAbilities _abilities;

    #endregion

    #region methods

    public void Initialize(UnitContext context, bool back)
    {
        _unitInfo.OnInitialized(context, back);
        _abilities.Initialize(context.Unit);
    }

    private void OnDestroy()
    {
        _unitInfo.Cleanup();
    }

    #endregion
}
