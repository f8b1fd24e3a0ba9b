/*
 * Moves a non-boss enemy in straight steps while the player is within 10 units. A countdown in
 * FixedUpdate periodically calls MoveDecider. If the player is within detectRange, it picks a
 * chase step along the dominant axis; otherwise it picks a random 1 to 2 unit step that is first
 * tested by a raycast. The chosen direction is stored in the animator floats input_x and input_y,
 * and FixedUpdate reads those back to move the rigidbody. Collisions and hits trigger knockback
 * and re-pick a step. The enemy's state is read and written on enemyController's enemy through
 * StateController.
 */
using UnityEngine;

public class enemyMovement : MonoBehaviour {
    private Rigidbody2D myRigidBody;
    private Animator enemyAnim;
    public bool isMoving;
    private float timeBetweenMoveCounter;
    private float randomTemp;
    public Transform target;
    private float distance;
    private int startRoaming;
    public bool onPlatform;
    private int skipChoice;
    private int directionChoice;
    private Vector3 nextMove;
    private bool spaceFree;
    public bool isBoss;
    private bool detected;
    private enemyController ec;
    private bool knockedBack;
    /// <summary>
    /// Defaults used when there is no enemyController; Start overwrites them from its enemy data.
    /// </summary>
    private float moveSpeed = 3;
    private float timeBetweenMove = 2;
    private float detectRange = 4;

    // Start is called before the first frame update
    private void Start() {
        myRigidBody = GetComponent<Rigidbody2D>();
        enemyAnim = GetComponent<Animator>();
        if (enemyAnim == null) {
            enemyAnim = GetComponentInChildren<Animator>();
        }
        timeBetweenMoveCounter = timeBetweenMove;
        target = GameObject.FindGameObjectWithTag("Player").transform;
        // Distance to the player within which the enemy acts at all; beyond it the enemy only goes
        // idle.
        startRoaming = 10;
        nextMove = transform.position + Vector3.left;

        if (GetComponent<enemyController>() != null) {
            ec = GetComponent<enemyController>();
            timeBetweenMove = ec.enemy.timeBetweenMoves;
            detectRange = ec.enemy.detectRange;
            moveSpeed = ec.enemy.speed;
        }
    }

    // Update is called once per frame
    private void FixedUpdate() {
        if (!gameEventManager.geMan.pauseToggle && !StateController(State.falling, true)) {
            if (isBoss) {
                // A boss only holds still: while the parent is jumping, its move countdown is
                // reset and its target set to its own position.
                if (GetComponentInParent<enemyJump>().isJumping) {
                    timeBetweenMoveCounter = timeBetweenMove;
                    nextMove = transform.position;
                }
            } else {
                if (!StateController(State.dead, true)) {
                    distance = Vector3.Distance(target.transform.position, transform.position);

                    if (distance <= startRoaming) {
                        // Within 2 units the state becomes attacking and the attack animation
                        // runs.
                        if (distance <= 2f) {
                            StateController(State.attacking);
                            enemyAnim.SetBool("isAttacking", true);
                        } else {
                            enemyAnim.SetBool("isAttacking", false);
                        }

                        timeBetweenMoveCounter -= Time.deltaTime;

                        if (timeBetweenMoveCounter <= 0) {
                            timeBetweenMoveCounter = timeBetweenMove;
                            MoveDecider();
                        }

                        // Pushes the enemy against its animator direction at 2 units/s until
                        // KnockBackReset clears the flag 0.2 s later.
                        if (knockedBack) {
                            isMoving = false;
                            spaceFree = false;
                            myRigidBody.MovePosition(myRigidBody.position + new Vector2(enemyAnim.GetFloat("input_x") * -1, enemyAnim.GetFloat("input_y") * -1) * Time.deltaTime * 2);
                        }

                        // Movement speed scales with the animator inputs. A random 2-unit step
                        // stores 2 in input_x or input_y, so it moves twice as fast as a 1-unit
                        // step. The enemy stops only when its position equals nextMove exactly;
                        // otherwise it keeps moving until MoveDecider or a collision clears
                        // spaceFree.
                        if (spaceFree && transform.position != nextMove) {
                            isMoving = true;
                            enemyAnim.SetBool("isWalking", true);
                            myRigidBody.MovePosition(myRigidBody.position + new Vector2(enemyAnim.GetFloat("input_x"), enemyAnim.GetFloat("input_y")) * Time.deltaTime * moveSpeed);
                        } else if (transform.position == nextMove) {
                            enemyAnim.SetBool("isWalking", false);
                            isMoving = false;
                            spaceFree = false;
                        }
                    } else {
                        StateController(State.idle);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps only one axis of the chase target and sets the animator input to ±1 along it. Example:
    /// the player 3 right and 1 up gives a horizontal move, nextMove.y set to the enemy's own y,
    /// input_x 1 and input_y 0.
    /// </summary>
    private void MoveTowardPlayer(bool horizontal) {
        StateController(State.chasing);
        if (horizontal) {
            nextMove.y = transform.position.y;
            enemyAnim.SetFloat("input_y", 0);
            if (nextMove.x - transform.position.x < 0) {
                enemyAnim.SetFloat("input_x", -1);
            } else {
                enemyAnim.SetFloat("input_x", 1);
            }
        } else {
            //Y PLANE MOVEMENT (VERTICAL)
            nextMove.x = transform.position.x;
            enemyAnim.SetFloat("input_x", 0);
            if (nextMove.y - transform.position.y < 0) {
                enemyAnim.SetFloat("input_y", -1);
            } else {
                enemyAnim.SetFloat("input_y", 1);
            }
        }
    }

    /// <summary>
    /// With hitSomething true, the chase check is skipped and a random step is always chosen, which
    /// moves the enemy off whatever it touched.
    /// </summary>
    private void MoveDecider(bool hitSomething = false) {
        spaceFree = false;
        isMoving = false;

        if (isBoss) {
            return;
        }

        if (!hitSomething) {
            if (distance <= detectRange) {
                if (!detected) {
                    // The exclamation mark and alert sound play only on the first detection;
                    // detected resets once the player is out of range at a later decision.
                    Instantiate(gameEventManager.geMan.exclamation, transform.position + Vector3.up, Quaternion.Euler(Vector3.zero), transform);
                    detected = true;
                    sfxController.sfxCon.SwitchTrack(9, .73f, 0);
                }
                nextMove = target.position;
                Vector2 heading = nextMove - transform.position;
                // A tie goes to vertical movement.
                if (Mathf.Abs(heading.y) < Mathf.Abs(heading.x)) {
                    MoveTowardPlayer(true);
                } else {
                    MoveTowardPlayer(false);
                }
                
                spaceFree = true;
                return;
            }
            detected = false;
            StateController(State.wandering);
        }

        // Integer Random.Range excludes the upper bound, so the direction is 1 to 4 and the step
        // length is 1 or 2.
        directionChoice = Random.Range(1, 5);
        int randomRange = Random.Range(1, 3);

        // skipChoice holds the opposite of the last direction, so a random step never reverses the
        // previous one.
        while (directionChoice == skipChoice) {
            directionChoice = Random.Range(1, 5);
        }

        switch (directionChoice) {
            case 1:
                skipChoice = 3;
                nextMove = Vector3.up * randomRange;
                break;

            case 2:
                skipChoice = 4;
                nextMove = Vector3.right * randomRange;
                break;

            case 3:
                skipChoice = 1;
                nextMove = Vector3.down * randomRange;
                break;

            case 4:
                skipChoice = 2;
                nextMove = Vector3.left * randomRange;
                break;

            default:
                Debug.Log("did not pick a viable direction.");
                break;
        }
        // Stores the raw offset, such as (0, -2), as the direction FixedUpdate will use.
        enemyAnim.SetFloat("input_x", nextMove.x);
        enemyAnim.SetFloat("input_y", nextMove.y);

        // Casts slightly past the step length, for example 2.4 units for a 2-unit step.
        RaycastHit2D moveCheck = Physics2D.Raycast(transform.position, nextMove, (randomRange + .4f));

        // The step counts as free when the ray hits nothing, the player, or a trigger collider.
        if (moveCheck.collider == null || moveCheck.collider.tag == "Player" || moveCheck.collider.isTrigger == true) {
            spaceFree = true;
        } else {
            spaceFree = false;
        }

        // nextMove changes from an offset to a world position only after the raycast has used it
        // as a direction.
        nextMove += transform.position;

        return;
    }

    /// <summary>
    /// Stops the animator playback and walking animation, clears the move and restarts the move
    /// countdown.
    /// </summary>
    private void FreezeMovement() {
        enemyAnim.StopPlayback();
        isMoving = false;
        enemyAnim.SetBool("isWalking", false);
        spaceFree = false;
        timeBetweenMoveCounter = timeBetweenMove;
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // Any collision cancels the current step by making the enemy's own position the target.
        nextMove = transform.position;
        if (other.gameObject.tag == "Player") {
            if (other.gameObject.GetComponent<playerInfo>().player.dashAttack && other.gameObject.GetComponent<playerController>().dashOn) {
                // Damage is floor(2 × (stage + 1)^1.2); at stage 2 that is floor(2 × 3.74) = 7.
                ec.HurtEnemy(Mathf.FloorToInt(2 * Mathf.Pow(levelManager.levelMan.currentStage + 1, 1.2f)));
            } else {
                // When the player touches the enemy without a dash attack, the enemy is pinned in
                // place; OnCollisionExit2D releases it.
                myRigidBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
            }
            StateController(State.attacking);
            enemyKnockBack();
        }

        if (other.gameObject.tag == "Enemy") {
            // The other enemy is made very heavy while the two touch; OnCollisionExit2D sets it to
            // 3000.
            other.rigidbody.mass = 4000;
        }

        MoveDecider(true);
    }

    private void OnCollisionExit2D(Collision2D other) {
        if (other.gameObject.tag == "Enemy") {
            other.rigidbody.mass = 3000;
        }
        if (other.gameObject.tag == "Player") {
            if (!other.gameObject.GetComponent<playerInfo>().player.dashAttack) {
                // The second assignment replaces the first, leaving only rotation frozen.
                myRigidBody.constraints = RigidbodyConstraints2D.None;
                myRigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "playerAttackHitBox") {
            enemyKnockBack();
        }
    }

    /// <summary>
    /// Speeds between 0 and 0.8 are left as they are. Example: 3 drops to 2.2, 1.4 and then 0.6,
    /// and further hits keep it at 0.6 until SpeedReset.
    /// </summary>
    public void enemyKnockBack() {
        knockedBack = true;
        // Each knockback cuts speed by 0.8 while that leaves it above 0; SpeedReset restores the
        // configured speed 0.6 s later.
        if (moveSpeed > .8f) {
            moveSpeed -= .8f;
        } else if (moveSpeed <= 0) {
            moveSpeed = .2f;
        }
        Invoke("SpeedReset", .6f);
        Invoke("KnockBackReset", .2f);
    }

    private void KnockBackReset() {
        knockedBack = false;
    }

    /// <summary>
    /// Picks a fresh random step and restores the speed from enemyController's data.
    /// </summary>
    private void SpeedReset() {
        if (!isBoss) {
            MoveDecider(true);
            moveSpeed = GetComponent<enemyController>().enemy.speed;
        }
    }

    /// <summary>
    /// With check true, returns whether the current state equals state. Otherwise it sets the state
    /// and returns false. Without an enemyController it does nothing and returns false.
    /// </summary>
    private bool StateController(State state, bool check = false) {
        if (GetComponent<enemyController>() != null) {
            if (check) {
                if (ec.enemy.currentState == state) {
                    return true;
                }
                return false;
            } else {
                ec.enemy.currentState = state;
            }
        }
        return false;
    }
}
