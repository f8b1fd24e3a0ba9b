/*
 * Gives an enemy its health, XP reward and hit feedback, and handles its death. Start must run
 * first: it scales health and XP by the current stage, may promote a normal enemy to elite, and
 * picks the sprite whose colour later code changes. HurtEnemy applies damage, creates the health
 * bar on the first hit if there is none, and starts the flash that LateUpdate plays out. While the
 * flash runs, further hits deal no damage. When health reaches zero, KillEnemy hands out XP and
 * drops and removes the object.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class enemyHealthManager : MonoBehaviour {
    public int enemyMaxHealth;
    public int enemyCurrentHealth;
    public int xpToGive;
    public bool flashActive;
    public float flashLength;
    private float flashCounter;
    private SpriteRenderer enemySprite;
    private int temp;
    public bool addedXP;
    public bool isBoss;
    public GameObject deathVFX;
    private AudioSource hitSFX;
    /// <summary>
    /// Copied from the current stage in Start, then raised to at least 1, plus 2 for an elite; both
    /// health and XP are scaled by it.
    /// </summary>
    private int levelMultiplier;
    public bool isSubObject;
    private Color32 baseColor;
    public bool isJumper;
    private Slider floatingHealthBar;
    private bool healthBarExists;
    public bool eliteMonster;
    private BoxCollider2D bc;
    private questTracker qt;

    // Start is called before the first frame update
    private void Start() {
        if (FindObjectOfType<questTracker>() != null) {
            qt = FindObjectOfType<questTracker>();
        }
        bc = GetComponent<BoxCollider2D>();
        levelMultiplier = levelManager.levelMan.currentStage;
        // A multiplier of 0 would make Pow return 0 and leave the enemy with 0 health and no XP.
        if (levelMultiplier == 0) {
            levelMultiplier = 1;
        }

        if (!isBoss) {
            baseColor = GetComponent<SpriteRenderer>().color;
            if (!isSubObject && GetComponent<snakeMonster>() == null) {
                //1 in 10 monster gets a massive buff.
                int probability = Random.Range(0, 10);
                if (probability == 1) {
                    eliteMonster = true;
                    levelMultiplier += 2;
                    baseColor = new Color32(172, 168, 216, 255);
                    gameObject.transform.localScale *= 1.1f;
                    xpToGive = Mathf.RoundToInt(xpToGive * 1.1f);
                    if (GetComponent<enemyDamageController>() != null) {
                        // Adds half the damage, rounded, to the existing damage: 14 becomes 14 + 7
                        // = 21.
                        GetComponent<enemyDamageController>().enemyDamageAmount += Mathf.RoundToInt(GetComponent<enemyDamageController>().enemyDamageAmount * 0.5f);
                    }
                }
            }
            // Bosses skip this and keep their set health. Example: base 10 at stage 2 gives
            // floor(10 × 2^1.7 ≈ 32.49) = 32; an elite at stage 1 has multiplier 3, so floor(10 ×
            // 6.47) = 64.
            enemyMaxHealth = (int)Mathf.Floor(enemyMaxHealth * Mathf.Pow(levelMultiplier, 1.7f));
            enemySprite = GetComponent<SpriteRenderer>();
        } else {
            baseColor = new Color32(255, 255, 255, 255);
            enemySprite = GetComponentInChildren<SpriteRenderer>();
        }

        // Set after scaling so the enemy starts at full scaled health.
        enemyCurrentHealth = enemyMaxHealth;
        // Applies to bosses too, and to an elite's XP after its 1.1 boost. Example: 20 XP at stage
        // 2 gives floor(20 × 2^1.02 ≈ 40.56) = 40.
        xpToGive = (int)Mathf.Floor(xpToGive * Mathf.Pow(levelMultiplier, 1.02f));

        // Falls back to the parent's AudioSource. hitSFX can stay null, so HurtEnemy checks it
        // before playing.
        if (GetComponent<AudioSource>() != null) {
            hitSFX = GetComponent<AudioSource>();
        } else {
            hitSFX = GetComponentInParent<AudioSource>();
        }

        // An elite shows its bar from the start; other enemies get one on their first hit.
        if (eliteMonster) {
            CreateHealthBar();
        }
    }

    /// <summary>
    /// A normal enemy gets a half-scale bar as its own child, one unit above it. The bar's text is
    /// hidden unless the enemy is elite. A boss gets a standalone bar labelled with the object's
    /// name, with the label shifted 10 units left. Both cases set healthBarExists, so HurtEnemy
    /// calls this only once.
    /// </summary>
    private void CreateHealthBar() {
        if (!isBoss) {
            GameObject hpBar = Instantiate(
                UIManager.uiMan.enemyHPBar,
                transform.position + Vector3.up,
                Quaternion.Euler(Vector3.zero), transform);

            hpBar.transform.localScale = new Vector3(.5f, .5f, 0);
            // Looks up the slider through the enemy's children, which now include the new bar.
            floatingHealthBar = GetComponentInChildren<Slider>();
            floatingHealthBar.maxValue = enemyMaxHealth;
            floatingHealthBar.value = enemyCurrentHealth;
            if (!eliteMonster) {
                hpBar.GetComponentInChildren<TextMeshProUGUI>().gameObject.SetActive(false);
            }
            healthBarExists = true;
        } else {
            GameObject bossHealthBar = Instantiate(UIManager.uiMan.bossHPBar);
            floatingHealthBar = bossHealthBar.GetComponentInChildren<Slider>();
            floatingHealthBar.maxValue = enemyMaxHealth;
            floatingHealthBar.value = enemyCurrentHealth;
            bossHealthBar.GetComponentInChildren<TextMeshProUGUI>().text = gameObject.name;
            bossHealthBar.GetComponentInChildren<TextMeshProUGUI>().gameObject.transform.position += new Vector3(-10, 0, 0);
            healthBarExists = true;
        }
    }

    public void HurtEnemy(int damageToGive) {
        if (!healthBarExists) {
            CreateHealthBar();
        }
        // flashActive doubles as a damage cooldown: a hit during a flash still refreshes the bar
        // and flashes it, but takes no health.
        if (!flashActive) {
            flashActive = true;
            enemyCurrentHealth -= damageToGive;
            if (hitSFX != null) {
                hitSFX.pitch = Random.Range(.9f, 1.12f);
                hitSFX.Play();
            }

            flashCounter = flashLength;
        }

        // A non-boss at or below half health, and not yet dead, turns dark red. Example: with max
        // 32, this happens at 16 or less. baseColor is changed too, so the flash in LateUpdate
        // returns to red rather than to the original colour.
        if (!isBoss && enemyMaxHealth * 0.5f >= enemyCurrentHealth && enemyCurrentHealth > 0) {
            baseColor = new Color32(165, 83, 83, 255);
            enemySprite.color = baseColor;
        }

        floatingHealthBar.value = enemyCurrentHealth;

        StartCoroutine(HealthBarFlash());

        // KillEnemy sets addedXP before its first yield, so further hits cannot start it a second
        // time.
        if (enemyCurrentHealth <= 0 && !addedXP) {
            StartCoroutine(KillEnemy());
        }
    }

    /// <summary>
    /// Splits the flash into thirds by the remaining time. With flashLength 0.3 the sprite is
    /// tinted while the counter is above 0.198, normal above 0.099, tinted again above 0, and then
    /// it is restored and the flash ends.
    /// </summary>
    private void LateUpdate() {
        if (flashActive) {
            if (flashCounter > flashLength * .66f) {
                enemySprite.color = new Color32(255, 100, 100, 110);
            } else if (flashCounter > flashLength * .33f) {
                enemySprite.color = baseColor;
            } else if (flashCounter > 0) {
                enemySprite.color = new Color32(255, 100, 100, 110);
            } else {
                enemySprite.color = baseColor;
                flashActive = false;
            }

            flashCounter -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Reports the kill to any quest tracker and sets addedXP. It disables the collider, hides the
    /// sprite, awards XP, spawns effects and drops, and counts the kill before removing the object.
    /// </summary>
    private IEnumerator KillEnemy() {
        floatingHealthBar.gameObject.SetActive(false);
        if (qt != null) {
            qt.UpdateQuestProgress(gameObject.name, -1);
            Debug.Log("updating quest progress, checking " + gameObject.name);
        }

        addedXP = true;
        bc.enabled = false;
        enemySprite.color = new Color(0, 0, 0, 0);
        playerStats.pStats.XPAdd(xpToGive);
        Instantiate(gameEventManager.geMan.enemyDeathEffect,
            transform.position + new Vector3(0, -1, 0),
            Quaternion.Euler(new Vector3(-90, 0, 0)));

        if (deathVFX != null) {
            Instantiate(deathVFX, transform.position, Quaternion.Euler(Vector3.zero));
        }
        if (isBoss) {
            // The boss bar was created without a parent, so its root is removed through the
            // slider's grandparent; the boss bar prefab is laid out that way.
            Destroy(floatingHealthBar.gameObject.transform.parent.parent.gameObject);
        }
        // Random.Range with ints excludes the upper bound, so this gives -2 to 3. Coins drop for
        // 1, 2 or 3, which is half the rolls. An elite always drops exactly 10.
        int randomCoinCount = Random.Range(-2, 4);
        if (randomCoinCount >= 1 || eliteMonster) {
            if (eliteMonster) {
                randomCoinCount = 10;
            }
            StartCoroutine(gameEventManager.geMan.CoinSpawn(transform.position, randomCoinCount));
        }

        sfxController.sfxCon.SwitchTrack(10, .73f, 0);
        // The heart drops on a roll of 1 out of 0 to 4, so 1 in 5.
        int heartDropChance = Random.Range(0, 5);
        if (heartDropChance == 1) {
            Instantiate(gameEventManager.geMan.hpDrop, transform.position, Quaternion.Euler(Vector3.zero));
        }
        statTracker.st.KillCounter();
        enemySprite.enabled = false;

        // A sub-object destroys its parent at once. Otherwise the object waits one second before
        // it is destroyed, after its collider and sprite are already off.
        if (!isSubObject) {
            yield return new WaitForSeconds(1f);
            Destroy(gameObject);
        } else {
            Destroy(transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Shows the bar fill in orange for 0.3 s, then sets it back to red. The null check skips the
    /// reset if the slider was destroyed during the wait.
    /// </summary>
    private IEnumerator HealthBarFlash() {
        floatingHealthBar.fillRect.GetComponent<Image>().color = new Color32(242, 70, 7, 255);
        yield return new WaitForSeconds(.3f);
        if (floatingHealthBar != null)
            floatingHealthBar.fillRect.GetComponent<Image>().color = new Color32(199, 0, 0, 255);
    }
}
