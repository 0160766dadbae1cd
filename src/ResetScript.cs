using UnityEngine;

/// <summary>
/// Recycles an obstacle (RESET_ME) or a tile (RESET_ME2) once it has left the camera's view. A
/// tile gets new sprites first.
/// </summary>
public class ResetScript : MonoBehaviour {
	public string message = "RESET_ME";

	void OnBecameInvisible(){
		TileScript tile = GetComponent<TileScript>();
		if(tile != null){
			tile.ChangeSprites();
		}
		Messenger<GameObject>.Broadcast(message, gameObject);
	}
}
