/*
 * These tests check the game's store rules against the scene that SceneTest builds once and
 * shares. The rules covered are fish and store balance syncing, the fish cap, the CHECK_FISH
 * broadcast, market price caching, the timing of store dialogs and where the bonus fish goes when
 * obstacles are recycled. Each test drives the scene through Run commands and checks fish counts,
 * store balances, GUI.drawn text or console output. Because state carries over between tests,
 * several tests finish by setting back the names, prices, balances or flags they changed.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using Soomla.Store.Example;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests : SceneTest {
	// Balance sync
	[Fact]
	public void TheGiftComesOnlyWhenTheFishAre100AndTheStoreIsEmpty(){
		GameStateManager.Fish = 50;
		StoreInventory.TakeItem(Currency, StoreInventory.GetItemBalance(Currency));
		Assert.Equal(0, StoreInventory.GetItemBalance(Currency));
		// The store is empty here, so the first UpdateBalances gives the 100 fish. The second call
		// must leave the balance at 100, which shows the gift is not given twice.
		GameStateManager.Fish = 100;
		SoomlaStoreInfo.UpdateBalances();
		Assert.Equal(100, StoreInventory.GetItemBalance(Currency));
		SoomlaStoreInfo.UpdateBalances();
		Assert.Equal(100, StoreInventory.GetItemBalance(Currency));
	}

	[Fact]
	public void FishAreCappedAndTheExcessIsTakenBack(){
		// This brings the balance to 1000000005. Both the fish and the balance end at 999999999,
		// so the 6 over the cap are taken back.
		StoreInventory.GiveItem(Currency, 1000000005 - StoreInventory.GetItemBalance(Currency));
		Assert.Equal(999999999, GameStateManager.Fish);
		Assert.Equal(999999999, StoreInventory.GetItemBalance(Currency));
		// Taking 999999899 leaves a balance of 100.
		StoreInventory.TakeItem(Currency, 999999999 - 100);
	}

	[Fact]
	public void CheckFishIsBroadcastOnlyInLevel1WhenTheFishWere0(){
		int checks = 0;
		Messenger.AddListener("CHECK_FISH", delegate { checks++; });
		GameStateManager.Fish = 0;
		// Nothing is broadcast here because the loaded level is 0, even though the fish were 0.
		StoreInventory.GiveItem(Currency, 1);
		Assert.Equal(0, checks);
		Application.loadedLevel = 1;
		GameStateManager.Fish = 0;
		StoreInventory.GiveItem(Currency, 1);
		Assert.Equal(1, checks);
		// The fish are no longer 0 before this gift, so it adds no broadcast. The level is set
		// back before the check.
		StoreInventory.GiveItem(Currency, 1);
		Application.loadedLevel = 0;
		Assert.Equal(1, checks);
	}

	// Market prices
	[Fact]
	public void AnUnparsableMarketPriceKeepsTheOldPriceAndCachesNothing(){
		VirtualCurrencyPack pack = FishAssets.FISH_TWOHUNDREDTWNTYFIVE;
		string name = pack.Name, description = pack.Description;
		MarketItem item = new MarketItem(pack.ItemId, 0);
		item.MarketTitle = "Big pack";
		item.MarketDescription = "More fish";
		item.MarketPrice = "$2.49";
		// The cached "1.99" parses but the market "$2.49" does not. The title and description
		// still apply, while the price and the cache stay as they were.
		PlayerPrefs.SetString(pack.ItemId, "1.99");
		StoreEvents.OnMarketItemsRefreshFinished(new List<MarketItem> { item });
		Assert.Equal("Big pack", pack.Name);
		Assert.Equal("More fish", pack.Description);
		Assert.Equal(1.99, MarketItemOf(pack).Price);
		Assert.Equal("1.99", PlayerPrefs.GetString(pack.ItemId));
		// The pack object is shared, so its name and description are set back.
		pack.Name = name;
		pack.Description = description;
	}

	[Fact]
	public void AnOfflineOpenTakesCachedPricesAndSkipsUnparsableOnes(){
		PlayerPrefs.SetString(FishAssets.FISHHUNDRED_PACK_PRODUCT_ID, "0.5");
		// The cached "0.5" is shown as "$0.50". "$4.49" does not parse, so the six-hundred pack
		// keeps 4.99.
		PlayerPrefs.SetString(FishAssets.FISHSIXHUNDRED_PACK_PRODUCT_ID, "$4.49");
		Run("net off", OpenStore);
		Assert.Contains("Label \"$0.50\"", Drawn());
		Assert.Equal(4.99, MarketItemOf(FishAssets.FISH_SIXHUNDRED).Price);
		MarketItemOf(FishAssets.FISH_HUNDRED).Price = 0.99;
	}

	[Fact]
	public void ARefreshStartedOfflineFallsBackToStart(){
		Run("net off");
		SoomlaStore.RefreshMarketItemsDetails();
		Assert.Equal(MainMenu.RefreshStore.START, MainMenu.instance.RS);
	}

	// The store screen
	[Fact]
	public void TimedDialogsGoAfterThreeSecondsAndNotBefore(){
		Run(OpenStore, "wait 0.1", "net off", FirstPack);
		AssertShownForThreeSeconds("Check your internet connection");
		// This resets the refresh state so that the next open goes through connecting again.
		MainMenu.instance.RS = MainMenu.RefreshStore.START;
		Run("net on", Close, OpenStore, "net off");
		AssertShownForThreeSeconds("Connecting To Market...");
		Assert.Equal(MainMenu.RefreshStore.START, MainMenu.instance.RS);
	}

	[Fact]
	public void TheCloseButtonDoesNothingWhileBuying(){
		// The purchase is still pending when Close is tapped, so the window stays open.
		Run(OpenStore, "wait 0.1", FirstPack, "net off", Close);
		Assert.True(MainMenu.instance.buying);
		Assert.True(SoomlaWindow.isVisible);
	}

	[Fact]
	public void APaidPurchaseAddsTheFishThanksAndTellsCountly(){
		Run(OpenStore, "wait 0.1");
		int fish = GameStateManager.Fish;
		string log;
		Market.pays = true;
		try {
			log = Run(FirstPack, "wait 0.1");
		} finally {
			Market.pays = false;
		}
		Assert.Equal(fish + 100, GameStateManager.Fish);
		Assert.False(MainMenu.instance.buying);
		Assert.Contains("Countly event: Store Purchase x1 Fish=100 Goldfish", log);
		AssertShownForThreeSeconds("Thanks for your purchase!");
	}

	// Obstacle recycling
	[Fact]
	public void TheBonusFishComesHalfASpacingPastARecycledObstacleOnlyWhenInactive(){
		Transform fish = Program.Find("BonusFish").transform;
		fish.gameObject.SetActive(false);
		// The loop is capped at 200 recycles so the test cannot hang if the bonus fish is never
		// activated.
		for(int i = 0; i < 200 && !fish.gameObject.activeSelf; i++){
			Run("gone Obstacle2");
		}
		Assert.True(fish.gameObject.activeSelf);
		Assert.Equal(Program.Find("Obstacle2").transform.position.y + Program.Spacing / 2, fish.position.y);
		Vector3 placed = fish.position;
		// The fish is already active, so recycling other obstacles must not move it.
		for(int i = 0; i < 40; i++){
			Run("gone Obstacle3");
		}
		Assert.Equal(placed, fish.position);
	}

	/// <summary>
	/// The dialog must be drawn at once and again after 2.5 seconds, then be gone by 3.1 seconds.
	/// </summary>
	private static void AssertShownForThreeSeconds(string dialog){
		Assert.Contains(dialog, Drawn());
		Run("wait 2.5");
		Assert.Contains(dialog, Drawn());
		Run("wait 0.6");
		Assert.DoesNotContain(dialog, Drawn());
	}
}
