/*
 * Runs a repeating idle, prep and attack cycle for a mage or dragon enemy, driven through Animator
 * bools in FixedUpdate. While idle, the parent delayedFollowPlayer may follow. After idleBaseTime
 * seconds, attackPrep is held for 3 seconds; then attacking is set, following stops, and either a
 * laser trigger or the swirlAttack orbs fire. Attacking clears after attackBaseTime, which lets
 * idle resume. The object registers with CameraMultiLookAt on Start and unregisters when disabled.
 */
using UnityEngine;

public class enemyMage : MonoBehaviour
{
    private Animator anim;
    private float idleTimer;
    public float attackBaseTime = 1f;
    private float attackTimer;
    public float idleBaseTime = 8f;
    private float prepTimer = 3f;
    private delayedFollowPlayer follower;
    private swirlAttack orbs;
    public bool dragon = false;
    // Start is called before the first frame update
    void Start()
    {
        orbs = GetComponentInChildren<swirlAttack>();
        anim = GetComponent<Animator>();
        attackTimer = attackBaseTime;
        idleTimer = idleBaseTime;
        follower = GetComponentInParent<delayedFollowPlayer>();
        FindObjectOfType<CameraMultiLookAt>().TargetControl(this.gameObject, true);
    }

    private void OnDisable()
    {
        FindObjectOfType<CameraMultiLookAt>().TargetControl(this.gameObject, false);
    }
    private void FixedUpdate()
    {
        
        // The cycle runs only while unpaused and while the enemyHealthManager child still has
        // health.
        if (!gameEventManager.geMan.pauseToggle && GetComponentInChildren<enemyHealthManager>().enemyCurrentHealth>0)
        {
            //idle phase
            if (idleTimer > 0 && !anim.GetBool("attackPrep") && !anim.GetBool("attacking"))
            {
                follower.followCheck = true;
                idleTimer -= Time.deltaTime;
            }
            //prep phase
            if (idleTimer <= 0 && !anim.GetBool("attackPrep") && !anim.GetBool("attacking"))
            {
                anim.SetBool("attackPrep", true);
                // Reset here so the next idle phase starts from the full time.
                idleTimer = idleBaseTime;
            }
            if (anim.GetBool("attackPrep"))
            {
                prepTimer -= Time.deltaTime;
            }
            if (prepTimer <= 0 && !anim.GetBool("attacking"))
            {
                anim.SetBool("attackPrep", false);
                // Prep length is fixed at 3 seconds, not taken from a public field.
                prepTimer = 3f;
                anim.SetBool("attacking", true);
                if (!dragon)
                {
                    // Range 0 to 2: a laser on 0 or 1 (two in three), orbs otherwise. Dragons
                    // always fire orbs.
                    int diceroll = Random.Range(0, 3);
                    if (diceroll == 0 || diceroll == 1)
                    {
                        anim.SetTrigger("attackLaser");
                    }
                    else
                    {
                        orbs.fireOrbs = true;
                    }
                }
                else
                {
                    orbs.fireOrbs = true;
                }

                follower.followCheck = false;
            }
            //attack phase
            if (anim.GetBool("attacking"))
            {
                attackTimer -= Time.deltaTime;
                if (attackTimer <= 0)
                {
                    anim.SetBool("attacking", false);
                    attackTimer = attackBaseTime;
                }
            }
        } 
    }
}
