using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drop target. It keeps inv.items in step with which slot each ItemData sits in.
/// </summary>
public class Slot : MonoBehaviour, IDropHandler
{
    public int id;
    private Inventory inv;
    void Start()
    {
        inv = GameObject.Find("Inventory").GetComponent<Inventory>();
    }

    public void OnDrop(PointerEventData eventData)
    {
        ItemData droppedItem = eventData.pointerDrag.GetComponent<ItemData>();

        // if the dropped item is in an empty slot
        // set the empty slot item to be the dropped item
        // make the dropped item the current slot item
        // change the inventory holding the items to be correct
        if (inv.items[id].ID == -1)
        {
            inv.items[droppedItem.slot] = new Item();
            inv.items[id] = droppedItem.item;
            droppedItem.slot = id;
        }
        // else if the dropped item comes from another slot
        // set this slot's item to the dropped item's old slot.
        // move that item into its new slot
        // move the dropped item into this slot
        // change the inventory holding the items to be correct
        else if (droppedItem.slot != id)
        {
            // The first child is taken to be this slot's item. Both transforms and both inv.items
            // entries are swapped. A drop on its own slot changes nothing.
            Transform item = this.transform.GetChild(0);
            item.GetComponent<ItemData>().slot = droppedItem.slot;
            item.transform.SetParent(inv.slots[droppedItem.slot].transform);
            item.transform.position = inv.slots[droppedItem.slot].transform.position;

            droppedItem.slot = id;
            droppedItem.transform.SetParent(this.transform);
            droppedItem.transform.position = this.transform.position;
            inv.items[item.GetComponent<ItemData>().slot] = item.GetComponent<ItemData>().item;
            inv.items[id] = droppedItem.item;
        }
    }
}
