/*
 * Confirmation dialog whose text and Yes action depend on its mode. Level exit is checked first,
 * then shop purchase, then use, equip or acknowledge for inventory items. Activate records the
 * item and mode and builds the text. UseItem carries out the action and then calls Deactivate,
 * which destroys the dialog's parent object. Once the static pr points at an instance, any other
 * instance removes its own parent object when its Start runs.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class Prompt : MonoBehaviour
{
    Item item;
    string data;
    GameObject prompt;
    public TextMeshProUGUI yesField;
    public TextMeshProUGUI noField;
    private int id;
    public TextMeshProUGUI textString;
    private bool shopPrompt;
    public static Prompt pr;
    /// <summary>
    /// Set from outside this class, not by Activate, and checked before the shop and item modes in
    /// both ConstructDataString and UseItem.
    /// </summary>
    public bool levelExit;

    private void Start()
    {
        if (pr == null)
        {
            pr = this;
        }
        else if (pr != this)
        {
            Destroy(this.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// The item must be non-null, because its ID is read here.
    /// </summary>
    public void Activate(Item item, bool isShop)
    {
        if (isShop)
        {
            shopPrompt = true;
        }
        else
        {
            shopPrompt = false;
        }
        this.item = item;
        id = item.ID;
        ConstructDataString();
    }

    public void Deactivate()
    {

        if (shopPrompt)
        {
            shopPrompt = false;
        }

        // Closing a level-exit prompt calls PauseEverything, and confirming one in UseItem does
        // the same.
        if (levelExit)
        {
            gameEventManager.geMan.PauseEverything();
        }

        Destroy(this.transform.parent.gameObject);
    }

    public void ConstructDataString()
    {
        if (levelExit)
        {
            // The offer names the next floor: currentStage 2 shows "Exit floor 3?".
            int stageMore = levelManager.levelMan.currentStage + 1;
            data = "Exit floor " + stageMore + "?";
            yesField.text = "Yes";
            noField.text = "No";
        }
        else if (shopPrompt)
        {
            data = "Buy " + item.Title + "?";
            yesField.text = "Yes";
            noField.text = "No";
        }
        else
        {
            // Only rarity-2 consumables are worded as "Use". Every other item gets equip wording,
            // with Unequip/Keep when EquipmentCheck reports it equipped and Equip/Back otherwise.
            if (item.Consumable && item.Rarity == 2)
            {
                data = "Use ";
                yesField.text = "Yes";
                noField.text = "No";

            }
            else
            {
                data = "Equip ";
                if (Inventory.inv.EquipmentCheck(id))
                {
                    yesField.text = "Unequip";
                    noField.text = "Keep";
                }
                else if (!Inventory.inv.EquipmentCheck(id))
                {
                    yesField.text = "Equip";
                    noField.text = "Back";
                }
            }


            // Rarity 1 replaces whatever wording was set above with a key-item notice. Every other
            // item has its title and padding lines appended to the verb.
            if (item.Rarity == 1)
            {
                data = "<color=yellow>" + item.Title + "</color> is a key item.";
                yesField.text = "Ok";
                noField.text = "back";
            }
            else
            {
                data += "<color=white>" + item.Title + "</color>?" + "\n\n" + "\n" + " " + "\n";
            }
        }

        textString.text = data;
    }

    public void UseItem()
    {
        sfxController.sfxCon.SwitchTrack(11, .73f, 0);
        if (levelExit)
        {
            if (FindObjectOfType<questTracker>() != null)
            {
                questTracker q = FindObjectOfType<questTracker>();
                if (q.clonedUI != null) Destroy(q.clonedUI);
            }
            // Loads the stage after the current one. levelManager's transition sends the game to
            // the title screen if that index is past its list of levels.
            levelManager.levelMan.StageSelector(levelManager.levelMan.currentStage + 1);
            gameEventManager.geMan.PauseEverything();
            Destroy(this.transform.parent.gameObject);
        }
        else if (shopPrompt)
        {
            FindObjectOfType<shopUI>().Purchase(item);
        }
        else
        {
            // Confirming a key item sets pauseToggle and then calls PauseEverything; only the
            // portal item goes on to close the inventory and teleport.
            if (item.Rarity == 1)
            {
                gameEventManager.geMan.pauseToggle = true;
                gameEventManager.geMan.PauseEverything();
                if (item.ID == 5)//ID 5 is the dreamy meadow portal
                {
                    Inventory.inv.InventoryToggle();
                    StartCoroutine(gameEventManager.geMan.TeleportToStage());
                }
            }
            else if (item.Consumable && item.Rarity != 1)
            {
                //consumable items are things like the pie, nose plant, and jelly beans.

                if (item.Rarity == 2)//nose plants and jellybeans
                {
                    // Healing happens only below full health. At full health nothing is eaten and
                    // the item stays in the inventory.
                    if (playerHealthController.hp.playerCurrentHealth != playerHealthController.hp.playerMaxHealth)
                    {
                        playerInfo.pi.player.currentHunger += item.Hunger;
                        if (playerInfo.pi.player.currentHunger > playerInfo.pi.player.maxHunger)
                        {
                            playerInfo.pi.player.currentHunger = playerInfo.pi.player.maxHunger;
                        }

                        float percent = item.Vitality * .01f;

                        // Vitality is a percent of max health, rounded down: Vitality 25 with max
                        // 30 gives 0.25 × 30 = 7.5, so 7 is healed.
                        int healValue = (int)Mathf.Floor(playerHealthController.hp.playerMaxHealth * percent);
                        playerHealthController.hp.PlayerHealed(healValue);
                        Inventory.inv.RemoveItem(item.ID);
                    }

                }
            }
            else if (!Inventory.inv.EquipmentCheck(id))
            {
                // The previous item goes through the same EquipItem call that the equipped branch
                // below uses for an item that is already on, before the new id is equipped.
                if (Inventory.inv.prevEquipItemID != -1)
                {
                    Inventory.inv.EquipItem(Inventory.inv.prevEquipItemID);
                }

                Inventory.inv.EquipItem(id);
            }
            else if (Inventory.inv.EquipmentCheck(id))
            {
                Inventory.inv.EquipItem(id);
            }
        }

        // Every branch ends by closing the dialog.
        Deactivate();
    }

}
