/*
 * Obstacle that slides along (xDir, yDir) and bounces back when it hits something. On a collision
 * it reverses direction and waits timer seconds before moving. Hitting the player skips the wait,
 * damages the player and knocks them back. Hitting an enemy damages it and knocks it back if it
 * has enemyMovement. Nothing moves or counts down while the global pauseToggle is set.
 */
using UnityEngine;

public class bounceObject : MonoBehaviour
{
    public float xDir;
    bool pause;
    public float yDir;
    bool reverse;
    public float timer;
    public int damage;
    void Start()
    {
        // Damage grows with the stage: base 2 at stage index 2 gives floor(2 × 3^1.9) =
        // floor(16.13) = 16.
        damage = Mathf.FloorToInt(damage * Mathf.Pow(levelManager.levelMan.currentStage + 1, 1.9f));
        // Only the first wait uses the Inspector timer. Every later wait is 1 s.
        if (timer == 0)
        {
            timer = 1f;
        }
        // Only the rigidbody is frozen, on the axis across its path. The transform update below
        // still moves the object, so this stops collisions from pushing it off its path.
        if (xDir == 0)
        {
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
        else
        {
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameEventManager.geMan.pauseToggle == false)
        {
            if (pause == false)
            {
                // MoveTowards caps each step at 11 × deltaTime, so the object moves at 11 units/s
                // while its direction vector is longer than one step.
                transform.position = Vector3.MoveTowards(transform.position, transform.position + new Vector3(xDir, yDir, 0), Time.deltaTime * 11f);
            }
            else
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    pause = false;
                    timer = 1;
                }
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        pause = true;
        // x − 2x is −x, so both components reverse.
        xDir = xDir - (xDir * 2);
        yDir = yDir - (yDir * 2);

        if (other.gameObject.tag == "Player")
        {
            pause = false;
            timer = 1;
            playerHealthController.hp.PlayerDamaged(damage);
            playerController.pCon.playerKnockedBack(transform.position.x - other.transform.position.x, transform.position.y - other.transform.position.y);
        }
        if (other.gameObject.tag == "enemy")
        {
            other.gameObject.GetComponent<enemyHealthManager>().HurtEnemy(damage);
            if(other.gameObject.GetComponent<enemyMovement>() != null)
                other.gameObject.GetComponent<enemyMovement>().enemyKnockBack();
        }
    }

}
