/*
 * Shows the cards won: two text labels, a number shown as text, and a marker for each pack that
 * was won. Closing the window gives the HUD back, as a big window does.
 */
using UnityEngine;

/// <summary>
/// The cards won.
/// </summary>
public class CardsAfterAll : BaseInterface
{
    #region fields

    [SerializeField]
    private UILabel _card1;

    [SerializeField]
    private UILabel _card2;

    [SerializeField]
    private UILabel _card3;

    [SerializeField]
    private GameObject _zombiePack;

    [SerializeField]
    private GameObject _hellfirePack;

    #endregion

    protected override bool IsBigWindow
    {
        get { return true; }
    }

    public void Initialize(string card1, string card2, float card3, bool zombiepack, bool hellfirepack)
    {
        _card1.text = card1;
        _card2.text = card2;
        // A float is formatted with the current culture, so 2.5 may read "2.5" or "2,5".
        _card3.text = card3.ToString();
        _zombiePack.SetActive(zombiepack);
        _hellfirePack.SetActive(hellfirepack);
    }
}
