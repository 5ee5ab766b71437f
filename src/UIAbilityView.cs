/*
 * Shows the chosen ability. PushContext sets the icon and the localized name, both keyed by the
 * ability's system name; the icon uses the same prefix as TabAbilityToggle.
 */
using UnityEngine;

/// <summary>
/// The ability chosen on a unit card.
/// </summary>
public class UIAbilityView : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;

    #endregion

    #region methods

    public void PushContext(AbilityInfo ability)
    {
        _icon.spriteName = "icon-ability-" + ability.OriginalData.SysName;
        _name.text = GlobalSettings.Localization.LocalizeString("ability-" + ability.OriginalData.SysName);
    }

    #endregion
}
