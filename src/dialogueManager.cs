/*
 * A singleton dialogue box. ShowBox opens it, pauses the game or the active timeline, and types
 * the current page out one character every 0.016 seconds with a pitch-varied click. A left click
 * after the first ten characters completes the page early, another click turns the page, and after
 * the last page any key closes the box, resets its state and unpauses. AnimateText, SkipToNextText
 * and NextPage hand control to one another as coroutines, sharing currentlyDisplayingText as the
 * page index.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class dialogueManager : MonoBehaviour {
    public static dialogueManager dman;

    public GameObject dialogueBox;
    public TextMeshProUGUI dText;

    public bool dialogueActive;

    private int currentlyDisplayingText;
    private bool textDone;

    private AudioSource typewriterSound;

    public GameObject namePlate;
    public TextMeshProUGUI name;
    public TextMeshProUGUI nameShadow;
    private Animator anim;

    // Start is called before the first frame update
    private void Start() {
        // dman is assigned only in Start, so callers that run before this Start find it unset.
        dman = this;
        typewriterSound = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update() {
        // Only NextPage sets textDone, after the last page, so input before that never closes the
        // box.
        if (dialogueActive && textDone) {
            if (Input.anyKey) {
                dialogueActive = false;
                textDone = false;
                namePlate.SetActive(false);
                currentlyDisplayingText = 0;
                dialogueBox.SetActive(false);
                dText.text = string.Empty;

                if (FindObjectOfType<timelineManager>() != null) {
                    timelineManager.tim.PauseTimeline(false);
                }
                else {
                    gameEventManager.geMan.pauseToggle = false;
                }
            }
        }
    }

    /// <summary>
    /// When names is given, it is indexed by page in step with dialog; if its first entry is empty,
    /// the name plate is left as it was.
    /// </summary>
    public void ShowBox(int id, string[] dialog, string[] names = null) {
        anim.Play("dialog_animation");
        if (names != null) {
            if (names[0] != string.Empty) {
                namePlate.SetActive(true);
                name.text = names[currentlyDisplayingText];
                nameShadow.text = names[currentlyDisplayingText];
            }
        }
        dialogueActive = true;
        dialogueBox.SetActive(true);
        if (FindObjectOfType<timelineManager>() != null) {
            timelineManager.tim.PauseTimeline(true);
        }

        StartCoroutine(AnimateText(dialog, names));
        gameEventManager.geMan.pauseToggle = true;
    }

    private IEnumerator AnimateText(string[] typewriterText, string[] names = null) {
        // The loop runs to Length inclusive, so the final pass shows the whole string. Text
        // between < and > is passed over in one step, which keeps rich-text tags out of the
        // partial string.
        for (int i = 0; i <= typewriterText[currentlyDisplayingText].Length; i++) {
            if (i + 1 <= typewriterText[currentlyDisplayingText].Length) {
                if (typewriterText[currentlyDisplayingText].Substring(i, 1) == "<") {
                    while (typewriterText[currentlyDisplayingText].Substring(i, 1) != ">") {
                        i++;
                    }
                    while (typewriterText[currentlyDisplayingText].Substring(i, 1) != ">") {
                        i++;
                    }
                }
                else {
                    dText.text = typewriterText[currentlyDisplayingText].Substring(0, i);
                }
            }
            else {
                dText.text = typewriterText[currentlyDisplayingText].Substring(0, i);
            }

            typewriterSound.pitch = Random.Range(0.9f, 1.1f);
            typewriterSound.Play();

            yield return new WaitForSeconds(.016f);

            // A click skips only once more than ten characters are shown; the skip hands over to
            // SkipToNextText, which shows the full page.
            if (Input.GetMouseButtonDown(0) && i > 10) {
                Debug.Log("Skipping to next text.");
                StartCoroutine(SkipToNextText(typewriterText, names));
                break;
            }
        }

        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

        StartCoroutine(SkipToNextText(typewriterText, names));
    }

    private IEnumerator SkipToNextText(string[] typewriterText, string[] names = null) {
        StopCoroutine("AnimateText");
        //Here we access the array value directly.
        dText.text = string.Empty + typewriterText[currentlyDisplayingText];

        yield return new WaitForSeconds(.4f); //Cooldown.
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));
        NextPage(typewriterText, names);
    }

    public void NextPage(string[] typewriterText, string[] names = null) {
        // StopAllCoroutines ends any typing or waiting still running before the next page starts.
        StopAllCoroutines();
        if (currentlyDisplayingText < typewriterText.Length) {
            currentlyDisplayingText++;
            if (names != null && currentlyDisplayingText < typewriterText.Length) {
                if (names[currentlyDisplayingText] != string.Empty) {
                    namePlate.SetActive(true);
                    name.text = names[currentlyDisplayingText];
                    nameShadow.text = names[currentlyDisplayingText];
                }
                else {
                    namePlate.SetActive(false);
                }
            }
        }

        // Example: with three pages, the index moves from 0 to 1 to 2, and the third NextPage
        // raises it to 3, which sets textDone so Update can close the box.
        if (currentlyDisplayingText >= typewriterText.Length) {
            textDone = true;
        }
        else {
            StartCoroutine(AnimateText(typewriterText, names));
        }
    }
}
