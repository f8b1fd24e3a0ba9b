/*
 * Builds the shop screen. On start it calls PauseEverything with pauseToggle cleared, fills a list
 * of item IDs, looks each one up in the ItemDatabase and places a copy of defaultItem inside a new
 * slot under shopContainer, then shows the player's coins. Purchase spends from that coin copy,
 * writes it back to the player and saves. CloseShop hides any tooltip, calls PauseEverything with
 * pauseToggle set and destroys the shop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class shopUI : MonoBehaviour
{
    TextMeshProUGUI moneyCountText;
    public static shopUI shop;
    /// <summary>
    /// Copy of the player's coins, read once in Start; Purchase keeps it and playerInfo's coin
    /// count equal after each buy.
    /// </summary>
    int coinTotal;
    public GameObject shopContainer;
    public GameObject slot;
    public GameObject defaultItem;
    public List <GameObject> shopInv = new List<GameObject>();
    public List<Item> item = new List<Item>();
    //sets the shop inventory by item ID
    public List<int> id = new List<int>();

    /// <summary>
    /// Keeps the first shop as the static instance; any later one destroys its own GameObject.
    /// </summary>
    private void Awake()
	{

		if(shop == null)
			shop = this;
		else if (shop != this)
		    Destroy(gameObject);
		
	}

    void Start()
    {
        gameEventManager.geMan.pauseToggle = false;
        gameEventManager.geMan.PauseEverything();

        //intialize shop items
        id.Add(1);
        id.Add(6);
        id.Add(7);
        id.Add(8);
        // The ID 3 item is stocked only while event 5 is unset. Buying it sets that event, so it
        // is left out the next time the shop opens.
        if (!gameEventManager.geMan.EventChecker(5)){
            id.Add(3);
        }
        
        id.Add(-1);

        coinTotal = playerInfo.pi.player.coins;
        moneyCountText = GetComponentInChildren<TextMeshProUGUI>();
        moneyCountText.text = "" + coinTotal;
        // Each pass adds exactly one entry to item and one to shopInv, so index i in both lists
        // matches id[i]; Purchase relies on this through id.IndexOf.
        for(int i = 0; i < id.Count; i++){
        item.Add(levelManager.levelMan.inventoryGroup.GetComponent<ItemDatabase>().FetchItemByID(id[i]));
        GameObject clone = Instantiate(slot, shopContainer.transform.position, Quaternion.Euler(Vector3.zero));
        clone.transform.SetParent(shopContainer.transform);
        clone.transform.localScale = Vector3.one;
        shopInv.Add(Instantiate(defaultItem));
        //we add a condition to check if there already is an item added to our database
           if (item[i].Title != null){
               
            // Reached only when the fetched item has a title. The display copy gets the item data
            // and sprite, an amount of 1 shown in its Text, and is centred in the slot at unit
            // scale.
            shopInv[i].GetComponent<ItemData>().item = item[i];
            shopInv[i].name = item[i].Title;
            shopInv[i].GetComponent<Image>().sprite = item[i].Sprite;
            shopInv[i].GetComponent<ItemData>().amount = 1;
            shopInv[i].GetComponentInChildren<Text>().text = "" + shopInv[i].GetComponent<ItemData>().amount;
            shopInv[i].transform.SetParent(clone.transform);
            shopInv[i].transform.localScale = Vector3.one;
            shopInv[i].transform.localPosition = Vector3.zero;
        }
        }
        
    }
    public void Purchase(Item item){
        
        // A price equal to the balance is allowed. With 30 coins, a 30-value item leaves 0, while
        // a 31-value item shows the not-enough-money status instead.
        if (item.Value <= coinTotal)
        {
            coinTotal -= item.Value;
            moneyCountText.text = "" + coinTotal;
            playerInfo.pi.player.coins = coinTotal;
            Inventory.inv.AddItem(item.ID);
            sfxController.sfxCon.SwitchTrack(7, 0.73f, 0f);
            UIManager.uiMan.statusText.SetActive(true);
            UIManager.uiMan.statusValue.text = "Purchased " + item.Title + "!";
            if (item.ID == 3) {
                gameEventManager.geMan.EventSetter(5, true);
                Destroy(shopInv[id.IndexOf(3)]);
            }
            
            // Runs on every successful purchase, after the coins and any event change have been
            // updated.
            gameEventManager.geMan.Save();

        }
        else {
        	UIManager.uiMan.statusText.SetActive(true);
            UIManager.uiMan.statusValue.text = "You don't have enough money.";
        }
    }
    public void CloseShop(){

        //deactivate any currently visible tooltips
        if(ToolTip.tool != null){
            ToolTip.tool.Deactivate(); 
        }

        // Start calls PauseEverything with pauseToggle false; here the flag is set true before the
        // same call, and the shop object is destroyed afterwards.
        gameEventManager.geMan.pauseToggle = true;
        gameEventManager.geMan.PauseEverything();
        Destroy(gameObject);
        
    }

    
}
