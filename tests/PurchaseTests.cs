/*
 * Checks the Unibill-based purchase managers, the push notification tags, the rating component's
 * settings and an opponent card. Unibiller's test controls decide whether purchases succeed and
 * which items count as owned. Fresh resets the host, gives it a new temporary data folder, resets
 * Unibiller and adds an analytics component whose recorded events the tests read. Every test calls
 * Fresh first, so each one starts from reset host and store state.
 */
using System.Collections.Generic;
using System.IO;
using Unibill;
using UnityEngine;
using Xunit;
using P = Metro2033Product;

/// <summary>
/// The store back ends, push tags and the rating prompt; the opponent card.
/// </summary>
public class PurchaseTests
{
    static GoogleAnalyticsV4 Fresh()
    {
        Host.Reset();
        Host.SetPersistentDataPath(Directory.CreateTempSubdirectory("game-tests").FullName);
        Unibiller.Reset();
        return new GameObject("Analytics").AddComponent<GoogleAnalyticsV4>();
    }

    static void Bought(PurchaseManagerInstance store, P product, PurchaseType type, int count, string price = "")
    {
        // Marks a product as owned in Unibiller, under the store's product id for it, with a count
        // and an optional price string.
        Unibiller.SetItem(store.Products[product].ProductId, type, count, price);
    }

    [Fact]
    public void StoreBuysChecksOwnershipPricesRestoresAndSetsPushTags()
    {
        GoogleAnalyticsV4 analytics = Fresh();
        PurchaseManagerInstance store = PurchaseManager.Instance;
        Assert.IsType<UnibillPurchaseManagerInstance>(store);
        var results = new List<bool>();
        // Purchases fail until CompletePurchases is set. Each attempt reports to the callback and
        // records a Fail or Success analytics event.
        store.PurchaseProduct(P.BulletsSmall, results.Add);
        Assert.Equal(new[] { false }, results);
        Assert.Contains(analytics.Events, x => x.Contains("ResourceStore_Buy_Bullets_Small_Fail"));
        Unibiller.CompletePurchases = true;
        store.PurchaseProduct(P.BulletsSmall, results.Add);
        Assert.Equal(new[] { false, true }, results);
        Assert.Equal(1, store.GetPurchaseCount(P.BulletsSmall));
        Assert.Contains(analytics.Events, x => x.Contains("ResourceStore_Buy_Bullets_Small_Success"));
        Unibiller.Reset();

        // Owning part 2 does not make the full book owned. Owning part 3 does count as the full
        // book for the ad check, with a purchase count of 1.
        Assert.False(store.CheckNonConsumableProductPurchased(P.Book1_Part2));
        Bought(store, P.Book1_Part2, PurchaseType.NonConsumable, 1);
        Assert.True(store.CheckNonConsumableProductPurchased(P.Book1_Part2));
        Assert.False(store.CheckNonConsumableProductPurchased(P.Book1_Full));
        Bought(store, P.Book1_Part3, PurchaseType.NonConsumable, 1);
        Assert.True(store.CheckNonConsumableProductPurchasedForAd(P.Book1_Full));
        Assert.Equal(1, store.GetPurchaseCount(P.Book1_Full));

        // A price given with the item is kept. Setting the item again with no price leaves that
        // price, and a product never given one reads 0.00$.
        Bought(store, P.BulletsBig, PurchaseType.Consumable, 2, "1.99 EUR");
        Assert.Equal("1.99 EUR", store.ExtractProductPrice(P.BulletsBig));
        Bought(store, P.BulletsBig, PurchaseType.Consumable, 2);
        Assert.Equal("1.99 EUR", store.ExtractProductPrice(P.BulletsBig));
        Assert.Equal("0.00$", store.ExtractProductPrice(P.BulletsHuge));

        int restored = 0;
        store.PurchasesRestored += () => restored++;
        // RestorePurchases raises PurchasesRestored exactly once.
        store.RestorePurchases();
        Assert.Equal(1, restored);

        // On the host's default platform no iOS tags are set. On Android, with books and bullets
        // owned, all three tags are 1. On iPhone after Unibiller.Reset only the first tag is 1.
        PushNotificationsAdapter.AssignTags();
        Assert.Empty(PushNotificationsIOS.Tags);
        Host.SetPlatform(RuntimePlatform.Android);
        PushNotificationsAdapter.AssignTags();
        var tags = PushNotificationsAndroid.Instance.Tags;
        Assert.Equal(new object[] { 1, 1, 1 }, new[] { tags["MetroAll"], tags["MetroChapters"], tags["MetroBullets"] });
        Host.SetPlatform(RuntimePlatform.IPhonePlayer);
        Unibiller.Reset();
        PushNotificationsAdapter.AssignTags();
        tags = PushNotificationsIOS.Tags;
        Assert.Equal(new object[] { 1, 0, 0 }, new[] { tags["MetroAll"], tags["MetroChapters"], tags["MetroBullets"] });

        // Adding UniRateCustom fills the bundle id and market package name of UniRate.Instance.
        new GameObject("Rate").AddComponent<UniRateCustom>();
        Assert.Equal("com.example.game", UniRate.Instance.applicationBundleID);
        Assert.Equal("com.example.game", UniRate.Instance.marketPackageName);
    }

    [Fact]
    public void OpponentCardClickRaisesItsNameAndEnablesTheButtonAgainAfterASecond()
    {
        Fresh();
        PlayerToFight card = Host.Placeholder("Card").AddComponent<PlayerToFight>();
        card.PlayerName.text = "Rival";
        var names = new List<string>();
        card.OnClick += e => names.Add(e.opponentname);
        // The click raises OnClick with the label's name and disables the attack button. The
        // button is still off at 0.9 s, and by 1.1 s it is back on in its Normal state.
        card.OnClickMethod();
        Assert.Equal(new[] { "Rival" }, names);
        Assert.False(card.AttackButton.enabled);
        Host.RunSeconds(0.9f);
        Assert.False(card.AttackButton.enabled);
        Host.RunSeconds(0.2f);
        Assert.True(card.AttackButton.enabled);
        Assert.Equal(UIButtonColor.State.Normal, card.AttackButton.state);
    }

    [Fact]
    public void BooksGiftOwnsWhatIsAskedButNotForAds()
    {
        Fresh();
        var store = new UnibillPurchaseManagerInstance();
        // With the booksgift pref at 1, books count as owned for the normal check but not for the
        // ad check; at 0 that ownership is gone.
        PlayerPrefs.SetInt("booksgift", 1);
        Assert.True(store.CheckNonConsumableProductPurchased(P.Book1_Full));
        Assert.True(store.CheckNonConsumableProductPurchased(P.Book1_Part3));
        Assert.False(store.CheckNonConsumableProductPurchasedForAd(P.Book1_Part3));
        PlayerPrefs.SetInt("booksgift", 0);
        Assert.False(store.CheckNonConsumableProductPurchased(P.Book1_Part3));
    }

    [Fact]
    public void PremiumAndWp8ManagersGiveBooksWithoutTheStoreAndSendTheRestToIt()
    {
        GoogleAnalyticsV4 analytics = Fresh();
        // Both managers grant the book without the store and report true, but fail the bullets
        // purchase. Only those two failures are logged, each with a quest field.
        foreach (var store in new UnibillPurchaseManagerInstance[] { new UnibillPremiumPurchaseManager(), new UnibillWP8PurchaseManagerInstance() })
        {
            var results = new List<bool>();
            store.PurchaseProduct(P.Book1_Part2, results.Add);
            store.PurchaseProduct(P.BulletsHuge, results.Add);
            Assert.Equal(new[] { true, false }, results);
            Assert.True(store.CheckNonConsumableProductPurchased(P.Book1_Full));
        }
        Assert.Equal(2, analytics.Events.Count);
        Assert.All(analytics.Events, x => Assert.Contains("ResourceStore_Buy_Bullets_Huge_Fail|quest=", x));
        Assert.True(new UnibillPremiumPurchaseManager().IsPremium);
    }

    [Fact]
    public void EditorManagerThatOwnsEveryBookIsNotPickedOutsideTheEditor()
    {
        Fresh();
        var editor = new EditorPurchaseManagerInstance();
        var results = new List<bool>();
        // The editor manager succeeds any purchase and owns every book. Outside the editor,
        // PurchaseManager.Instance is a different type that owns no book here.
        editor.PurchaseProduct(P.BulletsBig, results.Add);
        Assert.Equal(new[] { true }, results);
        Assert.True(editor.CheckNonConsumableProductPurchased(P.Book1_Full));
        Assert.IsNotType<EditorPurchaseManagerInstance>(PurchaseManager.Instance);
        Assert.False(PurchaseManager.Instance.CheckNonConsumableProductPurchased(P.Book1_Full));
    }
}
