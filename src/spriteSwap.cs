/*
 * Looks up and stores the object's own SpriteRenderer when the component starts.
 */
using UnityEngine;

public class spriteSwap : MonoBehaviour {
    //retrieval for updating the spritesheet
    public Sprite[] characterSheets;
    string spriteName;
    public string oldString;
    public string newString;
     SpriteRenderer renderer;

	void Start () {
		renderer = GetComponent<SpriteRenderer>();
		
	}
	
	void LateUpdate () {
      

	}
}
