/*
 * A boss enemy that alternates between pause phases and attack countdowns. When attackTimer runs
 * out, it plays its attack animation, shakes the camera and plays its sound, then pauses before
 * counting down again. At half health it changes its sprite tint and shortens the countdown to 3.5
 * seconds. It registers with CameraMultiLookAt, scales contact damage with the stage, and damages
 * the player or any enemy it collides with.
 */
using UnityEngine;
using TMPro;

public class enemyBossFrog : MonoBehaviour {
    private Vector3 xDir;
    private bool pause;
    public float timer;
    private float startTimer;
    public int damage;
    private float attackTimerResetValue = 5f;
    private float attackTimer;
    private bool panicMode;
    private Animator anim;
    private SpriteRenderer sprite;
    private AudioSource sfx;
    public GameObject deathVfx;
    private bool deathTriggered;
    private int panicModeHp;

    // Start is called before the first frame update
    private void Start() {
        xDir = Vector3.right;
        pause = true;
        sprite = GetComponentInChildren<SpriteRenderer>();
        attackTimer = attackTimerResetValue;
        float level = levelManager.levelMan.currentStage + 1;
        // Damage grows with the stage: a base of 10 at stage index 2 (level 3) gives floor(10 ×
        // 3^1.13), which is 34.
        damage = (int)Mathf.Floor(damage * Mathf.Pow(level, 1.13f));
        anim = GetComponentInChildren<Animator>();
        startTimer = timer;
        sfx = GetComponent<AudioSource>();
        // Integer division rounds down, so 25 max health enters panic mode at 12.
        panicModeHp = GetComponent<enemyHealthManager>().enemyMaxHealth / 2;
        FindObjectOfType<CameraMultiLookAt>().TargetControl(this.gameObject, true);
    }

    // Update is called once per frame
    private void Update() {
        if (!gameEventManager.geMan.pauseToggle) {
            if (GetComponent<enemyHealthManager>().enemyCurrentHealth <= 0 && !deathTriggered) {
                Instantiate(deathVfx, this.gameObject.transform.position, Quaternion.Euler(Vector3.zero));
                deathTriggered = true;
            }

            if (GetComponent<enemyHealthManager>().enemyCurrentHealth <= panicModeHp) {
                sprite.color = (new Color32(255, 170, 155, 255));
                if (!panicMode) {
                    attackTimerResetValue = attackTimerResetValue * .5f;
                    attackTimerResetValue = 3.5f;
                    panicMode = true;
                }
            }

            // After an attack, timer is set to 2.2 rather than startTimer. Later pauses therefore
            // last 2.2 seconds, while the first pause uses the inspector value.
            if (attackTimer <= 0) {
                anim.Play("frogAttack");
                CameraShaker.shake.ShakeCamera(3, 2, .2f);
                sfx.Play();
                timer = 2.2f;
                pause = true;
                attackTimer = attackTimerResetValue;
            }

            if (!pause) {
                attackTimer -= Time.deltaTime;
            }
            else {
                timer -= Time.deltaTime;
                if (timer <= 0) {
                    pause = false;
                    timer = startTimer;
                    sprite.sortingLayerName = "Objects";
                }
            }
        }
    }

    /// <summary>
    /// Removing the camera target in OnDisable also covers destruction, since Unity calls OnDisable
    /// before an enabled object is destroyed.
    /// </summary>
    private void OnDisable() {
        FindObjectOfType<CameraMultiLookAt>().TargetControl(this.gameObject, false);
    }

    private void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.tag == "Player") {
            playerHealthController.hp.PlayerDamaged(damage);
            playerController.pCon.playerKnockedBack(this.transform.position.x - other.transform.position.x, this.transform.position.y - other.transform.position.y);
        }
        if (other.gameObject.tag == "enemy") {
            other.gameObject.GetComponent<enemyHealthManager>().HurtEnemy(damage);
        }
    }
}
