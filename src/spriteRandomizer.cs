using UnityEngine;

/// <summary>
/// Picks a random sprite from the array every 0.08 seconds, never the same one twice in a row.
/// </summary>
public class spriteRandomizer : MonoBehaviour {
public Sprite[] spriteArray;

SpriteRenderer thisSprite;


float timeToChange;
int nextSprite;
int lastSprite;


void Start () {

thisSprite = GetComponent<SpriteRenderer>();
timeToChange = 0.08f;


}
	void Update () {
		

		    // With one sprite or fewer the loop is skipped, so nextSprite stays at its previous value.
		    while (nextSprite == lastSprite && spriteArray.Length > 1)
		    {
		        nextSprite = Random.Range(0, spriteArray.Length);
		    }

		    timeToChange -= Time.deltaTime;
		    if (timeToChange <= 0)
		    {

		        thisSprite.sprite = spriteArray[nextSprite];
		        timeToChange = 0.08f;
		        lastSprite = nextSprite;

		    }
		
	}
	




}
