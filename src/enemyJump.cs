/*
 * Drives a boss's jump attack once the player has entered its trigger. Each frame,
 * NextJumpCalculator counts down the time between jumps; when it runs out, it detaches the
 * jumpTarget marker, places it on the player, and starts a 1.5 s wind-up on jumpTimer. When the
 * wind-up ends, Update disables body collision and moves the boss to a point 5 units above the
 * marker. From there it drops onto the marker. Landing plays sound, dust, camera shake and
 * vibration, and puts the marker back under the boss. It then sets a random 1 to 4 s wait before
 * the next jump.
 */
using UnityEngine;

public class enemyJump : MonoBehaviour {
    public float timeBetweenJumps = 3f;
    private enemyMovement emove;
    private Animator anim;
    private float jumpTimer;
    public GameObject jumpTarget;
    private GameObject player;
    public float speed;
    private float startTime;
    private Vector3 startPos;
    private bool targetPicked;
    public bool isJumping;
    private bool battleStart;
    public BoxCollider2D bodyCollision;
    private Vector3 jumpAim;
    private Vector3 jumpHeight;
    private AudioSource sfx;
    public AudioClip[] sfxList;

    // Start is called before the first frame update
    private void Start() {
        sfx = GetComponent<AudioSource>();
        emove = GetComponentInChildren<enemyMovement>();
        anim = GetComponentInChildren<Animator>();
        player = GameObject.FindGameObjectWithTag("Player");
        // -2 marks no jump pending: it is outside the -1 to 0 window that triggers a jump and is
        // not counted down.
        jumpTimer = -2;
        speed = 13f;
        jumpAim = transform.position;
        startPos = transform.position;
    }

    // Update is called once per frame
    private void Update() {
        if (!gameEventManager.geMan.pauseToggle && battleStart) {
            NextJumpCalculator();

            if (timeBetweenJumps >= 0) {
                timeBetweenJumps -= Time.deltaTime;
            }

            if (jumpTimer >= 0) {
                jumpTimer -= Time.deltaTime;
            }

            // jumpTimer stops being decremented once it goes below 0, so after the wind-up it
            // stays slightly under 0 and lands in this window. Resetting it to -2 makes the jump
            // start only once.
            if (jumpTimer <= 0 && jumpTimer >= -1) {
                jumpTimer = -2;
                anim.SetBool("jumping", true);
                isJumping = true;
                sfx.clip = sfxList[0];
                sfx.Play();
                bodyCollision.enabled = false;
                // The apex is set only while the boss still stands where it stood when the target
                // was picked, so a jump already under way is not re-aimed.
                if (transform.position == startPos) {
                    jumpHeight = jumpTarget.transform.position + new Vector3(0, 5, 0);
                    jumpAim = jumpHeight;
                }
            }

            if (transform.position != jumpAim) {
                transform.position = Vector3.MoveTowards(transform.position, jumpAim, Time.deltaTime * speed);
            }

            // The exact comparison works because MoveTowards returns the target position itself
            // once the target is within one step.
            if (transform.position == jumpHeight) {
                jumpAim = jumpTarget.transform.position;
            }

            if (transform.position == jumpTarget.transform.position && isJumping) {
                sfx.clip = sfxList[1];
                sfx.Play();
                GameObject dust = Instantiate(gameEventManager.geMan.dustBurst, transform.position, Quaternion.Euler(Vector3.zero));
                dust.transform.localScale *= 2.5f;
                jumpTarget.transform.SetParent(transform);
                jumpTarget.SetActive(false);
                anim.SetBool("jumping", false);
                bodyCollision.enabled = true;
                isJumping = false;
                jumpTimer = -2;
                // Random.Range with floats can return any value from 1 to 4.
                timeBetweenJumps = Random.Range(1f, 4f);
                targetPicked = false;
                CameraShaker.shake.ShakeCamera(5f, 3f, .2f);
                Handheld.Vibrate();
            }
        }
    }

    private void NextJumpCalculator() {
        // If the boss sits exactly on the player, the wait is cut to zero so a target is picked at
        // once.
        if (transform.position == player.transform.position) {
            timeBetweenJumps = 0;
        }

        if (timeBetweenJumps <= 0 && !targetPicked) {
            emove.isMoving = false;
            anim.SetBool("jumping", false);
            anim.SetTrigger("jumpReady");
            jumpTimer = 1.5f;
            jumpTarget.SetActive(true);
            startPos = transform.position;
            jumpTarget.transform.SetParent(null);
            jumpTarget.transform.position = player.transform.position;
            targetPicked = true;
        }

        // When the boss is exactly on the player, the jump is forced to start in this frame
        // instead of after the 1.5 s wind-up.
        if (transform.position == player.transform.position) {
            jumpTimer = 0;
        }
    }

    /// <summary>
    /// Only the player entering the trigger starts the fight and adds the boss as a camera target.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            FindObjectOfType<CameraMultiLookAt>().TargetControl(gameObject, true);
            battleStart = true;
        }
    }
    private void OnDisable() {
        // The null-conditional skips the call when no CameraMultiLookAt is found.
        FindObjectOfType<CameraMultiLookAt>()?.TargetControl(gameObject, false);
    }
}
