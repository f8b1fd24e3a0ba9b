using UnityEngine;

/// <summary>
/// Picks a random sprite from the array every 0.08 seconds, never the same one twice in a row.
/// </summary>
public class spriteRandomizer : MonoBehaviour {
public Sprite[] spriteArray;

SpriteRenderer thisSprite;


float timeToChange;
int i;
int lastSprite;


void Start () {

thisSprite = GetComponent<SpriteRenderer>();
timeToChange = 0.08f;


}
	void Update () {
		

		    // With one sprite or fewer the loop is skipped, so i stays at its previous value.
		    while (i == lastSprite && spriteArray.Length > 1)
		    {
		        i = Random.Range(0, spriteArray.Length);
		    }

		    timeToChange -= Time.deltaTime;
		    if (timeToChange <= 0)
		    {

		        thisSprite.sprite = spriteArray[i];
		        timeToChange = 0.08f;
		        lastSprite = i;

		    }
		
	}
	




}
