/*
 * Backpack pickup tied to game events 39 and 40. In Start, the inventory button shows
 * backPackImages[1], unless event 39 is set and 40 is not, in which case it shows image 0 and the
 * pickup removes itself. When the player touches it, the events are set, the button shows image 0,
 * a sound and effect play, and the backpack image is removed. Trigger then shows the dialog after
 * 0.5 s. Once dialogueManager reports no active dialogue, it shows the inventory prompt and
 * destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class backpackFound : MonoBehaviour
{
    
    GameObject inventoryButton;
    public GameObject dialogTriggered;
    public GameObject backpackImage;
    public GameObject inventoryCallToAction;
    // Start is called before the first frame update
    void Start()
    {
        inventoryButton = GameObject.Find("InventoryButton");
        UIManager.uiMan.inventoryButton.GetComponentInChildren<UnityEngine.UI.Image>().sprite = UIManager.uiMan.backPackImages[1];
        dialogTriggered.SetActive(false);
        // Event 39 set with 40 clear is the state the pickup writes, so an already collected
        // backpack does not appear again.
        if (gameEventManager.geMan.EventChecker(39) && !gameEventManager.geMan.EventChecker(40))
        {
            UIManager.uiMan.inventoryButton.GetComponentInChildren<UnityEngine.UI.Image>().sprite = UIManager.uiMan.backPackImages[0];
            Destroy(gameObject);
        }

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            gameEventManager.geMan.EventSetter(39, true);
            gameEventManager.geMan.EventSetter(40, false);
            UIManager.uiMan.inventoryButton.GetComponentInChildren<UnityEngine.UI.Image>().sprite = UIManager.uiMan.backPackImages[0];
            sfxController.sfxCon.SwitchTrack(2, 0.73f);
            gameEventManager.geMan.pauseToggle = false;
            gameEventManager.geMan.PauseEverything();
            Destroy(backpackImage);
            Instantiate(gameEventManager.geMan.itemPickUpVFX, other.gameObject.transform.position, Quaternion.Euler(Vector3.zero));
            StartCoroutine(Trigger());
            
        }
    }
    IEnumerator Trigger()
    {
        yield return new WaitForSeconds(.5f);
        dialogTriggered.SetActive(true);
        yield return new WaitForSeconds(.5f);

        // Waits for the dialogue started by dialogTriggered to end before pointing the player at
        // the inventory.
        yield return new WaitWhile(() => dialogueManager.dman.dialogueActive);
        inventoryCallToAction.SetActive(true);
        Destroy(gameObject);
    }
}
