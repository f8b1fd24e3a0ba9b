/*
 * Handles an event-driven switch. It spawns an optional effect, optionally destroys itself, and
 * plays the chosen sound. The first call also turns triggerStatus from true to false.
 */
using UnityEngine;
using UnityEngine.Events;

public class triggerActivated : MonoBehaviour
{
    public bool triggerStatus; //start active
    public GameObject triggerActivatedVFX;
    public bool destroyObject;
    public int sfxNumber;
    

    public void triggerTurnOn(){ //attached to unityEvent onTrigger
        if (triggerStatus == true){
            //set trigger to false
            triggerStatus = false;
            
            //create visual cue/effect
            if (triggerActivatedVFX != null) {
                // When the object is about to be destroyed, the effect is spawned unparented so it
                // is not removed with it. Otherwise it is parented to this object.
                Instantiate(triggerActivatedVFX, gameObject.transform.position, Quaternion.Euler(Vector3.zero), destroyObject ? null : gameObject.transform);
            }
            if (destroyObject)
            {
                Destroy(gameObject);
            }
            
        } else {
            //create visual cue/effect
            if (triggerActivatedVFX != null) {
                Instantiate(triggerActivatedVFX, gameObject.transform.position, Quaternion.Euler(Vector3.zero), destroyObject ? null : gameObject.transform);
            }
            if (destroyObject)
            {
                Destroy(gameObject);
            }
        }
        // Still runs after Destroy above, because Unity removes the object only at the end of the
        // frame.
        sfxController.sfxCon.SwitchTrack(sfxNumber, 0.73f, 0f);


    }
}
