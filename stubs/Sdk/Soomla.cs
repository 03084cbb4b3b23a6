// Stand-in for the billing SDK: the store types the game declares its gold packs with. Nothing here
// makes a purchase (billing answers unpaid); only a test's own call raises a StoreEvents delegate.
using System;

namespace Soomla
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
		NonConsumableItem[] GetNonConsumableItems();
	}

	public class VirtualCurrency { }
	public class VirtualGood { }
	public class VirtualCategory { }
	public class NonConsumableItem { }

	public class PurchaseWithMarket
	{
		public PurchaseWithMarket(string productId, double price) { }
	}

	public class PurchasableVirtualItem
	{
		public string ItemId;
	}

	// The pack's amount is credited by the game's own purchase handler.
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType)
		{
			ItemId = itemId;
		}
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem, string, string> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action OnStoreControllerInitialized;
		public static Action<string> OnUnexpectedErrorInStore;
	}

	public static class StoreController
	{
		public static void Initialize(IStoreAssets storeAssets)
		{
			if (StoreEvents.OnStoreControllerInitialized != null) StoreEvents.OnStoreControllerInitialized();
		}
	}
}
