/*
 * Scenario tests that drive the scene Program builds through typed commands, then read the outcome
 * from the console log, the frame's draw list and the store stubs' static state. Market answers
 * run only in the Market component's Update on a later frame, so a store action is followed by
 * "wait 0.1", at least three frames of 1/30 s, before its result is asserted.
 */
using UnityEngine;
using Soomla.Store;
using Soomla.Store.Example;
using Xunit;

// One test for each thing the game does.
public class JobTests : SceneTest {
	[Fact]
	public void StoreStartUpGivesTheFirstLaunchFishAndLoadsThePackImages(){
		Assert.Contains("Give the user 100 Fish!", startLog);
		Assert.Contains("Currency balance:100", startLog);
		Run(OpenStore, "wait 0.1");
		foreach(string image in new string[] { "100 Goldfish", "225 Goldfish", "600 Goldfish!", "1250 Goldfish!!!" }){
			Assert.Contains("Texture \"" + image + "\"", Drawn());
		}
	}

	[Fact]
	public void OpeningTheStoreAsksTheMarketAndPostsAStoreEvent(){
		// RS goes back to START so the refresh this test asserts is begun by this opening.
		MainMenu.instance.RS = MainMenu.RefreshStore.START;
		string log = Run(OpenStore);
		Assert.True(SoomlaWindow.isVisible);
		Assert.Contains("Market Refresh Started", log);
		Assert.Contains("Countly event: Store x1", log);
	}

	[Fact]
	public void MarketRefreshCachesEachPriceAndFinishes(){
		MainMenu.instance.RS = MainMenu.RefreshStore.START;
		// The cached price is emptied first, so the final assert passes only if this refresh wrote
		// it; the stub's price text for 0.99 is 0.99.ToString().
		PlayerPrefs.SetString(FishAssets.FISHHUNDRED_PACK_PRODUCT_ID, "");
		Run(OpenStore);
		Assert.Equal(MainMenu.RefreshStore.LOADING, MainMenu.instance.RS);
		Run("wait 0.1");
		Assert.Equal(MainMenu.RefreshStore.FINISHED, MainMenu.instance.RS);
		Assert.Equal(0.99.ToString(), PlayerPrefs.GetString(FishAssets.FISHHUNDRED_PACK_PRODUCT_ID));
	}

	[Fact]
	public void StoreScreenDrawsThePacksTheHeaderAndTheCloseButton(){
		MainMenu.instance.RS = MainMenu.RefreshStore.START;
		Run(OpenStore);
		Assert.Contains("Label \"Connecting To Market...\"", Drawn());
		Run("wait 0.1");
		// Each row is y, width and height in screen pixels, as the GUI stub's Draw offsets and
		// scales them, so these change with Screen.width.
		foreach(string row in new string[] { "200, 540, 135", "360, 540, 135", "520, 540, 154", "699, 540, 199" }){
			Assert.Contains("Button \"\" store_image (90, " + row + ")", Drawn());
		}
		foreach(string price in new string[] { "$0.99", "$1.99", "$4.99", "$9.99" }){
			Assert.Contains("Label \"" + price + "\" more_fish_name", Drawn());
		}
		Assert.Contains("Box \"\" more_fish_bar", Drawn());
		Assert.Contains("Label \"Use them to play the game or unlock new and exciting cats!\"", Drawn());
		Assert.Contains("Button \"\" tournament_close (285, 1180, 150, 75)", Drawn());
		// GUI.BeginFrame clears the draw list each frame, so only what the last frame drew is
		// checked.
		Assert.DoesNotContain("Connecting", Drawn());
	}

	[Fact]
	public void BuyingAPackWaitsForTheMarketThatAnswersUnpaid(){
		Run(OpenStore, "wait 0.1");
		int fish = GameStateManager.Fish;
		Assert.Contains("Wants to buy: 100 Goldfish", Run(FirstPack));
		Assert.Contains("Label \"Loading...\"", Drawn());
		Assert.True(MainMenu.instance.buying);
		// No test here sets Market.pays, so the answer is a cancel and the fish count must not
		// move.
		Run("wait 0.1");
		Assert.False(MainMenu.instance.buying);
		Assert.DoesNotContain("Loading...", Drawn());
		Assert.Equal(fish, GameStateManager.Fish);
		// A purchase that fails with an error clears buying too.
		Run(FirstPack);
		// The event is raised directly with no frame run, so its handler alone must clear buying.
		StoreEvents.OnUnexpectedErrorInStore("billing error");
		Assert.False(MainMenu.instance.buying);
	}

	[Fact]
	public void ClosingTheStoreBroadcastsBackAndHidesTheMenu(){
		bool back = false;
		Messenger.AddListener("BACK_BUTTON_CLICKED", delegate { back = true; });
		Run(OpenStore, "wait 0.1", Close);
		Assert.True(back);
		Assert.False(SoomlaWindow.isVisible);
		Assert.False(MainMenu.instance.showStore);
		// MainMenu.OnGUI draws More Fish only while the store window is hidden.
		Assert.Contains("Button \"More Fish\"", Run("wait 0.1"));
	}

	[Fact]
	public void FishFollowTheStoreBalance(){
		// GiveItem raises OnCurrencyBalanceChanged only for a nonzero amount, so Fish can track
		// the balance only through that event.
		StoreInventory.GiveItem(Currency, 5);
		Assert.Equal(StoreInventory.GetItemBalance(Currency), GameStateManager.Fish);
		StoreInventory.TakeItem(Currency, 5);
		Assert.Equal(StoreInventory.GetItemBalance(Currency), GameStateManager.Fish);
	}

	[Fact]
	public void AndroidBackKeyQuits(){
		// hasQuit is static and stays set once Quit runs, so it is cleared first.
		Application.hasQuit = false;
		Run("back");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void ObstaclesTakeLanesAndARecycledOneMovesPastTheOneBeforeIt(){
		float[] lanes = Program.Find("Obstacles").GetComponent<SpawnScript>().positions;
		// In the built scene Obstacle3 starts at 3 × 10 = 30, so the recycled Obstacle1 is
		// expected at 40.
		float before = Program.Find("Obstacle3").transform.position.y;
		Run("gone Obstacle1");
		Assert.Equal(before + Program.Spacing, Program.Find("Obstacle1").transform.position.y);
		for(int i = 1; i <= 3; i++){
			Assert.Contains(Program.Find("Obstacle" + i).transform.position.x, lanes);
		}
	}

	[Fact]
	public void ARecycledTileMovesOneSpacingPastTheTileBeforeIt(){
		float before = Program.Find("Tile3").transform.position.y;
		Run("gone Tile1");
		Assert.Equal(before + Program.Spacing, Program.Find("Tile1").transform.position.y);
	}

	[Fact]
	public void ARecycledTileRerollsItsRoadAndSidewalkSprites(){
		// A road flips one time in ten; a sidewalk piece changes one time in five.
		for(int i = 0; i < 200 && SpriteOf("Tile2LRoad") != "leftRoad1"; i++){
			// Failing 200 rolls in a row at one in ten is 0.9^200, about 7e-10.
			Run("gone Tile2");
		}
		Assert.Equal("leftRoad1", SpriteOf("Tile2LRoad"));
		for(int i = 0; i < 200 && SpriteOf("Tile2RSW") == "rightSW0"; i++){
			// Failing 200 rolls at one in five is 0.8^200, about 4e-20.
			Run("gone Tile2");
		}
		Assert.Matches("^rightSW[1-4]$", SpriteOf("Tile2RSW"));
	}

	private static string SpriteOf(string name){
		// Throws if the object, its renderer or its sprite is missing; Resources.Load gives a null
		// sprite when the png is not under the build output's Resources folder.
		return Program.Find(name).GetComponent<SpriteRenderer>().sprite.name;
	}
}
