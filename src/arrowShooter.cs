/*
 * Trap that, while the player is in range and the game is not paused, counts down and fires
 * projectile as a child of itself. A random pitch between 1 and 1.9 plays with each shot. The
 * first shot comes after 2.5 s and later shots every timerResetValue seconds (1.5 by default).
 * Sprite images[0] shows while the timer is at least 1.1, and images[1] shows in the last second
 * before a shot.
 */
using UnityEngine;

public class arrowShooter : MonoBehaviour
{
    public GameObject projectile;
    public int direction; // 0 is up, 1 is right, 2 is down, 3 is left
    private float timer = 2.5f;
    public float timerResetValue = 1.5f;
    private SpriteRenderer thisSprite;
    public Sprite[]images;
    AudioSource sfx;

    // Start is called before the first frame update
    void Start()
    {
        sfx = GetComponent<AudioSource>();
        thisSprite = GetComponent<SpriteRenderer>();
        // Direction 1, and any value outside 0–3, keeps the rotation set in the scene.
        if (direction == 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
        else if(direction == 1)
        {

        }
        else if(direction == 2)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
        }
        else if(direction == 3)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }
    }

    void FixedUpdate()
    {
        if (gameEventManager.geMan.PlayerInRange(gameObject.transform.position) == true && gameEventManager.geMan.pauseToggle == false)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so the countdown follows
            // physics steps.
            timer -= Time.deltaTime;
            // Between 1 and 1.1 s neither branch runs and the previous sprite stays.
            if (timer >= 1.1f)
            {
                thisSprite.sprite = images[0];
            }
            if (timer <= 1f)
            {
                thisSprite.sprite = images[1];
            }
            if (timer <= 0)
            {
                sfx.pitch = UnityEngine.Random.Range(1f, 1.9f);
                sfx.Play();
                Instantiate(projectile, gameObject.transform.position, Quaternion.Euler(Vector3.zero),gameObject.transform);
                timer = timerResetValue;
            }
        }
    }
}
