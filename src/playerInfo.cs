using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PlayerDeathInfo
{
    public int stageDiedIn;
    public float[] backpackLocation = new float[2];
}

/// <summary>
/// Holds the live Player record, drains hunger once a second and turns an empty hunger bar into
/// steady health loss.
/// </summary>
public class playerInfo : MonoBehaviour
{
    public static playerInfo pi;

    public Player player;

    public Vector3 savedPosition;

    public Slider hungerbar;
    bool hungerAnnouncement = false;

    public PlayerDeathInfo deathinfo;

    //a delegate that allows subscribing to know when the player has updated
    public delegate void BroadcastPlayerInfo(Player thisPlayer);
    public static event BroadcastPlayerInfo PlayerUpdate;

    #region Private Functions

    // Start is called before the first frame update
    void Start()
    {
        // Set in Start, so other scripts may only use pi from their own Start or later if this
        // Start has already run.
        pi = this;
        player.currentHunger = player.maxHunger;
        savedPosition = new Vector3(player.pos[0], player.pos[1], 0);

        // Event 38 gates a one-off copy of collected coins into the player, so later starts keep
        // whatever coin total the player has by then.
        if (gameEventManager.geMan.EventChecker(38) == false)
        {
            player.coins = statTracker.st.coinCollected;
            gameEventManager.geMan.EventSetter(38, true);
        }

        // Ticks once per second after a one second delay; at maxHunger 100 the bar empties after
        // about 100 unpaused seconds.
        InvokeRepeating("HungerTimer", 1f, 1f);
    }

    void HungerTimer()
    {
        //If the pause menu is not activated and the player is not at the title scene then decrement the player's hunger level
        if (!gameEventManager.geMan.pauseToggle && gameEventManager.geMan.savedStage != 0)
        {
            // Hunger stops at zero; from then on each tick costs 1 health until ResetHunger
            // refills it.
            if (player.currentHunger > 0)
            {
                player.currentHunger--;
            }
            else
            {
                // The status message is shown once per hungry spell; ResetHunger clears the flag.
                if (hungerAnnouncement == false)
                {
                    hungerAnnouncement = true;
                    UIManager.uiMan.statusText.SetActive(true);
                    UIManager.uiMan.statusValue.text = "Misha has grown hungry.";
                }
                //Start the take damage coroutine and damage the player entity
                playerHealthController.hp.PlayerDamaged(1);
                // Health is lowered here in addition to the PlayerDamaged(1) call, so the Player
                // record and the health controller are both touched each tick.
                player.hp -= 1;

                //Pauses the regeneration routine
                player.status = PlayerStatus.hungry;
                sfxController.sfxCon.SwitchTrack(19, 0.73f, 0f); //play hungry sound
            }
            //Once the player's hunger level is modified, we then update the slider to visually show the current hunger level
            hungerbar.value = player.currentHunger;
            hungerbar.maxValue = player.maxHunger;
        }
    }

    #endregion

    #region Public Functions

    //Called from when the player finishes the regeneration routine
    public void ResetHunger()
    {
        player.currentHunger = player.maxHunger;
        player.status = PlayerStatus.normal;
        hungerAnnouncement = false;
    }

    #endregion

    /// <summary>
    /// Sends the current Player to every PlayerUpdate subscriber; does nothing when there are none.
    /// </summary>
    void UpdateSubscribers()
    {
        if (PlayerUpdate != null)
            PlayerUpdate(player);
    }
}
