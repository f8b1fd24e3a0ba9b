/*
 * A chest opens once, when a playerAttackHitBox collider hits it. It plays the open animation and
 * sound and spawns a VFX. Then it either spawns 9 to 17 coins, or spawns chestItem with itemID at
 * the player and shows a status line. The opened state is recorded under triggerID in
 * gameEventManager, and Start reads it back, so a chest that was already opened shows as open.
 */
using TMPro;
using UnityEngine;

public class chestOpening : MonoBehaviour {
    private Animator anim;
    public GameObject openVFX;
    private bool chestOpened;
    public GameObject chestItem;
    public int itemID;
    private GameObject player;
    public int triggerID;
    public bool giveCoins;

    // Start is called before the first frame update
    private void Start() {
        anim = GetComponent<Animator>();
        player = GameObject.FindGameObjectWithTag("Player");
        // A triggerID of 0 skips the saved-state check, so such a chest starts closed each time it
        // loads.
        if (triggerID != 0 && gameEventManager.geMan.EventChecker(triggerID)) {
            anim.Play("chestAnimation");
            chestOpened = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "playerAttackHitBox" && !chestOpened) {
            anim.Play("chestAnimation");
            sfxController.sfxCon.SwitchTrack(9, 0.73f, 0);

            Instantiate(openVFX, this.transform.position, Quaternion.Euler(Vector3.zero));

            if (giveCoins) {
                int coins = Random.Range(9, 18);
                StartCoroutine(gameEventManager.geMan.CoinSpawn(this.transform.position, coins, 0.05f));
            }
            else {
                GameObject giveItem = Instantiate(chestItem, player.transform.position, Quaternion.Euler(Vector3.zero));
                giveItem.GetComponent<itemPickup>().id = itemID;

                UIManager.uiMan.statusText.SetActive(true);
                UIManager.uiMan.statusValue.text = "Misha found " + giveItem.name + "!";
            }

            chestOpened = true;
            gameEventManager.geMan.EventSetter(triggerID, true);
        }
    }
}
