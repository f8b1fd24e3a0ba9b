/*
 * Holds game-wide state in a single instance that is kept across scene loads: fifty event flags,
 * the pause toggle, the saved stage and shared effect prefabs. Other scripts set and read flags by
 * index and spawn drops, coins and XP labels through its helpers. Save packs player stats, flags
 * and the Inventory slots into a PlayerData written as JSON for the current save slot, and mirrors
 * the stats into playerInfo for SaveSystem. Load runs LoadCo, which waits for stage setup,
 * restores flags and inventory, reapplies stats and attack, and moves the player later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class gameEventManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; any later copy destroys itself, so every scene shares
    /// this one.
    /// </summary>
    public static gameEventManager geMan;
    public bool pauseToggle;
    public bool saveExists;
    /// <summary>
    /// Stage of the last save made in main or of the last load, reset to zero by a wipe or a new
    /// game.
    /// </summary>
    public int savedStage;
    /// <summary>
    /// True while LoadCo runs; Save returns at once while it is set, so nothing is written from a
    /// half-restored state.
    /// </summary>
    public bool loading;
    [Header("Common Objects")]
    public GameObject hpDrop;
    public GameObject coin;
    public GameObject dustBurst;
    public GameObject itemPickUpVFX;
    public GameObject teleportVFX;
    public GameObject damageNumbers;
    public GameObject circleTransition;
    public GameObject enemyDeathEffect;
    public GameObject exclamation;
    public GameObject itemPickup;
    string tempString;
    string tempInventoryData;
    string tempAmountString;
    float distance;
    string tempTriggerString;
    /// <summary>
    /// Stage to return to when leaving stage 7 by teleport; zero until a teleport has left another
    /// stage.
    /// </summary>
    int savedTPStage = 0;
    [SerializeField]
    bool[] savedEventTriggers = new bool[50]; //<<Change the size when adding additional deliverables


    private void Awake()
    {
        if (geMan == null)
        {
            DontDestroyOnLoad(gameObject);
            geMan = this;
        }
        else if (geMan != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Accepts 0 through Length-1. -1 and IDs past the end only log an error, so flag 50 is refused
    /// with the current 50-slot array.
    /// </summary>
    public void EventSetter(int eventID, bool turnOn = true)
    {
        if(eventID > savedEventTriggers.Length - 1 || eventID == -1)
        {
            Debug.LogError("Event ID " + eventID + " Out of range.");
        }
        else
        {
            if (turnOn == true)
            {
                savedEventTriggers[eventID] = true;
            }
            else
            {
                savedEventTriggers[eventID] = false;
            }
            Debug.Log("setting event " + eventID + " to " + savedEventTriggers[eventID]);
        }
        
    }

    /// <summary>
    /// Uses the same bounds as EventSetter, but an out-of-range ID logs and reads as false, so
    /// callers see it as unset.
    /// </summary>
    public bool EventChecker(int eventID)
    {
        if (eventID >= savedEventTriggers.Length || eventID == -1)
        {
            Debug.LogError("ID call " + eventID + " Out of range. Event length is " + savedEventTriggers.Length + ".");
            return false;
        }
        else
        {
            if (savedEventTriggers[eventID])
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        
    }

    /// <summary>
    /// Spawns count separate pickups at the same point, each set up for the ID and scaled 2 by 2
    /// with zero Z; a count of 0 spawns none.
    /// </summary>
    public void ItemDropper(int id, Vector3 placement, int count =1)
    {
        for (int k = 0; k < count; k ++)
        {
            GameObject itemInstanced = Instantiate(itemPickup);
            itemInstanced.GetComponent<itemPickup>().ItemSetup(id);
            itemInstanced.GetComponent<itemPickup>().id = id;
            itemInstanced.transform.position = placement;
            itemInstanced.transform.localScale = new Vector3(2f, 2f, 0f);
        }
        
    }

    /// <summary>
    /// Stage 7 acts as a hub. From any other stage, the current stage is stored and stage 7 is
    /// selected; from stage 7, the stored stage is selected, or zero if none was stored.
    /// PauseEverything is called twice, so pauseToggle ends where it began.
    /// </summary>
    public IEnumerator TeleportToStage()
    {
        PauseEverything();
        sfxController.sfxCon.SwitchTrack(2);
        GameObject tp = Instantiate(teleportVFX, new Vector3(0, playerController.pCon.transform.position.y, 0), Quaternion.Euler(Vector3.zero));
        while (tp.transform.position.x < playerController.pCon.gameObject.transform.position.x)
        {
            Debug.Log("Moving");
            tp.transform.position += new Vector3(0.1f, 0f, 0f);
        }

        PauseEverything();
        if (levelManager.levelMan.currentStage == 7)
        {
            levelManager.levelMan.StageSelector(savedTPStage);
        }
        else
        {
            savedTPStage = levelManager.levelMan.currentStage;
            levelManager.levelMan.StageSelector(7);
        }
        Destroy(tp);
        
        yield return null;

    }

    /// <summary>
    /// Each coin starts 0.4 above startPos and arcs through a midpoint one unit up to an end point
    /// 1 to 2.5 lower, shifted -1, 0 or 1 in X (the integer Random.Range excludes 2). count grows
    /// by 0.1 plus the frame time each step. Once it passes 1, both Lerps clamp, and MoveTowards
    /// lands on endPos when count covers the remaining distance, which ends the loop; a destroyed
    /// coin ends it as well.
    /// </summary>
    public IEnumerator CoinSpawn(Vector3 startPos, int coinCount = 1, float waitTime = 0.05f)
    {
        startPos += new Vector3(0, .4f, 0f);
        for (int j = 0; j<coinCount;j++)
        {
            float count = 0;
            GameObject spawnedCoin = Instantiate(coin,startPos, Quaternion.Euler(Vector3.zero));
            spawnedCoin.GetComponentInChildren<Animator>().speed = Random.Range(.8f,1);

            Vector3 endPos = startPos + new Vector3(Random.Range(-1, 2), Random.Range(-1f, -2.5f), 0f); //endpos

            Vector3 midPoint = (startPos + (endPos - startPos) / 2) + Vector3.up;


            while(spawnedCoin.transform.position != endPos)
            {
                count += 0.1f + Time.deltaTime;

                Vector3 m1 = Vector3.Lerp(startPos, midPoint, count);
                Vector3 m2 = Vector3.Lerp(midPoint, endPos, count);

                spawnedCoin.transform.position = Vector3.MoveTowards(m1, m2, count);
                yield return new WaitForSeconds(0.001f);
                if (spawnedCoin == null)
                {
                    break;
                }
            }
            sfxController.sfxCon.SwitchTrack(7);
            // Left at its default, the gap becomes a random 0.05 to 0.1 seconds, and that drawn
            // value is reused for the coins after it.
            if (waitTime == 0.05f)
            {
                waitTime = Random.Range(0.05f, 0.1f);
            }
            yield return new WaitForSeconds(waitTime);
        }
        
    }

    /// <summary>
    /// Flips the flag rather than setting it, so calls must come in pairs to pause and then resume.
    /// </summary>
    public void PauseEverything()
    {
        pauseToggle = !pauseToggle;        
        Debug.Log("pause: " + pauseToggle + ".------------------------------");
    }
    public void XPFloatingNumbers(int xpToGive = 100)
    {
        // Twice the level is added: at level 5 the default 100 shows as 110. The method only
        // spawns a yellow floating label at the playerStats object.
        xpToGive += playerStats.pStats.currentLevel * 2;
        GameObject instancedNumbers = Instantiate(damageNumbers, FindObjectOfType<playerStats>().transform.position, Quaternion.Euler(Vector3.zero));
        instancedNumbers.GetComponent<floatingNumbers>().damageNumber = xpToGive;
        instancedNumbers.GetComponent<floatingNumbers>().optionalText = "xp";

        instancedNumbers.GetComponent<floatingNumbers>().displayNumber.color = new Color32(255,206,0,255);
    }

    /// <summary>
    /// Deletes the current slot's JSON file and resets the saved stage, every event flag and the
    /// coin count; player stats are left as they are.
    /// </summary>
    public void WipeProgress()
    {
        SaveSystem.PrepeareDirectory();
        string dataPath = SaveSystem.GetFullPlayerDataPath(SettingsManager.sm.currentSettings.currentSaveSlot);
        File.Delete(dataPath); //SAVE
        savedStage = 0;
        for (int j = 0; j < savedEventTriggers.Length; j++)
        {
            savedEventTriggers[j] = false;
        }
        statTracker.st.coinCollected = 0;
        Debug.Log("Wiped player info. (stats remain)");
    }

    public void Save()
    {
        if (loading)
        {
            return;
        }
        SaveSystem.PrepeareDirectory();
        int whichFile = SettingsManager.sm.currentSettings.currentSaveSlot;
        statTracker.st.saveStats();
        saveExists = true;

        FileStream file;
        string dataPath = SaveSystem.GetFullPlayerDataPath(whichFile);

        // File.Create truncates an existing file, so each save replaces the slot's previous
        // contents.
        file = File.Create(dataPath); //SAVE

        PlayerData data = new PlayerData();

        data.attack = (int)playerAttackTypes.pat.attack;
        data.health = playerHealthController.hp.playerCurrentHealth;
        data.maxHealth = playerHealthController.hp.playerMaxHealth;
        data.level = playerStats.pStats.currentLevel;
        data.exp = playerStats.pStats.currentXPAmount;
        data.armor = playerStats.pStats.armor;
        data.damageBonus = playerStats.pStats.damageBonus;

        playerInfo.pi.player.currentBark = playerAttackTypes.pat.attack;
        playerInfo.pi.player.maxHp = playerHealthController.hp.playerMaxHealth;
        playerInfo.pi.player.level = playerStats.pStats.currentLevel;
        playerInfo.pi.player.xp = playerStats.pStats.currentXPAmount;
        playerInfo.pi.player.armor = playerStats.pStats.armor;
        playerInfo.pi.player.damageBonus = playerStats.pStats.damageBonus;

        // Stage and position are written only in the main scene. A save from any other scene keeps
        // PlayerData's zeros and leaves savedStage unchanged.
        if (SceneManager.GetActiveScene().name == "main")
        {
            data.currentStage = levelManager.levelMan.currentStage;
            savedStage = levelManager.levelMan.currentStage;
            data.playerPosX = playerController.pCon.transform.position.x;
            data.playerPosY = playerController.pCon.transform.position.y;
        }
        tempTriggerString = string.Empty;
        // Writes one entry per flag, each followed by '*'. With only flags 0 and 2 set, the string
        // begins "t*f*t*f*" and ends with a '*' after the fiftieth entry.
        for (int k = 0; k < savedEventTriggers.Length; k++)
        {
            if (savedEventTriggers[k])
            {
                tempTriggerString += "t" + "*";
            }
            else if (!savedEventTriggers[k])
            {
                tempTriggerString += "f" + "*";
            }

        }

        data.savedTriggers = tempTriggerString;

        Debug.Log("Event Triggers Saved: " + data.savedTriggers);

        // Only filled slots are written, in slot order, into two parallel strings: the ID into
        // inv, and the amount or "E" into invAmount. An item 5 held at 3 plus an equipped item 12
        // gives "5*12*" and "3*E*"; the amount of an equipped item is not kept.
        for (int j = 0; j < Inventory.inv.slots.Count; j++)
        {

            if (Inventory.inv.items[j].ID != -1)
            {
                tempString = tempString + (Inventory.inv.slots[j].transform.GetComponentInChildren<ItemData>().item.ID + "*");

                if (Inventory.inv.slots[j].transform.GetComponentInChildren<Text>().text == "E")
                {
                    tempInventoryData = tempInventoryData + Inventory.inv.slots[j].transform.GetComponentInChildren<Text>().text + "*";
                }
                else
                {
                    tempInventoryData = tempInventoryData + Inventory.inv.slots[j].GetComponentInChildren<ItemData>().amount + "*";
                }

            }
        }

        data.invAmount = tempInventoryData;
        data.inv = tempString;

        Debug.Log("Inventory amounts saved: " + data.invAmount + "    Inventory data string: " + data.inv);

        StreamWriter writer = new StreamWriter(file);
        writer.Write(JsonUtility.ToJson(data));
        writer.Close();
        file.Close();
        // The scratch strings are cleared because the next Save appends to them.
        tempInventoryData = string.Empty;
        tempString = string.Empty;
        tempTriggerString = string.Empty;
        UIManager.uiMan.statusText.SetActive(true);
        UIManager.uiMan.statusValue.text = "Progress Saved";
        // The playerInfo copy records the stage as its tile prefab's name before it goes to
        // SaveSystem.SavePlayer for the same slot.
        playerInfo.pi.player.currentStage = string.Empty + levelManager.levelMan.levels[levelManager.levelMan.currentStage].tilePrefab.name;
        Debug.Log("Hello?!?! " + playerInfo.pi.player);
        SaveSystem.SavePlayer(playerInfo.pi.player, SettingsManager.sm.currentSettings.currentSaveSlot);
    }
    public void Load()
    {
        StartCoroutine(LoadCo());
    }

    IEnumerator LoadCo()
    {
        SaveSystem.PrepeareDirectory();
        loading = true;
        int whichFile = SettingsManager.sm.currentSettings.currentSaveSlot;
        string dataPath = SaveSystem.GetFullPlayerDataPath(whichFile);
        Debug.Log(dataPath);
        if (File.Exists(dataPath))
        {
            if (SceneManager.GetActiveScene().name != "main")
            {
                SceneManager.LoadScene("main");
                // A load from another scene starts a new session: the flags of the last one go.
                System.Array.Clear(savedEventTriggers, 0, savedEventTriggers.Length);
            }
            // The coroutine runs on this object, which is kept across loads, so it survives the
            // scene switch. It waits until willLoadSoon reads false again before opening the file.
            levelManager.willLoadSoon = true;
            yield return new WaitUntil(() => levelManager.willLoadSoon == false);

            FileStream file = File.Open(dataPath, FileMode.Open);
            StreamReader reader = new StreamReader(file);
            PlayerData data = JsonUtility.FromJson<PlayerData>(reader.ReadToEnd());

            savedStage = data.currentStage;
            levelManager.levelMan.StageSelector(data.currentStage);
            Debug.Log("loading data: stage " + data.currentStage + " " + levelManager.levelMan.levels[data.currentStage].tilePrefab.gameObject.name + ".");

            tempTriggerString = data.savedTriggers;

            Debug.Log(tempTriggerString);

            // A 50-flag string splits into 51 pieces with the last one empty; piece j maps to flag
            // j.
            string[] tempTriggerArray = tempTriggerString.Split("*".ToCharArray());

            // Only true flags are set; flags set in this session before a reload in main (a death,
            // the first death's dash) stay on.
            for (int j = 0; j < tempTriggerArray.Length; j++)
            {
                if (tempTriggerArray[j] == "t")
                {
                    EventSetter(j, true);
                }
            }
            // Flag 35 is set on the first death in gameOver, so from then on the dash button is
            // shown after loading.
            if (EventChecker(35))
            {
                UIManager.uiMan.dashButton.SetActive(true);
            }

            tempString = data.inv;
            tempAmountString = data.invAmount;

            string[] stringArray = tempString.Split("*".ToCharArray());
            string[] invAmountArray = tempAmountString.Split("*".ToCharArray());

            Debug.Log(data.inv);
            Debug.Log(data.invAmount);

            // Equipped items are toggled off before RemoveItem runs, so their stat bonuses come
            // off first; RemoveItem would overwrite the "E" label.
            for (int i = 0; i < Inventory.inv.items.Count; i++)
            {
                if (Inventory.inv.items[i].ID != -1)
                {
                    if (Inventory.inv.EquipmentCheck(Inventory.inv.items[i].ID))
                    {
                        Debug.Log("Removing Equipped item: " + Inventory.inv.items[i].Title);
                        Inventory.inv.EquipItem(Inventory.inv.items[i].ID);
                    }
                    Inventory.inv.RemoveItem(Inventory.inv.items[i].ID);
                }
            }

            // Stops one short of the split length to skip the empty piece after the final '*'.
            // "5*12*" splits into "5", "12" and "", so i runs 0 and 1.
            for (int i = 0; i < stringArray.Length - 1; i++)
            {
                if (i >= invAmountArray.Length) //Guard against a shorter amount list
                {
                    break;
                };

                bool isNumber;
                int itemAmount;
                // A number adds the item that many times, so a stackable item saved at 3 returns
                // as one stack of 3. "E" adds one copy and equips it, and any other piece adds
                // nothing.
                isNumber = int.TryParse(invAmountArray[i], out itemAmount);

                if (isNumber)
                {
                    for (int j = 1; j <= itemAmount; j++)
                    {
                        Inventory.inv.AddItem(int.Parse(stringArray[i]));
                    }
                }
                if (invAmountArray[i] == "E")
                {
                    Inventory.inv.AddItem(int.Parse(stringArray[i]));
                    Inventory.inv.EquipItem(int.Parse(stringArray[i]));
                }

            }
            
            // Stats are assigned after the inventory rebuild, so the saved values, which already
            // included equipped bonuses, replace whatever the EquipItem calls added.
            playerStats.pStats.currentLevel = data.level;
            playerStats.pStats.currentXPAmount = data.exp;
            playerHealthController.hp.playerMaxHealth = data.maxHealth;
            playerHealthController.hp.playerCurrentHealth = data.health;
            playerStats.pStats.damageBonus = data.damageBonus;
            playerStats.pStats.armor = data.armor;

            if (!EventChecker(38)) //stopping this part for Debug room
            {
                playerInfo.pi.player.xp = data.exp;
                playerInfo.pi.player.level = data.level;
                playerInfo.pi.player.maxHp = data.maxHealth;
                playerInfo.pi.player.damageBonus = data.damageBonus;
                playerInfo.pi.player.armor = data.armor;
            }

            // Save stored the BarkType as an int. Only fire and longShot select an attack here,
            // and any other value leaves the current one.
            switch (data.attack)
            {
                case (int)BarkType.fire:
                    playerAttackTypes.pat.PlayerAttackSelector(BarkType.fire);
                    playerInfo.pi.player.currentBark = BarkType.fire;
                    break;
                case (int)BarkType.longShot:
                    playerAttackTypes.pat.PlayerAttackSelector(BarkType.longShot);
                    playerInfo.pi.player.currentBark = BarkType.longShot;
                    break;
                default:
                    break;
            }

            Debug.Log("Placing Player at " + data.playerPosX + ", " + data.playerPosY);
            StartCoroutine(LatePlayerMover(data.playerPosX, data.playerPosY));
            file.Close();

            UIManager.uiMan.statusText.SetActive(true);
            UIManager.uiMan.statusValue.text = "Game Loaded";

            playerInfo.pi.player = SaveSystem.LoadPlayer(whichFile);
            playerInfo.pi.deathinfo = SaveSystem.DeathInfoLoad();
        }
        else
        {
            Debug.LogError("No save file exists at " + dataPath);   
        }
        // Reached on both paths, so a missing file also clears the flag and lets Save work again.
        loading = false;
    }
    /// <summary>
    /// Places the player two seconds after loading and sets lastMove too; gameOver reads lastMove
    /// as the backpack location.
    /// </summary>
    IEnumerator LatePlayerMover(float x, float y)
    {
        yield return new WaitForSeconds(2f);
        Vector3 pos = new Vector3(x, y, 0);
        playerController.pCon.lastMove = pos;
        playerController.pCon.transform.position = pos;
    }

    /// <summary>
    /// True when the object is strictly under 12 units from the playerStats object; the measured
    /// value stays in distance.
    /// </summary>
    public bool PlayerInRange(Vector3 objPos)
    {
        distance = Vector3.Distance(objPos, playerStats.pStats.gameObject.transform.position);

        if (distance < 12f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}

/// <summary>
/// Serializable record that JsonUtility writes in Save and reads in LoadCo; its string fields carry
/// the '*'-separated lists.
/// </summary>
[System.Serializable]
public class PlayerData 
{
    //player stats
    public int health;
    public int level;
    public int exp;
    public int currentStage;
    public float playerPosX;
    public float playerPosY;
    public int damageBonus;
    public int armor;
    public string inv;
    public string invAmount;
    public int maxHealth;
    public string savedTriggers;
    public int attack;
}
