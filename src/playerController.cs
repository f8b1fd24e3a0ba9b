/*
 * Drives the player character: each physics step it reads keyboard, gamepad and on-screen joystick
 * input, picks one of four facings, and moves the Rigidbody2D, unless paused or disabled. The
 * facing lives in the Animator's input_x/input_y floats, which double as the movement vector.
 * Attacks go through playerAttackTypes, gated by the attacking handle, and the dash scales the
 * sprite in a coroutine while dashOn is set. Triggers collect coins, prompt exits and run the
 * checkpoint sequence.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using Vector2 = UnityEngine.Vector2;

public class playerController : MonoBehaviour
{
    public static playerController pCon;
    public Animator anim;
    public float speed;
    public Vector2 lastMove;
    public GameObject target;
    public GameObject dpad;

    public bool onPlatform;
    private AudioSource footstep;
    private float idleTimer;
    public bool disableMove;
    private float invincibleTimer;

    private Vector3 playerScale;
    public bool dashOn;
    public Joystick joystick;
    public bool falling;
    private Sprite doggodown;
    private Rigidbody2D rb2d;
    private spriteSwapParticleSystem dashEffect;

    public Coroutine attacking;
    public float dashSpeed;
    public Direction currentDirection;
    /// <summary>
    /// Small per-step nudge set by OnCollisionStay2D and added to normal movement to slide past
    /// obstacles.
    /// </summary>
    private Vector2 directionModifier;

    public enum Direction
    {
        up,
        down,
        left,
        right
    };

    // Use this for initialization
    private void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        dashEffect = GetComponentInChildren<spriteSwapParticleSystem>();
        dashEffect.gameObject.SetActive(false);
        // Caches the starting sprite so the checkpoint rest can show it while the Animator is off.
        doggodown = GetComponent<SpriteRenderer>().sprite;
        playerController.pCon = this;
        playerScale = transform.localScale;
        anim = GetComponent<Animator>();
        // Starts facing right, which is also the direction a dash takes before any input.
        anim.SetFloat("input_x", 1);
        onPlatform = false;
        footstep = GetComponent<AudioSource>();
        idleTimer = 8f;
    }

    private void FixedUpdate()
    {
        if (invincibleTimer <= 0.45f && invincibleTimer > 0)
        {
            invincibleTimer -= Time.deltaTime;
        }

        // While paused or disabled only the walking flag is cleared. Time.deltaTime read inside
        // FixedUpdate equals the fixed timestep, so the timers and movement below advance per
        // physics step.
        if (!gameEventManager.geMan.pauseToggle && !disableMove)
        {
            if (!onPlatform && !falling)
            {
                // lastMove remembers the latest position on solid ground and is frozen while on a
                // platform or falling.
                lastMove = new Vector2(transform.position.x, transform.position.y);
            }
            
            if (idleTimer > 0)
            {
                idleTimer -= Time.deltaTime;
            }

            if (idleTimer <= 0f)
            {
                anim.SetBool("idleAnimation", true);
            }

            DpadControls();
        }
        else
        {
            PlayerStopMoving();
        }
    }

    public void DpadControls()
    {
        var dpadDistance = 0.25f;
        if (Input.anyKey)
        {
            idleTimer = 5f;
        }

        if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            AttackButton();
        }

        if (Input.GetMouseButton(0) || Input.anyKey)
        {
            anim.SetBool("idleAnimation", false);
        }

        if (Input.GetKeyDown(KeyCode.Joystick1Button2))
        {
            DoggoDash();
        }

        // The first matching test wins in the order up, down, left, right, so only four facings
        // exist: a joystick at (0.6, 0.3) faces up because vertical is checked first.
        if (joystick.Vertical >= dpadDistance || Input.GetAxis("Vertical") >= dpadDistance || Input.GetKey("w"))
        {
            currentDirection = Direction.up;
            anim.SetFloat("input_x", 0f);
            anim.SetFloat("input_y", 1f);
        }
        else if (joystick.Vertical <= -dpadDistance || Input.GetAxis("Vertical") <= -dpadDistance || Input.GetKey("s"))
        {
            currentDirection = Direction.down;
            anim.SetFloat("input_x", 0f);
            anim.SetFloat("input_y", -1f);
        }
        else if (joystick.Horizontal <= -dpadDistance || Input.GetAxis("Horizontal") <= -dpadDistance || Input.GetKey("a"))
        {
            currentDirection = Direction.left;
            anim.SetFloat("input_x", -1f);
            anim.SetFloat("input_y", 0f);
        }
        else if (joystick.Horizontal >= dpadDistance || Input.GetAxis("Horizontal") >= dpadDistance || Input.GetKey("d"))
        {
            currentDirection = Direction.right;
            anim.SetFloat("input_x", 1f);
            anim.SetFloat("input_y", 0f);
        }

        // Moves when any input passes the threshold, or always while dashing, in which case the
        // player keeps going in the last facing.
        if ((joystick.Horizontal >= dpadDistance || joystick.Horizontal <= -dpadDistance || joystick.Vertical >= dpadDistance ||
            joystick.Vertical <= -dpadDistance || Input.GetAxis("Horizontal") >= dpadDistance ||
            Input.GetAxis("Horizontal") <= -dpadDistance || Input.GetAxis("Vertical") <= -dpadDistance ||
            Input.GetAxis("Vertical") >= dpadDistance || Input.GetKey("w") || Input.GetKey("a") ||
            Input.GetKey("s") || Input.GetKey("d") || dashOn) )
        {
            if (!dashOn)
            {
                          // The normal step is facing times speed times the fixed step plus the
                          // unscaled directionModifier: with speed 5 and a 0.02 step, 0.1 units
                          // plus up to 0.04 of nudge.
                          rb2d.MovePosition(rb2d.position + directionModifier + new Vector2(anim.GetFloat("input_x"), anim.GetFloat("input_y")) * Time.deltaTime * speed);
            }
            else
            {
                // The dash moves twice the facing vector scaled by dashSpeed and ignores
                // directionModifier.
                rb2d.MovePosition(rb2d.position + (new Vector2(anim.GetFloat("input_x"), anim.GetFloat("input_y")) * 2) * dashSpeed * Time.deltaTime);
            }
            anim.SetTrigger("isWalking");
            // A new footstep only starts once the last one ends, each at a random pitch from 0.7
            // to 1.2.
            if (!footstep.isPlaying)
            {
                footstep.pitch = UnityEngine.Random.Range(0.7f, 1.2f);
                footstep.Play();
            }
            idleTimer = 5f;
        }
        else
        {
                anim.SetBool("isWalking", false);
        }
    }

    public void AttackButton()
    {
        // attacking is set by the spawned attack and cleared when its bark animation ends, so
        // presses during an attack are ignored.
        if(attacking == null)
        {
            if (!gameEventManager.geMan.pauseToggle)
            {
                playerAttackTypes.pat.BarkSpawn();
                anim.SetBool("isWalking", false);
                anim.SetBool("isAttacking", true);
            }
        }

        
    }

    public void DoggoDash()
    {
        // The dash needs game event 36 and cannot restart while dashOn is still true.
        if (!gameEventManager.geMan.pauseToggle && !dashOn && gameEventManager.geMan.EventChecker(36))
        {
            dashOn = true;
            StartCoroutine(PlayerScale());
            dashEffect.gameObject.SetActive(true);
            sfxController.sfxCon.SwitchTrack(0, 0.73f, 0);
        }
    }

    IEnumerator PlayerScale()
    {
        StartCoroutine(UIManager.uiMan.DashButtonColor());
        // Resets to the stored base scale first so a dash never compounds a previous one.
        transform.localScale = playerScale;
        // Grows by 0.04 per physics step until the counter passes base + 0.2, roughly five steps.
        for (var i = playerScale.x; i < playerScale.x + 0.2f; i += 0.04f)
        {
            transform.localScale += new Vector3(0.04f, 0.04f, 0);
            yield return new WaitForFixedUpdate();
        }

        // Unity's Vector3 inequality uses an approximate comparison, and the snap below catches an
        // overshoot, so this loop ends back at the base scale.
        while (transform.localScale != playerScale)
        {
            transform.localScale -= new Vector3(0.04f, 0.04f, 0);
            if (transform.localScale.x < playerScale.x)
            {
                transform.localScale = playerScale;
            }

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(.25f);
        dashEffect.gameObject.SetActive(false);
        // dashOn stays true through the whole pulse plus 0.25 seconds; during that time movement
        // uses the dash path and incoming damage is ignored.
        dashOn = false;
    }

    private void PlayerStopMoving()
    {
        anim.SetBool("isWalking", false);
    }

    private void AttackAnimationComplete()
    {
        anim.SetBool("isAttacking", false);
    }

    public void playerKnockedBack(float X = -1f, float Y = -1f)
    {
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "coin")
        {
            statTracker.st.CollectCoin();
            playerInfo.pi.player.coins++;
            Destroy(other.gameObject);
            sfxController.sfxCon.SwitchTrack(7, 0.73f, 0);
            Instantiate(gameEventManager.geMan.itemPickUpVFX, transform.position, Quaternion.Euler(Vector3.zero));
        }

        if (other.gameObject.tag == "exit")
        {
            PlayerStopMoving();
            UIManager.uiMan.LevelExitPrompt();
        }

        if (other.gameObject.tag == "checkpoint" && !gameEventManager.geMan.loading && !anim.GetBool("isAttacking"))
        {
            UIManager.uiMan.statusText.SetActive(true);
            UIManager.uiMan.statusValue.text = "checkpoint reached";
            StartCoroutine(CheckPoint(other));
        }
    }

/// <summary>
/// Only the on-screen joystick is checked. When the stick is almost vertical, e.g. horizontal 0.15
/// with vertical 0.5, a 0.04 sideways nudge toward the stick's side is set, and when almost
/// horizontal a vertical nudge is set. The value stays until contact with a non-enemy ends, even if
/// the stick leaves these ranges.
/// </summary>
void OnCollisionStay2D(Collision2D collision)
{
    if (collision.gameObject.tag != "enemy")
    {
        var jsHVal = 0.04f;
        if (joystick.Horizontal > 0.10f && joystick.Vertical > 0.25f || joystick.Horizontal > 0.1f && joystick.Vertical < -0.25f)
        {
            if (joystick.Horizontal < 0.20f)
            {
                Debug.Log("UP + RIGHT or DOWN + RIGHT");
                directionModifier = new Vector2(jsHVal, 0);
            }
        }

        if (joystick.Horizontal < -0.10f && joystick.Vertical > 0.25f || joystick.Horizontal < -0.1f && joystick.Vertical < -0.25f)
        {
            if (joystick.Horizontal > -0.20f)
            {
                directionModifier = new Vector2(-jsHVal, 0);
            }
        }

        if (joystick.Horizontal > 0.25f && joystick.Vertical > 0.1f || joystick.Horizontal < -0.25 && joystick.Vertical > 0.1f)
        {
            if (joystick.Vertical < 0.20f)
            {
                directionModifier = new Vector2(0, jsHVal);
            }
        }

        if (joystick.Horizontal > 0.25 && joystick.Vertical < -0.1f || joystick.Horizontal < -0.25f && joystick.Vertical < -0.1f)
        {
            if (joystick.Vertical > -0.20f)
            {
                directionModifier = new Vector2(0, -jsHVal);
            }
        }
    }

}
/// <summary>
/// Clears the nudge when leaving a non-enemy collider; leaving an enemy keeps it.
/// </summary>
void OnCollisionExit2D(Collision2D collision)
{
    if (collision.gameObject.tag != "enemy")
    {
        directionModifier = Vector2.zero;
    }
}

    /// <summary>
    /// Runs with pauseToggle set, which halts movement, attacks and damage, and clears it only at
    /// the end.
    /// </summary>
    IEnumerator CheckPoint(Collider2D checkpoint)
    {
        sfxController.sfxCon.SwitchTrack(9, 0.73f, 0);
        gameEventManager.geMan.pauseToggle = true;
        var circle = Instantiate(gameEventManager.geMan.circleTransition, transform.position,
            Quaternion.Euler(Vector3.zero));
        while (circle.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("holeClose"))
        {
            yield return null;
        }

        // The player rests half a unit right of and below the checkpoint with the Animator off, so
        // the cached sprite stays visible.
        transform.position = checkpoint.transform.position + new Vector3(0.5f, -0.5f, 0);
        anim.enabled = false;
        UIManager.uiMan.ZoomLevelChange(2);
        sfxController.sfxCon.SwitchTrack(12, 0.73f, 0);
        GetComponent<SpriteRenderer>().sprite = doggodown;

        yield return new WaitForSeconds(2.5f);

        // Recharge the hp meter
        playerHealthController.hp.playerCurrentHealth = playerHealthController.hp.playerMaxHealth;

        playerInfo.pi.ResetHunger();

        Instantiate(gameEventManager.geMan.circleTransition, transform.position,
            Quaternion.Euler(Vector3.zero));

        var circleOpen = Instantiate(gameEventManager.geMan.circleTransition, transform.position,
            Quaternion.Euler(Vector3.zero));
        while (circleOpen.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("holeClose"))
        {
            yield return null;
        }

        UIManager.uiMan.ZoomLevelChange(-1);
        anim.enabled = true;
        transform.position = checkpoint.transform.position + new Vector3(0.5f, -1.5f, 0);
        // Save runs after health, hunger and the final position are restored.
        gameEventManager.geMan.Save();

        gameEventManager.geMan.pauseToggle = false;
    }
}
