using UnityEngine;
using Soomla;

namespace Soomla {
	/// <summary>
	/// Store assets: only the three gold packs are defined; every other list is empty.
	/// </summary>
	public class SoomlaAssetsPets : IStoreAssets {
		public int GetVersion() {
			return 6;
		}
		
		/** Virtual Currencies **/
		
		public VirtualCurrency[] GetCurrencies() {
			return new VirtualCurrency[]{
			};
		}
		
		/** Virtual Goods **/
		
		public VirtualGood[] GetGoods() {
			return new VirtualGood[]{
			};
		}
		
		/** Virtual Currency Packs **/
		
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			return new VirtualCurrencyPack[]{
				GOLD_PACK_1_UM_PACK,
				GOLD_PACK_2_UM_PACK,
				GOLD_PACK_3_UM_PACK,
			};
		}
		
		/** Virtual Categories **/
		
		public VirtualCategory[] GetCategories() {
			return new VirtualCategory[]{
			};
		}
		
		/** NonConsumable Items **/
		
		public NonConsumableItem[] GetNonConsumableItems() {
			return new NonConsumableItem[]{
			};
		}
		
		/** Static Final Members **/

		public const string GOLD_CURRENCY_ITEM_ID = "currency_gold";
		/// <summary>
		/// Pack amounts are copied from SoomlaUtils when this type initializes; later changes to
		/// those fields do not reach the packs.
		/// </summary>
		public static VirtualCurrencyPack GOLD_PACK_1_UM_PACK = new VirtualCurrencyPack(
			"Gold Pack Small", // name
			"5.000 Extra Gold", // description
			GOLD_PACK_1_UM, // item id
			global::SoomlaUtils.GOLD_PACK_1_VALUE, // number of currencies in the pack
			GOLD_CURRENCY_ITEM_ID, // the currency associated with this pack
			new PurchaseWithMarket(GOLD_PACK_1_UM, 2));

		public static VirtualCurrencyPack GOLD_PACK_2_UM_PACK = new VirtualCurrencyPack(
			"Gold Pack Medium", // name
			"25.000 Extra Gold", // description
			GOLD_PACK_2_UM, // item id
			global::SoomlaUtils.GOLD_PACK_2_VALUE, // number of currencies in the pack
			GOLD_CURRENCY_ITEM_ID, // the currency associated with this pack
			new PurchaseWithMarket(GOLD_PACK_2_UM, 4));

		public static VirtualCurrencyPack GOLD_PACK_3_UM_PACK = new VirtualCurrencyPack(
			"Gold Pack Large", // name
			"100.000 Extra Gold", // description
			GOLD_PACK_3_UM, // item id
			global::SoomlaUtils.GOLD_PACK_3_VALUE, // number of currencies in the pack
			GOLD_CURRENCY_ITEM_ID, // the currency associated with this pack
			new PurchaseWithMarket(GOLD_PACK_3_UM, 10));



		/// <summary>
		/// SoomlaUtils.OnMarketPurchase credits coins by matching these ids; a purchased id it does
		/// not list grants nothing.
		/// </summary>
		public const string GOLD_PACK_1_UM = "gold_pack_1_um";
		public const string GOLD_PACK_2_UM = "gold_pack_2_um";
		public const string GOLD_PACK_3_UM = "gold_pack_3_um";
	}
}
