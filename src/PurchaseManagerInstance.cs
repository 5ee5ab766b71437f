using System;
using System.Collections.Generic;

/// <summary>
/// A store back end: the store ids of the products and the purchases made through it.
/// </summary>
public abstract class PurchaseManagerInstance
{
    #region fields

    /// <summary>
    /// Raised when the store has restored the earlier purchases.
    /// </summary>
    public event Action PurchasesRestored = delegate { };

    #endregion

    #region properties

    public Dictionary<Metro2033Product, ProductInfo> Products { get; private set; }

    public abstract bool IsPremium { get; }

    #endregion

    #region methods

    protected PurchaseManagerInstance()
    {
        Products = new Dictionary<Metro2033Product, ProductInfo>();
        FillDefaultProducts(Products);
    }

    protected void RaisePurchasesRestored()
    {
        PurchasesRestored();
    }

    public abstract void FillDefaultProducts(Dictionary<Metro2033Product, ProductInfo> products);

    public abstract void PurchaseProduct(Metro2033Product product, Action<bool> callback);

    /// <summary>
    /// Whether the book chapters are owned, for the ads.
    /// </summary>
    public abstract bool CheckNonConsumableProductPurchasedForAd(Metro2033Product product);

    public abstract bool CheckNonConsumableProductPurchased(Metro2033Product product);

    /// <summary>
    /// The store's localized price.
    /// </summary>
    public abstract string ExtractProductPrice(Metro2033Product product);

    public abstract void RestorePurchases();

    public abstract int GetPurchaseCount(Metro2033Product product);

    #endregion
}
