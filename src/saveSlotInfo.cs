using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One save slot button in the menu: shows that slot's saved stats or an empty slot, and starts a
/// load or a new game.
/// </summary>
public class saveSlotInfo : MonoBehaviour
{
    public TextMeshProUGUI hp;
    public TextMeshProUGUI level;
    public TextMeshProUGUI coin;
    public TextMeshProUGUI stage;
    public Image[] barkSlot;
    public int currentSaveSlot;
    public GameObject activeSave;
    public GameObject inactiveSlot;
    public GameObject warningBox;

    private void OnEnable()
    {

        //When opening save menu (OnEnable for when the object is disabled too), simply reveal whether it is an unused or used slot
        Player player = SaveSystem.LoadPlayer(currentSaveSlot);
        if (player != null)
        {
            activeSave.SetActive(true);
            inactiveSlot.SetActive(false);
            hp.text = string.Empty + player.maxHp;
            level.text = string.Empty + player.level;
            coin.text = string.Empty + player.coins;
            stage.text = string.Empty + player.currentStage;
        }
        else
        {
            inactiveSlot.SetActive(true);
            activeSave.SetActive(false);
        }
    }

    //On button click, we need to disable main menu, load save slot in game and enable the play game panel. 
    public void LoadSlot(int slot)
    {
        // The slot is saved to settings before the load, so the Load call reaching this slot
        // relies on reading currentSaveSlot.
        SettingsManager.sm.currentSettings.currentSaveSlot = slot;
        SaveSystem.SaveSettings(SettingsManager.sm.currentSettings);

        sfxController.sfxCon.SwitchTrack(2, 0.73f);
        GameObject pickupVFX = Instantiate(gameEventManager.geMan.itemPickUpVFX, transform.position, Quaternion.Euler(Vector3.zero));
        pickupVFX.transform.localScale = new Vector3(50, 50, 50);
        Instantiate(gameEventManager.geMan.circleTransition);
        // The 0.7 second delay lets the circle transition play before the load.
        Invoke("LoadTimer", 0.7f);
    }

    void LoadTimer()
    {
        gameEventManager.geMan.Load();
    }

    public void NewGameWarning(bool warning)
    {
        // Written to disk as LoadSlot does, so the main scene's SettingsManager saves the new game
        // into this slot.
        SettingsManager.sm.currentSettings.currentSaveSlot = currentSaveSlot;
        SaveSystem.SaveSettings(SettingsManager.sm.currentSettings);
        if (warning == true)
        {
            warningBox.SetActive(true);
            sfxController.sfxCon.SwitchTrack(6, 0.73f);
        }
        else
        {
            sfxController.sfxCon.SwitchTrack(6, 0.73f);
            GetComponentInParent<gameLoader>().NewGame();
        }
    }
}
