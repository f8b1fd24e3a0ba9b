using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.LowLevel;
using TMPro;

/// <summary>
/// Builds a stage from an entry in levels. levelMan is reassigned on every Awake, so the last
/// instance to wake is the one used.
/// </summary>
public class levelManager : MonoBehaviour
{
    public static levelManager levelMan = null;
    public static bool willLoadSoon= false;


    [Header("Level Loading")]
    public GameObject lightObj;
    public GameObject blueLightObj;
    public GameObject levelTran;
    //stages
    public int currentStage;
    //monster related monster battle monster monsters
    GameObject[] monsterCounter;
    private monsterManager monsterMan;
    public GameObject titleCard;
    public bool firstLoad;
    // unity says this thing right-clicked is "Canvas - SampleScene" lol....
    public GameObject canvas;
    public List<Levels> levels = new List<Levels>();
    public GameObject inventoryGroup;
    GameObject destructableGroup;
    GameObject lightGroup;
    List<GameObject> lightList = new List<GameObject>();
    List<GameObject> destructableList = new List<GameObject>();

    [Header("Player Related")]
    public Transform playerMove;
    public GameObject moveToSpawn;
    public GameObject StageBounds;
    public GameObject backpackDrop;

    private void Awake()
    {
        levelMan = this;
    }

    void Start()
    {
        monsterMan = GetComponent<monsterManager>();
        firstLoad = true;

        //this is for loading the game from a save

        //load a game in stage 1 if you want to for reals
        if (gameEventManager.geMan.EventChecker(29))
        {
            Debug.Log("FUCK!!");
            gameEventManager.geMan.Load();
        }
        //start a new game
        else if (!willLoadSoon)
        {
            Debug.Log("Duck!!");
            //uses title card to instantiate 
            Inventory.inv.AddItem(0);
            Inventory.inv.AddItem(1);
            Inventory.inv.EquipItem(0);
            StageSelector(0);
            gameEventManager.geMan.EventSetter(29, true);
            gameEventManager.geMan.Save();
        }
        // The choice is made, so a waiting load may go on with this scene.
        willLoadSoon = false;
    }

    

    /// <summary>
    /// levels[levelID] is read here for the music before LevelTran checks the range, so levelID
    /// must already be below levels.Count.
    /// </summary>
    public void StageSelector(int levelID)
    {

        gameEventManager.geMan.pauseToggle = true;
        musicController.mcCon.SwitchTrack(levels[levelID].musicTrack, false);
        //create level transition
        StartCoroutine(LevelTran(levelID));
    }

    IEnumerator LevelTran(int levelID)
    {
        Debug.LogWarning("Tansitioning!!!");
        // analytincs testing
        AnalyticsEvent.LevelStart(levelID);

        //instantiate level transition
        Instantiate(levelTran);

        gameEventManager.geMan.pauseToggle = false;
        gameEventManager.geMan.PauseEverything();
        // Teardown and building start only after 1.2 seconds, while the transition object is up.
        yield return new WaitForSeconds(1.2f);



        currentStage = levelID;
        // destroying the stage and objects
        if (!firstLoad)
        {
            // An index past the list sends the player to the title screen.
            if(levelID >= levels.Count)
            {
                Debug.LogError("Tried to load a level beyond the stages array length - level manager. Returning to title screen.");
                SceneManager.LoadScene("titleScreen");
            }

            // Unity names instances "<prefab>(Clone)". Only the first stage clone found is
            // removed, so one stage instance is expected at a time.
            for (int i = 0; i <= levels.Count - 1; i++)
            {
                if (GameObject.Find(levels[i].tilePrefab.name + "(Clone)"))
                {
                    Destroy(GameObject.Find(levels[i].tilePrefab.name + "(Clone)"));
                    break;
                }
            }

            Destroy(GameObject.FindGameObjectWithTag("levelItems"));

            moveToSpawn = null;
        }
        // On the very first build nothing exists yet, so teardown is skipped.
        firstLoad = false;


        //adds a backpack if your player died and this isnt the first time you've experienced this. If you progressed in stage 0, you should see a shining backpack in the radius from which you died on the next level.
        if(gameEventManager.geMan.EventChecker(40) == true)
        {
            playerInfo.pi.deathinfo = SaveSystem.DeathInfoLoad();

            // A backpack is placed at the saved x,y only when the player died on this stage. The
            // inventory button uses sprite 1 when a backpack is placed and sprite 0 when it is
            // not.
            if(playerInfo.pi.deathinfo.stageDiedIn != currentStage)
            {
                Debug.Log("backpack not in this stage!");
                UIManager.uiMan.inventoryButton.GetComponentInChildren<Image>().sprite = UIManager.uiMan.backPackImages[0];
                gameEventManager.geMan.EventSetter(40, true);
            }
            else
            {
                Debug.Log("setting backpack image. Setting it down where player died: " + playerInfo.pi.deathinfo.backpackLocation[0] + " " + playerInfo.pi.deathinfo.backpackLocation[1]);
                Instantiate(backpackDrop, new Vector3(playerInfo.pi.deathinfo.backpackLocation[0], playerInfo.pi.deathinfo.backpackLocation[1], 0), Quaternion.Euler(Vector3.zero));
                UIManager.uiMan.inventoryButton.GetComponentInChildren<Image>().sprite = UIManager.uiMan.backPackImages[1];
            }
        }

        Debug.Log("Building stage " + levelID + ": " + levels[levelID].tilePrefab.name + ".");
        GameObject thisLevel = Instantiate(levels[levelID].tilePrefab);

        // The box is sized in tiles and centred on the map, with y negated because the map extends
        // downward. A 40×20 map with bounds at the origin gives size (40,20) at (20,-10).
        GameObject bounds = Instantiate(StageBounds);
        int width = thisLevel.GetComponent<TiledMap>().NumTilesWide;
        int height = thisLevel.GetComponent<TiledMap>().NumTilesHigh;
        bounds.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        bounds.transform.position = new Vector3(bounds.transform.position.x + (width * .5f), (bounds.transform.position.y + (height * .5f)) * -1, 0);


        //finds the vCam and sets up its confiner
        CinemachineConfiner confiner = GameObject.FindGameObjectWithTag("vCam").GetComponent<CinemachineConfiner>();
        // The confiner uses the CompositeCollider2D on the bounds object, so the prefab needs one.
        confiner.m_BoundingShape2D = bounds.GetComponent<CompositeCollider2D>();
        yield return new WaitForSeconds(.5f);

        //needs to be after stage loads
        moveToSpawn = GameObject.FindGameObjectWithTag("spawn");
        moveToSpawn.transform.position += new Vector3(.5f, -.5f, 0);//moves the player to center a tile better: .5f,-.5f is the precise number for player looking purposes. /shrug.
        playerController.pCon.transform.position = moveToSpawn.transform.position;


        //this is the other half of the level manager - spawns monsters if they're there lol async style!! :)
        monsterMan.MonsterSpawner(levelID);
        // These spawners search for tagged markers in the new map, so they must run after it is
        // instantiated.
        DestructableSpawner(levelID);
        LightSpawner(levelID);
        //spawn in the objects that lay around
        if (levels[levelID].gameObjectsPrefab != null)
        {

            Instantiate(levels[levelID].gameObjectsPrefab, levels[levelID].gameObjectsPrefab.transform.position, Quaternion.Euler(Vector3.zero));
        }
        else
        {
            Debug.LogError("MISSING LEVEL OBJECTS. DID THE PREFAB REFERENCE BREAK?");
        }

        //spawns the title card
        GameObject clonedCard = Instantiate(titleCard);
        clonedCard.GetComponentInChildren<TextMeshProUGUI>().text = levels[levelID].tilePrefab.name;
        gameEventManager.geMan.pauseToggle = false;

        // Autosave happens only when reaching a stage beyond savedStage, and never while loading.
        if(levelID > gameEventManager.geMan.savedStage && gameEventManager.geMan.loading != true)
        {
            gameEventManager.geMan.Save();
        }
    }

    /// <summary>
    /// Each "destructable" marker gets a random prefab from this level's destructableObjects,
    /// shifted by (+.5,+.5). Random.Range with ints excludes the max, so any index from 0 to
    /// Length-1 can be picked.
    /// </summary>
    public void DestructableSpawner(int levelID)
    {

        if (destructableGroup != null)
        {
            Debug.Log("LevelManager: found old destructableSpawner List.");
            Destroy(GameObject.Find("Destructables Group"));
            // Emptying the list stops markers from the last stage being spawned again.
            destructableList.RemoveRange(0, destructableList.Count);
        }

        destructableGroup = new GameObject("Destructables Group");
        destructableList.AddRange(GameObject.FindGameObjectsWithTag("destructable"));
        if (destructableList.Count != 0)
        {
            for (int i = 0; i < destructableList.Count; i++)
            {
                GameObject newDestructable = Instantiate(levels[levelID].destructableObjects[UnityEngine.Random.Range(0, levels[levelID].destructableObjects.Length)], destructableList[i].transform.position, Quaternion.identity, destructableGroup.transform);
                Vector3 thisPos = newDestructable.transform.position;
                thisPos += new Vector3(.5f, .5f, 0);
                newDestructable.transform.position = thisPos;
            }
        }
        else
        {
            Debug.Log("Cannot find destructable list or it is empty.");
        }

        Destroy(GameObject.Find("destructableLayer"));
    }

    /// <summary>
    /// Markers tagged "blueLight" get blueLightObj and all others get lightObj. Both take
    /// lightObj's z and are shifted by (+.5,-.5).
    /// </summary>
    public void LightSpawner(int levelID)
    {
        
        //if there is an old group of lights, remove it
        if (lightGroup != null)
        {
            Debug.Log("LevelManager: found old LightSources List.");
            Destroy(lightGroup);
            // Emptying the list stops lights from the last stage being spawned again.
            lightList.RemoveRange(0, lightList.Count);
        }

        lightGroup = new GameObject("Light Group");

        //make a list of all the light objects in the current scene
        lightList.AddRange(GameObject.FindGameObjectsWithTag("lights"));
        lightList.AddRange(GameObject.FindGameObjectsWithTag("blueLight"));

        if (lightList.Count != 0)
        {
            for (int i = 0; i < lightList.Count; i++)
            {
                //check if it is a blue light or a regular light
                if (lightList[i].tag == "blueLight")
                {
                   GameObject newLight = Instantiate(blueLightObj, new Vector3(lightList[i].transform.position.x, lightList[i].transform.position.y, lightObj.transform.position.z), Quaternion.identity, lightGroup.transform);

                    Vector3 thisPos = newLight.transform.position;
                    thisPos += new Vector3(.5f, -.5f, 0);
                    newLight.transform.position = thisPos;
                }
                else
                {
                    GameObject newLight = Instantiate(lightObj, new Vector3(lightList[i].transform.position.x, lightList[i].transform.position.y, lightObj.transform.position.z), Quaternion.identity, lightGroup.transform);
                    Vector3 thisPos = newLight.transform.position;
                    thisPos += new Vector3(.5f, -.5f, 0);
                    newLight.transform.position = thisPos;
                }
            }

        }
        else
        {
            Debug.Log("Cannot find lights list or it is empty.");
        }
        //add 1/2 tile size of 16 px = 32px per unit = .5f to each transform periphery.
        Destroy(GameObject.Find("lightSources"));
    }
}

/// <summary>
/// One entry per stage. StageSelector uses the entry's position in the list as the stage number,
/// not its levelID field.
/// </summary>
[Serializable]
public class Levels
{
    public GameObject tilePrefab;
    public GameObject gameObjectsPrefab;
    public GameObject[] destructableObjects;
    public GameObject[] monsters;//besides bosses, monsters should be taken from a list using the below int:
    public int levelID;//this is to link the above monsters to a particular stage, for potential expansion of assets (to add in same monster but another level)
    public bool[] eventTriggers; //more events for triggering, such as a cutscene that plays going into the next stage, or monsters unleashed in a new stage, etc.
    public GameObject boss;
    public int musicTrack; //sfx number from the musicController, 0 is the first entry.

}
