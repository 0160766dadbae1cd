using Soomla.Store;

namespace Soomla.Store.Example
{
	public class FishAssets : IStoreAssets
	{
		/// <summary>
		/// Every pack names this currency by FISH_CURRENCY_ITEM_ID, so the ID here and the ID in
		/// each pack must stay the same.
		/// </summary>
		public static VirtualCurrency FISH_CURRENCY = new VirtualCurrency(
			"Goldfish",                                 // name
			"",                                 // description
			FishAssets.FISH_CURRENCY_ITEM_ID                            // item id
			);

		/** Virtual Currency Packs **/

		// Product: 100 Goldfish
		public static VirtualCurrencyPack FISH_HUNDRED= new VirtualCurrencyPack(
			"100 Goldfish",                                 		// name
			"100 Goldfish! Use them to play the game or unlock new and exciting cats!", // description
			FishAssets.FISHHUNDRED_PACK_PRODUCT_ID,							// item id
			100,                                           		// number of currencies in the pack
			FishAssets.FISH_CURRENCY_ITEM_ID,                           // the currency associated with this pack
			new PurchaseWithMarket(FishAssets.FISHHUNDRED_PACK_PRODUCT_ID, 0.99)      // purchase type, value for purchase with real money is in US Dollars. 
			);

		// Product: 225 Goldfish
		public static VirtualCurrencyPack FISH_TWOHUNDREDTWNTYFIVE= new VirtualCurrencyPack(
			"225 Goldfish",                                 		// name
			"225 Goldfish! Use them to play the game or unlock new and exciting cats!", // description
			FishAssets.FISHTWOHUNDREDTWNTYFIVE_PACK_PRODUCT_ID,							// item id
			225,                                           		// number of currencies in the pack
			FishAssets.FISH_CURRENCY_ITEM_ID,                           // the currency associated with this pack
			new PurchaseWithMarket(FishAssets.FISHTWOHUNDREDTWNTYFIVE_PACK_PRODUCT_ID, 1.99)      // purchase type, value for purchase with real money is in US Dollars. 
			);

		// Product: 600 Goldfish
		public static VirtualCurrencyPack FISH_SIXHUNDRED= new VirtualCurrencyPack(
			"600 Goldfish!",                                 		// name
			"600 Goldfish! Use them to play the game or unlock new and exciting cats!", // description
			FishAssets.FISHSIXHUNDRED_PACK_PRODUCT_ID,							// item id
			600,                                           		// number of currencies in the pack
			FishAssets.FISH_CURRENCY_ITEM_ID,                           // the currency associated with this pack
			new PurchaseWithMarket(FishAssets.FISHSIXHUNDRED_PACK_PRODUCT_ID, 4.99)      // purchase type, value for purchase with real money is in US Dollars. 
			);

		// Product: 1250 Goldfish
		public static VirtualCurrencyPack FISH_TWELVEFIFTY= new VirtualCurrencyPack(
			"1250 Goldfish!!!",                                 		// name
			"1250 Goldfish! Use them to play the game or unlock new and exciting cats!", // description
			FishAssets.FISHTWELVEFIFTY_PACK_PRODUCT_ID,							// item id
			1250,                                           		// number of currencies in the pack
			FishAssets.FISH_CURRENCY_ITEM_ID,                           // the currency associated with this pack
			new PurchaseWithMarket(FishAssets.FISHTWELVEFIFTY_PACK_PRODUCT_ID, 9.99)      // purchase type, value for purchase with real money is in US Dollars. 
			);
				
		/// <summary>
		/// These are compile-time constants, so the static fields above can use them even though
		/// they are declared earlier in the file. Each pack ID serves as both its item ID and its
		/// market product ID.
		/// </summary>
		public const string FISH_CURRENCY_ITEM_ID = "currency_fish";
		public const string FISHHUNDRED_PACK_PRODUCT_ID = "fish100";
		public const string FISHTWOHUNDREDTWNTYFIVE_PACK_PRODUCT_ID = "fish225";
		public const string FISHSIXHUNDRED_PACK_PRODUCT_ID = "fish600";
		public const string FISHTWELVEFIFTY_PACK_PRODUCT_ID = "fish1250";


        /** IStoreAssets **/

        public int GetVersion() {
            // The version stays 0 whatever the catalogue holds.
            return 0;
        }

        public VirtualCurrency[] GetCurrencies() {
            return new VirtualCurrency[] {FISH_CURRENCY};
        }

        public VirtualGood[] GetGoods() {
            // Returns empty arrays rather than null, so a caller can iterate without a null check.
            return new VirtualGood[] {};
        }

        public VirtualCurrencyPack[] GetCurrencyPacks() {
            // Larger packs give more fish per dollar: 100 / 0.99 ≈ 101 fish, while 1250 / 9.99 ≈
            // 125 fish. Each call builds a new array, but the array holds the same shared static
            // pack instances.
            return new VirtualCurrencyPack[] { FISH_HUNDRED, FISH_TWOHUNDREDTWNTYFIVE, FISH_SIXHUNDRED, FISH_TWELVEFIFTY };
        }

        public VirtualCategory[] GetCategories() {
            return new VirtualCategory[] {};
        }
		
        public NonConsumableItem[] GetNonConsumableItems() {
            return new NonConsumableItem[] {};
        }

    }
}
