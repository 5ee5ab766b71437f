/*
 * Shows the unit that a card names, with its name and avatar taken from the unit database entry
 * for the card's system name. Closing the window gives the HUD back.
 */
using UnityEngine;

/// <summary>
/// A card's unit offered to the squads.
/// </summary>
public class CardsToSquads : BaseInterface
{
    #region fields

    [SerializeField]
    private UILabel _name;

    [SerializeField]
    private UISprite _avatar;

    #endregion

    protected override bool IsBigWindow
    {
        get { return true; }
    }

    public void Initialize(UnitCardsCollection card)
    {
        UnitOriginalData unit = GameCore.DataBase.Units[card.cardsys];
        _name.text = unit.Name;
        _avatar.spriteName = unit.AvatarName;
    }
}
