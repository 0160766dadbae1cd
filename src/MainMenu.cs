using UnityEngine;
using System.Collections;
using Soomla.Store.Example;

/// <summary>
/// The main menu: the store's refresh and purchase state, the store's GUI scaling, and the button
/// that opens the "moreFish" store menu.
/// </summary>
public class MainMenu : MonoBehaviour {
	public enum RefreshStore {
		START,
		LOADING,
		FINISHED
	};

	public static MainMenu instance;
	public RefreshStore RS = RefreshStore.START;
	public bool buying, bought, showStore;
	public GUISkin MenuSkin;

	public bool IsConnectedToInternet {
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	void Awake(){
		instance = this;
	}

	void OnGUI(){
		if(!SoomlaWindow.isVisible && GUI.Button(new Rect(Screen.width/2 - 150, Screen.height/2 - 50, 300, 100), "More Fish", "more_fish_button")){
			showStore = true;
			ShowFish(true);
		}
	}

	/// <summary>
	/// The store is laid out for a 720-wide portrait screen and scaled to fit the real one.
	/// </summary>
	public void PushMatrix(ref int width, ref int height, ref Matrix4x4 oldMatrix){
		oldMatrix = GUI.matrix;
		float scale = Screen.width / 720f;
		width = 720;
		height = (int)(Screen.height / scale);
		GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, 1));
	}

	public void PopMatrix(Matrix4x4 oldMatrix){
		GUI.matrix = oldMatrix;
	}

	public void ShowFish(bool show){
		if(show){
			SoomlaWindow.OpenWindow();
		} else {
			SoomlaWindow.CloseWindow();
		}
	}

	public IEnumerator HideMenu(bool show, string menu){
		showStore = show;
		ShowFish(show);
		yield break;
	}
}
