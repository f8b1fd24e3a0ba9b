using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Quest giver NPC: counts progress toward questGoal once the start event is set, then hands out a
/// reward chest and removes itself.
/// </summary>
public class questTracker : MonoBehaviour
{

    public GameObject firstEncounterDialog;
    public GameObject duringQuestDialog;
    public GameObject questCompleteDialog;
    public GameObject questUpdateVfx;

    int questValue;
    public int questGoal;

    public int questStartedEventID;
    public int questCompletedEventID;

    public GameObject goalGameObject;

    
    public GameObject questUI;
    TextMeshProUGUI questTrackerText;
    public string questTitle;

    Animator anim;

    public GameObject reward;

    public GameObject clonedUI;

    int itemID;
    bool rewardGiven;

    void Start()
    {
        anim = GetComponentInChildren<Animator>();

        //If the player has already completed the quest
        if (gameEventManager.geMan.EventChecker(questCompletedEventID) == true)
        {
            // Destroy takes effect at the end of the frame, so SetDialog below still starts on
            // this frame.
            Destroy(gameObject);
        }
        StartCoroutine(SetDialog());
    }

    /// <summary>
    /// Called with no arguments for visit-type quests; spawned copies are matched through Unity's
    /// "(Clone)" name suffix.
    /// </summary>
    public void UpdateQuestProgress(string goalObject = null, int ID = -1)
    {
        if (gameEventManager.geMan.EventChecker(questStartedEventID) == true)
        {
            //If it's not an item, but going to a quest, no goalObject will be passed in, so catch the event
            if (goalGameObject == null || (goalGameObject.name + "(Clone)") == goalObject || (goalGameObject.name ==goalObject))
            {
                questValue += 1;
                itemID = ID;

                // questTrackerText is made in SetDialog, so this needs the tracker UI to exist
                // already, i.e. the quest giver has been seen since the start event was set.
                questTrackerText.text = questTitle + "\n" + questValue + " / " + questGoal;
                sfxController.sfxCon.SwitchTrack(1, 0.73f);
                Instantiate(questUpdateVfx, clonedUI.transform.position, Quaternion.Euler(Vector3.zero), clonedUI.transform);

            }


            // Checked on every call, even one that did not match the goal, so a finished quest is
            // marked complete on the next update.
            if (questValue >= questGoal)
            {
                gameEventManager.geMan.EventSetter(questCompletedEventID, true);
                duringQuestDialog.SetActive(false);
                questCompleteDialog.SetActive(true);
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (questValue >= questGoal)
            {
                sfxController.sfxCon.SwitchTrack(2, 0.73f);
            }
            StartCoroutine(SetDialog());
        }
    }

    IEnumerator SetDialog()
    {
        // Waits for any open dialogue to close before switching dialogs or giving the reward.
        yield return new WaitWhile(() => dialogueManager.dman.dialogueActive == true);

        //Once the player completes the quest, they will talk to NPC again and receive rewards
        // A re-entry during the exit starts no second reward.
        if (gameEventManager.geMan.EventChecker(questCompletedEventID) == true && !rewardGiven)
        {
            rewardGiven = true;
            anim.Play("ghostExit");
            yield return new WaitForSeconds(1f);
            // Saved after the completed flag is set, so the quest giver is removed on later loads.
            gameEventManager.geMan.Save();
            //If the player completes the quest during the current play session
            if (clonedUI != null)
            {
                Destroy(clonedUI);
            }

            Instantiate(gameEventManager.geMan.dustBurst, transform.position, Quaternion.Euler(Vector3.zero));

            yield return new WaitForSeconds(0.25f);
            Instantiate(gameEventManager.geMan.itemPickUpVFX, transform.position + (Vector3.up * 1), Quaternion.Euler(Vector3.zero));
            yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.25f);
            Instantiate(gameEventManager.geMan.itemPickUpVFX, transform.position, Quaternion.Euler(Vector3.zero));

            GameObject chest = Instantiate(reward, transform.position, Quaternion.Euler(Vector3.zero));
            //The reward chest gives coins
            chest.GetComponent<chestOpening>().giveCoins = true;

            //Adding some XP
            gameEventManager.geMan.XPFloatingNumbers(100);
            //Remove the key from the inventory
            if (itemID != 0)
            {
                Inventory.inv.RemoveItem(itemID);
            }

            Destroy(gameObject);

        }
        //The player will see the first encounter dialog until the quest is started
        if (gameEventManager.geMan.EventChecker(questStartedEventID) == false)
        {
            firstEncounterDialog.SetActive(true);
        }
        else if (gameEventManager.geMan.EventChecker(questStartedEventID) == true && gameEventManager.geMan.EventChecker(questCompletedEventID) == false)
        {
            duringQuestDialog.SetActive(true);
            //Here we create the a quest update 
            if (questTrackerText == null)
            {
                clonedUI = Instantiate(questUI);
                clonedUI.transform.localScale = Vector3.one;
                questTrackerText = clonedUI.GetComponentInChildren<TextMeshProUGUI>();
                questTrackerText.text = questTitle + "\n" + questValue + " / " + questGoal;
            }
        }
    }
}
