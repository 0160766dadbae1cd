using System;
using UnityEngine;
using Soomla.Store.Example;

/// <summary>
/// The start: does the engine's part. It builds the scene that Unity's scene file would hold, runs
/// frames through the engine stand-in's player loop, and turns typed commands into input.
/// </summary>
public static class Program {
	public const float FrameTime = 1f / 30;
	public const float Spacing = 10;
	const string Usage = "commands: tap X Y | wait S | net off | net on | back | gone NAME | show | quit";

	public static void Main(){
		BuildScene();
		Console.WriteLine(Usage);
		string line;
		while(!Application.hasQuit && (line = Console.ReadLine()) != null && line != "quit"){
			Run(line);
		}
	}

	/// <summary>
	/// The menu, an obstacle spawner and a tile spawner on an online Android phone, then one frame
	/// so that every Start has run.
	/// </summary>
	public static void BuildScene(){
		Application.platform = RuntimePlatform.Android;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Screen.width = 720;
		Screen.height = 1280;
		GameObject menu = new GameObject("Menu");
		menu.AddComponent<MainMenu>();
		menu.AddComponent<GameSetup>();
		menu.AddComponent<SoomlaWindow>();

		// The first child holds the bonus fish; then three obstacles one spacing apart.
		GameObject obstacles = new GameObject("Obstacles");
		SpawnScript spawn = obstacles.AddComponent<SpawnScript>();
		spawn.positions = new float[] { -2, 0, 2 };
		spawn.powerupPos = Child(obstacles, "Powerup", "Untagged", 0).transform;
		Child(spawn.powerupPos.gameObject, "BonusFish", "Untagged", 0).SetActive(false);
		for(int i = 1; i <= 3; i++){
			Child(obstacles, "Obstacle" + i, "Obstacle", Spacing * i).AddComponent<ResetScript>().message = "RESET_ME";
		}

		GameObject tiles = new GameObject("Tiles");
		tiles.AddComponent<SpawnTile>();
		string[] tags = { "LSW", "RSW", "LRoad", "RRoad" };
		Sprite[][] sprites = { GameSetup.leftSWSprites, GameSetup.rightSWSprites, GameSetup.leftRoadSprites, GameSetup.rightRoadSprites };
		for(int i = 1; i <= 3; i++){
			GameObject tile = Child(tiles, "Tile" + i, "Untagged", Spacing * i);
			tile.AddComponent<TileScript>();
			tile.AddComponent<ResetScript>().message = "RESET_ME2";
			for(int j = 0; j < tags.Length; j++){
				Child(tile, tile.name + tags[j], tags[j], Spacing * i).AddComponent<SpriteRenderer>().sprite = sprites[j][0];
			}
		}
		PlayerLoop.Frame(FrameTime);
	}

	static GameObject Child(GameObject parent, string name, string tag, float y){
		GameObject child = new GameObject(name);
		child.tag = tag;
		child.transform.parent = parent.transform;
		child.transform.position = new Vector3(0, y, 0);
		return child;
	}

	public static GameObject Find(string name){
		foreach(GameObject go in GameObject.all){
			if(go.name == name){
				return go;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs one command, then prints what the last frame drew and the fish count.
	/// </summary>
	public static void Run(string line){
		string[] words = line.Split(' ');
		float x, y;
		if(line == "net off" || line == "net on"){
			Application.internetReachability = line == "net on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		} else if(line == "back"){
			Input.keyUp = KeyCode.Escape;
			PlayerLoop.Frame(FrameTime);
		} else if(line == "show"){
			foreach(GameObject go in GameObject.all){
				SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
				Console.WriteLine(go.name + " " + go.transform.position + (go.activeSelf ? "" : " inactive") + (renderer == null ? "" : " " + renderer.sprite.name));
			}
		} else if(words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], out x) && float.TryParse(words[2], out y)){
			// Input is from the bottom left, as in Unity; the drawn rects are from the top left.
			Input.mousePosition = new Vector3(x, Screen.height - y, 0);
			Input.mouseDown = Input.mouseHeld = true;
			PlayerLoop.Frame(FrameTime);
			Input.mouseHeld = false;
			Input.mouseUp = true;
			PlayerLoop.Frame(FrameTime);
		} else if(words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out x)){
			for(; x > 0; x -= FrameTime){
				PlayerLoop.Frame(FrameTime);
			}
		} else if(words.Length == 2 && words[0] == "gone" && Find(words[1]) != null){
			Find(words[1]).SendMessage("OnBecameInvisible");
		} else {
			Console.WriteLine(Usage);
			return;
		}
		foreach(string drawn in GUI.drawn){
			Console.WriteLine(drawn);
		}
		Console.WriteLine("Fish: " + GameStateManager.Fish);
	}
}
