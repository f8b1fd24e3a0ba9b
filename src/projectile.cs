/*
 * Moves an arrow in one of four directions until it hits something. On a hit it deals stage-scaled
 * damage to the player or an enemy, plays its hit effects and removes itself. Start reads the
 * damage, direction and speed once, Update moves the arrow, and OnCollisionEnter2D picks the
 * target by tag.
 */
using UnityEngine;

public class projectile : MonoBehaviour
{

    private int direction;

    public GameObject hitVFX;
    public AudioSource hitSFX;

    private int damage;
    public float arrowSpeed;

    /// <summary>
    /// Damage is 15 × stage^1.25 rounded down: stage 1 gives 15, and stage 2 gives 15 × 2.378 ≈
    /// 35.67, so 35. The direction comes from the arrowShooter above this object. An arrowSpeed of
    /// 0 set in the Inspector falls back to 0.46.
    /// </summary>
    void Start()
    {
        //Damage Calc

        damage = (int)Mathf.Floor(15 * Mathf.Pow(levelManager.levelMan.currentStage, 1.25f));

        //Getting the direction from the shooter that spawned this arrow
        direction = GetComponentInParent<arrowShooter>().direction;

        //Giving the arrow a default speed
        if (arrowSpeed == 0)
        {
            arrowSpeed = 0.46f;
        }

    }

    // Update is called once per frame
    void Update()
    {
        // The arrow moves arrowSpeed units on each unpaused frame, not scaled by frame time. 0 is
        // up, 1 is down, 2 is left with no rotation set, and 3 is right. Any other value leaves
        // the arrow still.
        if (!gameEventManager.geMan.pauseToggle)
        {
            //Constantly moving the arrow in the direction taken from the shooter
            if (direction == 0)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
                transform.position += new Vector3(0f, arrowSpeed, 0f);
            }
            else if (direction == 1)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                transform.position += new Vector3(0f, -arrowSpeed, 0f);
            }
            else if (direction == 2)
            {
                transform.position += new Vector3(-arrowSpeed, 0, 0);
            }
            else if (direction == 3)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                transform.position += new Vector3(arrowSpeed, 0, 0);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerHealthController.hp.PlayerDamaged(damage);
            DestroyMe();
        }
        else if (other.gameObject.tag == "enemy")
        {
            // Enemies without an enemyHealthManager take damage through enemyController, and in
            // either case enemyMovement applies the knockback.
            if (other.gameObject.GetComponent<enemyHealthManager>() != null)
            {
                other.gameObject.GetComponent<enemyHealthManager>().HurtEnemy(damage);
            }
            else
                other.gameObject.GetComponent<enemyController>().HurtEnemy(damage);

            other.gameObject.GetComponent<enemyMovement>().enemyKnockBack();
            DestroyMe();

        }
        else if (other.gameObject.name == "Collision" || other.gameObject.layer == 9) //the game must have an object named collision and layer 9 must be walls
        {
            DestroyMe();
        }
    }

    void DestroyMe()
    {   

        hitSFX.Play();
        Instantiate(hitVFX, transform.position, Quaternion.Euler(Vector3.zero));
        Destroy(gameObject);
    }
}
