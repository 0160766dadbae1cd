/*
 * Re-skins a tile. `Start` collects the child sprite renderers by tag. `ChangeSprites` randomly
 * swaps sidewalk sprites and switches each road between the two variants held in `GameSetup`, so
 * it must run after `Start` has filled the lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileScript : MonoBehaviour {
	private Transform _myTransform;
	private SpriteRenderer _leftRoadSprite;
	private SpriteRenderer _rightRoadSprite;
	private List<SpriteRenderer> _leftSWSprites;
	private List<SpriteRenderer> _rightSWSprites;
	/// <summary>
	/// These record whether each road shows variant 0, so a sprite is assigned only when the
	/// variant changes.
	/// </summary>
	private bool _left = true;
	private bool _right = true;
	
	// Use this for initialization
	void Start () {
		_myTransform = transform;
		_leftSWSprites = new List<SpriteRenderer>();
		_rightSWSprites = new List<SpriteRenderer>();
		foreach(Transform child in _myTransform){
			if(child.gameObject.tag == "LSW"){
				_leftSWSprites.Add(child.GetComponent<SpriteRenderer>());
			}
			if(child.gameObject.tag == "RSW"){
				_rightSWSprites.Add(child.GetComponent<SpriteRenderer>());
			}
			if(child.gameObject.tag == "LRoad"){
				_leftRoadSprite = child.GetComponent<SpriteRenderer>();
			}
			if(child.gameObject.tag == "RRoad"){
				_rightRoadSprite = child.GetComponent<SpriteRenderer>();
			}
		}
	}
	
	public void ChangeSprites(){
		//Changing left road and left sidewalk
		float rand1 = Random.Range(0.0f, 1.01f);
		// The range is [0, 1.01], so values at or below 0.10 (about 9.9%) choose the second road
		// variant.
		float rand2 = Random.Range(0.0f, 1.01f);

		for(int i = 0; i < _leftSWSprites.Count; i++){
			float temp = Random.Range(0.0f, 1.01f);
			// Each sidewalk sprite has about a 19.8% chance (0.2/1.01) of changing. The integer
			// `Random.Range` excludes its upper bound, so left sprites use indices 0–3.
			if(temp < 0.2f){
				_leftSWSprites[i].sprite = GameSetup.leftSWSprites[Random.Range(0, 4)];
			}
		}
		if(rand1 > 0.10f){
			if(!_left){
				_leftRoadSprite.sprite = GameSetup.leftRoadSprites[0];
				_left = true;
			}
		} else {
			if(_left){
				_leftRoadSprite.sprite = GameSetup.leftRoadSprites[1];
				_left = false;
			}
		}
		if(rand2 > 0.10f){
			if(!_right){
				_rightRoadSprite.sprite = GameSetup.rightRoadSprites[0];
				_right = true;
			}
		} else {
			if(_right){
				_rightRoadSprite.sprite = GameSetup.rightRoadSprites[1];
				_right = false;
			}
		}
		
		//Right sideway change
		for(int i = 0; i < _rightSWSprites.Count; i++){
			float temp = Random.Range(0.0f, 1.01f);
			if(temp < 0.2f){
				// Right sidewalk sprites use indices 0–4.
				_rightSWSprites[i].sprite = GameSetup.rightSWSprites[Random.Range(0, 5)];
			}
		}
	}
}
