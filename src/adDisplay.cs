/*
 * Drives a revive dialog whose wording depends on whether IAPController reports ads removed. When
 * ads are removed, the yes button revives the player right away. RevivePlayer restores health,
 * visibility and music. AfterAdTimer then pauses the game and turns the yes button into a "Ready?"
 * confirm that calls DestroyThis. DestroyThis unpauses and removes the dialog. ReturnToTitle
 * records a declined ad offer and loads the "main" scene. Start and ShowRewardedAd both need an
 * IAPController in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Analytics;

public class adDisplay : MonoBehaviour
{
    public GameObject reviveVFX;
    public TextMeshProUGUI question;
    public GameObject yesButton;
    public GameObject noButton;
    public bool interstitialAd;
    public bool adFree;
    public GameObject removeAdsPanel;
    void Start()
    {
        if (FindObjectOfType<IAPController>().adsRemoved)
        {
            adFree = true;
        }
        if (!FindObjectOfType<IAPController>().adsRemoved)
        {
            // In this branch a null question leaves the dialog unchanged. The other branch uses
            // question and removeAdsPanel without a null check.
            if (question != null)
            {
                question.text = "Watch an ad to live again! Start right where you left off.";
                noButton.SetActive(true);
            }
        }
        else
        {
            yesButton.SetActive(true);
            yesButton.GetComponentInChildren<TextMeshProUGUI>().text = "Restart Here";
            removeAdsPanel.SetActive(false);
            question.text = "Revive?";
            noButton.GetComponentInChildren<TextMeshProUGUI>().text = "Restart from Checkpoint";
            
        }
        
    }


    /// <summary>
    /// Revives only when ads are removed. Otherwise the call has no effect.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (!FindObjectOfType<IAPController>().adsRemoved)
        {
        }
        else
        {
            RevivePlayer();
        }
    }
    void RevivePlayer()
    {
        // Refills health to the maximum and clears dead, with invincible set, so the revived
        // player is not instantly killed again.
        playerHealthController.hp.playerCurrentHealth = playerHealthController.hp.playerMaxHealth;
        playerStats.pStats.gameObject.SetActive(true);
        UIManager.uiMan.statusValue.text = "Rise from your grave!";
        UIManager.uiMan.statusText.SetActive(true);
        Instantiate(reviveVFX, playerStats.pStats.gameObject.transform.position, Quaternion.Euler(Vector3.zero));        
        playerHealthController.hp.invincible = true;        
        playerHealthController.hp.dead = false;
        
        // Restarts the music track of the current stage from levelManager.
        musicController.mcCon.SwitchTrack(levelManager.levelMan.levels[levelManager.levelMan.currentStage].musicTrack);
        playerController.pCon.GetComponent<SpriteRenderer>().enabled = true;
        StartCoroutine(AfterAdTimer());
    }
    public void ReturnToTitle()
    {
       
        AnalyticsEvent.AdOffer(false);
        SceneManager.LoadScene("main");
    }
    IEnumerator AfterAdTimer()
    {
        yield return new WaitForSeconds(.5f);
        // Pauses after the revive so the player can confirm before play resumes.
        gameEventManager.geMan.pauseToggle = true;
        question.text = "Ready?";
        yesButton.GetComponentInChildren<TextMeshProUGUI>().text = "Yes";
        noButton.SetActive(false);
        // Removing the old listeners stops a second press from running the revive again.
        yesButton.GetComponent<Button>().onClick.RemoveAllListeners();
        yesButton.GetComponent<Button>().onClick.AddListener(DestroyThis);
        yield return new WaitForSeconds(.5f);
    }
    public void DestroyThis()
    {
        gameEventManager.geMan.pauseToggle = false;
        // Destroys the object two levels above this one, which takes this dialog with it.
        Destroy(transform.parent.parent.gameObject);
    }
    
    
}
