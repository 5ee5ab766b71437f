// Stand-in for the Unibill billing plug-in: answers unpaid; only a test's own call records or completes purchases.
using System;
using System.Collections.Generic;
using Unibill;

public static class Unibiller
{
    static readonly Dictionary<string, PurchasableItem> _items = new Dictionary<string, PurchasableItem>();
    static readonly Dictionary<string, int> _purchaseCounts = new Dictionary<string, int>();

    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseRefunded;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<bool> onTransactionsRestored;

    public static void Initialise(List<ProductDefinition> runtimeProducts = null)
    {
        // The stand-in's inventory needs no set-up: items are made on first request.
    }

    /// <summary>The item with that id; an unknown id gives a consumable with no price.</summary>
    public static PurchasableItem GetPurchasableItemById(string id)
    {
        if (!_items.TryGetValue(id, out PurchasableItem item))
            _items[id] = item = new PurchasableItem(id, PurchaseType.Consumable, "");
        return item;
    }

    /// <summary>Stand-in only, for tests: a started purchase completes and counts instead of failing.</summary>
    public static bool CompletePurchases { get; set; }

    /// <summary>No store is reachable: every purchase fails at once, unless a test completes them.</summary>
    public static void initiatePurchase(PurchasableItem item, string developerPayload = "")
    {
        if (!CompletePurchases)
        {
            onPurchaseFailed?.Invoke(item);
            return;
        }
        _purchaseCounts[item.Id] = GetPurchaseCount(item) + 1;
        onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item));
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        return _purchaseCounts.TryGetValue(item.Id, out int count) ? count : 0;
    }

    public static void restoreTransactions()
    {
        onTransactionsRestored?.Invoke(true);
    }

    /// <summary>Stand-in only, for tests: defines an item and how often it was bought.</summary>
    public static void SetItem(string id, PurchaseType type, int purchaseCount, string localizedPrice = "")
    {
        _items[id] = new PurchasableItem(id, type, localizedPrice);
        _purchaseCounts[id] = purchaseCount;
    }

    /// <summary>Stand-in only, for tests: forgets all items and purchases (event subscribers stay).</summary>
    public static void Reset()
    {
        _items.Clear();
        _purchaseCounts.Clear();
        CompletePurchases = false;
    }
}
