/*
 * Tracks level and cumulative XP as a singleton. Awake fills the XP threshold table, and Update
 * levels up whenever XP reaches the current level's threshold. LevelUp raises max health and the
 * damage bonus and shows a popup, while XP arrives gradually through AddExperience.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class playerStats : MonoBehaviour
{
    public static playerStats pStats;
    public int currentLevel;
    public int currentXPAmount;
    public int[] toLevelUp;
    public int armor;
    public GameObject damageNumbers;

    public int damageBonus;
    public Transform playerTransform;
    public GameObject levelUpVfx;
    public bool addingXp;

    public float baseXP;

    private void Awake()
    {
        pStats = this;
        LevelXPSetUp();
    }

    private void LevelXPSetUp()
    {
        for (var i = 1; i < toLevelUp.Length; i ++)
        {
            // Thresholds grow as baseXP times i^1.6, floored; with baseXP 100, level 2 needs 303.
            // Index 0 keeps its inspector value.
            toLevelUp[i] = Mathf.FloorToInt(baseXP * Mathf.Pow(i, 1.6f));
        }
    }

    private void Update()
    {
        // XP is never reset, so one level is gained per frame until XP falls below the next
        // threshold.
        if (currentXPAmount >= toLevelUp[currentLevel])
        {
            LevelUp(currentLevel + 1);
        }
    }

    public void LevelUp(int newLevel)
    {
        // Gather info for the popup screen
        var hpBefore = playerHealthController.hp.playerMaxHealth;
        var hungerBefore = playerInfo.pi.player.maxHunger;
        var damageBefore = damageBonus;

        // Reset hunger meter on levelup
        sfxController.sfxCon.SwitchTrack(18, .73f, 0);
        playerInfo.pi.ResetHunger();

        AnalyticsEvent.LevelUp(newLevel);
        sfxController.sfxCon.SwitchTrack(2, .73f, 0);
        // The XP bar starts at the threshold just passed.
        UIManager.uiMan.xpBar.minValue = toLevelUp[currentLevel];
        currentLevel = newLevel;
        // Max health gains floor((37 + L) × L^1.1); at level 2 that is floor(39 × 2.14) = 83.
        var hpUp = Mathf.FloorToInt(37 * Mathf.Pow(currentLevel, 1.1f) + currentLevel * Mathf.Pow(currentLevel, 1.1f));
        playerHealthController.hp.SetMaxHealth(hpUp);
        if (currentLevel != 1)
        {
            Instantiate(levelUpVfx, transform.position, Quaternion.Euler(Vector3.zero));
        }
        // The bonus is replaced, not added: floor(L^2.02), so level 2 gives 4.
        damageBonus = Mathf.FloorToInt(currentLevel * Mathf.Pow(currentLevel, 1.02f));
        if (newLevel > 1)
        {
            var uiPopup = Instantiate(UIManager.uiMan.levelUpInfoPanel);
            uiPopup.GetComponent<statPanelPopulate>().UpdateStatInfo(hpBefore, hungerBefore, damageBefore);
        }
    }

    public void XPAdd(int experienceToAdd)
    {
        StartCoroutine(AddExperience(experienceToAdd));
    }

    public IEnumerator AddExperience(int experienceToAdd)
    {
        addingXp = true;
        for (var i = 0; i < experienceToAdd; i++)
        {
            // Under 600, XP rises one point per resume. Otherwise it rises 50 per frame, with i +=
            // 49 plus the loop increment covering 50, so 620 adds 650.
            if (experienceToAdd < 600)
            {
                currentXPAmount++;
                yield return new WaitForSeconds(.002f);
            }
            else
            {
                currentXPAmount += 50;
                i += 49;
                yield return new WaitForEndOfFrame();
            }
        }

        addingXp = false;
    }
}
