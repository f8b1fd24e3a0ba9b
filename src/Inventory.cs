/*
 * Keeps a twelve-slot inventory and the on-screen objects that show it, reachable through the
 * static inv. items and slots are parallel lists matched by index. A filled slot has one ItemData
 * child, and that child's first Text shows either the stack amount or "E", so the same label also
 * serves as the equipped flag. AddItem, RemoveItem and EquipItem look items up in the ItemDatabase
 * on the same object, and EquipItem adds or takes back the item's stats on the player.
 * InventoryToggle opens and closes the panel by animation, gated by two event flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it is only set once this component's Start has run.
    /// </summary>
    public static Inventory inv;

    GameObject inventoryPanel;
    GameObject slotPanel;
    ItemDatabase database;

    public List<Item> items = new List<Item>();
    public List<GameObject> slots = new List<GameObject>();

    public GameObject inventorySlot;
    public GameObject inventoryItem;
    public GameObject inventoryPrompt;
    Animator anim;
    bool invToggle;
    /// <summary>
    /// Holds the last equipped ID, or -1 after an unequip; only one ID is kept even when several
    /// items are equipped.
    /// </summary>
    public int prevEquipItemID;

    public GameObject toolTip;

    public int slotAmount;

    // Use this for initialization
    void Start()
    {
        inv = this;
        database = GetComponent<ItemDatabase>();
        // Start sets twelve whatever the inspector holds.
        slotAmount = 12;
        inventoryPanel = GameObject.Find("Inventory Panel");
        slotPanel = inventoryPanel.transform.Find("Slot Panel").gameObject;
        for (int i = 0; i < slotAmount; i++)
        {
            // Each slot starts with a fresh Item; the rest of this code treats an ID of -1 as an
            // empty slot.
            items.Add(new Item());
            slots.Add(Instantiate(inventorySlot));
            slots[i].GetComponent<Slot>().id = i;
            slots[i].transform.SetParent(slotPanel.transform);
            // SetParent keeps the world scale by default, which can alter the local scale under a
            // scaled panel, so it is reset to one.
            slots[i].transform.localScale = new Vector3(1, 1, 1);
        }
        anim = GetComponent<Animator>();

    }

    /// <summary>
    /// A stackable item already held raises the amount of the first slot with that ID, so a stack
    /// of 2 becomes 3 and its label reads "3". Anything else takes the first empty slot at amount
    /// 1. When all twelve slots are filled and there is no stack to join, the item is not added.
    /// </summary>
    public void AddItem(int id)
    {
        Item itemToAdd = database.FetchItemByID(id);
        if (itemToAdd.Stackable && CheckIfItemIsInInventory(itemToAdd))
        { 
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ID == id)
                {

                    ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>();
                    data.amount++;
                   
                    data.transform.GetChild(0).GetComponent<Text>().text = data.amount.ToString();
                    break;
                }
            }
        }
        else
        
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ID == -1)
                {
                    items[i] = itemToAdd;
                    GameObject itemObj = Instantiate(inventoryItem);
                    itemObj.GetComponent<ItemData>().item = itemToAdd;
                    itemObj.GetComponent<ItemData>().amount = 1;
                    itemObj.GetComponent<ItemData>().slot = i;
                    itemObj.transform.SetParent(slots[i].transform);
                    itemObj.GetComponent<Image>().sprite = itemToAdd.Sprite;
                    itemObj.transform.position = Vector2.zero;
                    // The local position is what centres the item in its slot; it overrides the
                    // world position set just above.
                    itemObj.transform.localPosition = new Vector3(0, 0);
                    itemObj.name = itemToAdd.Title;
                    itemObj.transform.localScale = new Vector3(1, 1, 1);

                    break;
                }
            }
        }
    }

    public bool CheckIfItemIsInInventory(Item item)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == item.ID)
            {
                return true;
            }

        }
        return false;
    }


    /// <summary>
    /// Takes one from the first slot with that ID and rewrites its label with the new amount, which
    /// replaces any "E" marker. At zero the slot reverts to a new Item and its ItemData object is
    /// destroyed. Callers that need the stats taken back, as LoadCo does, unequip first.
    /// </summary>
    public void RemoveItem(int id)
    {

        Item itemToRemove = database.FetchItemByID(id);
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == id)
            {
                
                ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>();
                data.amount--;
                data.transform.GetChild(0).GetComponent<Text>().text = data.amount.ToString();

                if (data.amount == 0)
                {
                    data.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                    items[i] = new Item();
                    Destroy(slots[i].GetComponentInChildren<ItemData>().gameObject);
                }
                break;
            }
            
        }
        
    }

    /// <summary>
    /// Reads only the first slot holding that ID: true when its label is exactly "E", false
    /// otherwise or when the ID isn't held.
    /// </summary>
    public bool EquipmentCheck(int id)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == id)
            {
                ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>();

                if (data.transform.GetChild(0).GetComponent<Text>().text == "E")
                {
                    return true;
                }
                else
                {
                    return false;
                }
                
            }

        }
        return false;
    }
    /// <summary>
    /// Toggles the equipped state through the label. Equipping an item with Defense 3, Vitality 10
    /// and Power 2 adds 3 armor, 10 max and 10 current health, and 2 damage bonus. Unequipping
    /// subtracts the same amounts, except that current health drops only if it stays above zero, so
    /// 8 current health against 10 Vitality stays at 8.
    /// </summary>
    public void EquipItem(int id)
    {
        Item itemToEquip = database.FetchItemByID(id);
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == id)
            {
                ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>();

                if (EquipmentCheck(id) == false)
                {
                    data.transform.GetChild(0).GetComponent<Text>().text = "E";
                    prevEquipItemID = id;
                    playerStats.pStats.armor += itemToEquip.Defense;
                    playerHealthController.hp.playerMaxHealth += itemToEquip.Vitality;
                    playerHealthController.hp.playerCurrentHealth += itemToEquip.Vitality;
                    playerStats.pStats.damageBonus += itemToEquip.Power;
                }
                else
                {
                    data.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                    prevEquipItemID = -1;
                    playerStats.pStats.armor -= itemToEquip.Defense;
                    playerHealthController.hp.playerMaxHealth -= itemToEquip.Vitality;
                    playerStats.pStats.damageBonus -= itemToEquip.Power;

                    if (playerHealthController.hp.playerCurrentHealth - itemToEquip.Vitality > 0)
                    {
                        playerHealthController.hp.playerCurrentHealth -= itemToEquip.Vitality;
                    }
                }
                // Only the first copy is toggled, the one EquipmentCheck reads.
                break;
            }
        }
    }

    public void InventoryToggle()
    {
        // Works only while event 39 is set and event 40 is not; gameOver sets 40 when its screen
        // starts, which locks the inventory.
        if (!gameEventManager.geMan.EventChecker(40) && gameEventManager.geMan.EventChecker(39))
        {
            if (!invToggle)
            {
                anim.Play("inventoryOpen");
                invToggle = true;
            }
            else
            {
                anim.Play("inventoryClose");
                if(FindObjectOfType<ToolTip>() != null)
                {
                    // Closing also removes an open tooltip by destroying its parent object.
                    Destroy(FindObjectOfType<ToolTip>().transform.parent.gameObject);
                }
                invToggle = false;
            }
        }

    }
}
