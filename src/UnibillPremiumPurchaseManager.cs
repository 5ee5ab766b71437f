/*
 * Premium form of the Unibill-backed manager: it reports premium, treats every non-consumable
 * check as owned, and registers only the three bullet packs as store products. PurchaseProduct
 * grants book products at once without the store and otherwise runs a store purchase whose outcome
 * arrives through Unibiller's static events. Each handler records an analytics event tagged with
 * the active quest and turn before reporting to the caller. The base constructor still initialises
 * Unibiller and hooks restore notifications.
 */
using System;
using System.Collections.Generic;
using Unibill;
using UnityEngine;

public class UnibillPremiumPurchaseManager : UnibillPurchaseManagerInstance
{

	#region implemented abstract members of UnibillPurchaseManagerInstance

	public override bool IsPremium {
		get {
			return true;
		}
	}

	/// <summary>
	/// The base products are not added; only the three bullet packs are registered, under
	/// identifiers that differ from the base ones.
	/// </summary>
	public override void FillDefaultProducts(Dictionary<Metro2033Product, ProductInfo> products)
	{
		products.Add(Metro2033Product.BulletsSmall, new ProductInfo("metro2033wars.dark.bullets.small"));
		products.Add(Metro2033Product.BulletsBig, new ProductInfo("metro2033wars.dark.bullets.big"));
		products.Add(Metro2033Product.BulletsHuge, new ProductInfo("metro2033wars.dark.bullets.huge"));
	}

	#endregion

	public override bool CheckNonConsumableProductPurchasedForAd(Metro2033Product product)
	{
		return true;
	}
	/// <summary>
	/// Returns true for any product, so the inherited GetPurchaseCount reports 1 for each book
	/// product.
	/// </summary>
	public override bool CheckNonConsumableProductPurchased(Metro2033Product product)
	{
		return true;
	}

	public override void PurchaseProduct(Metro2033Product product, Action<bool> callback)
	{
		// Book products already count as owned in this class, so the callback gets true
		// synchronously and no store request is made.
		if (product == Metro2033Product.Book1_Full || product == Metro2033Product.Book1_Part2 || product == Metro2033Product.Book1_Part3)
		{
			if (callback != null)
				callback(true);
			return;

		}

		PurchasableItem purchasableItem = Unibiller.GetPurchasableItemById(this.Products[product].ProductId);
		
		// Starts as an empty action so the handlers below can capture the variable; they call
		// whatever it holds when they run, which by then is the unsubscribe lambda assigned
		// further down.
		Action onCleanDelegates = () =>
		{

		};
		
		Action<PurchasableItem> onPurchaseFailed = x => 
		{
			
			// The static events fire for any item, so only the item started here is handled; after
			// the first matching outcome all four handlers are removed and later events are
			// ignored.
			if (x.Id == purchasableItem.Id)
			{
				string analyticsEvent = this.CombineFailName(product);
				var keysvalues = new Dictionary<string,string>();
				keysvalues["quest"] = QuestManager.ExtractActiveQuestName();
				keysvalues["turn"] = Map.TurnNumber.ToString();
				
				AnalyticsLogger.LogEvent(analyticsEvent, keysvalues, true, false);

				if (callback != null)
					callback(false);
				onCleanDelegates();
			}

		};
		
		Action<PurchasableItem> onPurchaseRefunded = x => 
		{
			if (x.Id == purchasableItem.Id)
			{
				string analyticsEvent = this.CombineRefundName(product);
				var keysvalues = new Dictionary<string,string>();
				keysvalues["quest"] = QuestManager.ExtractActiveQuestName();
				keysvalues["turn"] = Map.TurnNumber.ToString();
				
				AnalyticsLogger.LogEvent(analyticsEvent, keysvalues, true, false);

				// A refund still reports true to the caller.
				if (callback != null)
					callback(true);
				onCleanDelegates();
			}
		};
		
		Action<PurchasableItem> onPurchaseCancelled = x => 
		{
			Debug.Log("Canceled");
			this.PrintUnibillerErrors();
			if (x.Id == purchasableItem.Id)
			{
				string analyticsEvent = this.CombineCanceledName(product);
				var keysvalues = new Dictionary<string,string>();
				keysvalues["quest"] = QuestManager.ExtractActiveQuestName();
				keysvalues["turn"] = Map.TurnNumber.ToString();
				
				AnalyticsLogger.LogEvent(analyticsEvent, keysvalues, true, false);

				if (callback != null)
					callback(false);
				onCleanDelegates();
			}

		};
		
		Action<PurchaseEvent> onPurchaseCompleteEvent = x => 
		{
			Debug.Log("Completed");
			this.PrintUnibillerErrors();
			if (x.PurchasedItem.Id == purchasableItem.Id)
			{
				string analyticsEvent = this.CombineSuccessName(product);
				var keysvalues = new Dictionary<string,string>();
				keysvalues["quest"] = QuestManager.ExtractActiveQuestName();
				keysvalues["turn"] = Map.TurnNumber.ToString();
				
				AnalyticsLogger.LogEvent(analyticsEvent, keysvalues, true, false);

				if (callback != null)
					callback(true);
				onCleanDelegates();
			}
		};
		
		onCleanDelegates = () =>
		{
			Unibiller.onPurchaseFailed -= onPurchaseFailed;
			Unibiller.onPurchaseRefunded -= onPurchaseRefunded;
			Unibiller.onPurchaseCancelled -= onPurchaseCancelled;
			Unibiller.onPurchaseCompleteEvent -= onPurchaseCompleteEvent;
		};
		
		Unibiller.onPurchaseFailed += onPurchaseFailed;
		Unibiller.onPurchaseRefunded += onPurchaseRefunded;
		Unibiller.onPurchaseCancelled += onPurchaseCancelled;
		Unibiller.onPurchaseCompleteEvent += onPurchaseCompleteEvent;
		
		Unibiller.initiatePurchase(purchasableItem, string.Empty);
	}
}
