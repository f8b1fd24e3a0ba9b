using UnityEngine;

public class volumeManager : MonoBehaviour
{

    public static volumeManager vman;
    public volumeLevels[] audioObjects;
    public float currentVolumeLevel;
    public float MaxVolumeLevel = .8f;
    private float defaultVol = .34f;
    // Start is called before the first frame update
    void Start()
    {
        // The first instance survives scene loads; later ones destroy their own objects.
        if (vman == null)
        {
            DontDestroyOnLoad(gameObject);
            vman = this;
        }
        else if (vman != this)
        {
            Destroy(gameObject);
            return;
        }
        // Only volumeLevels present at this Start receive later volume changes; destroyed ones
        // are skipped.
        audioObjects = FindObjectsOfType<volumeLevels>();
        // A level already at 0 is muted; muting it again would unmute it.
        if(statTracker.st.volumeMuted && currentVolumeLevel != 0){
            MuteGlobalVolume();
        }
        SetGlobalVolume();
    }

    void OnEnable()
    {
        
        SettingsManager.mySettingsUpdate += VolUpdate;
    }

    void OnDisable()
    {
        SettingsManager.mySettingsUpdate -= VolUpdate;
    }

    void VolUpdate(Settings settings)
    {
        if (settings.musicOn)
        {
            
            // Turning music on always restores .34, not the level in use before muting.
            currentVolumeLevel = defaultVol;
        }
        else
        {
            currentVolumeLevel = 0f;
        }
        SetGlobalVolume();   //refresh settings
    }

    void SetGlobalVolume()
    {
        // Caps the level, e.g. 1 becomes 0.8 with the default MaxVolumeLevel.
        if (currentVolumeLevel > MaxVolumeLevel)
        {
            currentVolumeLevel = MaxVolumeLevel;
        }
        for (int i = 0; i < audioObjects.Length; i++)
        {
            if (audioObjects[i] != null)
            {
                audioObjects[i].SetAudioLevel(currentVolumeLevel);
            }
        }
    }

    public void MuteGlobalVolume()
    {
        // A level of 0 counts as muted. Unmuting applies 1 directly, since the MaxVolumeLevel cap
        // applies only in SetGlobalVolume.
        if (currentVolumeLevel == 0)    //if we are already muted....
        {
            statTracker.st.volumeMuted = false;
            currentVolumeLevel = 1f;  //unmute....

        }
        else{
            statTracker.st.volumeMuted = true;
            currentVolumeLevel = 0f; //otherwise, mute
        }
        for (int i = 0; i < audioObjects.Length; i++)
        {
            if (audioObjects[i] != null)
            {
                audioObjects[i].SetAudioLevel(currentVolumeLevel);
            }
        }

    }
}
