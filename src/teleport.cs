using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades the player out, moves them to the target object, then fades them back in while the game is
/// paused.
/// </summary>
public class teleport : MonoBehaviour
{
    public GameObject teleportTarget;
    SpriteRenderer mySprite;
    //set new player position based on designated empty game object

    //uses pause everything upon initiation and destroys player then fades them back in
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player") {
            // Toggles pause on; the second call at the end of PlayerFader toggles it back.
            gameEventManager.geMan.PauseEverything();
            mySprite = other.gameObject.GetComponent<SpriteRenderer>();
            StartCoroutine(PlayerFader());
            //call circle transition prefab to initiate effect visually
            Instantiate(gameEventManager.geMan.circleTransition, transform.position, Quaternion.Euler(Vector3.zero));
        }
}


//calls the actual fade in and out effects as well as buffers
IEnumerator PlayerFader() {
// Five steps of 0.2 alpha at 0.025 seconds each, about 0.125 seconds to fade out.
for(float i = 1f; i > 0; i -= 0.2f) {
    mySprite.color = new Color (255, 255, 255, i);
    yield return new WaitForSeconds(0.025f);
}

yield return new WaitForSeconds(0.5f);

// lastMove is set along with the position so the player controller has the new spot too.
playerController.pCon.lastMove = teleportTarget.transform.position;
playerController.pCon.transform.position = teleportTarget.transform.position;

for(float i = 0; i < 1f; i+= 0.2f) {
    mySprite.color = new Color (255, 255, 255, i);
    yield return new WaitForSeconds(0.02f);
}
// Set to exactly 1 because the float steps can stop just short of full opacity.
mySprite.color = new Color (255, 255, 255, 1f);
gameEventManager.geMan.PauseEverything();
}
}
