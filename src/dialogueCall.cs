/*
 * A trigger zone that opens dialogue through dialogueManager while the player stands in it; it can
 * also act as a clue, a shop or an event trigger. Clues set the player animator's isSearching
 * within 6.5 units and award 5 XP when read. A shop exists only once its triggerID event is set,
 * and it opens a pop-up after a player attack hits it and the dialogue closes. xpGiven is set on
 * every display and stops the stay-triggered dialogue from repeating, not only the XP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class dialogueCall : MonoBehaviour {
    private bool xpGiven;
    private int xpToGive;
    public int difficulty;
    public GameObject damageNumbers;
    private int dialogueID;
    public bool findClue;
    public bool isEventTrigger;
    public int triggerID;
    public bool isShop;
    public GameObject shopPopUp;

    public string[] names;
    public string[] dialogue = { "one string", "two string", "red string", "blue string." };

    private int randomNumber = 2;

    // Start is called before the first frame update
    private void Start() {
        xpToGive = 5;

        // A shop stays hidden until its triggerID event has been recorded, so that event decides
        // whether the shop appears.
        if (isShop && !gameEventManager.geMan.EventChecker(triggerID)) {
            gameObject.SetActive(false);
        }
        else if (isShop && gameEventManager.geMan.EventChecker(triggerID)) {
            gameObject.SetActive(true);
        }

        // An event trigger whose event is already recorded removes itself on load.
        if (isEventTrigger && gameEventManager.geMan.EventChecker(triggerID)) {
            Destroy(gameObject);
        }
    }

    private void Update() {
        if (findClue && !xpGiven && !isShop) {
            float distance = Vector3.Distance(transform.position, playerStats.pStats.gameObject.transform.position);
            if (distance <= 6.5f && !playerController.pCon.anim.GetBool("isSearching")) {
                playerController.pCon.anim.SetBool("isSearching", true);
                UIManager.uiMan.statusValue.text = "Something catches your attention.";
                UIManager.uiMan.statusText.SetActive(true);
            }
            // Between 6.5 and 7.5 units, isSearching is cleared; beyond 7.5 it is left as it was.
            if (distance < 7.5f && distance > 6.5f && playerController.pCon.anim.GetBool("isSearching")) {
                playerController.pCon.anim.SetBool("isSearching", false);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            if (isEventTrigger) {
                gameEventManager.geMan.EventSetter(triggerID, true);
            }

            // Random.Range with ints excludes the upper bound, so difficulty 4 gives 0 to 3 and a
            // one-in-four chance of the hint; difficulty 1 always hints.
            randomNumber = Random.Range(0, difficulty);

            if (randomNumber == 0 && !xpGiven) {
                UIManager.uiMan.statusValue.text = "A clue is near.";
                UIManager.uiMan.statusText.SetActive(true);
            }
        }

        if (other.gameObject.tag == "playerAttackHitBox" && isShop) {
            if (isEventTrigger) {
                gameEventManager.geMan.EventSetter(triggerID, true);
            }
            if (!dialogueManager.dman.dialogueActive) {
                TextDisplay(other);

                StartCoroutine(ShowShop());
            }
        }
    }

    private void OnTriggerStay2D(Collider2D other) {
        if (!xpGiven && other.gameObject.tag == "Player") {
            // Non-clue objects open their dialogue as soon as no other dialogue is showing. Clues
            // also vibrate when that setting is on, play sound 2 and end the searching pose.
            if (!findClue && !dialogueManager.dman.dialogueActive) {
                TextDisplay(other);
            }
            else if (!dialogueManager.dman.dialogueActive) {
                if (SettingsManager.sm.CheckSettings(SettingType.vibration)) {
                    Handheld.Vibrate();
                }
                sfxController.sfxCon.SwitchTrack(2, .73f, 0);
                playerController.pCon.anim.SetBool("isSearching", false);
                TextDisplay(other);
            }
        }
    }

    private IEnumerator ShowShop() {
        yield return new WaitWhile(() => dialogueManager.dman.dialogueActive);

        Instantiate(shopPopUp, UIManager.uiMan.gameObject.transform.position, Quaternion.Euler(Vector3.zero));
    }

    /// <summary>
    /// Marks the object as used and hides the status line before opening the box. Names are passed
    /// only when the array has entries, so an empty names array uses the ShowBox form without
    /// names.
    /// </summary>
    private void TextDisplay(Collider2D other) {
        xpGiven = true;
        UIManager.uiMan.statusText.SetActive(false);

        if (names.Length >= 1) {
            dialogueManager.dman.ShowBox(dialogueID, dialogue, names);
        }
        else {
            dialogueManager.dman.ShowBox(dialogueID, dialogue);
        }

        if (findClue && !isShop) {
            gameEventManager.geMan.XPFloatingNumbers(xpToGive);
            StartCoroutine(playerStats.pStats.AddExperience(xpToGive));
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            UIManager.uiMan.statusText.SetActive(false);
        }
    }
}
