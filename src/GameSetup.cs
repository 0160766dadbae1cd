using UnityEngine;

/// <summary>
/// Loads the tile sprites that TileScript picks from when a tile is recycled.
/// </summary>
public class GameSetup : MonoBehaviour {
	public static Sprite[] leftSWSprites, rightSWSprites, leftRoadSprites, rightRoadSprites;

	void Awake(){
		leftSWSprites = LoadSprites("leftSW", 4);
		rightSWSprites = LoadSprites("rightSW", 5);
		leftRoadSprites = LoadSprites("leftRoad", 2);
		rightRoadSprites = LoadSprites("rightRoad", 2);
	}

	private Sprite[] LoadSprites(string name, int count){
		Sprite[] sprites = new Sprite[count];
		for(int i = 0; i < count; i++){
			sprites[i] = Resources.Load<Sprite>("Tiles/" + name + i);
		}
		return sprites;
	}
}
