/*
 * Routes push-notification calls to the iOS or Android plugin, chosen by Application.platform at
 * each call, and does nothing on any other platform, where the getters return string.Empty.
 * AssignTags reads purchase state through PurchaseManager.Instance and turns it into three integer
 * tags, so it should run only once that instance can answer purchase queries.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PushNotificationsAdapter
{
	public static void AssignTags()
	{
		// The chapter tag counts either Book1_Part2 or Book1_Part3 as owned; with the shown
		// managers, owning Book1_Full also makes each part report as purchased.
		bool chaptersPurchased = PurchaseManager.Instance.CheckNonConsumableProductPurchased(Metro2033Product.Book1_Part2) || PurchaseManager.Instance.CheckNonConsumableProductPurchased(Metro2033Product.Book1_Part3);
		// Sums the purchase counts of the three bullet packs; for example, counts 0, 2 and 1 give
		// 3, so the bullets tag becomes 1.
		int bulletsCount = PurchaseManager.Instance.GetPurchaseCount(Metro2033Product.BulletsBig) + PurchaseManager.Instance.GetPurchaseCount(Metro2033Product.BulletsHuge) + PurchaseManager.Instance.GetPurchaseCount(Metro2033Product.BulletsSmall);
		bool bulletsBought = bulletsCount > 0;

		// MetroAll is always set to 1 on every device that runs this method.
		setIntTag(PushTag.MetroAll.ToString(), 1);
		setIntTag(PushTag.MetroChapters.ToString(), chaptersPurchased ? 1 : 0);
		setIntTag(PushTag.MetroBullets.ToString(), bulletsBought ? 1 : 0);
	}

	public static void registerForRemoteNotifications()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PushNotificationsIOS.registerForRemoteNotifications();
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			PushNotificationsAndroid.Instance.registerForPushNotifications();
		}
	}

	public static void unregisterForRemoteNotifications()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PushNotificationsIOS.unregisterForRemoteNotifications();
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			PushNotificationsAndroid.Instance.unregisterForPushNotifications();
		}
	}

	public static void setIntTag(string tagName, int tagValue)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PushNotificationsIOS.setIntTag(tagName, tagValue);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			PushNotificationsAndroid.Instance.setIntTag(tagName, tagValue);
		}
	}

	public static void setStringTag(string tagName, string tagValue)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PushNotificationsIOS.setStringTag(tagName, tagValue);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			PushNotificationsAndroid.Instance.setStringTag(tagName, tagValue);
		}
	}

	public static void clearNotificationCenter()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PushNotificationsIOS.clearNotificationCenter();
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			PushNotificationsAndroid.Instance.clearLocalNotifications();
		}
	}

	public static void setListTag(string tagName, List<object> tagValues)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PushNotificationsIOS.setListTag(tagName, tagValues);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			PushNotificationsAndroid.Instance.setListTag(tagName, tagValues);
		}
	}

	public static string getPushToken()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return PushNotificationsIOS.getPushToken();
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			return PushNotificationsAndroid.Instance.getPushToken();
		}

		// Reached in the editor and on any non-mobile platform; callers get an empty token rather
		// than null.
		return string.Empty;
	}

	public static string getPushwooshHWID()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return PushNotificationsIOS.getPushwooshHWID();
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			return PushNotificationsAndroid.Instance.getPushwooshHWID();
		}
		
		// Same fallback as getPushToken: non-mobile platforms get an empty string.
		return string.Empty;
	}
}
