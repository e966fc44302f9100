// Stand-in for the Unibill billing plug-in: a store that answers unpaid. Its catalogue is what the host
// lists; a purchase fails unless a test's own call has set takesPayment, and then it is recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string Id { get; private set; }
	public string localizedPriceString { get; private set; }

	public PurchasableItem(string id, string localizedPriceString)
	{
		Id = id;
		this.localizedPriceString = localizedPriceString;
	}
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<bool> onTransactionsRestored;

	public static readonly List<PurchasableItem> catalogue = new List<PurchasableItem>();
	// Only a test's own call sets this.
	public static bool takesPayment;
	private static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

	public static void Initialise()
	{
		if (onBillerReady != null)
		{
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return catalogue.Find(item => item.Id == id);
	}

	public static int GetPurchaseCount(string id)
	{
		int count;
		purchases.TryGetValue(id, out count);
		return count;
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null)
		{
			onTransactionsRestored(purchases.Count > 0);
		}
	}

	public static void initiatePurchase(string id, string developerPayload = "")
	{
		PurchasableItem item = GetPurchasableItemById(id);
		if (!takesPayment || item == null)
		{
			Debug.Log("store: purchase of " + id + " failed, not paid");
			if (onPurchaseFailed != null)
			{
				onPurchaseFailed(item);
			}
			return;
		}
		purchases[id] = GetPurchaseCount(id) + 1;
		Debug.Log("store: purchased " + id);
		if (onPurchaseComplete != null)
		{
			onPurchaseComplete(item);
		}
	}

	// Host side: a new run starts with no listeners, catalogue or purchases, and unpaid.
	public static void Clear()
	{
		onBillerReady = null;
		onPurchaseComplete = null;
		onPurchaseFailed = null;
		onTransactionsRestored = null;
		catalogue.Clear();
		purchases.Clear();
		takesPayment = false;
	}
}
