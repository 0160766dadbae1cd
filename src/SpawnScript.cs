/*
 * Places obstacle children at random horizontal offsets taken from `positions`. A "RESET_ME"
 * message recycles an obstacle by placing it one spacing below another obstacle. Sometimes a reset
 * also shows the fish pickup at the powerup position.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnScript : MonoBehaviour {
	public GameObject[] obj;
	public float[] positions;
	public Transform powerupPos;
	private Transform _myTransform;
	private Transform _fish;
	private List<GameObject> _children = new List<GameObject>();
	/// <summary>
	/// `number` is static, so it counts resets across all instances.
	/// </summary>
	public static int number = 0;
	public static Vector3 height;
	public int distance = 4;

	void OnEnable(){
		Messenger<GameObject>.AddListener("RESET_ME", OnReset);
	}
	void OnDisable(){
		Messenger<GameObject>.RemoveListener("RESET_ME", OnReset);
	}

	// Use this for initialization
	void Start () {
		_myTransform = transform;
		// The fish pickup is the first child's first child.
		_fish = _myTransform.GetChild(0).GetChild(0);
		foreach(Transform tile in _myTransform){
			if(tile.tag == "Obstacle"){
				_children.Add(tile.gameObject);
			}
		}
		// The spacing is the offset between the first two obstacle children, so at least two are
		// needed; the `(i+2)%3` step in `ResetPosition` also assumes three.
		height = _children[0].transform.position - _children[1].transform.position;
		foreach(Transform obstacle in _myTransform){
			if(obstacle.tag == "Obstacle"){
				SetChildPosition(obstacle.gameObject);
			}
		}
	}

	public void OnReset(GameObject go){
		ResetPosition(go);
	}
	private void SetChildPosition(GameObject obstacle){
		float newPos = positions[Random.Range(0,positions.Length)];
		obstacle.transform.position = new Vector3(_myTransform.position.x + newPos, obstacle.transform.position.y, 0);
	}
	
	private void ResetPosition(GameObject obstacle){
		number++;
		for(int i = 0; i < _children.Count; i++){
			if(_children[i].gameObject == obstacle){
				float newPos = positions[Random.Range(0,positions.Length)];
				// The index maps 0→2, 1→0 and 2→1. For example, with obstacles at y 10, 6 and 2,
				// `height.y` is 4, and resetting obstacle 0 moves it to 2−4 = −2.
				obstacle.transform.position = new Vector3(_myTransform.position.x + newPos, _children[(i+2)%3].transform.position.y - height.y, 0);
			}
		}
		
		// Powerup 1 out of 4 chance
		if(Random.value >= 0.75f && powerupPos != null && _fish != null && !_fish.gameObject.activeSelf){
			_fish.position = new Vector3(powerupPos.transform.position.x, obstacle.transform.position.y - (height.y/2));
			_fish.gameObject.SetActive(true);
		}
	}
}
