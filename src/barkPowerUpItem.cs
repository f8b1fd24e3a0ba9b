/*
 * One-time pickup that teaches the player an attack of the given BarkType. triggerID is the game
 * event that records the pickup, so an item already taken removes itself in Start. On pickup it
 * shows a status message built from this object's name, selects the attack and calls
 * PauseEverything. After one second Update calls PauseEverything again, saves and destroys the
 * item.
 */
using UnityEngine;
public enum BarkType { bark, fire, longShot };
public class barkPowerUpItem : MonoBehaviour
{
    float timer;
    public BarkType barkType;
    public int triggerID;
    // Start is called before the first frame update
    void Start()
    {
        // Starting at 3, above the threshold of 2, keeps Update from counting down until a pickup
        // sets timer to 1.
        timer = 3f;
        if(gameEventManager.geMan.EventChecker(triggerID))
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            gameEventManager.geMan.EventSetter(triggerID, true);
            UIManager.uiMan.statusText.SetActive(true);
            UIManager.uiMan.statusValue.text = "Misha learned " + this.gameObject.name + "!";
            playerAttackTypes.pat.PlayerAttackSelector(barkType);
            timer = 1;
            gameEventManager.geMan.PauseEverything();
            Instantiate(gameEventManager.geMan.itemPickUpVFX, other.transform.position, Quaternion.Euler(Vector3.zero));
            sfxController.sfxCon.SwitchTrack(9, 0.73f);
            gameEventManager.geMan.EventSetter(triggerID, true);
        }
    }
    void Update()
    {
        if(timer <= 2)
        {
            timer -= Time.deltaTime;        
        }
        if(timer <= 0)
        {
            gameEventManager.geMan.PauseEverything();
            gameEventManager.geMan.Save();
            Destroy(gameObject);
        }
    }
}
