using System;
using UnityEngine;

/// <summary>
/// An ability's tab on a unit card; turning its UIToggle on selects the ability.
/// </summary>
public class TabAbilityToggle : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UISprite _icon;

    #endregion

    #region properties

    public UIAbilityInfo Ability { get; private set; }

    #endregion

    public event Action<TabAbilityToggle> OnSelected;

    #region methods

    public void Initialize(UIAbilityInfo ability)
    {
        Ability = ability;
        _icon.spriteName = "icon-ability-" + ability.Ability.OriginalData.SysName;
        EventDelegate.Add(GetComponent<UIToggle>().onChange, OnToggleChange);
    }

    private void OnToggleChange()
    {
        if (UIToggle.current.value && OnSelected != null)
        {
            OnSelected(this);
        }
    }

    #endregion
}
