namespace Soomla.Store
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// This class defines our game's economy, which includes virtual goods, virtual currencies,
	/// currency packs, and virtual categories.
	/// </summary>
	public class FofSoomlaAssets : IStoreAssets 
	{
		/** The following are IDs for the virtual items, your can replace these IDs with any that you
				want, as long as they are unique.
		 */

		public const string FOF_GOLD_COIN_ITEM_ID = "currency_gold_coin";

		public const string GOLD_COIN_PACK_0_ITEM_ID = "gold_coin_pack_0";
		public const string GOLD_COIN_PACK_0_PRODUCT_ID = "YOUR_PRODUCT_ID_UNLOCK_ALL";

		public const string GOLD_COIN_PACK_1_ITEM_ID = "gold_coin_pack_1";
		public const string GOLD_COIN_PACK_1_PRODUCT_ID = "YOUR_PRODUCT_ID_UNLOCK_ALL";

		public const string GOLD_COIN_PACK_2_ITEM_ID = "gold_coin_pack_2";
		public const string GOLD_COIN_PACK_2_PRODUCT_ID = "YOUR_PRODUCT_ID_ALL_IN_ONE";

		public const string NO_ADS_LIFETIME_ITEM_ID = "no_ads";
		public const string NO_ADS_LIFETIME_PRODUCT_ID = "YOUR_PRODUCT_ID_REMOVE_ADS";

		#region Define Virutal Currency

		public static VirtualCurrency FOF_GOLD_COIN = new VirtualCurrency(
				"GoldCoin", "", FOF_GOLD_COIN_ITEM_ID
				);

		#endregion

		#region Define Virtual Currency Packs

		public static VirtualCurrencyPack GOLD_COIN_PACK_0 = new VirtualCurrencyPack(
				"1500 Gold Coins", // name
				"Test refund of an item", // description
				GOLD_COIN_PACK_0_ITEM_ID, // item id
				1500, // number of currencies in the pack
				FOF_GOLD_COIN_ITEM_ID, // the currency associated with this pack
				new PurchaseWithMarket(GOLD_COIN_PACK_0_PRODUCT_ID, 0.99)
				);

		public static VirtualCurrencyPack GOLD_COIN_PACK_1 = new VirtualCurrencyPack(
				"4000 Gold Coins", // name
				"Test refund of an item", // description
				GOLD_COIN_PACK_1_ITEM_ID, // item id
				4000, // number of currencies in the pack
				FOF_GOLD_COIN_ITEM_ID, // the currency associated with this pack
				new PurchaseWithMarket(GOLD_COIN_PACK_1_PRODUCT_ID, 1.99)
				);

		public static VirtualCurrencyPack GOLD_COIN_PACK_2 = new VirtualCurrencyPack(
				"10000 Gold Coins", // name
				"Test refund of an item", // description
				GOLD_COIN_PACK_2_ITEM_ID, // item id
				10000, // number of currencies in the pack
				FOF_GOLD_COIN_ITEM_ID, // the currency associated with this pack
				new PurchaseWithMarket(GOLD_COIN_PACK_2_PRODUCT_ID, 2.99)
				);

		#endregion

		#region Define Virutal Category

		public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
				"General", new List<string>() {}
				);

		#endregion

		#region Define Non consumable virtual item

		public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
				"No Ads", // name
				"No More Ads!", // description
				NO_ADS_LIFETIME_ITEM_ID, // item id
				new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 0.99));


		#endregion

		#region Array Getter

		/**
		 * This function is the asset version number. It needs to increase every time changes are
	 	 * made to any virtual items in this file.
		 */
		public int GetVersion() {
			return 1;
		}
		/** This function returns an array all the virtual currencies that are defined in this
				game's economy.
		 */
		public VirtualCurrency[] GetCurrencies() {
			return new VirtualCurrency[]{FOF_GOLD_COIN};
		}
		/** This function returns an array all the virtual goods that are defined in this
				game's economy.
		 */
		public VirtualGood[] GetGoods() {
			return new VirtualGood[]{NO_ADS_LTVG};
		}
		/** This function returns an array all the virtual currency packs that are defined in this
				game's economy.
		 */
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			return new VirtualCurrencyPack[]{GOLD_COIN_PACK_0, GOLD_COIN_PACK_1, GOLD_COIN_PACK_2};
		}

		/** This function returns an array all the virtual categories that are defined in this
				game's economy.
		 */
		public VirtualCategory[] GetCategories() {
			return new VirtualCategory[]{GENERAL_CATEGORY};
		}

		#endregion
	}
}
