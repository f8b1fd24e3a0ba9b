using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class Settings
{
    public bool musicOn = true;
    public bool landscapeMode = false;
    public bool vibrationOn = true;
    public bool tightZoomOn = false;
    /// <summary>
    /// Save slot chosen last, used to pick the per-slot death file and set by the slot buttons.
    /// </summary>
    public int currentSaveSlot = 0;
}

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager sm;
    public Settings currentSettings;

    //Setup the BroadcastSettings as a type of sub
    public delegate void BroadcastSettings(Settings mySettings);
    public static event BroadcastSettings mySettingsUpdate;

    // Start is called before the first frame update
    void Start()
    {
        sm = this;
        // Loading runs before the broadcast so subscribers always get settings from disk or the
        // defaults.
        currentSettings = SaveSystem.LoadSettings();
        UpdateSubscribers();
    }

    /// <summary>
    /// Check the status of a setting type and return true or false if the setting is on or off respectively
    /// </summary>
    /// <returns>True if the setting is on</returns>
    public bool CheckSettings(SettingType type)
    {
        switch (type)
        {
            case SettingType.music:
                if (currentSettings.musicOn)
                    return true;
                break;
            case SettingType.orientation:
                if (currentSettings.landscapeMode)
                    return true;
                break;
            case SettingType.vibration:
                if (currentSettings.vibrationOn)
                    return true;
                break;
            case SettingType.zoom:
                if (currentSettings.tightZoomOn)
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Toggles a setting based on an enum given through the button prefab
    /// </summary>
    /// <param name="settingNum">An enum value for a setting</param>
    public void ToggleSettings(int settingNum)
    {
        switch ((SettingType)settingNum)
        {
            case SettingType.music:
                currentSettings.musicOn = !currentSettings.musicOn;
                break;
            case SettingType.orientation:
                currentSettings.landscapeMode = !currentSettings.landscapeMode;
                break;
            case SettingType.vibration:
                currentSettings.vibrationOn = !currentSettings.vibrationOn;
                break;
            case SettingType.zoom:
                currentSettings.tightZoomOn = !currentSettings.tightZoomOn;
                break;
        }
        UpdateSubscribers();
        SaveSystem.SaveSettings(currentSettings);
    }

    //This is the function that notifies all subscribers of the current settings
    void UpdateSubscribers()
    {
        Debug.Log("Setting subscribers updated.");
        if (mySettingsUpdate != null)
            mySettingsUpdate(currentSettings);
    }
}
