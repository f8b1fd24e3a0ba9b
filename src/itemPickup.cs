using UnityEngine;
using TMPro;

public class itemPickup : MonoBehaviour
{
    public int id;
    public Item item;
    public GameObject vfx;
    // the bool below has to do with only using the pieces below and not 
    //changing the sprite to the item sprite.
    public bool keepSprite;
    //if the player can trigger to turn on an event when this item is picked up
    public bool isEventTrigger;
    public int triggerID;
    //finding key items for the quest!
    public bool isQuestItem;
    //ID CONVERSATIONS
    //ID 14 BUBBLE BLOWER
    //ID 17 RON COFFEE CUP
    //ID 18 RON WATCH
    //ID 19 RON EYEGLASSES
    //ID 20 RON FLASHLIGHT
    // Start is called before the first frame update
    void Start()
    {
        ItemSetup(id);
    }

    /// <summary>
    /// The object is renamed to the item title. The pickup message and quest progress both read
    /// that name.
    /// </summary>
    public void ItemSetup(int id)
    {
        item = levelManager.levelMan.inventoryGroup.GetComponent<ItemDatabase>().FetchItemByID(id);
        this.gameObject.name = item.Title;

        // keepSprite leaves the placed sprite in place of the item's sprite.
        if(this.GetComponent<SpriteRenderer>() != null && !keepSprite)
        {

            this.GetComponent<SpriteRenderer>().sprite = item.Sprite;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // The event is set before the item is added to the inventory.
            if (isEventTrigger)
            {
                gameEventManager.geMan.EventSetter(triggerID, true);
            }

            
            Instantiate(vfx, transform.position, Quaternion.Euler(Vector3.zero));
            UIManager.uiMan.statusText.SetActive(true);
            UIManager.uiMan.statusValue.text = "Misha found " + this.gameObject.name + "!";
            sfxController.sfxCon.SwitchTrack(9, .73f, 0);
            Inventory.inv.AddItem(id);
            if (isQuestItem)
            {
                // The quest tracker receives the title set by ItemSetup, not the original object
                // name.
                FindObjectOfType<questTracker>().UpdateQuestProgress(this.gameObject.name, id);
            }
            // Each pickup is collected once, then removed.
            Destroy(this.gameObject);
        }
    }
}
