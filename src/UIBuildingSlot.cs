using UnityEngine;

/// <summary>
/// A building slot of a station: its building or free.
/// </summary>
public class UIBuildingSlot : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UILabel _name;

    #endregion

    #region methods

    public void PushContext(Building building)
    {
        _name.text = GlobalSettings.Localization.LocalizeString("building-" + building.SysName);
    }

    public void MakeFree()
    {
        _name.text = GlobalSettings.Localization.LocalizeString("ui-building-free");
    }

    #endregion
}
