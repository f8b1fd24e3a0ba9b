/*
 * Keeps playerController.pCon.onPlatform true while the player overlaps this trigger and false
 * after the player leaves it.
 */
using UnityEngine;

public class abovePit : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
       
        if (other.tag == "Player")
        {
            playerController.pCon.onPlatform = true;
            
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        
        if (other.tag == "Player")
        {
            playerController.pCon.onPlatform = false;
            
        }

    }
    /// <summary>
    /// Sets the flag again on every physics step, so another trigger clearing it on exit does not
    /// leave it false while the player is still here.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        
        if (other.tag == "Player")
        {
            playerController.pCon.onPlatform = true;
            
            
        }

    }
}
