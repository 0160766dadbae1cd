/*
 * Connects the store's events to the game's menu state and to analytics. The constructor
 * subscribes one handler to each store event. The handlers update flags on `MainMenu.instance`
 * (`RS`, `buying`, `bought`), which the store window reads to choose what to draw. Balance changes
 * go to `SoomlaStoreInfo`, and market details are copied into the currency packs. Store
 * initialization fills `SoomlaStoreInfo` before the window loads item textures, because the
 * textures are looked up from the packs that `Init` stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

namespace Soomla.Store.Example {
	/// <summary>
	/// This class represents the handler for every event that is defined in <c>StoreEvents</c>.
	/// </summary>
	public class SoomlaEventHandler{

		/// <summary>
		/// Each new instance adds another set of subscriptions, and nothing here removes them, so
		/// every constructed instance receives every event.
		/// </summary>
		public SoomlaEventHandler() {
			StoreEvents.OnMarketPurchase += onMarketPurchase;
			StoreEvents.OnMarketRefund += onMarketRefund;
			StoreEvents.OnItemPurchased += onItemPurchased;
			StoreEvents.OnGoodEquipped += onGoodEquipped;
			StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
			StoreEvents.OnGoodUpgrade += onGoodUpgrade;
			StoreEvents.OnBillingSupported += onBillingSupported;
			StoreEvents.OnBillingNotSupported += onBillingNotSupported;
			StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
			StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
			StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
			StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
			StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
			StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			StoreEvents.OnMarketItemsRefreshStarted += onMarketItemsRefreshStarted;
			StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
			StoreEvents.OnIabServiceStarted += onIabServiceStarted;
			StoreEvents.OnIabServiceStopped += onIabServiceStopped;
		}
		
		public void onMarketItemsRefreshStarted(){
			Debug.Log("Market Refresh Started");
			// Offline, the state goes straight back to START, so the window never shows
			// "Connecting To Market..." for a refresh that cannot finish; the next `OpenWindow`
			// will then ask for a refresh again.
			MainMenu.instance.RS = MainMenu.RefreshStore.LOADING;
			
			if(!MainMenu.instance.IsConnectedToInternet){
				MainMenu.instance.RS = MainMenu.RefreshStore.START;
			}
		}

		/// <summary>
		/// Packs are matched to market items by `ItemId == ProductId`, and the inner loop stops at
		/// the first match. Name and description are always copied. The price and its PlayerPrefs
		/// copy change only if the market string parses; for example "0.99" gives 0.99, while
		/// "$0.99" fails the default parse and leaves the old price.
		/// </summary>
		public void onMarketItemsRefreshFinished(List<MarketItem> marketItems) {
			Debug.Log("Market Refresh Finished");
			foreach(VirtualCurrencyPack pack in SoomlaStoreInfo.VirtualCurrencyPacks){
				foreach(MarketItem marketItem in marketItems){
					if(pack.ItemId == marketItem.ProductId){
						pack.Name = marketItem.MarketTitle;
						pack.Description = marketItem.MarketDescription;
						
						double priceTemp;
						if(Double.TryParse(marketItem.MarketPrice, out priceTemp)){ 
							((PurchaseWithMarket)pack.PurchaseType).MarketItem.Price = priceTemp;
							// The raw price string is cached under the product id, which is where
							// `OpenWindow` reads prices back when there is no connection.
							PlayerPrefs.SetString(marketItem.ProductId, marketItem.MarketPrice);
						}
						break;
					}
				}
			}
			// FINISHED stops `OpenWindow` from requesting another refresh.
			MainMenu.instance.RS = MainMenu.RefreshStore.FINISHED;
		}

		public void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, string payload) {
			Debug.Log("Market Purchased");
		}

		public void onMarketRefund(PurchasableVirtualItem pvi) {
		}

		public void onItemPurchased(PurchasableVirtualItem pvi) {
			Debug.Log("Item purchased");
			// Clearing `buying` removes the "Loading..." dialog, and setting `bought` shows the
			// thank-you dialog for three seconds.
			MainMenu.instance.buying = false;
			MainMenu.instance.bought = true;
			// Countly is started first if it is not running, so the purchase event below can be
			// posted.
			if(!Countly.Instance.IsCountlyWorking){
				Countly.Instance.OnStart();
			}
			
			CountlyEvent countlyEvent = new CountlyEvent();
			countlyEvent.Key = "Store Purchase";
			countlyEvent.Count = 1;
			
			Dictionary<string,string> temp = new Dictionary<string,string>();
			// The segmentation records the purchased item's name under the key "Fish".
			temp.Add("Fish",pvi.Name);
			countlyEvent.Segmentation = temp;
			
			Countly.Instance.PostEvent(countlyEvent);
		}

		public void onGoodEquipped(EquippableVG good) {
		}

		public void onGoodUnequipped(EquippableVG good) {
		}

		public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
		}

		public void onBillingSupported() {
		}

		public void onBillingNotSupported() {
		}

		public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
			Debug.Log("Market Purchase Started");
		}
		
		public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
			Debug.Log("Item Purchase Started");
		}

		public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
			// A cancel clears `buying`, which hides "Loading..." and lets the close button work
			// again.
			MainMenu.instance.buying = false;
		}

		public void onUnexpectedErrorInStore(String message) {
			// A purchase that fails with an error ends as a cancel does.
			MainMenu.instance.buying = false;
		}

		public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
			// Both balance handlers ignore their arguments and re-read the stored balance through
			// `UpdateBalances`.
			SoomlaStoreInfo.UpdateBalances();
		}

		public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
			SoomlaStoreInfo.UpdateBalances();
		}

		public void onRestoreTransactionsStarted() {
		}

		public void onRestoreTransactionsFinished(bool success) {
		}

		public void onSoomlaStoreInitialized() {
			// `Init` must run before `setupItemsTextures`, which loops over the packs that `Init`
			// loads.
			SoomlaStoreInfo.Init();
			if (SoomlaStoreInfo.VirtualCurrencies.Count > 0){
				try{
					// Only the first currency's balance is logged, and a missing item is logged as
					// an error instead of being thrown.
					Soomla.SoomlaUtils.LogDebug("SOOMLA ExampleEventHandler", "Currency balance:" + StoreInventory.GetItemBalance(SoomlaStoreInfo.VirtualCurrencies[0].ItemId));
				} catch (VirtualItemNotFoundException ex){
					Soomla.SoomlaUtils.LogError("SOOMLA ExampleEventHandler", ex.Message);
				}
			}
			SoomlaWindow.GetInstance().setupItemsTextures();
		}
		
		public void onIabServiceStarted(){
			
		}
		
		public void onIabServiceStopped(){
			
		}
	}
}
