/*
 * Owns the player's health. PlayerDamaged subtracts damage after armor, starts a red flash that
 * doubles as a grace period, and starts the death sequence once health reaches zero. Update runs
 * the flash and the invincibility countdown off the shared flashCounter. Health pickups and
 * PlayerHealed restore health capped at the maximum.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class playerHealthController : MonoBehaviour
{
    public static playerHealthController hp;
    public int playerMaxHealth;
    public int playerCurrentHealth;
    private bool flashActive;
    public float flashLength;
    private float flashCounter;

    public GameObject damageEffect;
    private SpriteRenderer playerSprite;
    private playerStats playerStat;
    public GameObject gameOver;
    public GameObject damageNumbers;
    public GameObject healVfx;
    public bool invincible;
    public GameObject ghostDog;
    public bool dead;

    private void Awake()
    {
        // Assigned in Awake so scripts reading hp in their own Start find it set.
        hp = this;
    }

    private void Start()
    {
        playerCurrentHealth = playerMaxHealth;
        playerSprite = GetComponent<SpriteRenderer>();
        playerStat = FindObjectOfType<playerStats>();
    }

    private void Update()
    {
        // While invincible the flash is switched off and flashCounter keeps falling; invincibility
        // lifts once it reaches -1, one second after it passes zero.
        if (invincible)
        {
            flashCounter -= Time.deltaTime;
            flashActive = false;
            if (flashCounter <= -1f)
            {
                invincible = false;
                Debug.Log("no longer invincible");
            }
        }

        if (flashActive)
        {
            // The flash splits flashLength into thirds: with 0.6, above 0.396 is red, above 0.198
            // normal, above 0 red again, then colours are restored and the flash stops.
            if (flashCounter > (flashLength * .66f))
            {
                UIManager.uiMan.portrait.color =
                    new Color32(189, 72, 72, 255);
                playerSprite.color = new Color(playerSprite.color.r, 100f, 100f, 0.5f);
            }
            else if (flashCounter > (flashLength * .33f))
            {
                UIManager.uiMan.portrait.color =
                    new Color32(255, 255, 255, 255);
                playerSprite.color = new Color(playerSprite.color.r, 0f, 0f, 1f);
            }
            else if (flashCounter > 0)
            {
                UIManager.uiMan.portrait.color =
                    new Color32(189, 72, 72, 255);
                playerSprite.color = new Color(playerSprite.color.r, 100f, 100f, 0.5f);
            }
            else if (flashCounter <= 0)
            {
                UIManager.uiMan.portrait.color =
                    new Color32(255, 255, 255, 255);
                playerSprite.color = new Color(playerSprite.color.r, 255f, 255f, 1f);
                flashActive = false;
            }

            flashCounter -= Time.deltaTime;
        }
    }

    public void PlayerDamaged(int damageDone)
    {
        // Hits are ignored while paused, invincible or dashing; the camera still shakes for a hit
        // that deals nothing.
        if (!gameEventManager.geMan.pauseToggle && !invincible && !playerController.pCon.dashOn)
        {
            CameraShaker.shake.ShakeCamera(2,2f,.2f);
            // Armor is subtracted flatly, e.g. 10 damage against 3 armor takes 7. Damage only
            // lands once the previous flash has run out, so flashLength acts as a grace period.
            if (damageDone - playerStat.armor > 0 && flashCounter <= 0)
            {
                playerCurrentHealth -= damageDone - playerStat.armor;
                var damageNum = Instantiate(damageNumbers, transform.position, Quaternion.Euler(Vector3.zero));
                damageNum.GetComponent<floatingNumbers>().damageNumber = (damageDone - playerStat.armor);
                damageNum.GetComponent<floatingNumbers>().displayNumber.color = new Color(255f, 0f, 0f);
                Instantiate(damageEffect, transform.position, Quaternion.Euler(Vector3.zero));
            }
            else
            {
                damageDone = 0;
            }
            

            // The dead flag keeps the death coroutine from starting twice.
            if (playerCurrentHealth <= 0 && !dead)
            {
                StartCoroutine(Death());
            }

            // Every accepted hit restarts the flash, even one blocked by armor or the grace
            // period, which extends the grace window.
            flashActive = true;
            flashCounter = flashLength;
        }
    }

    IEnumerator Death()
    {
        dead = true;
        musicController.mcCon.SwitchTrack(2, false);
        AnalyticsEvent.GameOver(null, null);
        statTracker.st.DeathCounter();
        gameEventManager.geMan.PauseEverything();
        GetComponent<Animator>().Play("playerDead");
        yield return new WaitForSeconds(2f);
        var ghost = Instantiate(ghostDog, transform.position, Quaternion.Euler(Vector3.zero));
        yield return new WaitForSeconds(3f);
        var goScreen = Instantiate(gameOver);
        // Setting parent this way keeps the world scale, so the local scale is reset to 1 to fit
        // the canvas.
        goScreen.transform.parent = levelManager.levelMan.canvas.transform;
        goScreen.transform.localScale = new Vector3(1, 1, 1);
        Destroy(ghost);
        GetComponent<Animator>().Play("idle");
        GetComponent<SpriteRenderer>().enabled = false;
    }

    public void SetMaxHealth(int hpUp)
    {
        // Raising the maximum also refills health completely.
        playerMaxHealth += hpUp;
        playerCurrentHealth = playerMaxHealth;
    }

    public void PlayerHealed(int healAmount)
    {
        Instantiate(healVfx, transform.position, Quaternion.Euler(Vector3.zero));
        // Heals are capped: with max 100 and 90 current, 8 gives 98 while 15 gives 100.
        if (healAmount < playerMaxHealth - playerCurrentHealth) // if player isn't full hp
        {
            playerCurrentHealth += healAmount;
        }
        else
        {
            playerCurrentHealth = playerMaxHealth;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "healthPickUp" && playerCurrentHealth < playerMaxHealth)
        {
            // A pickup restores 8% of max health rounded, e.g. 94 gives 7.52, which rounds to 8.
            var healing = Mathf.RoundToInt(playerMaxHealth * .08f);
            var healNumber = Instantiate(damageNumbers, transform.position, Quaternion.Euler(Vector3.zero));
            healNumber.GetComponent<floatingNumbers>().optionalText = "+";
            healNumber.GetComponent<floatingNumbers>().damageNumber = healing;
            healNumber.GetComponent<floatingNumbers>().displayNumber.color = new Color(0f, 255f, 0f);
            PlayerHealed(healing);
            Destroy(other.gameObject);
        }
        else if (other.tag == "healthPickUp" && playerCurrentHealth >= playerMaxHealth)
        {
            UIManager.uiMan.statusValue.text = "Your belly is already full.";
            UIManager.uiMan.statusText.SetActive(true);
        }
    }
}
