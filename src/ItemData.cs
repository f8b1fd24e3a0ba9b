/*
 * Drives one item icon in the inventory or shop UI. Clicking opens a Prompt for the item, and
 * hovering opens a tooltip. Outside the shop, dragging lifts the icon out of its slot. When the
 * drag ends, the icon snaps to the inventory slot whose index is in `slot`. Slot.OnDrop may
 * rewrite that index during the drag, so a drop moves or swaps the icon, and any other release
 * puts it back where it started.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ItemData : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Item item;
    public int amount;
    public bool isEquiped;
    public int slot;

    private ToolTip tooltip;
    private Transform originalParent;
    private Inventory inv;
    private Vector2 offset;
    private Prompt prompt;
    /// <summary>
    /// Set in Start when any ancestor carries shopUI. Shop icons ignore dragging, and their prompts
    /// offer a purchase instead of use or equip.
    /// </summary>
    private bool isShop;
    void Start()
    {
        inv = Inventory.inv;
        tooltip = Inventory.inv.toolTip.GetComponent<ToolTip>();
        if (this.GetComponentInParent<shopUI>() != null)
        {
            isShop = true;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject newPrompt = Instantiate(Inventory.inv.inventoryPrompt, transform.position, Quaternion.Euler(Vector3.zero));
        prompt = newPrompt.GetComponentInChildren<Prompt>();
        prompt.Activate(item, isShop);
        sfxController.sfxCon.SwitchTrack(11, .73f, 0);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isShop)
        {
            if (item != null)
            {
                // The grab point stays under the cursor: pointer (110,205) over an icon at
                // (100,200) gives offset (10,5), and each drag frame places the icon at pointer
                // minus (10,5).
                offset = eventData.position - new Vector2(this.transform.position.x, this.transform.position.y);
                originalParent = this.transform.parent;
                // Moving the icon up to the slot's parent takes it out of its slot, so the slot it
                // lands on still has its own resident icon as child 0 when Slot.OnDrop swaps.
                this.transform.SetParent(this.transform.parent.parent);
                transform.position = eventData.position - offset;
                // With raycasts off, the pointer hits the Slot under the icon, so that slot
                // receives OnDrop; the end of the drag turns them back on.
                GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isShop)
        {
            if (item != null)
            {
                transform.position = eventData.position - offset;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isShop)
        {
            // Unity delivers OnDrop before OnEndDrag, so `slot` already holds the new index after
            // a move or swap, and still holds the old one if nothing accepted the drop.
            this.transform.SetParent(inv.slots[slot].transform);
            this.transform.position = inv.slots[slot].transform.position;
            this.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A new tooltip object is made on every enter; ToolTip.Start folds any extra instance into
        // the existing one.
        GameObject newToolTip = Instantiate(Inventory.inv.toolTip, transform.position, Quaternion.Euler(Vector3.zero));
        tooltip = newToolTip.GetComponentInChildren<ToolTip>();
        tooltip.Activate(item);

    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }


}
