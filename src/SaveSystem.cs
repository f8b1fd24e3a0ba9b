using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine.SceneManagement;

//This class manages our save player files, so it's (almost) task is to target the path this player profile environment uses to keep and access persistent data.
//Because of this, we can enter this class to find where to locate the player's environment to save (not exactly, but they query against this class easily)
public static class SaveSystem
{
    //GetFullPlayerDataPath is to get the player info data path
    //GetSerializedPlayerPath is to get the BINARY serialized data

    private static string getRootPath()
    {
        //Editor
        if (Application.isEditor == true && Application.platform == RuntimePlatform.OSXEditor)
        {
            return Path.Combine("file://", Application.persistentDataPath);
        }

        //Other platforms
        else
        {
            return Application.persistentDataPath;
        }


    }

    /// <summary>
    /// Slot 0 uses the unnumbered file name and slot n uses a name with n added, e.g. slot 2 gives
    /// playerInfo2.dat.
    /// </summary>
    public static string GetFullPlayerDataPath(int index)
    {
        //If index is 0, this is our primary save file
        if (index == 0)
        {
            return Path.Combine(getRootPath(), GetPlayerDataPath());
        }
        else
        {
            return Path.Combine(getRootPath(), GetPlayerDataPath(index));
        }

    }

    public static string GetPlayerDeathPath()
    {
            return Path.Combine(getRootPath(), "pd.dat");
    }

    public static string GetPlayerDeathPath(int currentSaveSlot)
    {
            return Path.Combine(getRootPath(), string.Format("pd{0}.dat", currentSaveSlot));
    }

    public static string GetPlayerStatsPath()
    {
        return Path.Combine(getRootPath(), "playerStats.dat");
    }

    static string GetSettingsPath()
    {
        return Path.Combine(getRootPath(), "settings.dat");
    }

    /// <summary>
    /// Stores the player's current world position in the record before writing; playerInfo.pi must
    /// exist. FileMode.Create replaces any older file in this slot.
    /// </summary>
    public static void SavePlayer(Player player, int currentSaveSlot)
    {
        PrepeareDirectory();
        player.pos[0] = playerInfo.pi.transform.position.x;
        player.pos[1] = playerInfo.pi.transform.position.y;

        //CAUTION: Any changes to Player.cs to be a constructor, so all aspects of player must be publically set
        //can be entered into here to pass to the local builder
        BinaryFormatter formatter = new BinaryFormatter();
        string path = GetSerializedPlayerPath(currentSaveSlot);
        FileStream stream = new FileStream(path, FileMode.Create);

        formatter.Serialize(stream, player);
        stream.Close();
    }

    //our main Load function, which is called from our game manager, in the cases of switching stages, plus being used for our new game script.
    //in returning a player class, it is able to be rewritten into local variables
    public static Player LoadPlayer(int currentSaveSlot)
    {
        PrepeareDirectory();
        string path = GetSerializedPlayerPath(currentSaveSlot);

        //if slot has save file
        //once a save is loaded, just assign our local variables into our next stage, as taken from passed player save, all seamless to player
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);

            Player loadedPlayer = formatter.Deserialize(stream) as Player;
            Scene thisScene = SceneManager.GetActiveScene();

            // On the title screen there is no playerInfo to move, so the saved position is only
            // applied inside a stage.
            if (thisScene.name != "titleScreen")
            {
                playerInfo.pi.savedPosition = new Vector2(loadedPlayer.pos[0], loadedPlayer.pos[1]);
            }
            stream.Close();

            return loadedPlayer;
        }
        //if Slot doesn't have save
        else
        {
            //If a playerInfo instance exists grab its player information. If not, create new player
            if (playerInfo.pi != null && playerInfo.pi.player != null)
            {
                return playerInfo.pi.player;
            }
            Debug.Log("Save file not found in " + path + ".");
            // Returns null only when there is neither a file nor a live player; callers treat null
            // as an empty slot.
            WipeData(currentSaveSlot);
            return null;
        }
    }

    //Our function that keeps an error from happening when we try to save/load our game. 
    //This finds our path to the serialized objects so that we can check if there is already an existing path (no major need for it atm.).
    public static void PrepeareDirectory()
    {
        if (!Directory.Exists(getRootPath()))
        {
            Directory.CreateDirectory(getRootPath());
        }
    }


    //our new Game button will call this to wipe out what we need to have a new game from connecting to our game manager's newGameScript
    public static void WipeData(int currentSaveSlot)
    {
        PrepeareDirectory();
        string path = GetSerializedPlayerPath(currentSaveSlot);

        //This deletes the player save file
        File.Delete(path);

        //If this is a new game, we want to reset the player
        if (playerInfo.pi != null && playerInfo.pi.player == null)
        {
            // A fresh Player is only made when pi exists but has no player, so an existing player
            // object is left as it is.
            playerInfo.pi.player = new Player();
        }

    }

    public static void DeathSave(PlayerDeathInfo pd)
    {
        PrepeareDirectory();
        int currentSaveSlot = SettingsManager.sm.currentSettings.currentSaveSlot;
        BinaryFormatter formatter = new BinaryFormatter();
        string path = GetPlayerDeathPath();
        // Death files follow the same naming as player saves: slot 0 uses pd.dat and slot n uses
        // pd{n}.dat.
        if (currentSaveSlot > 0)
        {
            path = GetPlayerDeathPath(currentSaveSlot);
        }
        FileStream stream = new FileStream(path, FileMode.Create);
        formatter.Serialize(stream, pd);
        stream.Close();
    }

    public static PlayerDeathInfo DeathInfoLoad()
    {
        PrepeareDirectory();

        int currentSaveSlot = SettingsManager.sm.currentSettings.currentSaveSlot;
        string path = GetPlayerDeathPath();
        if (currentSaveSlot > 0)
        {
            path = GetPlayerDeathPath(currentSaveSlot);
        }

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);
            PlayerDeathInfo pd = formatter.Deserialize(stream) as PlayerDeathInfo;
            stream.Close();
            return pd;
        }
        else
        {
            Debug.Log("Save file not found in " + path + ". Creating new file.");

            //Create new save
            PlayerDeathInfo newSave = new PlayerDeathInfo();

            return newSave;
        }


    }
    
    public static void SaveSettings(Settings settings)
    {
        PrepeareDirectory();

        BinaryFormatter formatter = new BinaryFormatter();
        string path = GetSettingsPath();
        FileStream stream = new FileStream(path, FileMode.Create);

        formatter.Serialize(stream, settings);
        stream.Close();
        Debug.Log("Saved settings");
    }

    public static Settings LoadSettings()
    {
        PrepeareDirectory();

        string path = GetSettingsPath();
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);

            Settings loadedSettings = formatter.Deserialize(stream) as Settings;
            stream.Close();
            Debug.Log("Loaded settings");
            return loadedSettings;
        }
        else
        {
            Debug.LogWarning("Save file not found in (" + path + "). Loading Defaults.");
            Settings defaultSettings = new Settings();
            // Writes the defaults right away so the next start finds a settings file.
            SaveSettings(defaultSettings);
            return defaultSettings;
        }
    }

    public static string GetSerializedPlayerPath(int index)
    {
        if (index == 0)
        {
            return Path.Combine(getRootPath(), "Player.dat");
        }
        else
        {
            return Path.Combine(getRootPath(), string.Format("Player{0}.dat", index));
        }
    }

    static string GetPlayerDataPath()
    {
        return "playerInfo.dat";
    }

    static string GetPlayerDataPath(int index)
    {
        return string.Format("playerInfo{0}.dat", index.ToString());
    }

    //Only lets save files bring back the game's own types and plain data
    sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }

        static bool IsAllowed(Type type)
        {
            // Arrays and Lists are checked by their element type, recursively, so nested arrays
            // are allowed too.
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return true;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsAllowed(type.GetGenericArguments()[0]);
            return type.Assembly == typeof(SaveDataBinder).Assembly;
        }
    }
}
