/*
 * Counts timeToDestroy down on each unpaused frame, or on every frame with ignorePause. Once it
 * reaches zero, it destroys this object, or its parent when destroyParent is set. With flash set,
 * the last 3 seconds cycle the sprite's colour through a 0.3 second pattern. A triggerID other
 * than -1 removes the object at start if that event is already recorded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class destroyOverTime : MonoBehaviour {
    public float timeToDestroy;
    public bool flash;
    private SpriteRenderer thisSprite;
    private float flashCounter = .3f;
    private float flashLength = .3f;
    public bool ignorePause;
    public bool destroyParent;
    public int triggerID = -1;
    // Start is called before the first frame update
    private void Start() {
        if (triggerID != -1 && gameEventManager.geMan.EventChecker(triggerID)) {
            Destroy(this.gameObject);
        }

        // The sprite may sit on this object or on a child; the one on this object takes
        // precedence.
        if (GetComponent<SpriteRenderer>() == null) {
            thisSprite = GetComponentInChildren<SpriteRenderer>();
        }
        else {
            thisSprite = GetComponent<SpriteRenderer>();
        }
    }

    // Update is called once per frame
    private void Update() {
        if (!gameEventManager.geMan.pauseToggle || ignorePause) {
            timeToDestroy -= Time.deltaTime;

            if (timeToDestroy <= 3f && flash) {
                FlashBeforeGone();
            }

            if (timeToDestroy <= 0f) {
                if (destroyParent) {
                    Destroy(this.gameObject.transform.parent.gameObject);
                }
                else {
                    Destroy(this.gameObject);
                }
            }

            // Wrapping the counter here restarts the flash cycle once FlashBeforeGone has run it
            // down to zero or below.
            if (flashCounter <= 0) {
                flashCounter = flashLength;
            }
        }
    }

    public void FlashBeforeGone() {
        if (flashCounter > flashLength * .66f) {
            thisSprite.color = new Color(thisSprite.color.r, 100f, 100f, .5f);
        }
        else if (flashCounter > flashLength * .33f) {
            thisSprite.color = new Color(thisSprite.color.r, 0f, 0f, 1f);
        }
        else if (flashCounter > 0) {
            thisSprite.color = new Color(thisSprite.color.r, 100f, 100f, .5f);
        }
        else {
            thisSprite.color = new Color(thisSprite.color.r, 255f, 255f, 1f);
        }

        flashCounter -= Time.deltaTime;
    }
}
