// Stand-in for the Unibill billing plug-in: a store item and its kind.
public enum PurchaseType
{
    Consumable,
    NonConsumable
}

public class PurchasableItem
{
    internal PurchasableItem(string id, PurchaseType purchaseType, string localizedPriceString)
    {
        Id = id;
        PurchaseType = purchaseType;
        this.localizedPriceString = localizedPriceString;
    }

    public string Id { get; }

    public PurchaseType PurchaseType { get; }

    public string localizedPriceString { get; }
}
