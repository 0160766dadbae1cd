/*
 * Holds static store data: the currency and pack lists loaded by `Init`, and the first currency's
 * balance. `UpdateBalances` copies that balance into `GameStateManager.Fish`. It reads
 * `VirtualCurrencies.Count`, so it must not run before `Init` has set the list.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;

namespace Soomla.Store.Example{
	
	public static class SoomlaStoreInfo{
		public static int CurrencyBalance = 0;
		public static Dictionary<String, int> GoodsBalances = new Dictionary<String, int>();
		public static List<VirtualCurrency> VirtualCurrencies = null;
		public static List<VirtualCurrencyPack> VirtualCurrencyPacks = null;
		
		public static void UpdateBalances() {
			if (VirtualCurrencies.Count > 0){
				// Only the first currency is tracked.
				CurrencyBalance = StoreInventory.GetItemBalance(VirtualCurrencies[0].ItemId);
				// A game value of 100 with an empty stored balance is treated as a first start,
				// and 100 are granted. `CurrencyBalance` is not re-read after the grant, so the
				// lines below still see the earlier 0.
				if (GameStateManager.Fish == 100 && CurrencyBalance == 0){
					UnityEngine.Debug.Log("This was probably the Initial Start of Game... Give the user 100 Fish!");
					StoreInventory.GiveItem(VirtualCurrencies[0].ItemId, GameStateManager.Fish);
				}
				int temp = GameStateManager.Fish;
				GameStateManager.Fish = CurrencyBalance;
				// Both values are capped at 999999999. For example, a balance of 1000000005 sets
				// `Fish` to 999999999 and takes 6 from the store.
				if(GameStateManager.Fish >= 999999999){
					GameStateManager.Fish = 999999999;
				}
				if (CurrencyBalance >= 999999999){
					int ct = CurrencyBalance - 999999999;
					StoreInventory.TakeItem(VirtualCurrencies[0].ItemId, ct);
				}
				
				// Also check for Fail Fish set to 0
				if(UnityEngine.Application.loadedLevel == 1 && temp == 0){
					// This fires only in level 1 when `Fish` was 0 before the sync.
					// DONT_REQUIRE_LISTENER lets the broadcast go out even when nothing is
					// listening.
					Messenger.Broadcast("CHECK_FISH", MessengerMode.DONT_REQUIRE_LISTENER);
				}
			}
		}
		
		public static void Init() {
			VirtualCurrencies = StoreInfo.GetVirtualCurrencies();
			VirtualCurrencyPacks = StoreInfo.GetVirtualCurrencyPacks();
			UpdateBalances();
		}
	}
}
