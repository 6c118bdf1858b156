// Stand-in for the Soomla store plug-in: an unpaid in-memory store, nothing is ever bought.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public readonly string ItemId;
		protected VirtualItem(string name, string desc, string itemId) { ItemId = itemId; }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public readonly PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string desc, string itemId, PurchaseType type) : base(name, desc, itemId) { PurchaseType = type; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string desc, string itemId) : base(name, desc, itemId) {}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string desc, string itemId, int currencyAmount, string currencyItemId, PurchaseType type)
			: base(name, desc, itemId, type) {}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string desc, string itemId, PurchaseType type) : base(name, desc, itemId, type) {}
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string desc, string itemId, PurchaseType type) : base(name, desc, itemId, type) {}
	}

	public class VirtualCategory
	{
		public VirtualCategory(string name, List<string> goodsItemIds) {}
	}

	public abstract class PurchaseType {}

	public class PurchaseWithMarket : PurchaseType
	{
		public readonly MarketItem MarketItem;
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
	}

	public class MarketItem
	{
		public string MarketPriceAndCurrency;
		public long MarketPriceMicros;

		public MarketItem(string productId, double price)
		{
			// This is always a dollar price built from the given number; Soomla fills it from the
			// market's localized price.
			MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
			MarketPriceMicros = (long)Math.Round(price * 1000000);
		}
	}

	public static class StoreInfo
	{
		internal static readonly Dictionary<string, VirtualItem> sItems = new Dictionary<string, VirtualItem>();

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (itemId == null || !sItems.TryGetValue(itemId, out item))
				throw new KeyNotFoundException("Virtual item not found: " + itemId);
			return item;
		}
	}

	public static class SoomlaStore
	{
		public static void Initialize(IStoreAssets assets)
		{
			List<VirtualItem> items = new List<VirtualItem>(assets.GetCurrencies());
			items.AddRange(assets.GetGoods());
			items.AddRange(assets.GetCurrencyPacks());
			foreach (VirtualItem item in items)
				StoreInfo.sItems[item.ItemId] = item;
		}

		/// <summary>
		/// Restoring ends at once with false; Soomla asks the market and passes true when the
		/// restore succeeds.
		/// </summary>
		public static void RestoreTransactions() { StoreEvents.OnRestoreTransactionsStarted?.Invoke(); StoreEvents.OnRestoreTransactionsFinished?.Invoke(false); }
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
			StoreEvents.OnMarketPurchaseStarted?.Invoke(pvi);
			UnityEngine.Debug.Log("SOOMLA/UNITY purchase of " + itemId + " was cancelled (unpaid stand-in)");
			// Each purchase ends cancelled and OnMarketPurchase is never raised. Soomla opens the
			// market and raises that event once the item is paid.
			StoreEvents.OnMarketPurchaseCancelled?.Invoke(pvi);
		}
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted, OnMarketPurchaseCancelled;
		public static Action OnRestoreTransactionsStarted;
		public static Action<bool> OnRestoreTransactionsFinished;
	}
}
