/*
 * Deals stage-scaled contact damage to the player through both collisions and triggers. It can
 * spawn an attack effect at the player and destroy itself after the hit.
 */
using TMPro;
using UnityEngine;

public class enemyDamageController : MonoBehaviour {
    public int enemyDamageAmount;
    public GameObject damageNumbers;
    public GameObject enemyAttack;
    public bool isBoss;
    public bool isInanimate;
    private int levelMultiplier;
    public bool destroyOnHit;

    // Start is called before the first frame update
    private void Start() {
        levelMultiplier = levelManager.levelMan.currentStage + 1;
        // Example: a base of 5 damage at stage index 1 gives floor(5 × 2^1.2) = floor(11.49) = 11;
        // stage index 0 leaves it unchanged.
        enemyDamageAmount = (int)Mathf.Floor(enemyDamageAmount * Mathf.Pow(levelMultiplier, 1.2f));
    }

    private void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.tag == "Player") {
            if (enemyAttack != null) { Instantiate(enemyAttack, other.transform.position, Quaternion.Euler(Vector3.zero)); }
            playerHealthController.hp.PlayerDamaged(enemyDamageAmount);
            if (destroyOnHit) {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// The trigger handler repeats the collision handler, so the component works whether its
    /// collider is a trigger or solid.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            if (enemyAttack != null) { Instantiate(enemyAttack, other.transform.position, Quaternion.Euler(Vector3.zero)); }
            playerHealthController.hp.PlayerDamaged(enemyDamageAmount);
            if (destroyOnHit) {
                Destroy(gameObject);
            }
        }
    }
}
