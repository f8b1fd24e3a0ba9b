/*
 * Kill zone that tracks enemies entering its trigger and drops them again on exit or death. Once
 * the list empties after at least one enemy has entered, every entry in triggers is switched on or
 * off, and the zone destroys itself. When isQuest is set, each enemy exit is also reported to the
 * scene's questTracker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class triggerEnemyDeath : MonoBehaviour
{

    /// <summary>
    /// An enemy that enters twice without leaving is listed twice. Remove takes out one copy per
    /// exit.
    /// </summary>
    public List<GameObject> enemies = new List<GameObject>();//holds all enemies which should spawn upon trigger w/ spawner type set to 0 (predefined spawn points)
    public List<TriggeredObject> triggers = new List<TriggeredObject>();
    public bool triggerStarted;
    public bool isQuest;
    private questTracker qt;

	void Start() {
        if(isQuest == true)
        {
            // Looked up only when isQuest is set; exits report to quest progress only if one was
            // found.
            qt = FindObjectOfType<questTracker>();
            if(qt == null)
            {
                Debug.LogError("Quest Tracker not found. Did you add the quest tracker associated with this?");
            }
        }
	}
	
    void Update()
    {
        
        // Checked every frame, so enemies destroyed inside the zone, which fire no exit, still
        // clear the list.
        CheckDeaths();
        
    }

    ///////////KILL ZONE SPAWN CODE////////////////////
    //corner cases fixed to ensure game does not progress until solid enemy death occurs.
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "enemy") {
            if (other.gameObject.GetComponent<enemyHealthManager>() != null){
            // A boss that has an enemyJump is listed only if it enters while not jumping. All
            // other enemies are always listed.
            if (other.gameObject.GetComponent<enemyHealthManager>().isBoss){
                    if (other.gameObject.GetComponentInParent<enemyJump>() != null) {
                        if(other.gameObject.GetComponentInParent<enemyJump>().isJumping == false){
                            enemies.Add(other.gameObject);
                            Debug.Log("Added " + other.gameObject.name + " to the list of enemies to kill.");
                        }
                    }
                    else {
                        enemies.Add(other.gameObject);
                    }
            }
            else {
                enemies.Add(other.gameObject);
            }
            }
            else{
                    enemies.Add(other.gameObject);
                    Debug.Log("Added " + other.gameObject.name + " to the list of enemies to kill.");
            }
            // Set on any enemy entry and never cleared. Before it is set, an empty list does not
            // finish the zone.
            triggerStarted = true;
        }
    }

	//if an enemy exits the attack ring, remove them from tracking so they can't impede progress.
void OnTriggerExit2D(Collider2D other)
    {
        if(other.gameObject.tag == "enemy"){
            if(isQuest == true && qt!= null)
            {
                // Reports -1 progress under the enemy's name on every exit, whether or not the
                // enemy is then removed from the list.
                qt.UpdateQuestProgress(other.gameObject.name, -1);
                Debug.Log("updating quest progress, checking " + other.gameObject.name);
            }
            // A jumper that leaves mid-jump stays listed, so it still blocks completion until it
            // lands outside or dies.
            if (other.gameObject.GetComponent<enemyHealthManager>() != null && other.gameObject.GetComponent<enemyHealthManager>().isJumper) {
							//ignore any jumping enemies due to their ability to leave the spawn range.
                if(other.gameObject.GetComponentInParent<enemyJump>().isJumping == false){
                    enemies.Remove(other.gameObject);
                    Debug.Log("Removed " + other.gameObject.name + " from the list of enemies to kill.");
                }
            }
            else {
				//simply remove ones that exited the trigger normally
                enemies.Remove(other.gameObject);
                Debug.Log(gameObject.name + ": Removed " + other.gameObject.name + " from the list of enemies to kill.");
            }
            
            CheckDeaths();
        }
    }
    
    void CheckDeaths() {
            // Unity's null comparison also matches destroyed objects, so killed enemies drop out
            // here.
            enemies.RemoveAll(enemy => enemy == null);
             if (enemies.Count == 0 && triggerStarted == true) 
            {
                Debug.Log("All enemies gone");
                for(int i = 0; i < triggers.Count; i++) {
                    // When activated is true, the object is switched off as the zone clears;
                    // otherwise it is switched on.
                    if(triggers[i].activated == true) {
                        triggers[i].triggeredObject.SetActive(false);
                    }
                    else {
                        triggers[i].triggeredObject.SetActive(true);
                    }
                }
                Destroy(gameObject);
            } 
    }
}

/// <summary>
/// Inspector entry that pairs a GameObject with the flags describing how the zone affects it when
/// cleared.
/// </summary>
[Serializable]
public class TriggeredObject {
    public bool activated;
    public GameObject triggeredObject;
    public bool destroyObject;
    public bool oneTimeSwitch;
    public bool oneTimeActivated;
}
