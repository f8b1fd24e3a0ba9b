/*
 * Scales an enemy's xp, damage and hp when it spawns, using the higher of the current stage and
 * the player level, and may promote it to elite. Touching the player plays a hit sound and damages
 * the player. HurtEnemy lowers hp, flashes the sprite and health bar, raises the static
 * enemyValues event, and starts KillEnemy once hp drops to zero or below. KillEnemy marks the
 * enemy dead first, so later hits and contact damage are ignored. It then reports quest progress,
 * grants XP, spawns effects and a random drop, and destroys the object. The health bar is created
 * at setup for elites and on the first hit for other enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class enemyController : MonoBehaviour
{
    public delegate void EnemyUpdate(Enemy enemy);
    /// <summary>
    /// Static, so every subscriber hears about every enemy; it is raised with the Enemy after each
    /// hit and again on death.
    /// </summary>
    public static event EnemyUpdate enemyValues;
    public Enemy enemy;

    // Flash controller
    private bool flashActive;

    // Dependencies
    private SpriteRenderer enemySprite;

    // Sounds
    private AudioSource hitSFX;

    // Helpers
    public bool isSubObject;
    /// <summary>
    /// Stays null until CreateHealthBar runs; HurtEnemy relies on that null to create the bar on
    /// the first hit.
    /// </summary>
    private Slider floatingHealthBar;
    /// <summary>
    /// Colour that FlashEnemy returns to: the sprite's own colour at setup, lilac for elites, and
    /// red once the enemy drops to half hp.
    /// </summary>
    private Color32 baseColor;
    private questTracker qt;

    // Start is called before the first frame update
    void Start()
    {
        // May find no tracker; KillEnemy skips quest updates when this is null.
        qt = FindObjectOfType<questTracker>();
        EnemySetup();
    }


    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Player" && enemy.currentState != State.dead)
        {
            //fancy vfx
            if(enemy.attackFX != null)
            {
                Instantiate(enemy.attackFX, other.transform.position, Quaternion.Euler(Vector3.zero));
            }
            // Pitch varies between 0.8 and 1.1 so repeated contact hits don't sound identical.
            hitSFX.pitch = Random.Range(0.8f, 1.1f);
            hitSFX.Play();
            playerHealthController.hp.PlayerDamaged(enemy.damage);
        }
    }

    public void HurtEnemy(int damageToGive)
    {
        // A dead enemy waiting to be removed takes no more hits.
        if (enemy.currentState == State.dead)
        {
            return;
        }
        if (floatingHealthBar == null)
        {
            CreateHealthBar();
        }
        StartCoroutine(FlashEnemy());
        // No lower clamp, so 3 hp hit for 5 becomes -2; every check below treats any value of zero
        // or below as dead.
        enemy.currentHp -= damageToGive;
        //damage sfx
        if(hitSFX != null)
        {
            //but not on death
            if(enemy.currentHp > 0)
            {
                hitSFX.pitch = Random.Range(0.9f, 1.12f);
                hitSFX.Play();
            }
        }
        //tint wounded enemies
        if(enemy.type != EnemyType.boss && enemy.maxHp * 0.5f >= enemy.currentHp)
        {
            //can't die just from THAT
            //no need to NOT die
            if(enemy.currentHp > 0)
            {
                baseColor = new Color32(165, 83, 83, 255);
                enemySprite.color = baseColor;
            }
        }

        floatingHealthBar.value = enemy.currentHp;
        StartCoroutine(HealthBarFlash());
        UpdateSubscribers();
        // KillEnemy sets the dead state before its first yield, so the guard at the top of this
        // method blocks any later hit.
        if (enemy.currentHp <= 0 && enemy.currentState != State.dead)
        {
            StartCoroutine(KillEnemy());
        }

    }
    IEnumerator FlashEnemy()
    {
        // Stops overlapping flashes. A hit during a flash still deals damage but does not restart
        // the flash.
        if (flashActive == false)
        {
            flashActive = true;
            yield return new WaitForSeconds(.001f);
            enemySprite.color = new Color32(255, 100, 100, 110);
            yield return new WaitForSeconds(.001f);
            enemySprite.color = baseColor;
            yield return new WaitForSeconds(.001f);
            enemySprite.color = new Color32(255, 100, 100, 110);
            yield return new WaitForSeconds(.001f);
            enemySprite.color = baseColor;
            yield return new WaitForSeconds(.001f);
            flashActive = false;
        }
        yield return null;
    }
    IEnumerator KillEnemy()
    {
        // Runs at once, inside the StartCoroutine call, before HurtEnemy returns.
        enemy.currentState = State.dead;
        UpdateSubscribers();
        floatingHealthBar.gameObject.SetActive(false);
        //check quests
        if(qt != null)
        {
            // Quest progress is matched by this GameObject's name.
            qt.UpdateQuestProgress(gameObject.name, -1);
            Debug.Log("updating quest progress, checking " + gameObject.name);
        }
        enemySprite.enabled = false;
        playerStats.pStats.XPAdd(enemy.xp);
        // Shared death effect, placed one unit below the enemy and rotated -90 degrees on x.
        Instantiate(gameEventManager.geMan.enemyDeathEffect, transform.position+new Vector3(0,-1,0), Quaternion.Euler(new Vector3(-90, 0, 0)));
        if(enemy.deathFX != null)
        {
            Instantiate(enemy.deathFX, transform.position, Quaternion.Euler(Vector3.zero));
        }
        else
        {
            Instantiate(gameEventManager.geMan.enemyDeathEffect, transform.position, Quaternion.Euler(Vector3.zero));
        }
        if(enemy.type != EnemyType.boss)
        {
            // Removes the object two levels above the slider. A boss bar is only hidden by the
            // earlier SetActive call.
            Destroy(floatingHealthBar.gameObject.transform.parent.parent.gameObject);
        }
        sfxController.sfxCon.SwitchTrack(10, .73f, 0f);
        // Integer Random.Range excludes the max, so this gives 0 to 5. A 0 drops nothing, 1 drops
        // hp, 2 drops an item, and 3, 4 and 5 drop coins, a one-in-two chance.
        int diceRoll = Random.Range(0, 6);

        switch (diceRoll)
        {
            case 1:
                Instantiate(gameEventManager.geMan.hpDrop, transform.position, Quaternion.Euler(Vector3.zero));
                break;
            case 2:
                gameEventManager.geMan.ItemDropper(11, transform.position, 1);
                break;

            case 3:
                // Gives 1 to 5 coins; elites always get 10.
                int coins = Random.Range(1, 6);
                if (enemy.type == EnemyType.elite)
                {
                    coins = 10;
                }
                StartCoroutine(gameEventManager.geMan.CoinSpawn(transform.position, coins, 0.01f));
                break;
            case 4:
                int coins2 = Random.Range(1, 6);
                if (enemy.type == EnemyType.elite)
                {
                    coins2 = 10;
                }
                StartCoroutine(gameEventManager.geMan.CoinSpawn(transform.position, coins2, 0.01f));
                break;
            case 5:
                int coins3 = Random.Range(1, 6);
                if (enemy.type == EnemyType.elite)
                {
                    coins3 = 10;
                }
                StartCoroutine(gameEventManager.geMan.CoinSpawn(transform.position, coins3, 0.01f));
                break;
            case 6:
                int coins4 = Random.Range(1, 6);
                if (enemy.type == EnemyType.elite)
                {
                    coins4 = 10;
                }
                StartCoroutine(gameEventManager.geMan.CoinSpawn(transform.position, coins4, 0.01f));
                break;
            default:
                //no drop r.i.p.
                break;
        }
        statTracker.st.KillCounter();
        // A sub-object destroys its parent at once. Otherwise the enemy waits half a second and
        // then destroys itself.
        if (!isSubObject)
        {
            yield return new WaitForSeconds(.5f);
            Destroy(gameObject);
        }
        else
        {
            Destroy(transform.parent.gameObject);
        }
    }
    IEnumerator HealthBarFlash()
    {
        // Orange for 0.3 seconds, then back to red. The null check covers a bar that was destroyed
        // during the wait.
        floatingHealthBar.fillRect.GetComponent<Image>().color = new Color32(242, 70, 7, 255);
        yield return new WaitForSeconds(.3f);
        if (floatingHealthBar != null)
            floatingHealthBar.fillRect.GetComponent<Image>().color = new Color32(199, 00, 00, 255);
    }

    void UpdateSubscribers()
    {
        //update enemy type subscribers
        if (enemyValues != null)
        {
            enemyValues(enemy);
        }
    }

    void EnemySetup()
    {
        //level factor from level manager
        float stageFactor = levelManager.levelMan.currentStage;
        //level factor stacking from player level
        if(playerStats.pStats.currentLevel > stageFactor)
        {
            stageFactor = playerStats.pStats.currentLevel;
        }

        // Without this, stage 0 at level 0 would give a factor of 0 and make every scaled stat
        // zero.
        stageFactor++;
        baseColor = GetComponent<SpriteRenderer>().color;
        //i want these 4 line things to work as integers, i hate floats
        enemy.xp = (int)Mathf.Floor(enemy.xp * Mathf.Pow(stageFactor, 1.02f));
        enemy.damage = (int)Mathf.Floor(enemy.damage * Mathf.Pow(stageFactor, 1.2f));
        //check if snake
        if (GetComponent<snakeMonster>() == null)
        {
            int rand = Random.Range(0, 10);
            // Range 0 to 9, so a one-in-ten chance; enemies already typed elite always take the
            // boost.
            if (rand == 1 || enemy.type == EnemyType.elite)
            {
                enemy.type = EnemyType.elite;
                // Raised after xp and damage are computed, so only maxHp gets the extra level.
                // With factor 6, maxHp 20 becomes 351.
                stageFactor++;
                baseColor = new Color32(172, 168, 216, 255);
                transform.localScale = transform.localScale * 1.1f;
                enemy.xp = Mathf.RoundToInt(enemy.xp * 1.1f);
                // Adds 30% rounded, so 20 damage becomes 26.
                enemy.damage = enemy.damage + (Mathf.RoundToInt(enemy.damage * .3f));
            }
        }

        enemy.maxHp = (int)Mathf.Floor(enemy.maxHp * Mathf.Pow(stageFactor, 1.6f));
        enemy.currentHp = enemy.maxHp;
        enemySprite = GetComponent<SpriteRenderer>();

        // A sub-object may keep its AudioSource on the parent instead.
        if (GetComponent<AudioSource>() != null)
        {
            hitSFX = GetComponent<AudioSource>();
        }
        else
        {
            hitSFX = GetComponentInParent<AudioSource>();
        }

        //healthbar

         if (enemy.type == EnemyType.elite)
        {
            CreateHealthBar();
        }
        
    }
    /// <summary>
    /// A non-boss bar is a half-size child one unit above the enemy, and its text stays visible
    /// only for elites. A boss bar is spawned unparented and labelled with the object's name.
    /// </summary>
    void CreateHealthBar()
    {
        if (enemy.type != EnemyType.boss)
        {
            GameObject hpBar = Instantiate(UIManager.uiMan.enemyHPBar, transform.position + Vector3.up, Quaternion.Euler(Vector3.zero), gameObject.transform);
            hpBar.transform.localScale = new Vector3(.5f, .5f, 0);
            floatingHealthBar = hpBar.GetComponentInChildren<Slider>();
            floatingHealthBar.maxValue = enemy.maxHp;
            floatingHealthBar.value = enemy.currentHp;
            if (enemy.type != EnemyType.elite)
            {
                hpBar.GetComponentInChildren<TMPro.TextMeshProUGUI>().gameObject.SetActive(false);
            }
        }
        else
        {
            GameObject hpBar = Instantiate(UIManager.uiMan.bossHPBar);
            floatingHealthBar = hpBar.GetComponentInChildren<Slider>();
            floatingHealthBar.maxValue = enemy.maxHp;
            floatingHealthBar.value = enemy.currentHp;
            hpBar.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = gameObject.name;
        }
    }
}
