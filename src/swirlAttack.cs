using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires orbCount orbs from the spawn point, one per second, each time fireOrbs is set.
/// </summary>
public class swirlAttack : MonoBehaviour
{
    //establish orb prefab and total count of orbs to fire off
    //bool to start attack patterns off
    public GameObject orb;
    public int orbCount;
    public bool fireOrbs;
    public Transform orbSpawnPoint;
    // Start is called before the first frame update
    void Start()
    {
        // Falls back to this object's own position when no spawn point is assigned.
        if(orbSpawnPoint == null) {
            orbSpawnPoint = transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Firing waits while the game is paused.
        if(!gameEventManager.geMan.pauseToggle && fireOrbs){
            StartCoroutine(OrbMover());
        }
    }

    //function to handle spawning and pacing of projectiles in a periodic fashion
    IEnumerator OrbMover(){
        // Cleared first so Update does not start another coroutine on the next frame.
        fireOrbs = false;

        for(int i = 0; i < orbCount; i++)
        {
            Instantiate(orb, orbSpawnPoint.position, Quaternion.Euler(Vector3.zero));
            yield return new WaitForSeconds(1f);
        }
    }
}
