// Stand-in for the Unibill billing plug-in. It never takes payment: no purchase completes and a
// restore finds nothing owned. Its items are the game's inventory file, one item id a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public enum UnibillState { }

public class PurchasableItem
{
	public string Id;
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;

	public static PurchasableItem[] AllPurchasableItems
	{
		get
		{
			string inventory = Path.Combine(AppContext.BaseDirectory, "Resources", "unibillInventory.txt");
			return File.ReadAllLines(inventory).Where(line => line.Trim() != "").Select(line => new PurchasableItem { Id = line.Trim() }).ToArray();
		}
	}

	public static void initiatePurchase(PurchasableItem item)
	{
		Debug.Log("Unibiller: purchase of " + item.Id + " not taken (billing is a stand-in)");
	}

	public static void restoreTransactions()
	{
		Debug.Log("Unibiller: restore found nothing owned");
	}
}
