/*
 * Runs the game-over screen. Start saves stats, shows a random message, sets event 40, and stores
 * the player's last position and stage through SaveSystem.DeathSave. Any key press, or
 * GameOverButton after 1.3 seconds, leads to Transistion.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class gameOver : MonoBehaviour
{
    public GameObject screenTransition;
    //end of demo description
    public string[] messages;
    public TextMeshProUGUI goMessage;
    public GameObject adDisplay;
    bool messageUp = false;
    bool transitioning = false;

    public bool adVersion;



    private void Start()
    {
        statTracker.st.saveStats();
        goMessage.text = messages[Random.Range(0,messages.Length)];
        gameEventManager.geMan.EventSetter(40);
        playerInfo.pi.deathinfo.backpackLocation[0] = playerController.pCon.lastMove.x;
        playerInfo.pi.deathinfo.backpackLocation[1] = playerController.pCon.lastMove.y;
        playerInfo.pi.deathinfo.stageDiedIn = levelManager.levelMan.currentStage;
        SaveSystem.DeathSave(playerInfo.pi.deathinfo);
    }

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            Transistion();
        }
    }
    void Transistion()
    {
        Instantiate(screenTransition, transform.position, Quaternion.identity);

        //if not death 1
        if (!gameEventManager.geMan.EventChecker(35))
        {
            // Flag 35 still unset marks the first death: health is refilled, the flag is set and
            // saved, the game is unpaused and firstDeath is loaded. Later deaths go straight back
            // to main.
            playerHealthController.hp.playerCurrentHealth = playerHealthController.hp.playerMaxHealth;
            gameEventManager.geMan.EventSetter(35);
            gameEventManager.geMan.Save();
            gameEventManager.geMan.pauseToggle = false;
            SceneManager.LoadScene("firstDeath");
        }
        else
        {
            SceneManager.LoadScene("main");
        }

    }
    public void GameOverButton()
    {
        if (!transitioning)
        {
            transitioning = true;
            // Invoke finds the method by name, so renaming Transistion breaks this delayed call
            // without a compile error.
            Invoke("Transistion", 1.3f);
        }
    }

}
