/*
 * A yes/no prompt object that reparents itself under the given canvas and shows questionString.
 * When a playerAttackHitBox enters its trigger, it shows the prompt and calls PauseEverything;
 * YesChoice enables activatedObject.
 */
using TMPro;
using UnityEngine;

public class dialogueChoice : MonoBehaviour {
    public GameObject prompt;
    public GameObject activatedObject;
    public GameObject canvas;

    public TextMeshProUGUI textDisplay;
    public string questionString;

    public GameObject yesButton;
    public GameObject noButton;

    // Start is called before the first frame update
    private void Start() {
        gameObject.transform.SetParent(canvas.transform);
        // SetParent keeps world-space scale by default, so the local scale is reset to 1 under the
        // canvas.
        transform.localScale = new Vector3(1, 1, 1);
        textDisplay.text = questionString;
    }

    public void YesChoice() {
        activatedObject.SetActive(true);
    }

    public void NoChoice() {
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "playerAttackHitBox") {
            prompt.SetActive(true);

            gameEventManager.geMan.pauseToggle = false;
            gameEventManager.geMan.PauseEverything();
        }
    }
}
