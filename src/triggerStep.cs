using UnityEngine;

/// <summary>
/// Switch that shows or removes objects when the player steps on it, optionally needing an item and
/// recording an event.
/// </summary>
public class triggerStep : MonoBehaviour
{
    //an object to wait on until player interacts
    //upon coming in contact, the object will disappear / appear, these objects determine that.
    //the last item is for an added VFX upon destroying the blocking object.
   public GameObject[] triggeredObject;
    public GameObject destroyVfx;
    public bool[] addOrDestroy;
    float pauseTimer;
    bool triggerActive;
    public bool itemActivatedTrigger;
    public int itemID;
    public Item item;
    /// <summary>
    /// -1 means no event; with an event set, the switch reapplies itself on scene load.
    /// </summary>
    public int eventTriggerID = -1;
    public bool skipPause;
    public bool destroyOnLoadOnceTriggered;
    // Start is called before the first frame update
    void Start()
    {
        pauseTimer = 1.5f;
        if(itemID != 0)
        {
        item = levelManager.levelMan.inventoryGroup.GetComponent<ItemDatabase>().FetchItemByID(itemID);
        }
        if(eventTriggerID != -1)
        {
            if(gameEventManager.geMan.EventChecker(eventTriggerID))
            {
                Debug.Log("Event " + eventTriggerID + "is activating this switch/trigger.");
                // Either removes everything at once or replays the activation so the scene matches
                // saved progress.
                if(destroyOnLoadOnceTriggered == true)
                {
                    foreach (GameObject obj in triggeredObject)
                    {
                        Destroy(obj);
                    }
                    Destroy(gameObject);
                }
                else
                {
                    TriggerActivation();
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(triggerActive == true) {
            pauseTimer -= Time.deltaTime;
            if(pauseTimer <= 0){
              // Toggles the pause back off 1.5 seconds after activation.
              if(!skipPause)
              {
                gameEventManager.geMan.PauseEverything();
              }
              triggerActive = false;
            }
        }
    }

    void TriggerActivation(){
        //initial screen pause to focus on this event.
       if(!skipPause)
        {
        gameEventManager.geMan.PauseEverything();
    }
       triggerActive = true;
       pauseTimer = 1.5f;
        // Runs if no item is needed, the item is held, or the event was already done.
        if (itemActivatedTrigger == false || (Inventory.inv.CheckIfItemIsInInventory(item) == true && itemActivatedTrigger == true) || gameEventManager.geMan.EventChecker(eventTriggerID) == true ) {

            // The key is only taken on the first use, not when the event already applied.
            if(itemID > 0 && Inventory.inv.CheckIfItemIsInInventory(item) == true && gameEventManager.geMan.EventChecker(eventTriggerID) == false) {
                Inventory.inv.RemoveItem(itemID); //remove key usually
            }
            if (eventTriggerID != -1) {
                gameEventManager.geMan.EventSetter(eventTriggerID, true);
            }


            for (int i = 0; i < triggeredObject.Length; i++) {
                // addOrDestroy is indexed alongside triggeredObject, so it needs at least as many
                // entries.
                if (addOrDestroy[i] == true) {
                    if (triggeredObject[i] != null) {
                        triggeredObject[i].SetActive(true);
                    }
                }
                else {
                    if (destroyVfx != null) {
                        // The effect spawns at each removed object's position.
                        Instantiate(destroyVfx, triggeredObject[i].transform.position, Quaternion.Euler(Vector3.zero) );
                    }
                    Destroy(triggeredObject[i]);
                   
                }
                
            }

        }
    }
   void OnTriggerEnter2D(Collider2D other){
       if(other.gameObject.tag == "Player"){
            TriggerActivation();
       }
   }
}
