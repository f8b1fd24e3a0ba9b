/*
 * Runs the in-game HUD and the options panel. Each frame it copies the player's health, level and
 * XP into sliders and texts, and it hides a status message three seconds after the message
 * appears. A delayed coroutine waits for gameEventManager to finish loading, then picks the dash
 * button sprite from event 36 and, if event 41 is set, calls PCSupport. It also listens for
 * SettingsManager updates to sync the zoom, vibration and music toggles. The static uiMan is
 * assigned only in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cinemachine;

public class UIManager : MonoBehaviour
{
    [Header("HUD Elements")]
    public static UIManager uiMan;
    public Slider healthBar;
    public TextMeshProUGUI healthText;
    public playerHealthController playerHealth;
    public GameObject statusText;
    public TextMeshProUGUI statusValue;
    public Slider xpBar;
    public GameObject levelUpInfoPanel;
    public TextMeshProUGUI levelText;
    private float statTimer;
    private bool statusTimer;

    public Image portrait;
    public GameObject prompt;
    public GameObject dashButton;
    public GameObject enemyHPBar, bossHPBar;

    [Header("Options Parts")]
    public GameObject optionsPanel;
    public Toggle musicOn, zoomOn, vibrateOn;
    public GameObject panel;
    public GameObject inventoryButton;
    public Sprite[] backPackImages;
    public Sprite[] buttonStates;
    public GameObject touchControlLayer;

    private float defaultZoom = 5.77f;
    private float closeZoom = 3.2f;

    // Start is called before the first frame update
    void Start()
    {
        panel.SetActive(true);
        healthBar.maxValue = playerHealth.playerMaxHealth;
        // toLevelUp is indexed by the current level, so it needs an entry for every level the
        // player can reach or this lookup throws.
        xpBar.maxValue = playerStats.pStats.toLevelUp[playerStats.pStats.currentLevel];
        uiMan = this;
        statTimer = 3;
        StartCoroutine(StartSettings());
    }

    IEnumerator StartSettings()
    {
        // EventChecker is read only after geMan.loading turns false, and at least half a second
        // after Start.
        yield return new WaitForSeconds(0.5f);

        while(gameEventManager.geMan.loading){
            yield return null;
        }
        if(gameEventManager.geMan.EventChecker(36)){   //dash button
            Debug.Log("setting dash active");
            dashButton.GetComponentInChildren<Image>().sprite = buttonStates[1];
        }
        else{
            Debug.Log("setting dash INactive");
            dashButton.GetComponentInChildren<Image>().sprite = buttonStates[0];
        }
        if(gameEventManager.geMan.EventChecker(41)){   //PC built opening
            PCSupport();
        }
        
        
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the static events from calling a
        // disabled or destroyed UIManager.
        playerInfo.PlayerUpdate += UpdateValues;
        SettingsManager.mySettingsUpdate += OptionsUpdated;
    }

    private void OnDisable()
    {
        playerInfo.PlayerUpdate -= UpdateValues;
        SettingsManager.mySettingsUpdate -= OptionsUpdated;
    }

    void PCSupport(){
        gameEventManager.geMan.EventSetter(19, true);
        touchControlLayer.transform.position =new Vector3(-3337, 2282,0);
    }

    void OptionsUpdated(Settings settings)
    {
        // Each setting is applied only when it is true, so a false value leaves its toggle
        // unchanged. The zoom is toggled rather than set, so receiving tightZoomOn twice goes from
        // 5.77 to 3.2 and back to 5.77.
        if (settings.tightZoomOn)
        {
            ZoomLevelChange(0);
            zoomOn.isOn = settings.tightZoomOn;
        }
        if (settings.vibrationOn)
        {
            vibrateOn.isOn = settings.vibrationOn;
        }
        if (settings.musicOn)
        {
            musicOn.isOn = settings.musicOn;
        }
    }

    void UpdateValues(Player player)
    {

    }
    // Update is called once per frame
    void Update()
    {
        healthBar.maxValue = playerHealth.playerMaxHealth;
        healthBar.value = playerHealth.playerCurrentHealth;
        healthText.text = "HP: " + playerHealth.playerCurrentHealth + " / " + playerHealth.playerMaxHealth;
        levelText.text = "Lv. " + playerStats.pStats.currentLevel;
        xpBar.maxValue = playerStats.pStats.toLevelUp[playerStats.pStats.currentLevel];
        xpBar.value = playerStats.pStats.currentXPAmount;
        
       
        // The countdown starts on the first frame the status text is active. It keeps running even
        // if the text is hidden sooner, and after 3 seconds it hides the text and resets to 3.
        if (statusText.activeSelf)
        {
            statusTimer = true;

        }
        if (statusTimer)
        {
            statTimer -= Time.deltaTime;
        }
        if (statTimer <= 0)
        {
            statTimer = 3f;
            statusTimer = false;
            statusText.SetActive(false);
        }
    }

    public void LevelExitPrompt()
    {
        gameEventManager.geMan.PauseEverything();
        GameObject promptCreate = Instantiate(prompt, transform.position, Quaternion.Euler(Vector3.zero));
        promptCreate.GetComponentInChildren<Prompt>().levelExit = true;
        promptCreate.GetComponentInChildren<Prompt>().ConstructDataString();
    }

    public void ZoomLevelChange(int zoomLevel = 0)
    {
        CinemachineVirtualCamera vCam;
        vCam = GameObject.FindGameObjectWithTag("vCam").GetComponent<CinemachineVirtualCamera>();
        // 0 switches to the close zoom only when the size is exactly the default; any other size,
        // such as 4, goes to 5.77. -1 resets to the default. Any other value becomes the
        // orthographic size directly, so 4 gives 4.0. The camera is looked up by the "vCam" tag on
        // every call.
        switch (zoomLevel)
        {
            case 0:     //toggles between the default and the close zoom
                vCam.m_Lens.OrthographicSize = (vCam.m_Lens.OrthographicSize == defaultZoom) ? closeZoom : defaultZoom;
                break;
            case -1: vCam.m_Lens.OrthographicSize = defaultZoom; break;
            default: vCam.m_Lens.OrthographicSize = zoomLevel; break;
        }
    }

    /// <summary>
    /// Run as a coroutine. The button stays non-interactable while playerController.pCon.dashOn is
    /// true, checked once per frame, and is re-enabled on the first frame it is false.
    /// </summary>
    public IEnumerator DashButtonColor(){
        dashButton.GetComponent<Button>().interactable = false;

        while(playerController.pCon.dashOn){
            yield return null;
        }
        dashButton.GetComponent<Button>().interactable = true;
    }

}
