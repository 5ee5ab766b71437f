using System.Linq;
using UnityEngine;

/// <summary>
/// The bunker: the unit cards the player owns.
/// </summary>
public class BarrackWindowNGUI : BaseInterface
{
    [SerializeField]
    private UILabel _cards;

    protected override bool IsBigWindow
    {
        get { return true; }
    }

    public void Initialize()
    {
        _cards.text = string.Join("\n", CardsManager.Cards.Select(x => GameCore.DataBase.Units[x.cardsys].Name));
    }
}
