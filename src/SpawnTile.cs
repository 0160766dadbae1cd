/*
 * Keeps this object's tile children in a cycle. A "RESET_ME2" message moves the named tile to the
 * position of the tile at `(i+2)%3` minus the spacing vector, so new tiles line up with existing
 * ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnTile : MonoBehaviour {
	public GameObject obj;
	private Transform _myTransform;
	private List<GameObject> _children = new List<GameObject>();
	public float spawnTime = 1;	
	public static Vector3 height;
	
	void OnEnable(){
		Messenger<GameObject>.AddListener("RESET_ME2", OnReset);
	}
	
	void OnDisable(){
		Messenger<GameObject>.RemoveListener("RESET_ME2", OnReset);
	}
	
	void OnReset(GameObject go){
		ResetPosition(go);
	}

	// Use this for initialization
	void Start () {
		_myTransform = transform;
		foreach(Transform tile in _myTransform){
			_children.Add(tile.gameObject);
		}
		
		// Every child counts here, not only tagged ones; at least two are needed for this line and
		// three for the `(i+2)%3` step.
		height = _children[0].transform.position - _children[1].transform.position;
	}
	
	public void ResetPosition(GameObject tile){
		for(int i = 0; i < _children.Count; i++){
			if(_children[i].gameObject == tile){
				// Unlike `SpawnScript`, the whole vector is subtracted, so x and z move along with
				// y.
				tile.transform.position = _children[(i+2)%3].transform.position - height;
				return;
			}
		}
	}
}
