/*
 * Builds a rich-text description of an item into a TextMeshPro field. The first instance becomes
 * the static tool. A later instance, when it starts, hands its item to that one, rebuilds its text
 * and destroys its own parent, so hovering updates a single tooltip instead of stacking copies.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ToolTip : MonoBehaviour
{
    public Item item;
    string data;
    public static ToolTip tool;
    public TextMeshProUGUI toolText;
    

    void Start()
    {
        if (tool == null)
        {
            tool = this;
        }
        else if (tool != this)
        {
            tool.item = item;
            tool.ConstructDataString();
            Destroy(this.transform.parent.gameObject);
        }
    }

    public void Activate(Item item)
    {
        this.item = item;
        ConstructDataString();
    }

    public void Deactivate()
    {
        Destroy(this.transform.parent.gameObject);
    }

    public void ConstructDataString()
    {
        data = "<color=white>" + item.Title + "</color>" + " \n";

        if (item.Consumable)
        {
            data += "<color=green>Consumable</color>" + " \n";
        }

        // Vitality reads as flat hit points on gear and as a percentage on consumables, which
        // matches the percent-of-max heal in Prompt.UseItem.
        if(item.Vitality != 0 && !item.Consumable)
        {
            data += "Hp: " + item.Vitality + "  ";
        }else if(item.Vitality != 0 && item.Consumable)
        {
            data += "Health restored: " + item.Vitality + "% \n";
        }

        if (item.Defense != 0)
        {
            data += "Armor: " + item.Defense + "  " + "\n";
        }

        if (item.Hunger != 0)
        {
            data += "Hunger: " + item.Hunger + "  ";
        }

        data += "\n" + item.Description;

        // The value line is left out entirely when Value is zero.
        if (item.Value != 0)
        {
            data += "\n" + " \n" + " Value: " + item.Value;
        }

        toolText.text = data;
    }

}
