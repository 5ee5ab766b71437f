using UnityEngine;

/// <summary>
/// The card shop with the card packs' prices.
/// </summary>
public class CardsMarket : BaseInterface
{
    #region fields

    [SerializeField]
    private UILabel _randomPrice;

    [SerializeField]
    private UILabel _presetPrice;

    #endregion

    #region properties

    /// <summary>
    /// Opened over the arena, which stays open: closing the shop leaves the HUD collapsed.
    /// </summary>
    public bool fromarena { get; set; }

    protected override bool IsBigWindow
    {
        get { return !fromarena; }
    }

    #endregion

    #region methods

    public void Initialize()
    {
        _randomPrice.text = PurchaseManager.Instance.ExtractProductPrice(Metro2033Product.Cards_Random);
        _presetPrice.text = PurchaseManager.Instance.ExtractProductPrice(Metro2033Product.Cards_Preset);
    }

    #endregion
}
