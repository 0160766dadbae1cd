/*
 * Draws the in-game currency store as one persistent MonoBehaviour. `Start` creates the store
 * event handler and then initializes the store with `FishAssets`. `OpenWindow` either requests
 * market details or, when offline, restores cached prices, and then makes the window visible.
 * `OnGUI` draws the pack buttons and the status dialogs from the `MainMenu.instance` flags that
 * the event handler sets. `Update` turns vertical drags into scroll offsets and marks a press as a
 * drag, so a drag does not count as a purchase tap.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

namespace Soomla.Store.Example {
	public class SoomlaWindow : MonoBehaviour {
		/// <summary>
		/// `OpenWindow` sets WELCOME; `Update` scrolls only in GOODS or PRODUCTS.
		/// </summary>
		private enum GUIState {
			WELCOME,
			PRODUCTS,
			GOODS
		};

		/// <summary>
		/// Member vars
		/// </summary>
		
		private GUIState guiState;
		private Vector2 goodsScrollPosition = Vector2.zero;
		private Vector2 productScrollPosition = Vector2.zero;
		/// <summary>
		/// Holds the press position. During a drag it moves to the current position every frame, so
		/// each frame adds only the latest movement.
		/// </summary>
		private Vector2 startTouch = Vector2.zero;
		public string fontSuffix = string.Empty;
		
		/// <summary>
		/// This becomes true once the pointer moves more than 10 pixels vertically and false on
		/// release; buy buttons ignore clicks while it is true.
		/// </summary>
		private bool isDragging;
		/// <summary>
		/// When false, the "Check your internet connection" dialog shows until the shared timer
		/// reaches three seconds.
		/// </summary>
		private bool isInternet = true;
		
		private static SoomlaEventHandler handler;
		public static bool isVisible = false;
		private static SoomlaWindow instance = null;
		
		private Dictionary<string, Texture2D> itemsTextures;
		/// <summary>
		/// One timer is shared by the purchase-thanks, no-internet and connecting dialogs.
		/// </summary>
		private float timer;
		
		/// <summary>
		/// `PushMatrix` fills these by reference on every draw, and `PopMatrix` restores the saved
		/// matrix at the end.
		/// </summary>
		private Matrix4x4 oldMatrix;
		private int width,height;
		
		public SoomlaWindow(){}
		
		private void Awake(){
			// The first instance is kept across scene loads. A later one removes only this
			// component, not its GameObject.
			if(instance == null){
				instance = this;
				DontDestroyOnLoad(gameObject);
			} else {
				Destroy(this);
			}
		}
		
		public void Start() {
			// The handler is created before `Initialize`, so it is already subscribed when the
			// store reports that it is ready.
			handler = new SoomlaEventHandler();
			
			SoomlaStore.Initialize(new FishAssets());
		}
		
		public static SoomlaWindow GetInstance(){
			return instance;
		}
		
		public void setupItemsTextures() {
			itemsTextures = new Dictionary<string, Texture2D>();
			// Initial Buy Items
			foreach(VirtualCurrencyPack pack in SoomlaStoreInfo.VirtualCurrencyPacks){
				// Textures are keyed by item id but loaded by `pack.Name` as it is at call time; a
				// later market refresh overwrites `Name` with the market title.
				itemsTextures[pack.ItemId] = (Texture2D)Resources.Load("SoomlaStore/images/"+pack.Name);
			}
		}

		/// <summary>
		/// Opens the window.
		/// </summary>
		public static void OpenWindow() {
			
			// A refresh is requested only when online and not yet FINISHED. Offline, prices come
			// from the PlayerPrefs cache instead. When online and already FINISHED, the refreshed
			// prices are kept as they are.
			if(MainMenu.instance.RS != MainMenu.RefreshStore.FINISHED && MainMenu.instance.IsConnectedToInternet){
				SoomlaStore.RefreshMarketItemsDetails();
			} else if(!MainMenu.instance.IsConnectedToInternet){
				/** Build items (price-only) from PlayerPrefs **/
				foreach(VirtualCurrencyPack pack in SoomlaStoreInfo.VirtualCurrencyPacks){
					// A pack whose price was never cached keeps its current price.
					if(PlayerPrefs.HasKey(pack.ItemId)){
						double priceTemp;
						if(double.TryParse(PlayerPrefs.GetString(pack.ItemId), out priceTemp)){
							((PurchaseWithMarket)pack.PurchaseType).MarketItem.Price = priceTemp;
						}
					}
				}
			}
			
			// This relies on `Awake` having set the static instance.
			instance.guiState = GUIState.WELCOME;
			
			isVisible = true;
			
			/** COUNTLY EVENT > STORE **/
			CountlyEvent countlyEvent = new CountlyEvent();
			countlyEvent.Key = "Store";
			countlyEvent.Count = 1;
			Countly.Instance.PostEvent(countlyEvent);			
		}
		
		public static void CloseWindow(){
			
			isVisible = false;
			
		}
		
		private void Update(){
			if(isVisible){
				// Example: a press at y=300, then a frame at y=315, starts a drag (15 > 10). A
				// next frame at y=320 in GOODS adds 20 to the scroll offset and moves `startTouch`
				// to 320.
				if (Input.GetMouseButtonDown(0)){
					//Count the finger touches to determin user touch.
					startTouch = Input.mousePosition;
				}else if (Input.GetMouseButtonUp(0)){
					isDragging = false;
				}else if (Input.GetMouseButton(0)){
					if (!isDragging){
						if (Mathf.Abs(startTouch.y - Input.mousePosition.y) > 10.0f){
							isDragging = true;
						}
					}else{
						if(guiState == GUIState.GOODS){
							goodsScrollPosition.y -= startTouch.y - Input.mousePosition.y;
							startTouch = Input.mousePosition;
						}else if(guiState == GUIState.PRODUCTS){
							productScrollPosition.y -= startTouch.y - Input.mousePosition.y;
							startTouch = Input.mousePosition;
						}
					}
				}
			}
			
			if(Application.platform == RuntimePlatform.Android){
				// On Android, Escape quits the application whether or not the store is visible.
				if (Input.GetKeyUp(KeyCode.Escape)){
					Application.Quit();
					return;
				}
			}
		}

		/// <summary>
		/// Called to handle and draw GUI.
		/// </summary>
		private void OnGUI() {
			if(!isVisible){
				return;
			}
			currencyScreen();
		}
		
		private void currencyScreen(){
			GUI.skin = MainMenu.instance.MenuSkin;
			
			MainMenu.instance.PushMatrix(ref width,ref height,ref oldMatrix);
			GUILayoutUtility.GetRect(width, height);
			
			GUILayout.BeginArea(new Rect(90, 0, width, height));
			// Pack buttons are hidden while the market refresh is loading.
			if(MainMenu.instance.RS != MainMenu.RefreshStore.LOADING)
			{
				// `x` is the top of each row. Rows are 135 tall, then 154 for the third and 199
				// from the fourth on, each followed by a 25 gap, so the tops fall at 200, 360, 520
				// and 699.
				float x = 200f;
				float vHeight = 135f;
				int count = 0;
				foreach (VirtualCurrencyPack pack in SoomlaStoreInfo.VirtualCurrencyPacks) {
					if(count == 2){
						vHeight = 154f;
					}
					if(count == 3){
						vHeight = 199f;
					}
					
					// The button has no text; the pack texture is drawn over the same rectangle
					// right after it.
					if (GUI.Button(new Rect(0, x, width-180, vHeight), string.Empty, "store_image")){
						if(!isDragging){
							if(MainMenu.instance.IsConnectedToInternet){
								Debug.Log("SOOMLA/UNITY Wants to buy: " + pack.Name);
								// this will cause onItemPurchaseStarted event...
								try{
									StoreInventory.BuyItem(pack.ItemId);
									// `buying` is set only if `BuyItem` did not throw; a caught
									// exception is just logged.
									MainMenu.instance.buying = true;
								}catch(System.Exception ex){
									Debug.Log("SOOMLA/UNITY "+ex.Message);
								}
							}else{
								isInternet = false;
							}
						}
					}
					// This indexer needs an entry for every pack id, so `setupItemsTextures` must
					// have run after the packs were loaded.
					GUI.DrawTexture(new Rect(0, x, width-180, vHeight), itemsTextures[pack.ItemId]);
					
					GUI.Label(new Rect((width/2)-125,x,300,vHeight),"$"+((PurchaseWithMarket)pack.PurchaseType).MarketItem.Price.ToString("0.00"),"more_fish_name");
					x = x + vHeight + 25;
					count++;
				}
				
				// "Loading..." stays until a purchase, cancel or store error handler clears
				// `buying`.
				if(MainMenu.instance.buying)
					GUI.Label(new Rect(0, (height/2)-64, width-180, 128), "Loading...", "dialog_box");
				
				if(MainMenu.instance.bought){
					GUI.Label(new Rect(0, (height/2)-64, width-180, 128), "Thanks for your purchase!", "dialog_box");
					// The same timer drives all three timed dialogs, and each one resets it to 0
					// after 3 seconds. OnGUI runs for several events a frame; only Repaint counts time.
					if(Event.current.type == EventType.Repaint)
						timer += Time.deltaTime;
					if(timer >= 3.0f){
						MainMenu.instance.bought = false;
						timer = 0;
					}
				}
			}
			GUILayout.EndArea();
			
			if(!isInternet){
				// This dialog is drawn outside the area, so it shows even while the market is
				// loading.
				GUI.Label(new Rect(90, (height/2)-64, width-180, 128), "Check your internet connection", "dialog_box");
				if(Event.current.type == EventType.Repaint)
					timer += Time.deltaTime;
				if(timer >= 3.0f){
					isInternet = true;
					timer = 0;
				}
			}
			
			GUI.Box(new Rect(30, 0, width-60, 200), string.Empty, "more_fish_bar");
			GUI.Label(new Rect((width/2)-(width/2),50,width,200), "Use them to play the game or unlock new and exciting cats!", "more_fish_description");
			if(MainMenu.instance.RS == MainMenu.RefreshStore.LOADING){
				GUI.Label(new Rect(90, (height/2)-64, width-180, 128), "Connecting To Market...", "dialog_box");
				if(Event.current.type == EventType.Repaint)
					timer += Time.deltaTime;
				if(timer >= 3.0f){
					// After three seconds of "Connecting To Market...", the state goes back to
					// START, so the next `OpenWindow` requests a refresh again.
					MainMenu.instance.RS = MainMenu.RefreshStore.START;
					timer = 0;
				}
			}
			
			if (GUI.Button(new Rect((width/2f)-75, height-100, 150, 75), string.Empty, "tournament_close")){
				// Closing is ignored while a purchase is pending.
				if(MainMenu.instance.buying){
					return;
				}
				
				Messenger.Broadcast("BACK_BUTTON_CLICKED");
				if(MainMenu.instance.showStore){
					StartCoroutine(MainMenu.instance.HideMenu(false, "moreFish"));
				} else {
					MainMenu.instance.ShowFish(false);
				}
			}
			
			MainMenu.instance.PopMatrix(oldMatrix);
		}
	}
}
