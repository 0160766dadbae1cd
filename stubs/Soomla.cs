// Replacement for the Soomla store SDK (not served here), written from its callers: the catalogue,
// balances kept in memory, and its events. The phone store's billing behind it is the Market.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla {
	public static class SoomlaUtils {
		/// <summary>
		/// Every message is logged here, while the Soomla SDK writes debug messages only when its
		/// debug logging is turned on.
		/// </summary>
		public static void LogDebug(string tag, string message){
			Debug.Log(tag + " " + message);
		}

		public static void LogError(string tag, string message){
			Debug.LogError(tag + " " + message);
		}
	}
}

namespace Soomla.Store {
	public class VirtualItem {
		public string Name, Description, ItemId;
	}

	public class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType;
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId){
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType){
			Name = name;
			Description = description;
			ItemId = itemId;
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
			PurchaseType = purchaseType;
		}
	}

	public class VirtualGood : PurchasableVirtualItem {}
	public class EquippableVG : VirtualGood {}
	public class UpgradeVG : VirtualGood {}
	public class VirtualCategory {}
	public class NonConsumableItem : PurchasableVirtualItem {}

	public abstract class PurchaseType {}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price){
			MarketItem = new MarketItem(productId, price);
		}
	}

	public class MarketItem {
		public string ProductId;
		public double Price;
		public string MarketTitle, MarketDescription, MarketPrice;

		public MarketItem(string productId, double price){
			ProductId = productId;
			Price = price;
		}
	}

	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
		NonConsumableItem[] GetNonConsumableItems();
	}

	public class VirtualItemNotFoundException : Exception {
		public VirtualItemNotFoundException(string lookupBy, string lookupVal) : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal) {}
	}

	public static class StoreEvents {
		public static Action<PurchasableVirtualItem, string, string> OnMarketPurchase = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketRefund = delegate {};
		public static Action<PurchasableVirtualItem> OnItemPurchased = delegate {};
		public static Action<EquippableVG> OnGoodEquipped = delegate {};
		public static Action<EquippableVG> OnGoodUnEquipped = delegate {};
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade = delegate {};
		public static Action OnBillingSupported = delegate {};
		public static Action OnBillingNotSupported = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate {};
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate {};
		public static Action<string> OnUnexpectedErrorInStore = delegate {};
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate {};
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate {};
		public static Action OnRestoreTransactionsStarted = delegate {};
		public static Action<bool> OnRestoreTransactionsFinished = delegate {};
		public static Action OnSoomlaStoreInitialized = delegate {};
		public static Action OnMarketItemsRefreshStarted = delegate {};
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate {};
		public static Action OnIabServiceStarted = delegate {};
		public static Action OnIabServiceStopped = delegate {};
	}

	public static class StoreInfo {
		internal static IStoreAssets assets;

		public static List<VirtualCurrency> GetVirtualCurrencies(){
			return new List<VirtualCurrency>(assets.GetCurrencies());
		}

		public static List<VirtualCurrencyPack> GetVirtualCurrencyPacks(){
			return new List<VirtualCurrencyPack>(assets.GetCurrencyPacks());
		}

		internal static VirtualItem GetItem(string itemId){
			List<VirtualItem> items = new List<VirtualItem>(assets.GetCurrencies());
			items.AddRange(assets.GetCurrencyPacks());
			foreach(VirtualItem item in items){
				if(item.ItemId == itemId){
					return item;
				}
			}
			throw new VirtualItemNotFoundException("itemId", itemId);
		}
	}

	public static class SoomlaStore {
		public static void Initialize(IStoreAssets storeAssets){
			StoreInfo.assets = storeAssets;
			StoreEvents.OnSoomlaStoreInitialized();
		}

		// The market answers with one item per product sold through it, priced as a string.
		public static void RefreshMarketItemsDetails(){
			StoreEvents.OnMarketItemsRefreshStarted();
			Market.Answer(delegate {
				List<MarketItem> marketItems = new List<MarketItem>();
				foreach(VirtualCurrencyPack pack in StoreInfo.assets.GetCurrencyPacks()){
					PurchaseWithMarket purchase = pack.PurchaseType as PurchaseWithMarket;
					if(purchase != null){
						MarketItem item = new MarketItem(purchase.MarketItem.ProductId, purchase.MarketItem.Price);
						item.MarketTitle = pack.Name;
						item.MarketDescription = pack.Description;
						// The price text is the catalogue price as a plain number (0.99 gives
						// "0.99"), and the title and description are the pack's own; the real
						// market sends its own listing text and a formatted price with a currency
						// sign.
						item.MarketPrice = item.Price.ToString();
						marketItems.Add(item);
					}
				}
				StoreEvents.OnMarketItemsRefreshFinished(marketItems);
			});
		}
	}

	public static class StoreInventory {
		private static Dictionary<string, int> balances = new Dictionary<string, int>();

		public static int GetItemBalance(string itemId){
			StoreInfo.GetItem(itemId);
			int balance;
			balances.TryGetValue(itemId, out balance);
			return balance;
		}

		// Only a change of balance raises the event.
		public static void GiveItem(string itemId, int amount){
			// Only currency ids get through here: a pack id reaches the VirtualCurrency cast below
			// and throws for any nonzero amount, while the SDK gives any virtual item.
			int balance = GetItemBalance(itemId) + amount;
			balances[itemId] = balance;
			if(amount != 0){
				StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)StoreInfo.GetItem(itemId), balance, amount);
			}
		}

		public static void TakeItem(string itemId, int amount){
			GiveItem(itemId, -amount);
		}

		// The market answers on a later frame: paid, the pack's currency is given; else cancelled.
		public static void BuyItem(string itemId){
			VirtualCurrencyPack pack = (VirtualCurrencyPack)StoreInfo.GetItem(itemId);
			StoreEvents.OnMarketPurchaseStarted(pack);
			Market.Answer(delegate {
				if(!Market.pays){
					StoreEvents.OnMarketPurchaseCancelled(pack);
					return;
				}
				StoreEvents.OnMarketPurchase(pack, Guid.NewGuid().ToString(), "");
				GiveItem(pack.CurrencyItemId, pack.CurrencyAmount);
				StoreEvents.OnItemPurchased(pack);
			});
		}
	}

	/// <summary>
	/// Stand-in for the phone store's billing (not rebuilt): a component run by the player loop that
	/// answers on a later frame, and waits while the device is offline. It answers unpaid; only a
	/// test's own call sets pays.
	/// </summary>
	public class Market : MonoBehaviour {
		public static bool pays;
		private static List<Action> answers = new List<Action>();
		private static Market instance;

		internal static void Answer(Action answer){
			if(instance == null){
				instance = new GameObject("Market").AddComponent<Market>();
			}
			answers.Add(answer);
		}

		private void Update(){
			if(Application.internetReachability == NetworkReachability.NotReachable){
				return;
			}
			List<Action> now = new List<Action>(answers);
			answers.Clear();
			foreach(Action answer in now){
				answer();
			}
		}
	}
}
